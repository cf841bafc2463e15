/*
 * Runs the attached DOTween path forward at 100x speed for its delay time, then plays it backwards
 * at normal speed from wherever it reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class reversePath : MonoBehaviour {

    float pathDuration;
    // Use this for initialization
    IEnumerator Start () {

        DOTweenPath path = GetComponent<DOTweenPath>();
        path.tween.timeScale = 100;
        path.DORestart(false);
        yield return new WaitForSeconds(path.delay);
        path.tween.timeScale = 1;
        path.DOPlayBackwards();
    }

    private void Update()
    {

    }

}

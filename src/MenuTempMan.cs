/*
 * Prepares the menu scene on start: it sets the locker ball data, initializes the UI sound
 * manager, caps the frame rate at 60, and fills the country name, flag and banderas textures from
 * the home team. The objects in objectsToLoad stay hidden until videoPurple reaches its end.
 * EndPurple then hides the video and shows them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Video;

public class MenuTempMan : MonoBehaviour {

	[SerializeField]
	private Text countryName;
	[SerializeField]
	private RawImage countryFlag;
	[SerializeField]
	private VideoPlayer videoPurple;
	[SerializeField]
	private GameObject[] objectsToLoad;
	[SerializeField]
	private SkinnedMeshRenderer [] banderas;
	[SerializeField]
	private LockerDataContainer lockerData;

	[SerializeField]
	private DOTweenPath [] barrasBordes;
	[SerializeField]
	private float barrasBordesJapanDuration = 11.5f;
	[SerializeField]
	private float barrasBordesDuration = 8f;
	
	// Use this for initialization
	void Start () {
		//init ball values
		lockerData.SetBall ();

		Singleton<UISoundManager>.Instance.Initialize ();
		Application.targetFrameRate = 60;

		countryName.text = matchData.Instance.homeTeam.country.shortName;
		countryFlag.texture = matchData.Instance.homeTeam.country.bandera;
		for (int i = 0; i < banderas.Length; i++) {
			banderas[i].material.mainTexture = matchData.Instance.homeTeam.country.banderaStadiumCortas;
		}
		for (int i = 0; i < objectsToLoad.Length; i++) {
			objectsToLoad[i].SetActive (false);
		}
		// The handler is subscribed here and never removed, so EndPurple runs each time the video
		// reaches its loop point.
		videoPurple.loopPointReached += EndPurple;
	}

	void EndPurple (VideoPlayer videoPlayer) {
		videoPurple.gameObject.SetActive (false);
		for (int i = 0; i < objectsToLoad.Length; i++) {
			objectsToLoad[i].SetActive (true);
		}
	}
}

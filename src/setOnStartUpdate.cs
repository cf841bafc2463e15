using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Forwards Start and every frame's Update to events wired in the inspector.
/// </summary>
public class setOnStartUpdate : MonoBehaviour
{
    [SerializeField]
    UnityEvent start;

    [SerializeField]
    UnityEvent update;

    // Start is called before the first frame update
    void Start()
    {
        start.Invoke();
    }

    // Update is called once per frame
    void Update()
    {
        update.Invoke();
    }
}

using UnityEngine;

/// <summary>
/// Shows a confirm dialog and quits the app; Application.Quit has no effect in the editor.
/// </summary>
public class ExitButton : MonoBehaviour {

    public GameObject AskGUI;

    void Start () {
		
	}
    public void ShowGUI()
    {
        AskGUI.SetActive(true);
    }
    public void quit()
    {
        Application.Quit();
    }
    
    // Update is called once per frame
    void Update () {
		
	}
}

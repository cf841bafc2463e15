/*
 * Runs a full-screen UI Image fade through one static instance. Activate starts a cycle. Update
 * then raises a black tint to full and fires the stored callback. It waits out stayCounter and
 * lowers the tint back to clear before going idle. Colour is black times counter, so alpha follows
 * counter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
	private bool active=false;
	private bool fadeOut=false;
	private Image rend;
	public float counter=1;
	private System.Action OnAction;
    private float stayCounter = 1;

    private static Fade instance;

    public float StayCounter { set { Debug.Log("stayCounter "+stayCounter); 
            stayCounter = value; } }
    float speed = 3;
    public float Speed { get { return speed; } set { Debug.Log("time to fade "+1/value);
            speed = value; } }

    void Awake()
    {
        instance = this;
        rend = GetComponent<Image>();
        fadeOut = false;
        stayCounter = 1;
    }
	
    public static Fade Instance { get { return instance; } }

    Color aColor = new Color(0, 0, 0, 1);

    // Update is called once per frame
    void Update()
	{
		if (active)
		{
			if (fadeOut)
			{
				counter += Time.deltaTime * speed;
				if (counter > 1)
				{
					counter = 1;
					fadeOut = false;
					if (OnAction !=null)
					{
						OnAction();
					}
				}
			}
			else
			{
				if (stayCounter <= 0)
				{
					counter -= Time.deltaTime * speed;
					if (counter < 0)
					{
						counter = 0;
						fadeOut = true;
						active = false;
						// Ending with stayCounter at 0 makes later cycles skip the hold unless
						// StayCounter is set again; Awake starts it at 1.
						stayCounter = 0;
					}

				}
				else
				{
					stayCounter -= Time.deltaTime;
				}
			}
			rend.color = aColor*counter;
		}
	}

	/// <summary>
	/// Without useDelay, counter starts at 1, so the first Update pushes it past 1 and runs the
	/// callback on that frame.
	/// </summary>
	public void Activate(System.Action onFade,bool useDelay = false)
	{
		// With useDelay the fade starts transparent and ramps to black; otherwise it starts
		// opaque.
		counter = useDelay? 0:1;
		active = true;
		fadeOut = true;
		OnAction = onFade;
	}
}

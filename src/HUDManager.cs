using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that manages the HUD.
/// </summary>
public class HUDManager : MonoBehaviour
{
    /// <summary>
    /// Object with the mesh for the ball prediction.
    /// </summary>
    public GameObject ballPrediction;

    /// <summary>
    /// Text for the home team name.
    /// </summary>
    public Text teamName;

    /// <summary>
    /// Text for the away team name.
    /// </summary>
    public Text teamName2;

    /// <summary>
    /// Text for the home team score.
    /// </summary>
    public Text teamScore;

    /// <summary>
    /// Text for the away team score.
    /// </summary>
    public Text teamScore2;

    /// <summary>
    /// Text for the home team name on changing.
    /// </summary>
    public Text playerName;

    /// <summary>
    /// Text for the away team name on changing.
    /// </summary>
    public Text playerName2;

    /// <summary>
    /// Goal image.
    /// </summary>
    public GameObject goal;

    /// <summary>
    /// Goalkick image.
    /// </summary>
    public GameObject goalKick;

    /// <summary>
    /// Corner image.
    /// </summary>
    public GameObject corner;

    /// <summary>
    /// Match clock.
    /// </summary>
    public Text clockText;

    /// <summary>
    /// Minimal time in second for the ball prediction to appear.
    /// </summary>
    private float minTimeShowing = 0.1f;

    /// <summary>
    /// Time showing the ball prediction.
    /// </summary>
    private float timeShowing = 0.1f;

    /// <summary>
    /// Disables the HUD's elements.
    /// </summary>
    void Start()
    {
        ballPrediction.SetActive(false);
    }

    /// <summary>
    /// Resets the main HUD text.
    /// </summary>
    public void ResetText()
    {
        teamScore2.text = teamScore.text = "0";
        playerName2.text = playerName.text = string.Empty;
        clockText.text = "0";
    }

    /// <summary>
    /// Shows the ball prection.
    /// </summary>
    /// <param name="destiny">The position where the ball prediction will appear.</param>
    public void ShowBallPrediction(Vector3 destiny)
    {
        ballPrediction.transform.position = destiny;
        ballPrediction.SetActive(true);
        timeShowing = 0f;
    }

    /// <summary>
    /// Shows the ball prediction.
    /// </summary>
    public void ShowBallPrediction()
    {
        Ball ball = SimpleGameManager.Instance.Ball;
        float yb = ball.Rb.velocity.y;
        float g = Physics.gravity.y;
        // Time for the ball to come back to its launch height: t = -2*vy/g. With vy = 10 and g =
        // -9.81, t ≈ 2.04 s.
        float t = -2.0f * yb / g;
        Vector3 v = ball.transform.position;
        // Only horizontal motion is projected, so the marker sits at height 0 and drag is ignored.
        Vector3 v0 = new Vector3(v.x, 0.0f, v.z);
        Vector3 vb = ball.Rb.velocity;
        Vector3 vb0 = new Vector3(vb.x, 0.0f, vb.z);
        // Example: position (0,5,0), velocity (3,10,4) gives about (6.1, 0, 8.2).
        Vector3 destiny = v0 + vb0 * t;

        ballPrediction.transform.position = destiny;
        ballPrediction.SetActive(true);
        timeShowing = 0f;
    }

    internal void clearInfo()
    {
        goal.SetActive(false);
        goalKick.SetActive(false);
        corner.SetActive(false);
    }

    /// <summary>
    /// Sets the match clock.
    /// </summary>
    /// <param name="time">The time in seconds</param>
    public void SetClock(float time)
    {
        int intTime = (int)Mathf.Floor(time);
        // Integer division; for example 125 seconds gives 2 minutes and 5 seconds, shown as
        // "02:05".
        int minute = (int)Mathf.Floor(intTime / 60);
        int second = intTime % 60;
        string minStr = minute.ToString();
        string secStr = second.ToString();

        if (minute < 10)
        {
            minStr = "0" + minStr;
        }

        if (second < 10)
        {
            secStr = "0" + secStr;
        }

        clockText.text = minStr + ":" + secStr;
    }

    /// <summary>
    /// Updates HUD logic.
    /// </summary>
    void Update()
    {
        if (ballPrediction.activeSelf)
        {
            timeShowing += Time.deltaTime;
            // The marker stays at least minTimeShowing so it is not hidden on the frame it appears
            // while the ball is still on the ground.
            if (timeShowing > minTimeShowing && SimpleGameManager.Instance.Ball.OnGround)
            {
                ballPrediction.SetActive(false);
            }
        }
    }
}

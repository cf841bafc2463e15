using UnityEngine;

/// <summary>
/// Class to control goal post's collisions.
/// </summary>
public class GoalPost : MonoBehaviour
{
    /// <summary>
    /// Hides Object.name for this component.
    /// </summary>
    public string name;
    public float multiplierBallVelocity = 0.25f;
    public int velocityForMultiplier = 40;
    /// <summary>
    /// Triggers Even Manager's "goalpost".
    /// </summary>
    /// <param name="collision">The colider.</param>
    void OnCollisionEnter(Collision collision)
    {
        // Only fires while a match manager exists, so the post can sit in scenes without one.
        if (collision.gameObject.tag == "Ball" && SimpleGameManager.Instance != null)
        {
            EventManager.TriggerEvent("goalpost", EventManager.Instance.GetEventData(null, 0, SimpleGameManager.Instance.Ball.Rb.velocity));
            // After hitting the post the ball falls under gravity again.
            SimpleGameManager.Instance.Ball.SetGravity(true);
        }
    }

    void OnCollisionExit(Collision collision)
    {
    }

    public void Update()
    {
    }
}

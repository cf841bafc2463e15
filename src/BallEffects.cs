/*
 * Shows the ball's trails and the super-shoot particle effect. Awake takes the scene's Ball with
 * its normal trail, rigidbody and child "SuperShootTrail", and Start creates the effect hidden.
 * The shoot events then choose between the super-shoot look and the normal trail, while "welcome"
 * records the trail length that normal shots restore. Update keeps the visible effect on the ball,
 * aimed against its velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallEffects : MonoBehaviour
{
    public TrailRenderer trail;
    /// <summary>
    /// Trail time captured on "welcome"; it stays 0 until then, so a normal shot before that event
    /// sets the trail time to 0.
    /// </summary>
    float originalTrailTime;
    public GameObject superShootFx;
    Ball ball;
    Rigidbody rb;
    public TrailRenderer trailSuperShoot;
    public float ballTrailDuration = 2f;

    private GamePlayer actualPlayer;
    private bool canCheck;
    string SuperShootName = "super_shoot_fx";

    private void OnEnable()
    {
        EventManager.StartListening("shoot", OnShoot);
        EventManager.StartListening("clear", OnShoot);
        EventManager.StartListening("onlyShoot", OnShoot);
        EventManager.StartListening("welcome", OnWelcome);

    }

    void Awake()
    {
        ball = GameObject.FindObjectOfType<Ball>();
        trail = ball.GetComponent<TrailRenderer>();
        rb = ball.GetComponent<Rigidbody>();
        trailSuperShoot = ball.transform.Find("SuperShootTrail").GetComponent<TrailRenderer>();
        trailSuperShoot.enabled = true;
        // With time 0 it keeps no trail points, so it shows nothing even while enabled.
        trailSuperShoot.time = 0;
    }

    void Start(){
        superShootFx = Instantiate(Resources.Load<GameObject>("PowerUpFxs/"+SuperShootName));
        superShootFx.SetActive(false);
    }

    void OnWelcome(EventData arg0)
    {
        originalTrailTime = trail.time;
    }

    private void OnDisable()
    {
        EventManager.StopListening("shoot", OnShoot);
        EventManager.StopListening("clear", OnShoot);
        EventManager.StopListening("onlyShoot", OnShoot);
        EventManager.StopListening("welcome", OnWelcome);

    }

    public void EnableTrail()
    {
        if (trail != null)
        {
            // Clear drops points left from the previous flight so the new trail does not streak
            // back from the ball's old position.
            trail.Clear();
            trail.enabled = true;
            trail.time = originalTrailTime;
        }
    }

    public void EnableSuperShootTrail()
    {
        trailSuperShoot.Clear();
        trailSuperShoot.enabled = true;
    }

    void CanCheckDelay()
    {
        canCheck = true;
    }

    void OnShoot(EventData arg0)
    {
        actualPlayer = arg0.gamePlayer;
        // Stops any trail coroutine still running from the previous shot before this shot sets up
        // its trail.
        StopAllCoroutines();

        //Enable The trail from players or bots
        if (!actualPlayer.manager.tutorial && actualPlayer.Iidd != 0 && actualPlayer.manager.PowerUpsManager.IsPowerUpActive<PowerUp_SuperShoot>(actualPlayer.GetTeam()))
        {
            // The super-shoot path needs all three conditions: not the tutorial, a shooter whose
            // Iidd is not 0, and the shooter's team holding an active PowerUp_SuperShoot;
            // otherwise the normal trail is used.
            canCheck = false;
            superShootFx.SetActive(true);
            EnableSuperShootTrail();
            
            
            Invoke("CanCheckDelay",0.16f);
            Debug.Log("EnableSuperShootTrail");
        }
        else // enable the normal trail
            {
                Debug.Log("Enable Normal Trail"); 
                EnableTrail();}
    }
    IEnumerator waitAndDestroy()
    {
        yield return new WaitForSeconds(ballTrailDuration);
        StartCoroutine(SlowTrailDisable());

        superShootFx.SetActive(false);
    }

    IEnumerator SlowTrailDisable()
    {
        float rate = trail.time / 15f;

        while (trail.time > 0)
        {
            yield return null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (trail.enabled){
            if (SimpleGameManager.Instance != null)
            {
                if (SimpleGameManager.Instance.Ball.Rb.velocity.magnitude < 0.1f)
                {
                    StartCoroutine(SlowTrailDisable());
                }
            }
        }
        //Rotate the super Shoot trail with the ball's velocity

        if(superShootFx.activeInHierarchy){
            // Builds the velocity vector component by component and negates it, so the child
            // points against the travel: velocity (0, 0, 10) gives forward (0, 0, -10).
            superShootFx.transform.GetChild(0).forward = -(Vector3.right * rb.velocity.x + Vector3.up * rb.velocity.y + Vector3.forward * rb.velocity.z);
            superShootFx.transform.position = ball.transform.position;
        }
    }

}

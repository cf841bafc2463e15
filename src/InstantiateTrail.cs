/*
 * Attaches a speed-trail effect to a player and switches it between an idle watch and a running
 * watch through the onUpdate delegate that Update calls each frame. InstantiatePlayerTrail must
 * run first: it loads the trail prefab under this object and records its starting fade time and
 * its first child, the line effect. EnableTrail arms the idle watch, and OnPlayerStill and
 * OnPlayerRunning then hand control back and forth. Stopping shrinks the trail time to zero over
 * frames before disabling the trail and lines.
 */
using System.Collections;
using UnityEngine;

public class InstantiateTrail : MonoBehaviour
{
    private string trailName = "playerTrail1";
    private TrailRenderer trail;
    private float initialTrailTime;
    private GamePlayer gp;
    private GameObject fxlines;

    /// <summary>
    /// Starts as a no-op, so Update does nothing before the trail is set up.
    /// </summary>
    private System.Action onUpdate = () => { };

    public void InstantiatePlayerTrail(GamePlayer player)
    {
        var playerTrail = Instantiate(Resources.Load("PowerUpFxs/" + trailName), transform) as GameObject;

        trail = playerTrail.GetComponent<TrailRenderer>();
        initialTrailTime = trail.time;
        gp = player;
        fxlines = playerTrail.transform.GetChild(0).gameObject;

        onUpdate = () => { };
    }

    public void StopTrail()
    {
        trail.enabled = false;
        fxlines.SetActive(false);
    }

    public void EnableTrail()
    {
        StopAllCoroutines();
        fxlines.SetActive(false);
        onUpdate = OnPlayerStill;
    }

    public void StopTrailSmooth()
    {
        onUpdate = () => { };
        StartCoroutine(stopCoroutine());
    }

    public IEnumerator stopCoroutine()
    {
        // The step is fixed from the starting time, so the fade takes about 15 frames; a time of
        // 0.3 drops by 0.02 per frame.
        var rate = trail.time / 15f;
        while (trail.time > 0f)
        {
            trail.time -= rate;
            yield return null;
        }
        StopTrail();
    }

    void Update()
    {
        onUpdate();
    }

    void OnPlayerStill()
    {
        if (gp.Mover.IsRunning)
        {
            // The threshold is a squared speed, so the trail starts only above about 0.89 units
            // per second while the team's speed power-up is active.
            if (gp.Rb.velocity.sqrMagnitude > 0.8f && gp.manager.PowerUpsManager.IsPowerUpActive<PowerUp_Speed>(gp.GetTeam()))
            {
                // Cancels any fade still running so it cannot shrink the restored trail time.
                StopAllCoroutines();
                trail.time = initialTrailTime;
                fxlines.SetActive(true);
                trail.enabled = true;
                onUpdate = OnPlayerRunning;
            }
        }
    }

    void OnPlayerRunning()
    {
        if (!gp.Mover.IsRunning || gp.Rb.velocity == Vector3.zero)
        {
            StartCoroutine(stopCoroutine());
            fxlines.SetActive(false);
            onUpdate = OnPlayerStill;
        }
    }
}

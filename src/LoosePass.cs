/*
 * Plans an intercept of an airborne ball. Update launches the player, by jump or run, once the
 * destination height is within reach. OnFixedUpdate walks the player toward GoToBall's destination
 * until it is close. The returned flag is state the caller must store and pass back.
 */
using UnityEngine;

public class LoosePass {

    private GamePlayer player;
    private Ball ball;

    private const float ARRIVE_DIST = 0.05f;
    private const float TIME_OFFSET = 0f;

    public LoosePass(GamePlayer p, Ball b ) {
        player = p;
        ball = b;
    }

    /// <summary>
    /// animationActive is passed by value, so only the return value carries the change. After
    /// launch, timeAfterAnimationCounter counts down the time left.
    /// </summary>
    public bool Update(bool animationActive, ref float timeAfterAnimationCounter, float animationDistanceOffset, ref float dist, Vector3 ballDestiny ) {
        if ( !animationActive ) {

            Debug.Log("ballDestiny.y  player.GetMaxJumpHeight() player.playerHeight " + ballDestiny.y + " " + player.GetMaxJumpHeight() + " " + player.playerHeight);

            if ( ballDestiny.y < player.GetMaxJumpHeight() && ballDestiny.y > player.playerHeight) {
                animationActive = true;

                // Covers the gap in the remaining time; for example, x from 2 to 8 in 1.5 s gives
                // 4 units/s. t must be non-zero.
                Vector3 forcedSpeedVec = GetLinearSpeed( player.transform.position.x ,  ballDestiny.x, timeAfterAnimationCounter ) * Vector3.right + 
                    GetLinearSpeed( player.transform.position.z ,  ballDestiny.z, timeAfterAnimationCounter ) * Vector3.forward;

                if ( ballDestiny.y > player.transform.position.y + player.playerHeight ) {
                    Debug.Log("jump");
                    EventManager.TriggerEvent("jump", EventManager.Instance.GetEventData(player) );
                    player.enableAreaColliders(false);
                    player.AnimationDemo.ForceAnimation("Jump Up");
                    player.SetGravity( true );
                    player.Rb.velocity = forcedSpeedVec.x * Vector3.right + Vector3.up * GetYSpeed( player.transform.position.y, ballDestiny.y - player.playerHeight, timeAfterAnimationCounter ) + forcedSpeedVec.z * Vector3.forward;
                }
                else {
                    Debug.Log("no jump");
                    player.Rb.velocity = forcedSpeedVec.normalized * player.speed;

                }

            }
        } else {
            timeAfterAnimationCounter -= Time.deltaTime;
        }

        return animationActive;
    }

    private float GetLinearSpeed(float d0, float df, float t) {
        return ( df - d0 ) / t;
    }

    /// <summary>
    /// Solves y = d0 + v0·t + ½·g·t² for v0. With g = -9.81, rising 2 units in 1 s needs v0 = 2 +
    /// 4.905 = 6.905.
    /// </summary>
    private float GetYSpeed ( float d0, float df, float t ) {
        float v0 = ( df - d0 - Physics.gravity.y * 0.5f * ( t*t ) )/ ( t) ;
        Debug.Log("GetYSpeed " + v0);
        return v0;

    }

    public void OnFixedUpdate( bool animationActive, GoToBall goToBall ) {
        if ( !animationActive ) {

            //si no hay animaci√≥n
            float sqMag = (goToBall.GetAirDestiny().x * Vector3.right + goToBall.GetAirDestiny().z * Vector3.forward - ( player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward )).sqrMagnitude;
            // Keeps steering until within about 0.22 units (squared distance 0.05) of the
            // destination, or indefinitely while none has been found. After that, horizontal
            // velocity is cleared and vertical velocity is kept.
            if (! goToBall.GetDestinyFound() || sqMag > ARRIVE_DIST ) {

                player.Mover.FixedUpdate();
            }
            else {
                //si est√° lo suficientemente cerca, que deje de caminar
                player.Rb.velocity = player.Rb.velocity.y * Vector3.up;
            }
        }
    }
}

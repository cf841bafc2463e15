/*
 * Steers a player toward the ball by installing getBallDirection as its MoveFunction from Enter
 * until Leave restores stick input. Update only advances animation; movement comes from the
 * mover's FixedUpdate reading MoveFunction.
 */
using UnityEngine;

public class GoToBall {
    
	private Ball ball;
	private GamePlayer player;
    private Vector3 airDestiny;
	
    bool destinyFound ;
	
	public GoToBall (Ball b){
        ball = b;
    }

    public Vector3 GetAirDestiny () {
        return airDestiny;
    }

    public bool GetDestinyFound () {
        return destinyFound;
    }

	public void Enter (GamePlayer gp) {

        player = gp;
        
        player.Mover.MoveFunction = getBallDirection;
		destinyFound = false;

    }

	public void Leave () {
        destinyFound = false;
        player.Mover.MoveFunction = player.Mover.InputMove;
    }

	public void Update () {
        player.Mover.UpdateAnimation();
    }

    /// <summary>
    /// A ball that is moving vertically and is at or above jump height is chased at its predicted
    /// reachable point, computed once per Enter and latched by destinyFound. Otherwise the target
    /// is the ball's current flat position. Returns an unnormalized flat offset.
    /// </summary>
    protected Vector3 getBallDirection (){

                //calcular la posicion futura de la pelota

                if (ball.Rb.velocity.y != 0){
                    if (!(ball.transform.position.y < player.GetMaxJumpHeight())){
                        if (!destinyFound)
                        {
                            destinyFound = true;
                            airDestiny = GetDestinyPoint();
                            airDestiny = airDestiny.x * Vector3.right + airDestiny.z * Vector3.forward;
                        }

                        return airDestiny.x * Vector3.right + airDestiny.z * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
                    }
                }

                return ball.transform.position.x * Vector3.right + ball.transform.position.z * Vector3.forward - (player.transform.position.x * Vector3.right + player.transform.position.z * Vector3.forward);
    }


    /// <summary>
    /// Targets the moment the ball passes 0.1 below the player's maximum jump height.
    /// </summary>
    private Vector3 GetDestinyPoint () {
        float t = ball.GetTimeToPosition( player.GetMaxJumpHeight() - 0.1f ) ;
        return ball.getPositionToTime( t );
    }
}

/*
 * A timed run that moves only along x toward the player's goal point and lets button presses
 * trigger loose-ball actions when the ball is within kicking range. Movement and the timeout come
 * from GamePlayerState_GoToBallAWhile. Update runs the base logic first, then checks one button
 * per frame in the order shot, lob, pass, deep pass, passing the button name in FSMData.
 */
using UnityEngine;

public class GamePlayerState_GoForwardAWhile : GamePlayerState_GoToBallAWhile {
    public override void Enter(FSMData data = null) {
        base.Enter(data);
    }

    public override void Leave() {
        base.Leave();
    }

    /// <summary>
    /// The z component is zero, so the player keeps its current z and runs only along x toward the
    /// goal point.
    /// </summary>
    protected override Vector3 getBallDirection() {
        return player.goalPointTransform.position.x * Vector3.right - player.transform.position.x * Vector3.right;
    }
    protected override void Update() {
        base.Update();
        if (player.PlayerInput.GetButtonDown("shot")) {
            // maxLooseKickingDistance is compared with a squared distance, so it acts as a squared
            // range.
            if ((transform.position - SimpleGameManager.Instance.Ball.transform.position).sqrMagnitude < player.maxLooseKickingDistance) {
                FSMData data = new FSMData("shot");
                data.BoolData = true;
                player.SetState<GamePlayerState_LooseBallStrike>(data);
            }
        } else if (player.PlayerInput.GetButtonDown("lob")) {
            // A lob also requires the ball to allow shooting, while shot, pass and deep pass check
            // only distance.
            if (player.manager.Ball.ShootingAllowed) {
                if ((transform.position - player.manager.Ball.transform.position).sqrMagnitude < player.maxLooseKickingDistance) {
                    FSMData data = new FSMData("lob");
                    data.BoolData = false;
                    player.SetState<GamePlayerState_LooseLobbing>(data);
                }
            }
        } else if (player.PlayerInput.GetButtonDown("pass")) {
            FSMData data = new FSMData("pass");
            data.BoolData = false;
            if ((transform.position - player.manager.Ball.transform.position).sqrMagnitude < player.maxLooseKickingDistance) {
                player.SetState<GamePlayerState_LoosePassing>(data);
            }
        } else if (player.PlayerInput.GetButtonDown("deeppass")) {
            FSMData data = new FSMData("deeppass");
            data.BoolData = false;
            if ((transform.position - player.manager.Ball.transform.position).sqrMagnitude < player.maxLooseKickingDistance) {
                player.SetState<GamePlayerState_LooseDeepPass>(data);
            }
        }
    }
}

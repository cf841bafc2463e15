/*
 * Plays a goal celebration for one player. If the body uses gravity, Enter waits until it drops
 * below y 0; then DoCheer picks an animation and sets the Mover's move function, which FixedUpdate
 * applies each physics step. A forced animation index may arrive through IntData. Without one, the
 * camera starts following this player after followCameraTime seconds, and Leave cancels that
 * pending call. Update keeps the player facing its direction and stops any run that passes z -30,
 * switching it to a wave.
 */
using UnityEngine;
using System;

public class GamePlayerState_GoalCheer : GamePlayerState
{

    Action onUpdate;
    public float followCameraTime = 2;

    /// <summary>
    /// -1 means no forced animation; any other value replaces the random pick in the ordinary
    /// branch.
    /// </summary>
    int forced;


    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        if (player == null)
        {
            player = GetComponentInParent<GamePlayer>();
        }
        player.AddToGround();

        forced = -1;
        if (data != null)
        {
            forced = data.IntData;
        }

        if (player.Rb.useGravity)
        {
            // Polled every Update. Once the player drops below y 0, they are put back on the
            // ground and the handler swaps itself for DoCheer.
            onUpdate = delegate {
                if (player.transform.position.y < 0)
                {
                    player.AddToGround();
                    onUpdate = DoCheer;
                }
            };
        }
        else
        {
            DoCheer();
        }
        if (forced == -1)
        {
            Invoke("CameraFollow", followCameraTime);
        }
        
    }

    void CameraFollow()
    {
		player.manager.GameCamera.SetTargetGameObject(player.transform);
    }

    public override void Leave()
    {
        base.Leave();
        // Cancels every pending Invoke on this component, including CameraFollow if the state is
        // left before it fires.
        CancelInvoke();
    }

   
    public void Update()
    {
        if (onUpdate != null)
        {
            onUpdate();
        }

		player.LookAtDirection (player.FacingDirection);

        // Run cheers head to z -50, so this stops them at z -30 and switches to a wave; it runs
        // every frame, also for cheers that already stand still.
        if (player.transform.position.z < -30)
        {
            player.AnimationDemo.ForceAnimation("Waving 0");
            player.Mover.MoveFunction = delegate() { return Vector3.zero; };
        }
    }

    void FixedUpdate() {
        player.Mover.FixedUpdate(1);
    }

    void DoCheer()
    {
        // Clears the handler first so Update never calls DoCheer again.
        onUpdate = delegate () { };
		int anim;
		// A chosen cheer (Cheer above 0) is used only by the matching side: team 0 in the first
		// half, team 1 in the second. Everyone else gets a random 0..3, because the int Range
		// excludes 4, unless forced.
		if (Singleton<matchData> .Instance.Cheer > 0) {
			if ((player.GetTeam() == 0 && !SimpleGameManager.Instance.IsSecondTime ()) || (SimpleGameManager.Instance.IsSecondTime () && player.GetTeam () == 1)) {
				anim = Singleton<matchData> .Instance.Cheer;
			} else {
				anim = UnityEngine.Random.Range (0, 4);
				if (forced != -1) {
					anim = forced;
				}
			}
		} else {
			anim = UnityEngine.Random.Range (0, 4);
			if (forced != -1) {
				anim = forced;
			}
		}



        player.Mover.SetFacingMovDirection();
        player.Mover.SetAnimationMethod(-1);
        player.Mover.SetMovementMethod(0);

		// Chosen cheers stand still and return early. forced is ignored here, and values outside
		// 1..22 fall to the default dance.
		if (Singleton<matchData>.Instance.Cheer > 0) {
			if ((player.GetTeam () == 0 && !SimpleGameManager.Instance.IsSecondTime ()) || (SimpleGameManager.Instance.IsSecondTime () && player.GetTeam () == 1)) {
				switch (anim) {
				default:
					player.AnimationDemo.ForceAnimation ("Wave Hip Hop Dance");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 1:
					player.AnimationDemo.ForceAnimation ("Backflip Cheer");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 2:
					player.AnimationDemo.ForceAnimation ("Breakdance Footwork 1");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 3:
					player.AnimationDemo.ForceAnimation ("Casting Spell");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 4:
					player.AnimationDemo.ForceAnimation ("Cheering");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 5:
					player.AnimationDemo.ForceAnimation ("Chicken Dance");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 6:
					player.AnimationDemo.ForceAnimation ("Dancing");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 7:
					player.AnimationDemo.ForceAnimation ("Dancing (1)");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 8:
					player.AnimationDemo.ForceAnimation ("Dancing Running Man");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 9:
					player.AnimationDemo.ForceAnimation ("Fight Idle");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 10:
					player.AnimationDemo.ForceAnimation ("Fireball");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 11:
					player.AnimationDemo.ForceAnimation ("Hip Hop Dancing");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 12:
					player.AnimationDemo.ForceAnimation ("Hip Hop Dancing (1)");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 13:
					player.AnimationDemo.ForceAnimation ("Hip Hop Dancing (2)");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 14:
					player.AnimationDemo.ForceAnimation ("Hip Hop Dancing (3)");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 15:
					player.AnimationDemo.ForceAnimation ("Northern Soul Spin Combo");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 16:
					player.AnimationDemo.ForceAnimation ("Rapping");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 17:
					player.AnimationDemo.ForceAnimation ("Salsa Dancing");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 18:
					player.AnimationDemo.ForceAnimation ("Samba Dancing");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 19:
					player.AnimationDemo.ForceAnimation ("Silly Dancing");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 20:
					player.AnimationDemo.ForceAnimation ("Strong Gesture");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 21:
					player.AnimationDemo.ForceAnimation ("Sword And Shield Death");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				case 22:
					player.AnimationDemo.ForceAnimation ("Victory");
					player.Mover.MoveFunction = delegate() {
						return Vector3.zero; 
					};
					break;
				}
				return;
			}
		}





        // Cases 0 and 1 run toward the goal's x at z -50, recomputed from the current position on
        // each call; e.g. goal x 40 and a player at (30,0,-10) give (10,0,-40).
        switch (anim){
            case 0:
                player.AnimationDemo.ForceAnimation("cheer run 0");
                player.Mover.MoveFunction = delegate() { return player.getGoalPoint().x * Vector3.right + Vector3.forward * -50 - player.transform.position; };
                break;
            case 1:
                player.AnimationDemo.ForceAnimation("cheer run 1");
                player.Mover.MoveFunction = delegate () { return player.getGoalPoint().x * Vector3.right + Vector3.forward * -50 - player.transform.position; };
                break;
            case 2:
                player.AnimationDemo.ForceAnimation("Waving 0");
                player.Mover.MoveFunction = delegate () { return Vector3.zero; };
                break;
            default:
                player.AnimationDemo.ForceAnimation("cheer run 2");
                player.Mover.MoveFunction = delegate () { return Vector3.zero; };
                break;
        }
    }


}

/*
 * Referee actor: Init sets up physics, a state machine over RefereeState components and a mover,
 * and places the model at the manager's model height. SetSide mirrors the Normal state's offsets
 * to suit the side.
 */
using UnityEngine;

public class Referee : Human
{
	private FiniteStateMachine<RefereeState> stateMachine;

	public void SetState<T>(FSMData data = null)
	{
		stateMachine.SetState<T>(data);
	}

	public override void Init(SimpleGameManager manager)
	{
		base.Init(manager);
		Rb = GetComponent<Rigidbody>();
		Rb.velocity = Vector3.zero;
		Rb.angularVelocity = Vector3.zero;
		stateMachine = new FiniteStateMachine<RefereeState>(base.gameObject);
		Mover = new GamePlayerMover(this);
		// Keeps the model's x and z and sets its height to manager.modelYOffset.
		modelTransform.position = modelTransform.position.x * Vector3.right + modelTransform.position.z * Vector3.forward + Vector3.up * manager.modelYOffset;
	}

	internal void SetSide(int side)
	{
		RefereeState_Normal refereeState_Normal = (RefereeState_Normal)stateMachine.GetState<RefereeState_Normal>();
		// Side 0 becomes -1 and is then negated, so side 0 gives +1 and side 1 gives -1. With the
		// defaults, side 0 gives offset +5 and inicialPointXOffset -100.
		if (side == 0)
		{
			side = -1;
		}
		side *= -1;
		refereeState_Normal.offset = Mathf.Abs(refereeState_Normal.offset) * (float)side;
		refereeState_Normal.inicialPointXOffset = Mathf.Abs(refereeState_Normal.inicialPointXOffset) * (float)side * -1f;
	}
}

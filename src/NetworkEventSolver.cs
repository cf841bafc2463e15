using UnityEngine;

/// <summary>
/// Base of the components that play on a networked object what another peer reports for it: a
/// state of its state machine with its parameter, an animation event or a state number.
/// </summary>
public abstract class NetworkEventSolver : MonoBehaviour
{
	public abstract void SolveGameObjectStateEvent(ushort state, ushort param);

	public abstract void SolveAnimationEvent(ushort msg);

	public abstract void SolveStateNumber(ushort msg);
}

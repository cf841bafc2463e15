/*
 * Base for referee states; Awake caches the parent Referee for subclasses.
 */
using UnityEngine;

public class RefereeState : State
{
	protected Referee player;

	public virtual void Awake()
	{
		player = GetComponentInParent<Referee>();
	}

	public virtual void OnPlayerTriggerEnter(Collider other)
	{
	}
}

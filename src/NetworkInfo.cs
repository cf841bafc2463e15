using UnityEngine;

/// <summary>
/// Network identity of one cube (a player or the ball): its id in the context, who has authority
/// over it and the sequences that order authority changes (see AuthoritySystem), and the last
/// state received for it, which the remote states steer towards. Authority index is client index
/// + 1; 0 means no client.
/// </summary>
public class NetworkInfo : MonoBehaviour
{
	public MultiplayerContext m_context;
	public int m_cubeId;

	public GameObject smoothed;                     // the object whose rotation is sent and shown (the model of a player)
	public GameObject touching;                     // child whose trigger reports contacts (Touching)

	public ushort AnimationState;
	public ushort StateNumber;

	public Vector3 LastPosition;
	public Vector3 LastVelocity;
	public Quaternion LastRotation = Quaternion.identity;

	int authorityIndex;
	ushort authoritySequence;
	ushort ownershipSequence;
	bool confirmed;
	int holdClientIndex = -1;

	void Awake()
	{
		if (smoothed == null)
		{
			smoothed = gameObject;
		}
		if (touching == null)
		{
			touching = new GameObject("Touching");
			touching.transform.SetParent(transform, false);
			touching.AddComponent<Touching>();
		}
	}

	/// <summary>
	/// Ties the cube to its context under this id. Authority is kept; the ownership sequence
	/// starts again from the value given.
	/// </summary>
	public void Initialize(MultiplayerContext context, int cubeId, ushort ownershipSequence)
	{
		m_context = context;
		m_cubeId = cubeId;
		this.ownershipSequence = ownershipSequence;

		Touching touch = touching.GetComponent<Touching>();
		if (touch != null)
		{
			touch.Initialize(context, cubeId);
		}
	}

	public int GetCubeId()
	{
		return m_cubeId;
	}

	public int GetAuthorityIndex()
	{
		return authorityIndex;
	}

	/// <summary>
	/// Gives the cube to the client of this index (its authority index becomes clientIndex + 1).
	/// </summary>
	public void SetAuthorityIndex(int clientIndex)
	{
		authorityIndex = clientIndex + 1;
	}

	public ushort GetAuthoritySequence()
	{
		return authoritySequence;
	}

	public void IncreaseAuthoritySequence()
	{
		authoritySequence++;
	}

	public ushort GetOwnershipSequence()
	{
		return ownershipSequence;
	}

	/// <summary>
	/// Takes authority index and sequences as they came in a state this peer accepted, or as the
	/// context sets them.
	/// </summary>
	public void SetAuthority(int authorityIndex, ushort authoritySequence, ushort ownershipSequence)
	{
		this.authorityIndex = authorityIndex;
		this.authoritySequence = authoritySequence;
		this.ownershipSequence = ownershipSequence;
	}

	/// <summary>
	/// A client's authority over a cube is confirmed once the server sends the cube back with that
	/// client as its authority.
	/// </summary>
	public bool IsConfirmed()
	{
		return confirmed;
	}

	public void SetConfirmed(bool confirmed = true)
	{
		this.confirmed = confirmed;
	}

	/// <summary>
	/// Client index of the player holding the cube, -1 when nobody holds it.
	/// </summary>
	public int GetHoldClientIndex()
	{
		return holdClientIndex;
	}

	/// <summary>
	/// The local player holds the cube: a new ownership, which wins over the authority of others.
	/// </summary>
	public void AttachCubeToLocalPlayer()
	{
		holdClientIndex = m_context.GetClientIndex();
		ownershipSequence++;
	}

	public void DetachCubeFromPlayer()
	{
		holdClientIndex = -1;
	}
}

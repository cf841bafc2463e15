using UnityEngine;
using Network;

/// <summary>
/// The cubes of an online match (the players and the ball, last) as one peer sees them, and the
/// per-connection data that sends and receives their states: the host keeps one ConnectionData per
/// client slot (GetServerConnectionData), a guest one towards the host (GetClientConnectionData).
/// Cube states are quantized as MultiplayerContextConfiguration says, and a received state is
/// applied only where AuthoritySystem allows it. The derived class creates and places the cubes.
/// </summary>
public abstract class MultiplayerContext : MonoBehaviour
{
	/// <summary>
	/// What one peer knows of one connection: sequence numbers and acks, the states sent and
	/// received by packet sequence, the jitter buffer, how urgent each cube is to send and the most
	/// recent state of each cube the peer has acked (the baseline of deltas).
	/// </summary>
	public class ConnectionData
	{
		public Connection connection = new Connection();
		public DeltaBuffer sendDeltaBuffer;
		public DeltaBuffer receiveDeltaBuffer;
		public JitterBuffer jitterBuffer;
		public bool firstRemotePacket = true;           // no packet taken by the jitter buffer yet
		public long remoteFrameNumber = -1;             // frame of the peer played back, negative while buffering

		public float[] cubePriority;
		public bool[] acked;
		public ushort[] ackedSequence;
		public ushort[] ackedResetSequence;
		public CubeState[] ackedState;

		public ConnectionData(MultiplayerContextConfiguration configuration)
		{
			sendDeltaBuffer = new DeltaBuffer(configuration);
			receiveDeltaBuffer = new DeltaBuffer(configuration);
			jitterBuffer = new JitterBuffer(configuration);
			cubePriority = new float[configuration.NumCubes];
			acked = new bool[configuration.NumCubes];
			ackedSequence = new ushort[configuration.NumCubes];
			ackedResetSequence = new ushort[configuration.NumCubes];
			ackedState = new CubeState[configuration.NumCubes];
		}

		public void Reset()
		{
			connection.Reset();
			sendDeltaBuffer.Reset();
			receiveDeltaBuffer.Reset();
			jitterBuffer.Reset();
			firstRemotePacket = true;
			remoteFrameNumber = -1;
			for (int i = 0; i < acked.Length; i++)
			{
				cubePriority[i] = 0.0f;
				acked[i] = false;
			}
		}
	}

	const float AtRestSpeed = 0.05f;                    // m/s (and rad/s) under which a cube counts as at rest

	protected MultiplayerContextConfiguration configuration;
	protected int clientIndex;
	protected GameObject[] players;                     // the cubes by cube id

	protected Interactions interactions;

	ConnectionData clientConnectionData;
	ConnectionData[] serverConnectionData;              // by client slot; slot 0 is the host itself
	bool[] atRest;
	bool active;
	ushort resetSequence;

	/// <summary>
	/// The authority index of this peer's own cubes.
	/// </summary>
	public int AuthorityIndex
	{
		get { return clientIndex + 1; }
	}

	public virtual void SetInitialValues(MultiplayerContextConfiguration configuration)
	{
		this.configuration = configuration;
		players = new GameObject[configuration.NumCubes];
		atRest = new bool[configuration.NumCubes];
		interactions = new Interactions(configuration);

		clientConnectionData = new ConnectionData(configuration);
		serverConnectionData = new ConnectionData[configuration.MaxClients];
		for (int i = 1; i < configuration.MaxClients; i++)
		{
			serverConnectionData[i] = new ConnectionData(configuration);
		}
	}

	public void Initialize(int clientIndex)
	{
		this.clientIndex = clientIndex;
	}

	public int GetClientIndex()
	{
		return clientIndex;
	}

	public void Activate()
	{
		active = true;
	}

	public void Deactivate()
	{
		active = false;
	}

	public bool IsActive()
	{
		return active;
	}

	public void Materialize()
	{
		CreatePlayers();
		InitializeCubePositionData();
	}

	public void Dematerialize()
	{
		DestroyPlayers();
	}

	/// <summary>
	/// Starts the exchange of states over: every connection forgets its packets, acks and
	/// baselines, contacts are cleared and the derived class puts its cubes back.
	/// </summary>
	public void Reset()
	{
		clientConnectionData.Reset();
		for (int i = 1; i < serverConnectionData.Length; i++)
		{
			serverConnectionData[i].Reset();
		}
		interactions = new Interactions(configuration);
		InitializeCubePositionData();
	}

	public ushort GetResetSequence()
	{
		return resetSequence;
	}

	public void SetResetSequence(ushort resetSequence)
	{
		this.resetSequence = resetSequence;
	}

	/// <summary>
	/// Null before SetInitialValues and for slot 0.
	/// </summary>
	public ConnectionData GetServerConnectionData(int clientIndex)
	{
		return serverConnectionData != null ? serverConnectionData[clientIndex] : null;
	}

	public ConnectionData GetClientConnectionData()
	{
		return clientConnectionData;
	}

	public GameObject GetCube(int cubeId)
	{
		return players[cubeId];
	}

	/// <summary>
	/// This peer becomes the authority of the cube. The raised authority sequence makes the change
	/// win on the other peers; a guest's claim counts as confirmed once the host sends it back.
	/// </summary>
	public void TakeAuthorityOverObject(NetworkInfo networkInfo)
	{
		networkInfo.SetAuthority(AuthorityIndex, networkInfo.GetAuthoritySequence(), networkInfo.GetOwnershipSequence());
		networkInfo.IncreaseAuthoritySequence();
		networkInfo.SetConfirmed(clientIndex == 0);
	}

	/// <summary>
	/// The cubes of a client that left go back to no authority.
	/// </summary>
	public void ResetAuthorityForClientCubes(int clientIndex)
	{
		for (int i = 0; players != null && i < players.Length; i++)
		{
			if (players[i] == null)
				continue;
			NetworkInfo networkInfo = players[i].GetComponent<NetworkInfo>();
			if (networkInfo.GetAuthorityIndex() == clientIndex + 1)
			{
				networkInfo.SetAuthority(0, (ushort)(networkInfo.GetAuthoritySequence() + 1), networkInfo.GetOwnershipSequence());
				networkInfo.DetachCubeFromPlayer();
			}
		}
	}

	public void OnTouchStart(int cubeId, int otherCubeId)
	{
		interactions.AddInteraction((ushort)cubeId, (ushort)otherCubeId);
	}

	public void OnTouchFinish(int cubeId, int otherCubeId)
	{
		interactions.RemoveInteraction((ushort)cubeId, (ushort)otherCubeId);
	}

	/// <summary>
	/// A cube whose body has (almost) stopped is at rest: it is sent as inactive, so no
	/// prediction is tried for it.
	/// </summary>
	public void CheckForAtRestObjects()
	{
		for (int i = 0; i < players.Length; i++)
		{
			Rigidbody body = players[i] != null ? players[i].GetComponent<Rigidbody>() : null;
			atRest[i] = body != null && body.velocity.magnitude < AtRestSpeed && body.angularVelocity.magnitude < AtRestSpeed;
		}
	}

	/// <summary>
	/// Each step every cube this peer sends gains priority, twice as much while it touches another
	/// cube. Sending a cube resets its priority (ResetCubePriority), so a cube left out of a full
	/// packet goes first in a later one.
	/// </summary>
	public void UpdateCubePriority()
	{
		UpdateCubePriority(clientConnectionData);
		for (int i = 1; i < serverConnectionData.Length; i++)
		{
			UpdateCubePriority(serverConnectionData[i]);
		}
	}

	void UpdateCubePriority(ConnectionData connectionData)
	{
		for (int i = 0; i < players.Length; i++)
		{
			connectionData.cubePriority[i] += IsTouching(i) ? 2.0f : 1.0f;
		}
	}

	bool IsTouching(int cubeId)
	{
		byte[] touches = interactions.GetInteractions(cubeId).interactions;
		for (int i = 0; i < touches.Length; i++)
		{
			if (touches[i] != 0)
				return true;
		}
		return false;
	}

	public void ResetCubePriority(ConnectionData connectionData, int numCubes, int[] cubeIds)
	{
		for (int i = 0; i < numCubes; i++)
		{
			connectionData.cubePriority[cubeIds[i]] = 0.0f;
		}
	}

	/// <summary>
	/// Picks at most numStateUpdates cubes, highest priority first (the lower id on a tie), and
	/// gives their current states; numStateUpdates becomes the number picked. The host sends every
	/// cube; a guest only those it has authority over, as the host takes no others from it.
	/// </summary>
	public void GetMostImportantCubeStateUpdates(ConnectionData connectionData, ref int numStateUpdates, ref int[] cubeIds, ref CubeState[] cubeState)
	{
		int maxStateUpdates = numStateUpdates;
		bool[] picked = new bool[players.Length];
		numStateUpdates = 0;
		while (numStateUpdates < maxStateUpdates)
		{
			int best = -1;
			for (int i = 0; i < players.Length; i++)
			{
				if (picked[i] || players[i] == null)
					continue;
				if (clientIndex != 0 && players[i].GetComponent<NetworkInfo>().GetAuthorityIndex() != AuthorityIndex)
					continue;
				if (best == -1 || connectionData.cubePriority[i] > connectionData.cubePriority[best])
					best = i;
			}
			if (best == -1)
				break;
			picked[best] = true;
			cubeIds[numStateUpdates] = best;
			GetCubeState(best, out cubeState[numStateUpdates]);
			numStateUpdates++;
		}
	}

	/// <summary>
	/// The most recent state of the cube that the peer acked under this reset sequence, and the
	/// sequence of the packet that carried it. False when there is none.
	/// </summary>
	public bool GetMostRecentAckedState(ConnectionData connectionData, int cubeId, ref ushort sequence, ushort resetSequence, ref CubeState cubeState)
	{
		if (!connectionData.acked[cubeId] || connectionData.ackedResetSequence[cubeId] != resetSequence)
			return false;
		sequence = connectionData.ackedSequence[cubeId];
		cubeState = connectionData.ackedState[cubeId];
		return true;
	}

	/// <summary>
	/// Keeps the acked state unless a newer packet of the same reset sequence was acked before.
	/// </summary>
	public void UpdateMostRecentAckedState(ConnectionData connectionData, int cubeId, ushort sequence, ushort resetSequence, ref CubeState cubeState)
	{
		if (connectionData.acked[cubeId] && connectionData.ackedResetSequence[cubeId] == resetSequence &&
			!Util.SequenceGreaterThan(sequence, connectionData.ackedSequence[cubeId]))
			return;
		connectionData.acked[cubeId] = true;
		connectionData.ackedSequence[cubeId] = sequence;
		connectionData.ackedResetSequence[cubeId] = resetSequence;
		connectionData.ackedState[cubeId] = cubeState;
	}

	/// <summary>
	/// Applies the received states that AuthoritySystem lets through: the cube takes their
	/// authority and keeps position, rotation and velocity as its last state, which the remote
	/// states steer towards. Without smoothing the body is also set to that state at once.
	/// </summary>
	public void ApplyCubeStateUpdates(int numStateUpdates, ref int[] cubeIds, ref CubeState[] cubeState, int fromClientIndex, int toClientIndex, bool applySmoothing)
	{
		for (int i = 0; i < numStateUpdates; i++)
		{
			int cubeId = cubeIds[i];
			if (!AuthoritySystem.ShouldApplyCubeUpdate(this, cubeId, cubeState[i].ownershipSequence, cubeState[i].authoritySequence,
				cubeState[i].authorityIndex, false, fromClientIndex, toClientIndex))
				continue;

			GameObject cube = players[cubeId];
			NetworkInfo networkInfo = cube.GetComponent<NetworkInfo>();
			networkInfo.SetAuthority(cubeState[i].authorityIndex, cubeState[i].authoritySequence, cubeState[i].ownershipSequence);

			float unitsPerMeter = configuration.UnitsPerMeter;
			networkInfo.LastPosition = new Vector3(cubeState[i].position_x, cubeState[i].position_y, cubeState[i].position_z) / unitsPerMeter;
			networkInfo.LastVelocity = new Vector3(cubeState[i].linear_velocity_x, cubeState[i].linear_velocity_y, cubeState[i].linear_velocity_z) / unitsPerMeter;
			networkInfo.LastRotation = SmallestThreeToQuaternion(cubeState[i].rotation_largest, cubeState[i].rotation_a, cubeState[i].rotation_b, cubeState[i].rotation_c);

			if (!applySmoothing)
			{
				cube.transform.position = networkInfo.LastPosition;
				networkInfo.smoothed.transform.rotation = networkInfo.LastRotation;
				Rigidbody body = cube.GetComponent<Rigidbody>();
				body.velocity = networkInfo.LastVelocity;
				body.angularVelocity = new Vector3(cubeState[i].angular_velocity_x, cubeState[i].angular_velocity_y, cubeState[i].angular_velocity_z) / unitsPerMeter;
			}
		}
	}

	/// <summary>
	/// The cube's state in network units: position and velocities of its body, clamped to the
	/// bounds of the configuration, and the rotation of its smoothed object.
	/// </summary>
	void GetCubeState(int cubeId, out CubeState state)
	{
		GameObject cube = players[cubeId];
		NetworkInfo networkInfo = cube.GetComponent<NetworkInfo>();
		Rigidbody body = cube.GetComponent<Rigidbody>();

		state = CubeState.defaults;
		state.active = !atRest[cubeId];
		state.authorityIndex = networkInfo.GetAuthorityIndex();
		state.authoritySequence = networkInfo.GetAuthoritySequence();
		state.ownershipSequence = networkInfo.GetOwnershipSequence();

		Vector3 position = cube.transform.position;
		state.position_x = Quantize(position.x, configuration.PositionBound);
		state.position_y = Quantize(position.y, configuration.PositionBound);
		state.position_z = Quantize(position.z, configuration.PositionBound);

		QuaternionToSmallestThree(networkInfo.smoothed.transform.rotation, out state.rotation_largest, out state.rotation_a, out state.rotation_b, out state.rotation_c);

		Vector3 velocity = body.velocity;
		state.linear_velocity_x = Quantize(velocity.x, configuration.LinearVelocityBound);
		state.linear_velocity_y = Quantize(velocity.y, configuration.LinearVelocityBound);
		state.linear_velocity_z = Quantize(velocity.z, configuration.LinearVelocityBound);

		Vector3 angularVelocity = body.angularVelocity;
		state.angular_velocity_x = Quantize(angularVelocity.x, configuration.AngularVelocityBound);
		state.angular_velocity_y = Quantize(angularVelocity.y, configuration.AngularVelocityBound);
		state.angular_velocity_z = Quantize(angularVelocity.z, configuration.AngularVelocityBound);
	}

	int Quantize(float value, int bound)
	{
		return Mathf.Clamp(Mathf.RoundToInt(value * configuration.UnitsPerMeter), -bound, bound);
	}

	/// <summary>
	/// Smallest three: the index of the largest component (x, y, z, w), made positive, and the
	/// other three in order, each from [-1/sqrt 2, 1/sqrt 2] to RotationBits bits.
	/// </summary>
	void QuaternionToSmallestThree(Quaternion rotation, out uint largest, out uint a, out uint b, out uint c)
	{
		float[] q = { rotation.x, rotation.y, rotation.z, rotation.w };
		float length = Mathf.Sqrt(q[0] * q[0] + q[1] * q[1] + q[2] * q[2] + q[3] * q[3]);
		largest = 0;
		for (uint i = 1; i < 4; i++)
		{
			if (Mathf.Abs(q[i]) > Mathf.Abs(q[largest]))
				largest = i;
		}
		float sign = q[largest] < 0.0f ? -1.0f : 1.0f;
		uint[] packed = new uint[3];
		for (uint i = 0, j = 0; i < 4; i++)
		{
			if (i == largest)
				continue;
			packed[j++] = QuantizeRotation(sign * q[i] / length);
		}
		a = packed[0];
		b = packed[1];
		c = packed[2];
	}

	Quaternion SmallestThreeToQuaternion(uint largest, uint a, uint b, uint c)
	{
		float[] small = { DequantizeRotation(a), DequantizeRotation(b), DequantizeRotation(c) };
		float[] q = new float[4];
		float sum = 0.0f;
		for (uint i = 0, j = 0; i < 4; i++)
		{
			if (i == largest)
				continue;
			q[i] = small[j++];
			sum += q[i] * q[i];
		}
		q[largest] = Mathf.Sqrt(Mathf.Max(0.0f, 1.0f - sum));
		return new Quaternion(q[0], q[1], q[2], q[3]);
	}

	uint QuantizeRotation(float value)
	{
		int max = (1 << configuration.RotationBits) - 1;
		float normalized = (value * Mathf.Sqrt(2.0f) + 1.0f) * 0.5f;
		return (uint)Mathf.Clamp(Mathf.RoundToInt(normalized * max), 0, max);
	}

	float DequantizeRotation(uint value)
	{
		int max = (1 << configuration.RotationBits) - 1;
		return ((float)value / max * 2.0f - 1.0f) / Mathf.Sqrt(2.0f);
	}

	protected int GetTouchingLayer()
	{
		return LayerMask.NameToLayer("Touching");
	}

	/// <summary>
	/// Fills the empty slots of players with the cubes, each with a NetworkInfo initialized with
	/// its cube id.
	/// </summary>
	protected abstract void CreatePlayers();

	protected abstract void DestroyPlayers();

	/// <summary>
	/// Puts the cubes at their starting places; runs once they exist and on every Reset.
	/// </summary>
	protected abstract void InitializeCubePositionData();
}

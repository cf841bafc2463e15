using UnityEngine.Networking;

/// <summary>
/// Settings that host and guest must share. The defaults hold from construction, so they can be
/// read in Awake; the team fields are filled in later from the initialization values exchanged
/// (PrimitiveUpdateConfiguration). Positions and velocities are sent as integers in
/// 1/UnitsPerMeter units.
/// </summary>
public class MultiplayerContextConfiguration
{
    public int MaxClients = 2;                      // slot 0 is the host, slot 1 the guest
    public int MaxPacketSize = 1200;                // bytes
    public int FragmentSize = 500;                  // bytes, below MaxPacketSize
    public QosType QoS = QosType.Unreliable;        // channel of state updates and server info: acks are our own

    public int NumCubes = 15;                       // 7 + 7 players and the ball, last
    public int NumLocalCubes = 7;
    public int NumRemoteCubes = 7;
    public int NumNeutralCubes = 1;
    public int MaxStateUpdates = 32;                // cube states per packet at most

    public int NumJitterBufferFrames = 4;           // playback delay of the jitter buffer, in frames
    public float PhysicsFrameRate = 1.0f / 0.03f;   // Host sets Time.fixedDeltaTime = 0.03
    public int UnitsPerMeter = 100;

    public int MaxBaselineDifference = 128;         // sequences; below DeltaBuffer.Size
    public int PositionDeltaMax = 511;              // largest delta sent in the short form, in units
    public int LinearVelocityDeltaMax = 511;
    public int AngularVelocityDeltaMax = 511;
    public int PositionBound = 256 * 100;           // |position component| at most, in units (256 m)
    public int LinearVelocityBound = 128 * 100;     // in units per second
    public int AngularVelocityBound = 128 * 100;
    public int RotationBits = 9;                    // bits of each smallest-three rotation component

    public float PushOutVelocity = 10.0f;           // Rigidbody.maxDepenetrationVelocity of the cubes

    public int HostFormation;
    public int GuestFormation;
    public int HostCountry;
    public int GuestCountry;
}

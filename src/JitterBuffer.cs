using Network;

/// <summary>
/// Holds decoded state update packets by the sender's frame number until the receiver plays
/// them back, NumJitterBufferFrames behind the first frame received, so packets arriving unevenly
/// are used at an even rate. AddStateUpdatePacket reads and decodes a packet (against the
/// receive delta buffer, as Host.ProcessStateUpdatePacket does) and keeps a copy, since the
/// caller reuses its receive buffer.
/// </summary>
public class JitterBuffer
{
    public const int Size = 64;                 // frames held at most

    MultiplayerContextConfiguration configuration;
    SequenceBuffer32<JitterBufferEntry> entries = new SequenceBuffer32<JitterBufferEntry>(Size);
    JitterBufferEntry packet = new JitterBufferEntry();
    PacketSerializer packetSerializer;
    ReadStream readStream = new ReadStream();
    Prediction prediction;

    bool started;
    long startFrame;
    double time;                                // seconds since Start

    public JitterBuffer(MultiplayerContextConfiguration configuration)
    {
        this.configuration = configuration;
        packetSerializer = new PacketSerializer(configuration);
        prediction = new Prediction(configuration);
        packet.Initialize(configuration);
        foreach (JitterBufferEntry entry in entries.Entries)
        {
            entry.Initialize(configuration);
        }
    }

    /// <summary>
    /// False (nothing kept) when the packet does not read, a baseline it needs is missing, its
    /// frame is already held, or it comes more than NumJitterBufferFrames after its playback
    /// time. frameNumber is the packet's frame once its header was read.
    /// </summary>
    public bool AddStateUpdatePacket(byte[] packetData, DeltaBuffer receiveDeltaBuffer, ushort resetSequence, out long frameNumber)
    {
        frameNumber = 0;
        readStream.Start(packetData);
        try
        {
            packetSerializer.ReadStateUpdatePacket(readStream, out packet.packetHeader, out packet.numStateUpdates, packet.cubeIds, packet.notChanged, packet.hasDelta,
                packet.perfectPrediction, packet.hasPredictionDelta, packet.baselineSequence, packet.cubeState, packet.cubeDelta, packet.predictionDelta);
        }
        catch (SerializeException)
        {
            return false;
        }
        finally
        {
            readStream.Finish();
        }

        frameNumber = packet.packetHeader.frameNumber;
        if (entries.Find(packet.packetHeader.frameNumber) != null)
            return false;
        if (started && frameNumber + configuration.NumJitterBufferFrames < startFrame + (long)(time * configuration.PhysicsFrameRate))
            return false;
        if (!Decode(receiveDeltaBuffer, resetSequence))
            return false;

        JitterBufferEntry entry = entries.Insert(packet.packetHeader.frameNumber);
        entry.packetHeader = packet.packetHeader;
        entry.numAvatarStates = 0;
        entry.numStateUpdates = packet.numStateUpdates;
        System.Array.Copy(packet.cubeIds, entry.cubeIds, packet.numStateUpdates);
        System.Array.Copy(packet.notChanged, entry.notChanged, packet.numStateUpdates);
        System.Array.Copy(packet.hasDelta, entry.hasDelta, packet.numStateUpdates);
        System.Array.Copy(packet.perfectPrediction, entry.perfectPrediction, packet.numStateUpdates);
        System.Array.Copy(packet.hasPredictionDelta, entry.hasPredictionDelta, packet.numStateUpdates);
        System.Array.Copy(packet.baselineSequence, entry.baselineSequence, packet.numStateUpdates);
        System.Array.Copy(packet.cubeState, entry.cubeState, packet.numStateUpdates);
        System.Array.Copy(packet.cubeDelta, entry.cubeDelta, packet.numStateUpdates);
        System.Array.Copy(packet.predictionDelta, entry.predictionDelta, packet.numStateUpdates);
        return true;
    }

    /// <summary>
    /// Starts the playback clock at frameNumber (negative before the sender's frame 0).
    /// </summary>
    public void Start(long frameNumber)
    {
        started = true;
        startFrame = frameNumber;
        time = 0.0;
    }

    /// <summary>
    /// The packet of this frame, handed out once, or null when none arrived for it.
    /// </summary>
    public JitterBufferEntry GetEntry(uint frameNumber)
    {
        JitterBufferEntry entry = entries.Find(frameNumber);
        if (entry != null)
            entries.Remove(frameNumber);
        return entry;
    }

    /// <summary>
    /// Moves the playback clock on once started; packets too late for it are refused.
    /// </summary>
    public void AdvanceTime(float deltaTime)
    {
        if (started)
            time += deltaTime;
    }

    public void Reset()
    {
        entries.Reset();
        started = false;
        startFrame = 0;
        time = 0.0;
    }

    /// <summary>
    /// Rebuilds absolute cube states from the baselines in the delta buffer, predicted cubes
    /// first and then not-changed and delta cubes, like MultiplayerApplication.DecodePrediction
    /// and DecodeNotChangedAndDeltas. False at the first missing baseline.
    /// </summary>
    bool Decode(DeltaBuffer deltaBuffer, ushort resetSequence)
    {
        CubeState baseline = CubeState.defaults;
        for (int i = 0; i < packet.numStateUpdates; i++)
        {
            if (!packet.perfectPrediction[i] && !packet.hasPredictionDelta[i])
                continue;
            if (!deltaBuffer.GetCubeState(packet.baselineSequence[i], resetSequence, packet.cubeIds[i], ref baseline))
                return false;
            int ticks = Util.BaselineDifference(packet.packetHeader.sequence, packet.baselineSequence[i]);
            CubeDelta error = packet.hasPredictionDelta[i] && !packet.perfectPrediction[i] ? packet.predictionDelta[i] : new CubeDelta();
            int px, py, pz, vx, vy, vz, ax, ay, az;
            prediction.PredictBallistic(ticks, baseline.position_x, baseline.position_y, baseline.position_z,
                baseline.linear_velocity_x, baseline.linear_velocity_y, baseline.linear_velocity_z,
                baseline.angular_velocity_x, baseline.angular_velocity_y, baseline.angular_velocity_z,
                out px, out py, out pz, out vx, out vy, out vz, out ax, out ay, out az);
            packet.cubeState[i].position_x = px + error.position_delta_x;
            packet.cubeState[i].position_y = py + error.position_delta_y;
            packet.cubeState[i].position_z = pz + error.position_delta_z;
            packet.cubeState[i].linear_velocity_x = vx + error.linear_velocity_delta_x;
            packet.cubeState[i].linear_velocity_y = vy + error.linear_velocity_delta_y;
            packet.cubeState[i].linear_velocity_z = vz + error.linear_velocity_delta_z;
            packet.cubeState[i].angular_velocity_x = ax + error.angular_velocity_delta_x;
            packet.cubeState[i].angular_velocity_y = ay + error.angular_velocity_delta_y;
            packet.cubeState[i].angular_velocity_z = az + error.angular_velocity_delta_z;
        }

        for (int i = 0; i < packet.numStateUpdates; i++)
        {
            if (!packet.notChanged[i] && !packet.hasDelta[i])
                continue;
            if (!deltaBuffer.GetCubeState(packet.baselineSequence[i], resetSequence, packet.cubeIds[i], ref baseline))
                return false;
            if (packet.notChanged[i])
            {
                packet.cubeState[i] = baseline;
                continue;
            }
            CubeDelta delta = packet.cubeDelta[i];
            packet.cubeState[i].position_x = baseline.position_x + delta.position_delta_x;
            packet.cubeState[i].position_y = baseline.position_y + delta.position_delta_y;
            packet.cubeState[i].position_z = baseline.position_z + delta.position_delta_z;
            packet.cubeState[i].linear_velocity_x = baseline.linear_velocity_x + delta.linear_velocity_delta_x;
            packet.cubeState[i].linear_velocity_y = baseline.linear_velocity_y + delta.linear_velocity_delta_y;
            packet.cubeState[i].linear_velocity_z = baseline.linear_velocity_z + delta.linear_velocity_delta_z;
            packet.cubeState[i].angular_velocity_x = baseline.angular_velocity_x + delta.angular_velocity_delta_x;
            packet.cubeState[i].angular_velocity_y = baseline.angular_velocity_y + delta.angular_velocity_delta_y;
            packet.cubeState[i].angular_velocity_z = baseline.angular_velocity_z + delta.angular_velocity_delta_z;
        }
        return true;
    }
}

/*
 * Turns the game's four network messages into a bit stream and back: initialization name/value
 * lists, system events, per-slot server info and per-cube state updates. Each public Write method
 * writes its fields in a fixed order, and the matching Read method reads the same fields in the
 * same order, so a change to one side must be mirrored on the other. The private helpers give the
 * wire forms shared by all four packets: counts bounded by MaxCount, nullable arrays and strings
 * behind a presence bit, raw 32-bit ints and floats, 64-bit ids as two 32-bit halves, and cube
 * deltas in a short or a full form. The configuration given to the constructor fixes the ranges
 * for cube ids, client slots, rotation, positions and velocities, so writer and reader need equal
 * configuration values for the bits to line up.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Network;
using UnityEngine;

/// <summary>
/// Writes and reads the four packet types. Every packet starts with its PacketType in the first 8
/// bits and carries its own counts and lengths, so it reads back from a buffer longer than itself.
/// Each Read* gives back, field for field, what the matching Write* was given (a null list is
/// written as empty). Cube values are bounded by MultiplayerContextConfiguration; a value out of
/// range, a wrong packet type or a truncated packet throws SerializeException.
/// </summary>
public class PacketSerializer
{
    /// <summary>
    /// One named entry of the initialization packet. The name goes through WriteString, so a null
    /// name reads back as null. The other five Init structs have the same shape for their value
    /// kinds.
    /// </summary>
    public struct InitIntValue
    {
        public string name;
        public int value;

        public InitIntValue(string name, int value)
        {
            this.name = name;
            this.value = value;
        }
    }

    /// <summary>
    /// The array may be null; WriteIntArray marks it with a presence bit, so the reader gives back
    /// null and not an empty array.
    /// </summary>
    public struct InitIntArrayValue
    {
        public string name;
        public int[] value;

        public InitIntArrayValue(string name, int[] value)
        {
            this.name = name;
            this.value = value;
        }
    }

    public struct InitFloatValue
    {
        public string name;
        public float value;

        public InitFloatValue(string name, float value)
        {
            this.name = name;
            this.value = value;
        }
    }

    public struct InitFloatArrayValue
    {
        public string name;
        public float[] value;

        public InitFloatArrayValue(string name, float[] value)
        {
            this.name = name;
            this.value = value;
        }
    }

    public struct InitStringValue
    {
        public string name;
        public string value;

        public InitStringValue(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
    }

    public struct InitStringArrayValue
    {
        public string name;
        public string[] value;

        public InitStringArrayValue(string name, string[] value)
        {
            this.name = name;
            this.value = value;
        }
    }

    /// <summary>
    /// Shared by WriteCount and ReadCount, so the writer and the reader of a count always use the
    /// same range.
    /// </summary>
    const int MaxCount = 65535;                 // longest list, array or string (in UTF-8 bytes)

    /// <summary>
    /// Both fields sit at offset 0. Setting f and reading u gives the float's raw 32-bit pattern,
    /// and the reverse turns those bits back into the same float.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    struct FloatBits
    {
        [FieldOffset(0)] public float f;
        [FieldOffset(0)] public uint u;
    }

    /// <summary>
    /// Supplies the ranges used by the server info and state update methods; an instance on the
    /// reading side with other values would read counts and bounds differently.
    /// </summary>
    protected MultiplayerContextConfiguration configuration;

    public PacketSerializer(MultiplayerContextConfiguration configuration)
    {
        this.configuration = configuration;
    }

    // ---------------------------------------------------------------- initialization

    public void WriteInitializationPacket(WriteStream stream, List<InitIntValue> intValues, List<InitIntArrayValue> intArrayValues,
        List<InitFloatValue> floatValues, List<InitFloatArrayValue> floatArrayValues,
        List<InitStringValue> stringValues, List<InitStringArrayValue> stringArrayValues, bool lastMessage)
    {
        // After the type and the lastMessage flag come six sections, each a count followed by that
        // many name/value pairs, in the fixed order int, int array, float, float array, string,
        // string array.
        WritePacketType(stream, PacketType.Initialization);
        stream.WriteBool(lastMessage);

        // A null list writes a count of 0, and the loop condition skips it, so the reader sees an
        // empty section.
        WriteCount(stream, intValues == null ? 0 : intValues.Count);
        for (int i = 0; intValues != null && i < intValues.Count; i++)
        {
            WriteString(stream, intValues[i].name);
            WriteInt32(stream, intValues[i].value);
        }

        WriteCount(stream, intArrayValues == null ? 0 : intArrayValues.Count);
        for (int i = 0; intArrayValues != null && i < intArrayValues.Count; i++)
        {
            WriteString(stream, intArrayValues[i].name);
            WriteIntArray(stream, intArrayValues[i].value);
        }

        WriteCount(stream, floatValues == null ? 0 : floatValues.Count);
        for (int i = 0; floatValues != null && i < floatValues.Count; i++)
        {
            WriteString(stream, floatValues[i].name);
            WriteFloat(stream, floatValues[i].value);
        }

        WriteCount(stream, floatArrayValues == null ? 0 : floatArrayValues.Count);
        for (int i = 0; floatArrayValues != null && i < floatArrayValues.Count; i++)
        {
            WriteString(stream, floatArrayValues[i].name);
            float[] values = floatArrayValues[i].value;
            // Same layout as WriteIntArray but with raw float bits for each element; a null array
            // writes only a false presence bit.
            if (WriteArrayLength(stream, values))
            {
                for (int j = 0; j < values.Length; j++)
                {
                    WriteFloat(stream, values[j]);
                }
            }
        }

        WriteCount(stream, stringValues == null ? 0 : stringValues.Count);
        for (int i = 0; stringValues != null && i < stringValues.Count; i++)
        {
            WriteString(stream, stringValues[i].name);
            WriteString(stream, stringValues[i].value);
        }

        WriteCount(stream, stringArrayValues == null ? 0 : stringArrayValues.Count);
        for (int i = 0; stringArrayValues != null && i < stringArrayValues.Count; i++)
        {
            WriteString(stream, stringArrayValues[i].name);
            string[] values = stringArrayValues[i].value;
            if (WriteArrayLength(stream, values))
            {
                for (int j = 0; j < values.Length; j++)
                {
                    WriteString(stream, values[j]);
                }
            }
        }
    }

    /// <summary>
    /// Appends the values read to the lists given.
    /// </summary>
    public void ReadInitializationPacket(ReadStream stream, List<InitIntValue> intValues, List<InitIntArrayValue> intArrayValues,
        List<InitFloatValue> floatValues, List<InitFloatArrayValue> floatArrayValues,
        List<InitStringValue> stringValues, List<InitStringArrayValue> stringArrayValues, out bool lastMessage)
    {
        // Add is called on a list only when its section count is non-zero, so a null list passes
        // as long as that section arrives empty.
        ReadPacketType(stream, PacketType.Initialization);
        lastMessage = stream.ReadBool();

        int count = ReadCount(stream);
        for (int i = 0; i < count; i++)
        {
            string name = ReadString(stream);
            intValues.Add(new InitIntValue(name, ReadInt32(stream)));
        }

        count = ReadCount(stream);
        for (int i = 0; i < count; i++)
        {
            string name = ReadString(stream);
            intArrayValues.Add(new InitIntArrayValue(name, ReadIntArray(stream)));
        }

        count = ReadCount(stream);
        for (int i = 0; i < count; i++)
        {
            string name = ReadString(stream);
            floatValues.Add(new InitFloatValue(name, ReadFloat(stream)));
        }

        count = ReadCount(stream);
        for (int i = 0; i < count; i++)
        {
            string name = ReadString(stream);
            float[] values = null;
            // -1 marks an array written as null, so null and empty arrays stay distinct after the
            // round trip.
            int length = ReadArrayLength(stream);
            if (length >= 0)
            {
                values = new float[length];
                for (int j = 0; j < length; j++)
                {
                    values[j] = ReadFloat(stream);
                }
            }
            floatArrayValues.Add(new InitFloatArrayValue(name, values));
        }

        count = ReadCount(stream);
        for (int i = 0; i < count; i++)
        {
            string name = ReadString(stream);
            stringValues.Add(new InitStringValue(name, ReadString(stream)));
        }

        count = ReadCount(stream);
        for (int i = 0; i < count; i++)
        {
            string name = ReadString(stream);
            string[] values = null;
            int length = ReadArrayLength(stream);
            if (length >= 0)
            {
                values = new string[length];
                for (int j = 0; j < length; j++)
                {
                    values[j] = ReadString(stream);
                }
            }
            stringArrayValues.Add(new InitStringArrayValue(name, values));
        }
    }

    // ---------------------------------------------------------------- system event

    /// <summary>
    /// Only the payload of type is written. The affected user ids go up to the last non-zero one
    /// (unused entries are 0).
    /// </summary>
    public void WriteSystemEventPacket(WriteStream stream, ulong[] affectedUserId, int code, SystemEventType type, string message, int integer,
        int[] integers, Vector3 vec, Vector3[] vectors, bool isBroadcast)
    {
        WritePacketType(stream, PacketType.SystemEvent);
        stream.WriteBool(isBroadcast);

        // Trailing zero ids are trimmed, zeros before the last non-zero id are kept: [5, 0, 7, 0,
        // 0] writes a count of 3 and the ids 5, 0, 7.
        int numIds = affectedUserId == null ? 0 : affectedUserId.Length;
        while (numIds > 0 && affectedUserId[numIds - 1] == 0)
        {
            numIds--;
        }
        WriteCount(stream, numIds);
        for (int i = 0; i < numIds; i++)
        {
            WriteUInt64(stream, affectedUserId[i]);
        }

        WriteInt32(stream, code);
        // The type is written in the range NO_PAYLOAD to VECTOR_ARRAY, so every type sent must
        // have a value inside that range.
        stream.WriteInt((int)type, (int)SystemEventType.NO_PAYLOAD, (int)SystemEventType.VECTOR_ARRAY);
        // Only the argument named by type is written and the others are ignored; a type with no
        // case here, such as NO_PAYLOAD, ends the packet right after the type.
        switch (type)
        {
            case SystemEventType.STRING:
                WriteString(stream, message);
                break;
            case SystemEventType.INT:
                WriteInt32(stream, integer);
                break;
            case SystemEventType.INT_ARRAY:
                WriteIntArray(stream, integers);
                break;
            case SystemEventType.VECTOR:
                WriteVector(stream, vec);
                break;
            case SystemEventType.VECTOR_ARRAY:
                if (WriteArrayLength(stream, vectors))
                {
                    for (int i = 0; i < vectors.Length; i++)
                    {
                        WriteVector(stream, vectors[i]);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Fills affectedUserId (entries past those sent become 0). Fields outside the payload of
    /// type come back empty: message "", integer 0, vec zero, arrays null.
    /// </summary>
    public void ReadSystemEventPacket(ReadStream stream, ulong[] affectedUserId, out int code, out SystemEventType type,
        out string message, out int integer, out int[] integers, out Vector3 vec, out Vector3[] vecs, out bool isBroadcast)
    {
        ReadPacketType(stream, PacketType.SystemEvent);
        isBroadcast = stream.ReadBool();

        // The count is checked before any id is read. Example: a count of 3 into an array of 4
        // reads three ids and sets the fourth to 0; a count of 5 into the same array throws.
        int numIds = ReadCount(stream);
        if (numIds > affectedUserId.Length)
            throw new SerializeException("system event for " + numIds + " users, room for " + affectedUserId.Length);
        for (int i = 0; i < affectedUserId.Length; i++)
        {
            affectedUserId[i] = i < numIds ? ReadUInt64(stream) : 0;
        }

        code = ReadInt32(stream);
        // Read with the same range the writer used, so the value comes back as one of the types
        // between NO_PAYLOAD and VECTOR_ARRAY.
        type = (SystemEventType)stream.ReadInt((int)SystemEventType.NO_PAYLOAD, (int)SystemEventType.VECTOR_ARRAY);
        // Set before the switch so that every out parameter is assigned whichever type arrived, as
        // C# requires before the method returns.
        message = string.Empty;
        integer = 0;
        integers = null;
        vec = Vector3.zero;
        vecs = null;
        switch (type)
        {
            case SystemEventType.STRING:
                message = ReadString(stream);
                break;
            case SystemEventType.INT:
                integer = ReadInt32(stream);
                break;
            case SystemEventType.INT_ARRAY:
                integers = ReadIntArray(stream);
                break;
            case SystemEventType.VECTOR:
                vec = ReadVector(stream);
                break;
            case SystemEventType.VECTOR_ARRAY:
                int length = ReadArrayLength(stream);
                if (length >= 0)
                {
                    vecs = new Vector3[length];
                    for (int i = 0; i < length; i++)
                    {
                        vecs[i] = ReadVector(stream);
                    }
                }
                break;
        }
    }

    // ---------------------------------------------------------------- server info

    /// <summary>
    /// One entry per client slot (MaxClients); id and name are sent for connected slots only.
    /// </summary>
    public void WriteServerInfoPacket(WriteStream stream, bool[] clientConnected, ulong[] clientUserId, string[] clientUserName)
    {
        WritePacketType(stream, PacketType.ServerInfo);
        // The loop runs over MaxClients, so all three arrays need at least that many entries. A
        // disconnected slot costs one bit, and its id and name are not read from the arrays.
        for (int i = 0; i < configuration.MaxClients; i++)
        {
            stream.WriteBool(clientConnected[i]);
            if (clientConnected[i])
            {
                WriteUInt64(stream, clientUserId[i]);
                WriteString(stream, clientUserName[i]);
            }
        }
    }

    /// <summary>
    /// A slot read as not connected gets user id 0 and an empty name.
    /// </summary>
    public void ReadServerInfoPacket(ReadStream stream, bool[] clientConnected, ulong[] clientUserId, string[] clientUserName)
    {
        ReadPacketType(stream, PacketType.ServerInfo);
        // Each slot's connected bit decides whether an id and a name follow, mirroring the writer;
        // the slot count must equal the writer's MaxClients.
        for (int i = 0; i < configuration.MaxClients; i++)
        {
            clientConnected[i] = stream.ReadBool();
            clientUserId[i] = clientConnected[i] ? ReadUInt64(stream) : 0;
            clientUserName[i] = clientConnected[i] ? ReadString(stream) : string.Empty;
        }
    }

    // ---------------------------------------------------------------- state update

    /// <summary>
    /// Per cube: id and notChanged; a not-changed cube carries only its baseline sequence.
    /// Otherwise the flags hasDelta, perfectPrediction and hasPredictionDelta follow (with the
    /// baseline sequence if any is set), then activity, authority and rotation, then the cube
    /// delta if hasDelta, the prediction delta if hasPredictionDelta, and the full position and
    /// velocities only when none of the three flags is set.
    /// </summary>
    public void WriteStateUpdatePacket(WriteStream stream, ref PacketHeader packetHeader, int numStateUpdates,
        int[] cubeIds, bool[] notChanged, bool[] hasDelta, bool[] perfectPrediction, bool[] hasPredictionDelta,
        ushort[] baselineSequence, CubeState[] cubeState, CubeDelta[] cubeDelta, CubeDelta[] predictionDelta)
    {
        WritePacketType(stream, PacketType.StateUpdate);
        // Header fields in fixed widths: sequence, ack and resetSequence take 16 bits each,
        // ack_bits and frameNumber 32 bits, then the time offset as raw float bits.
        stream.WriteBits(packetHeader.sequence, 16);
        stream.WriteBits(packetHeader.ack, 16);
        stream.WriteBits(packetHeader.ack_bits, 32);
        stream.WriteBits(packetHeader.frameNumber, 32);
        stream.WriteBits(packetHeader.resetSequence, 16);
        WriteFloat(stream, packetHeader.avatarSampleTimeOffset);

        // At most MaxStateUpdates cubes fit in one packet, and every per-cube array must hold at
        // least numStateUpdates entries.
        stream.WriteInt(numStateUpdates, 0, configuration.MaxStateUpdates);
        for (int i = 0; i < numStateUpdates; i++)
        {
            stream.WriteInt(cubeIds[i], 0, configuration.NumCubes - 1);
            stream.WriteBool(notChanged[i]);
            // A not-changed cube costs only its id, the flag and the baseline sequence; the
            // continue skips everything after them.
            if (notChanged[i])
            {
                stream.WriteBits(baselineSequence[i], 16);
                continue;
            }

            stream.WriteBool(hasDelta[i]);
            stream.WriteBool(perfectPrediction[i]);
            stream.WriteBool(hasPredictionDelta[i]);
            // relative decides both whether the baseline sequence follows and whether the full
            // position and velocities are left out below. Example: hasDelta false,
            // perfectPrediction true and hasPredictionDelta false writes the baseline, activity,
            // authority and rotation, and then no delta and no position.
            bool relative = hasDelta[i] || perfectPrediction[i] || hasPredictionDelta[i];
            if (relative)
                stream.WriteBits(baselineSequence[i], 16);

            stream.WriteBool(cubeState[i].active);
            // The range 0 to MaxClients gives one value per client plus 0, matching the client
            // index + 1 scheme of NetworkInfo.
            stream.WriteInt(cubeState[i].authorityIndex, 0, configuration.MaxClients);
            stream.WriteBits(cubeState[i].authoritySequence, 16);
            stream.WriteBits(cubeState[i].ownershipSequence, 16);

            // With RotationBits 9, rotationMax is 511, so rotation_a, rotation_b and rotation_c
            // must each lie in 0..511, while rotation_largest is bounded to 0..3.
            int rotationMax = (1 << configuration.RotationBits) - 1;
            stream.WriteInt((int)cubeState[i].rotation_largest, 0, 3);
            stream.WriteInt((int)cubeState[i].rotation_a, 0, rotationMax);
            stream.WriteInt((int)cubeState[i].rotation_b, 0, rotationMax);
            stream.WriteInt((int)cubeState[i].rotation_c, 0, rotationMax);

            // Both deltas can be present for one cube; the cube delta always comes before the
            // prediction delta, and the reader keeps that order.
            if (hasDelta[i])
                WriteCubeDelta(stream, ref cubeDelta[i]);
            if (hasPredictionDelta[i])
                WriteCubeDelta(stream, ref predictionDelta[i]);
            // Absolute form, each component within plus or minus its bound; it is sent only when
            // the cube has no baseline to rebuild from.
            if (!relative)
            {
                int p = configuration.PositionBound;
                int v = configuration.LinearVelocityBound;
                int a = configuration.AngularVelocityBound;
                stream.WriteInt(cubeState[i].position_x, -p, p);
                stream.WriteInt(cubeState[i].position_y, -p, p);
                stream.WriteInt(cubeState[i].position_z, -p, p);
                stream.WriteInt(cubeState[i].linear_velocity_x, -v, v);
                stream.WriteInt(cubeState[i].linear_velocity_y, -v, v);
                stream.WriteInt(cubeState[i].linear_velocity_z, -v, v);
                stream.WriteInt(cubeState[i].angular_velocity_x, -a, a);
                stream.WriteInt(cubeState[i].angular_velocity_y, -a, a);
                stream.WriteInt(cubeState[i].angular_velocity_z, -a, a);
            }
        }
    }

    /// <summary>
    /// Fields not carried by the packet come back cleared: the whole state of a not-changed cube,
    /// the position and velocities of a cube sent relative to a baseline (DecodePrediction and
    /// DecodeNotChangedAndDeltas rebuild them), and deltas that were not sent.
    /// </summary>
    public void ReadStateUpdatePacket(ReadStream stream, out PacketHeader packetHeader, out int numStateUpdates,
        int[] cubeIds, bool[] notChanged, bool[] hasDelta, bool[] perfectPrediction, bool[] hasPredictionDelta,
        ushort[] baselineSequence, CubeState[] cubeState, CubeDelta[] cubeDelta, CubeDelta[] predictionDelta)
    {
        ReadPacketType(stream, PacketType.StateUpdate);
        packetHeader = new PacketHeader();
        packetHeader.sequence = (ushort)stream.ReadBits(16);
        packetHeader.ack = (ushort)stream.ReadBits(16);
        packetHeader.ack_bits = stream.ReadBits(32);
        packetHeader.frameNumber = stream.ReadBits(32);
        packetHeader.resetSequence = (ushort)stream.ReadBits(16);
        packetHeader.avatarSampleTimeOffset = ReadFloat(stream);

        // Only cubeIds is checked against the count, so the other per-cube arrays must be at least
        // as long as cubeIds.
        numStateUpdates = stream.ReadInt(0, configuration.MaxStateUpdates);
        if (numStateUpdates > cubeIds.Length)
            throw new SerializeException(numStateUpdates + " state updates, room for " + cubeIds.Length);
        for (int i = 0; i < numStateUpdates; i++)
        {
            cubeIds[i] = stream.ReadInt(0, configuration.NumCubes - 1);
            notChanged[i] = stream.ReadBool();
            // Every slot read is reset first, so reused arrays carry nothing from an earlier
            // packet into the fields this cube does not send.
            hasDelta[i] = false;
            perfectPrediction[i] = false;
            hasPredictionDelta[i] = false;
            baselineSequence[i] = 0;
            cubeState[i] = CubeState.defaults;
            cubeDelta[i] = new CubeDelta();
            predictionDelta[i] = new CubeDelta();
            if (notChanged[i])
            {
                baselineSequence[i] = (ushort)stream.ReadBits(16);
                continue;
            }

            hasDelta[i] = stream.ReadBool();
            perfectPrediction[i] = stream.ReadBool();
            hasPredictionDelta[i] = stream.ReadBool();
            // Same three flags as on the writing side, so the baseline sequence and the full state
            // are read exactly when they were written.
            bool relative = hasDelta[i] || perfectPrediction[i] || hasPredictionDelta[i];
            if (relative)
                baselineSequence[i] = (ushort)stream.ReadBits(16);

            cubeState[i].active = stream.ReadBool();
            cubeState[i].authorityIndex = stream.ReadInt(0, configuration.MaxClients);
            cubeState[i].authoritySequence = (ushort)stream.ReadBits(16);
            cubeState[i].ownershipSequence = (ushort)stream.ReadBits(16);

            // Must match the writer's RotationBits, or the rotation range and every field after it
            // would be read differently.
            int rotationMax = (1 << configuration.RotationBits) - 1;
            cubeState[i].rotation_largest = (uint)stream.ReadInt(0, 3);
            cubeState[i].rotation_a = (uint)stream.ReadInt(0, rotationMax);
            cubeState[i].rotation_b = (uint)stream.ReadInt(0, rotationMax);
            cubeState[i].rotation_c = (uint)stream.ReadInt(0, rotationMax);

            if (hasDelta[i])
                ReadCubeDelta(stream, ref cubeDelta[i]);
            if (hasPredictionDelta[i])
                ReadCubeDelta(stream, ref predictionDelta[i]);
            if (!relative)
            {
                int p = configuration.PositionBound;
                int v = configuration.LinearVelocityBound;
                int a = configuration.AngularVelocityBound;
                cubeState[i].position_x = stream.ReadInt(-p, p);
                cubeState[i].position_y = stream.ReadInt(-p, p);
                cubeState[i].position_z = stream.ReadInt(-p, p);
                cubeState[i].linear_velocity_x = stream.ReadInt(-v, v);
                cubeState[i].linear_velocity_y = stream.ReadInt(-v, v);
                cubeState[i].linear_velocity_z = stream.ReadInt(-v, v);
                cubeState[i].angular_velocity_x = stream.ReadInt(-a, a);
                cubeState[i].angular_velocity_y = stream.ReadInt(-a, a);
                cubeState[i].angular_velocity_z = stream.ReadInt(-a, a);
            }
        }
    }

    // ---------------------------------------------------------------- helpers

    void WriteCubeDelta(WriteStream stream, ref CubeDelta delta)
    {
        // Nine components in fixed order: position x, y, z, then linear velocity, then angular
        // velocity, each with its own bound from the configuration.
        WriteDelta(stream, delta.position_delta_x, configuration.PositionDeltaMax);
        WriteDelta(stream, delta.position_delta_y, configuration.PositionDeltaMax);
        WriteDelta(stream, delta.position_delta_z, configuration.PositionDeltaMax);
        WriteDelta(stream, delta.linear_velocity_delta_x, configuration.LinearVelocityDeltaMax);
        WriteDelta(stream, delta.linear_velocity_delta_y, configuration.LinearVelocityDeltaMax);
        WriteDelta(stream, delta.linear_velocity_delta_z, configuration.LinearVelocityDeltaMax);
        WriteDelta(stream, delta.angular_velocity_delta_x, configuration.AngularVelocityDeltaMax);
        WriteDelta(stream, delta.angular_velocity_delta_y, configuration.AngularVelocityDeltaMax);
        WriteDelta(stream, delta.angular_velocity_delta_z, configuration.AngularVelocityDeltaMax);
    }

    void ReadCubeDelta(ReadStream stream, ref CubeDelta delta)
    {
        // Reads in the same order as WriteCubeDelta and fills the caller's CubeDelta slot in place
        // through the ref.
        delta.position_delta_x = ReadDelta(stream, configuration.PositionDeltaMax);
        delta.position_delta_y = ReadDelta(stream, configuration.PositionDeltaMax);
        delta.position_delta_z = ReadDelta(stream, configuration.PositionDeltaMax);
        delta.linear_velocity_delta_x = ReadDelta(stream, configuration.LinearVelocityDeltaMax);
        delta.linear_velocity_delta_y = ReadDelta(stream, configuration.LinearVelocityDeltaMax);
        delta.linear_velocity_delta_z = ReadDelta(stream, configuration.LinearVelocityDeltaMax);
        delta.angular_velocity_delta_x = ReadDelta(stream, configuration.AngularVelocityDeltaMax);
        delta.angular_velocity_delta_y = ReadDelta(stream, configuration.AngularVelocityDeltaMax);
        delta.angular_velocity_delta_z = ReadDelta(stream, configuration.AngularVelocityDeltaMax);
    }

    /// <summary>
    /// A delta within [-max, max] goes in the short form; any other int in 32 bits.
    /// </summary>
    static void WriteDelta(WriteStream stream, int value, int max)
    {
        // Bounds are inclusive. Example with max 15: value -4 writes a true bit and then -4 in
        // range -15..15; value 40 writes a false bit and then 40 as 32 raw bits.
        bool small = value >= -max && value <= max;
        stream.WriteBool(small);
        if (small)
            stream.WriteInt(value, -max, max);
        else
            WriteInt32(stream, value);
    }

    static int ReadDelta(ReadStream stream, int max)
    {
        // The flag bit chooses the form, so ReadDelta must be given the same max the writer used.
        if (stream.ReadBool())
            return stream.ReadInt(-max, max);
        return ReadInt32(stream);
    }

    static void WritePacketType(WriteStream stream, PacketType type)
    {
        // Eight bits, so the type value must lie in 0..255.
        stream.WriteBits((uint)type, 8);
    }

    static void ReadPacketType(ReadStream stream, PacketType expected)
    {
        // A mismatch throws before anything else is read, so a packet of another type never
        // reaches the caller's arrays or lists.
        uint type = stream.ReadBits(8);
        if (type != (uint)expected)
            throw new SerializeException("packet type " + type + ", expected " + expected);
    }

    static void WriteCount(WriteStream stream, int count)
    {
        stream.WriteInt(count, 0, MaxCount);
    }

    static int ReadCount(ReadStream stream)
    {
        return stream.ReadInt(0, MaxCount);
    }

    /// <summary>
    /// Writes whether the array exists and its length; true when elements are to follow.
    /// </summary>
    static bool WriteArrayLength(WriteStream stream, System.Array array)
    {
        // Takes System.Array so one helper serves int, float, string and Vector3 arrays; the
        // caller writes the elements only when this returns true.
        stream.WriteBool(array != null);
        if (array != null)
            WriteCount(stream, array.Length);
        return array != null;
    }

    /// <summary>
    /// The length written by WriteArrayLength, or -1 for a null array.
    /// </summary>
    static int ReadArrayLength(ReadStream stream)
    {
        // A false presence bit gives -1, an empty array gives 0, and any other length is read in
        // 0..MaxCount.
        return stream.ReadBool() ? ReadCount(stream) : -1;
    }

    static void WriteInt32(WriteStream stream, int value)
    {
        // The cast to uint keeps the bit pattern, so negatives survive: -1 goes out as 0xFFFFFFFF
        // and ReadInt32 casts it back to -1.
        stream.WriteBits((uint)value, 32);
    }

    static int ReadInt32(ReadStream stream)
    {
        return (int)stream.ReadBits(32);
    }

    static void WriteUInt64(WriteStream stream, ulong value)
    {
        // Low half first, then the high half: 0x0000000100000002 writes 2 and then 1.
        stream.WriteBits((uint)value, 32);
        stream.WriteBits((uint)(value >> 32), 32);
    }

    static ulong ReadUInt64(ReadStream stream)
    {
        // Both halves widen to ulong before the shift, so the high half moves back into the upper
        // 32 bits without being cut off.
        ulong low = stream.ReadBits(32);
        ulong high = stream.ReadBits(32);
        return low | (high << 32);
    }

    static void WriteFloat(WriteStream stream, float value)
    {
        // Sends the float's exact 32-bit pattern through FloatBits, so values such as -0 and the
        // infinities come back unchanged, and no range bound is needed.
        FloatBits bits = new FloatBits();
        bits.f = value;
        stream.WriteBits(bits.u, 32);
    }

    static float ReadFloat(ReadStream stream)
    {
        FloatBits bits = new FloatBits();
        bits.u = stream.ReadBits(32);
        return bits.f;
    }

    static void WriteVector(WriteStream stream, Vector3 value)
    {
        // Components in x, y, z order, 96 bits in all, read back in the same order by ReadVector.
        WriteFloat(stream, value.x);
        WriteFloat(stream, value.y);
        WriteFloat(stream, value.z);
    }

    static Vector3 ReadVector(ReadStream stream)
    {
        float x = ReadFloat(stream);
        float y = ReadFloat(stream);
        float z = ReadFloat(stream);
        return new Vector3(x, y, z);
    }

    static void WriteIntArray(WriteStream stream, int[] values)
    {
        if (WriteArrayLength(stream, values))
        {
            for (int i = 0; i < values.Length; i++)
            {
                WriteInt32(stream, values[i]);
            }
        }
    }

    static int[] ReadIntArray(ReadStream stream)
    {
        // A length of -1 means the writer had null, so null comes back rather than an empty array.
        int length = ReadArrayLength(stream);
        if (length < 0)
            return null;
        int[] values = new int[length];
        for (int i = 0; i < length; i++)
        {
            values[i] = ReadInt32(stream);
        }
        return values;
    }

    /// <summary>
    /// UTF-8 bytes after a presence bit and a length, so null and "" both come back as given.
    /// </summary>
    static void WriteString(WriteStream stream, string value)
    {
        stream.WriteBool(value != null);
        if (value == null)
            return;
        // The length counts UTF-8 bytes, not characters: "héllo" has five characters but six
        // bytes, so 6 is written, and the string may take at most 65535 bytes.
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        WriteCount(stream, bytes.Length);
        for (int i = 0; i < bytes.Length; i++)
        {
            stream.WriteBits(bytes[i], 8);
        }
    }

    static string ReadString(ReadStream stream)
    {
        if (!stream.ReadBool())
            return null;
        // Allocates exactly the byte count read, then decodes the bytes as UTF-8, so an empty
        // string comes back as "" and not as null.
        byte[] bytes = new byte[ReadCount(stream)];
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] = (byte)stream.ReadBits(8);
        }
        return Encoding.UTF8.GetString(bytes);
    }
}

/*
 * Round-trips the Network library's packets through WriteStream and ReadStream, using a default
 * MultiplayerContextConfiguration. The same tests also cover sequence comparison across
 * wrap-around, ack tracking between two Connections, and a ballistic prediction decoded against a
 * DeltaBuffer baseline. They check that the JitterBuffer hands frames back in order and refuses
 * duplicates and late packets. SerializeException is expected on overrun, truncation, the wrong
 * packet type and out-of-range values. WriteAndReopen reads back from a padded buffer, so each
 * reader must stop at the end of its own packet. MakeState gives each CubeState field a value that
 * depends on the seed, so a swapped or dropped field shows as a mismatch.
 */
using System.Collections.Generic;
using Network;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own network library: bit streams, packet serializer, sequence numbers and acks,
/// delta buffers, prediction and the jitter buffer.
/// </summary>
public class NetworkLibraryTests
{
	/// <summary>
	/// The configuration sets the buffer sizes, the bounds, the client count and the jitter window
	/// for every test here.
	/// </summary>
	readonly MultiplayerContextConfiguration configuration = new MultiplayerContextConfiguration();

	// Writes a packet, checks its first byte is the packet type, then hands back a stream over
	// a receive buffer holding the packet followed by junk, as a reused receive buffer would.
	ReadStream WriteAndReopen(System.Action<WriteStream> write, PacketType type)
	{
		WriteStream writeStream = new WriteStream();
		// MaxPacketSize / 4 words give a write buffer of exactly MaxPacketSize bytes.
		writeStream.Start(new uint[configuration.MaxPacketSize / 4]);
		write(writeStream);
		writeStream.Finish();
		byte[] data = writeStream.GetData();
		Assert.Equal((byte)type, data[0]);

		byte[] receiveBuffer = new byte[configuration.MaxPacketSize];
		for (int i = 0; i < receiveBuffer.Length; i++)
			receiveBuffer[i] = i < data.Length ? data[i] : (byte)0xA5;
		ReadStream readStream = new ReadStream();
		readStream.Start(receiveBuffer);
		return readStream;
	}

	static CubeState MakeState(int seed)
	{
		CubeState state = CubeState.defaults;
		state.active = true;
		state.authorityIndex = 1;
		// The cast wraps: seeds 0 to 5 give 65530 to 65535, and seed 6 would give 0.
		state.authoritySequence = (ushort)(65530 + seed);
		state.ownershipSequence = (ushort)(7 * seed);
		state.position_x = 1000 + seed;
		// The value is negative for any seed above zero, so signed encoding is exercised.
		state.position_y = -250 * seed;
		state.position_z = 25600;
		state.rotation_largest = 3;
		state.rotation_a = 511;
		state.rotation_b = (uint)seed;
		state.rotation_c = 256;
		state.linear_velocity_x = -12800;
		state.linear_velocity_y = 30 * seed;
		state.linear_velocity_z = 5;
		state.angular_velocity_x = 12800;
		state.angular_velocity_y = -seed;
		state.angular_velocity_z = 0;
		return state;
	}

	[Fact]
	public void InitializationPacketRoundTrips()
	{
		PacketSerializer serializer = new PacketSerializer(configuration);
		// Boundary ints, a null array, non-ASCII and empty strings, and a null array element are
		// all expected to come back unchanged.
		var ints = new List<PacketSerializer.InitIntValue> { new PacketSerializer.InitIntValue("numCubes", 7), new PacketSerializer.InitIntValue("hostcountry", -123456789) };
		var intArrays = new List<PacketSerializer.InitIntArrayValue> { new PacketSerializer.InitIntArrayValue("ids", new[] { 1, int.MinValue, int.MaxValue }), new PacketSerializer.InitIntArrayValue("none", null) };
		var floats = new List<PacketSerializer.InitFloatValue> { new PacketSerializer.InitFloatValue("speed", -3.25f) };
		var floatArrays = new List<PacketSerializer.InitFloatArrayValue> { new PacketSerializer.InitFloatArrayValue("times", new[] { 0.5f, float.MaxValue, 0f }) };
		var strings = new List<PacketSerializer.InitStringValue> { new PacketSerializer.InitStringValue("name", "Añoranza"), new PacketSerializer.InitStringValue("empty", "") };
		var stringArrays = new List<PacketSerializer.InitStringArrayValue> { new PacketSerializer.InitStringArrayValue("teams", new[] { "home", null, "away" }) };

		ReadStream stream = WriteAndReopen(s => serializer.WriteInitializationPacket(s, ints, intArrays, floats, floatArrays, strings, stringArrays, true), PacketType.Initialization);
		var rInts = new List<PacketSerializer.InitIntValue>();
		var rIntArrays = new List<PacketSerializer.InitIntArrayValue>();
		var rFloats = new List<PacketSerializer.InitFloatValue>();
		var rFloatArrays = new List<PacketSerializer.InitFloatArrayValue>();
		var rStrings = new List<PacketSerializer.InitStringValue>();
		var rStringArrays = new List<PacketSerializer.InitStringArrayValue>();
		bool last;
		serializer.ReadInitializationPacket(stream, rInts, rIntArrays, rFloats, rFloatArrays, rStrings, rStringArrays, out last);

		Assert.True(last);
		Assert.Equal(ints, rInts);
		Assert.Equal(intArrays.Count, rIntArrays.Count);
		Assert.Equal(intArrays[0].value, rIntArrays[0].value);
		// A null array is read back as null, not as an empty array.
		Assert.Null(rIntArrays[1].value);
		Assert.Equal(floats, rFloats);
		Assert.Equal(floatArrays[0].value, rFloatArrays[0].value);
		Assert.Equal(strings, rStrings);
		Assert.Equal(stringArrays[0].value, rStringArrays[0].value);

		// NetworkTestHost sends only ints and passes null for the other lists.
		stream = WriteAndReopen(s => serializer.WriteInitializationPacket(s, ints, null, null, null, null, null, false), PacketType.Initialization);
		// Only these two lists are cleared; the read must fill them from the second packet alone,
		// and rStrings must stay empty, since that list was written as null.
		rInts.Clear();
		rStrings.Clear();
		serializer.ReadInitializationPacket(stream, rInts, rIntArrays, rFloats, rFloatArrays, rStrings, rStringArrays, out last);
		Assert.False(last);
		Assert.Equal(ints, rInts);
		Assert.Empty(rStrings);
	}

	[Fact]
	public void SystemEventPacketRoundTripsEachPayloadType()
	{
		PacketSerializer serializer = new PacketSerializer(configuration);
		// The second value uses both 32-bit halves, so the full 64 bits must survive.
		ulong[] affected = { 0, 0xFFFFFFFF00000001UL };
		int[] integers = { 3, -4 };
		Vector3 vec = new Vector3(1.5f, -2f, 3.25f);
		Vector3[] vecs = { new Vector3(0f, 1f, 2f), new Vector3(-1f, -2f, -3f) };

		// All payloads are passed on every write, but only the one that matches the type comes
		// back; the rest read as empty string, zero, null or the zero vector.
		foreach (SystemEventType type in System.Enum.GetValues(typeof(SystemEventType)))
		{
			ReadStream stream = WriteAndReopen(s => serializer.WriteSystemEventPacket(s, affected, 600, type, "shoot;1.5_0_-3", 42, integers, vec, vecs, false), PacketType.SystemEvent);
			// The equality with the two-element affected array below holds only while MaxClients
			// is 2.
			ulong[] rAffected = new ulong[configuration.MaxClients];
			int code, integer;
			SystemEventType rType;
			string message;
			int[] rIntegers;
			Vector3 rVec;
			Vector3[] rVecs;
			bool broadcast;
			serializer.ReadSystemEventPacket(stream, rAffected, out code, out rType, out message, out integer, out rIntegers, out rVec, out rVecs, out broadcast);

			Assert.Equal(affected, rAffected);
			Assert.Equal(600, code);
			Assert.Equal(type, rType);
			Assert.False(broadcast);
			Assert.Equal(type == SystemEventType.STRING ? "shoot;1.5_0_-3" : string.Empty, message);
			Assert.Equal(type == SystemEventType.INT ? 42 : 0, integer);
			Assert.Equal(type == SystemEventType.INT_ARRAY ? integers : null, rIntegers);
			Assert.Equal(type == SystemEventType.VECTOR ? vec : Vector3.zero, rVec);
			Assert.Equal(type == SystemEventType.VECTOR_ARRAY ? vecs : null, rVecs);
		}
	}

	[Fact]
	public void ServerInfoPacketRoundTrips()
	{
		PacketSerializer serializer = new PacketSerializer(configuration);
		bool[] connected = { true, true };
		ulong[] ids = { 0, 77 };
		string[] names = { null, "guest" };

		ReadStream stream = WriteAndReopen(s => serializer.WriteServerInfoPacket(s, connected, ids, names), PacketType.ServerInfo);
		bool[] rConnected = new bool[2];
		// The ids start as 5, so the read must overwrite each slot, id 0 included.
		ulong[] rIds = { 5, 5 };
		string[] rNames = new string[2];
		serializer.ReadServerInfoPacket(stream, rConnected, rIds, rNames);

		Assert.Equal(connected, rConnected);
		Assert.Equal(ids, rIds);
		Assert.Equal(names, rNames);
	}

	[Fact]
	public void StateUpdatePacketRoundTripsHeaderFlagsAndDeltas()
	{
		PacketSerializer serializer = new PacketSerializer(configuration);
		int n = 5;
		// Edge values: the last sequence number, the top and bottom ack bits, a frame number above
		// int.MaxValue and a fractional offset.
		PacketHeader header = new PacketHeader { sequence = 65535, ack = 12, ack_bits = 0x80000001u, frameNumber = 4000000000u, resetSequence = 100, avatarSampleTimeOffset = 0.03f };
		int[] ids = { 0, 3, 7, 13, 14 };
		// Per entry: 0 is a full state, 1 is not changed, 2 is a delta, 3 is a perfect delta and 4
		// is a predicted delta. These arrays are indexed by entry, not by cube id.
		bool[] notChanged = { false, true, false, false, false };
		bool[] hasDelta = { false, false, true, true, true };
		bool[] perfect = { false, false, false, true, false };
		bool[] predicted = { false, false, false, false, true };
		// The baselines sit near the wrap, 65000 and 65500 next to 1 and 2.
		ushort[] baseline = { 0, 65000, 65500, 1, 2 };
		CubeState[] states = new CubeState[15];
		CubeDelta[] deltas = new CubeDelta[15];
		CubeDelta[] predictionDeltas = new CubeDelta[15];
		for (int i = 0; i < n; i++)
			states[i] = MakeState(i);
		// int.MinValue checks that the extreme velocity delta survives the round trip.
		deltas[2] = new CubeDelta { position_delta_x = 12, position_delta_y = -511, position_delta_z = 512, linear_velocity_delta_x = int.MinValue, angular_velocity_delta_z = 7 };
		deltas[3] = new CubeDelta { linear_velocity_delta_y = -29 };
		deltas[4] = new CubeDelta { position_delta_x = 40 };
		predictionDeltas[4] = new CubeDelta { position_delta_x = -1, angular_velocity_delta_y = 100000 };

		ReadStream stream = WriteAndReopen(s => serializer.WriteStateUpdatePacket(s, ref header, n, ids, notChanged, hasDelta, perfect, predicted, baseline, states, deltas, predictionDeltas), PacketType.StateUpdate);
		PacketHeader rHeader;
		int rn;
		int[] rIds = new int[15];
		bool[] rNotChanged = new bool[15], rHasDelta = new bool[15], rPerfect = new bool[15], rPredicted = new bool[15];
		ushort[] rBaseline = new ushort[15];
		CubeState[] rStates = new CubeState[15];
		CubeDelta[] rDeltas = new CubeDelta[15], rPredictionDeltas = new CubeDelta[15];
		serializer.ReadStateUpdatePacket(stream, out rHeader, out rn, rIds, rNotChanged, rHasDelta, rPerfect, rPredicted, rBaseline, rStates, rDeltas, rPredictionDeltas);

		Assert.Equal(header, rHeader);
		Assert.Equal(n, rn);
		for (int i = 0; i < n; i++)
		{
			Assert.Equal(ids[i], rIds[i]);
			Assert.Equal(notChanged[i], rNotChanged[i]);
			Assert.Equal(hasDelta[i], rHasDelta[i]);
			Assert.Equal(perfect[i], rPerfect[i]);
			Assert.Equal(predicted[i], rPredicted[i]);
			Assert.Equal(i == 0 ? 0 : baseline[i], rBaseline[i]);
			Assert.Equal(deltas[i], rDeltas[i]);
			Assert.Equal(predictionDeltas[i], rPredictionDeltas[i]);
		}
		// A full state comes back whole; a relative one keeps all but position and velocities,
		// which the decoder rebuilds; a not-changed one is all baseline.
		Assert.Equal(states[0], rStates[0]);
		// The not-changed entry reads back as CubeState.defaults.
		Assert.Equal(CubeState.defaults, rStates[1]);
		CubeState expected = states[2];
		expected.position_x = expected.position_y = expected.position_z = 0;
		expected.linear_velocity_x = expected.linear_velocity_y = expected.linear_velocity_z = 0;
		expected.angular_velocity_x = expected.angular_velocity_y = expected.angular_velocity_z = 0;
		Assert.Equal(expected, rStates[2]);
	}

	[Fact]
	public void StateValuesOutsideTheConfiguredRangeFailToWrite()
	{
		PacketSerializer serializer = new PacketSerializer(configuration);
		PacketHeader header = new PacketHeader();
		CubeState[] states = { MakeState(0) };
		// The value is one past PositionBound, so the write must throw rather than truncate.
		states[0].position_x = configuration.PositionBound + 1;
		WriteStream stream = new WriteStream();
		stream.Start(new uint[300]);
		Assert.Throws<SerializeException>(() => serializer.WriteStateUpdatePacket(stream, ref header, 1, new[] { 0 }, new bool[1], new bool[1], new bool[1], new bool[1], new ushort[1], states, new CubeDelta[1], new CubeDelta[1]));
	}

	[Fact]
	public void SequenceNumbersCompareAcrossWrapAround()
	{
		Assert.True(Util.SequenceGreaterThan(1, 0));
		Assert.True(Util.SequenceGreaterThan(0, 65535));
		// 10 counts as newer than 65000 because stepping forward across the wrap takes only 546.
		Assert.True(Util.SequenceGreaterThan(10, 65000));
		Assert.False(Util.SequenceGreaterThan(65000, 10));
		Assert.False(Util.SequenceGreaterThan(5, 5));
		Assert.True(Util.SequenceLessThan(65535, 0));
		Assert.False(Util.SequenceLessThan(0, 65535));

		Assert.Equal(5, Util.BaselineDifference(10, 5));
		// 3 is 5 past 65534: 65535, 0, 1, 2, 3.
		Assert.Equal(5, Util.BaselineDifference(3, 65534));
		Assert.Equal(0, Util.BaselineDifference(7, 7));
	}

	[Fact]
	public void AcksOfSentPacketsComeBackOnceEach()
	{
		Connection a = new Connection();
		Connection b = new Connection();
		ushort[] acks = new ushort[1024];
		int numAcks = 0;

		// A sends 40 packets; every third is lost. B answers after each one that arrives.
		List<ushort> delivered = new List<ushort>();
		PacketHeader header;
		for (int i = 0; i < 40; i++)
		{
			a.GeneratePacketHeader(out header);
			Assert.Equal((ushort)i, header.sequence);
			// Sequences 2, 5, 8 and so on are dropped, so B never acks them.
			if (i % 3 == 2)
				continue;
			b.ProcessPacketHeader(ref header);
			delivered.Add(header.sequence);

			PacketHeader reply;
			b.GeneratePacketHeader(out reply);
			// Each reply acks the newest sequence B has received.
			Assert.Equal(header.sequence, reply.ack);
			a.ProcessPacketHeader(ref reply);
		}

		// GetAcks returns each delivered sequence once, in send order; the second call finds
		// nothing left.
		a.GetAcks(ref acks, ref numAcks);
		Assert.Equal(delivered.ToArray(), new List<ushort>(acks).GetRange(0, numAcks).ToArray());
		a.GetAcks(ref acks, ref numAcks);
		Assert.Equal(0, numAcks);

		// Nothing received yet acknowledges nothing.
		Connection fresh = new Connection();
		fresh.GeneratePacketHeader(out header);
		Assert.Equal(0u, header.ack_bits);
	}

	[Fact]
	public void AcksSurviveSequenceWrapAround()
	{
		Connection a = new Connection();
		Connection b = new Connection();
		ushort[] acks = new ushort[1024];
		int numAcks = 0;
		PacketHeader header;
		// After 65530 headers, the next ten are 65530 to 65535 and then 0 to 3, so B's newest is
		// 3.
		for (int i = 0; i < 65530; i++)
			a.GeneratePacketHeader(out header);

		List<ushort> sent = new List<ushort>();
		for (int i = 0; i < 10; i++)
		{
			a.GeneratePacketHeader(out header);
			sent.Add(header.sequence);
			b.ProcessPacketHeader(ref header);
		}
		b.GeneratePacketHeader(out header);
		Assert.Equal((ushort)3, header.ack);
		a.ProcessPacketHeader(ref header);
		a.GetAcks(ref acks, ref numAcks);
		// All ten acks come back, in send order, across the wrap.
		Assert.Equal(10, numAcks);
		Assert.Equal(sent, new List<ushort>(acks).GetRange(0, numAcks));
	}

	[Fact]
	public void PredictedStateDecodesFromTheBaseline()
	{
		// The reset sequence must match in the DeltaBuffer, the header and AddStateUpdatePacket
		// for the baseline to be found.
		const ushort reset = 100;
		Prediction prediction = new Prediction(configuration);
		DeltaBuffer receiveDeltaBuffer = new DeltaBuffer(configuration);
		CubeState ball = MakeState(4);
		// Sequence 10 is the baseline packet that both entries' baselines below point to.
		receiveDeltaBuffer.AddPacket(10, reset);
		receiveDeltaBuffer.AddCubeState(10, 0, ref ball);

		// 20 ticks later: cube 0 flew exactly as predicted, cube 1 (same baseline) is 2 units off.
		CubeState now = ball;
		prediction.PredictBallistic(20, ball.position_x, ball.position_y, ball.position_z, ball.linear_velocity_x, ball.linear_velocity_y, ball.linear_velocity_z,
			ball.angular_velocity_x, ball.angular_velocity_y, ball.angular_velocity_z,
			out now.position_x, out now.position_y, out now.position_z, out now.linear_velocity_x, out now.linear_velocity_y, out now.linear_velocity_z,
			out now.angular_velocity_x, out now.angular_velocity_y, out now.angular_velocity_z);
		// Each tick lowers the y velocity by 29; MakeState(4) starts at 120, so after 20 ticks it
		// is 120 - 580 = -460.
		Assert.Equal(ball.linear_velocity_y - 20 * 29, now.linear_velocity_y);
		CubeState off = now;
		off.position_y += 2;
		receiveDeltaBuffer.AddCubeState(10, 1, ref ball);

		PacketSerializer serializer = new PacketSerializer(configuration);
		PacketHeader header = new PacketHeader { sequence = 30, resetSequence = reset, frameNumber = 7 };
		WriteStream stream = new WriteStream();
		stream.Start(new uint[300]);
		// Entry 0 is marked perfect and sends no delta; entry 1 is predicted with a 2-unit y
		// prediction delta, which equals off minus the prediction.
		serializer.WriteStateUpdatePacket(stream, ref header, 2, new[] { 0, 1 }, new bool[2], new bool[2], new[] { true, false }, new[] { false, true },
			new ushort[] { 10, 10 }, new[] { now, off }, new CubeDelta[2], new[] { new CubeDelta(), new CubeDelta { position_delta_y = 2 } });
		stream.Finish();

		JitterBuffer jitterBuffer = new JitterBuffer(configuration);
		long frame;
		// The packet decodes against receiveDeltaBuffer, so both states are rebuilt from the
		// stored baseline.
		Assert.True(jitterBuffer.AddStateUpdatePacket(stream.GetData(), receiveDeltaBuffer, reset, out frame));
		// Entries are keyed by the header's frameNumber, 7.
		JitterBufferEntry entry = jitterBuffer.GetEntry(7);
		Assert.Equal(now, entry.cubeState[0]);
		Assert.Equal(off, entry.cubeState[1]);
	}

	[Fact]
	public void JitterBufferHandsFramesBackInOrder()
	{
		const ushort reset = 100;
		PacketSerializer serializer = new PacketSerializer(configuration);
		DeltaBuffer receiveDeltaBuffer = new DeltaBuffer(configuration);
		JitterBuffer jitterBuffer = new JitterBuffer(configuration);
		byte[][] packets = new byte[6][];
		for (int i = 0; i < 6; i++)
		{
			// Frames 500 to 505 each carry MakeState(i) as a full state.
			PacketHeader header = new PacketHeader { sequence = (ushort)i, resetSequence = reset, frameNumber = (uint)(500 + i) };
			WriteStream stream = new WriteStream();
			stream.Start(new uint[300]);
			serializer.WriteStateUpdatePacket(stream, ref header, 1, new[] { 0 }, new bool[1], new bool[1], new bool[1], new bool[1], new ushort[1], new[] { MakeState(i) }, new CubeDelta[1], new CubeDelta[1]);
			stream.Finish();
			packets[i] = stream.GetData();
		}

		// They arrive out of order, one twice, and frame 503 never arrives.
		long frame;
		Assert.True(jitterBuffer.AddStateUpdatePacket(packets[1], receiveDeltaBuffer, reset, out frame));
		// Starting playback a full jitter window before the first frame seen keeps all six frames
		// inside the window.
		jitterBuffer.Start(frame - configuration.NumJitterBufferFrames);
		foreach (int i in new[] { 0, 4, 2, 5 })
			Assert.True(jitterBuffer.AddStateUpdatePacket(packets[i], receiveDeltaBuffer, reset, out frame));
		// The second copy of frame 504 is refused.
		Assert.False(jitterBuffer.AddStateUpdatePacket(packets[4], receiveDeltaBuffer, reset, out frame));

		for (uint f = 496; f < 506; f++)
		{
			JitterBufferEntry entry = jitterBuffer.GetEntry(f);
			if (f < 500 || f == 503)
			{
				Assert.Null(entry);
				continue;
			}
			Assert.Equal(f, entry.packetHeader.frameNumber);
			Assert.Equal(MakeState((int)f - 500), entry.cubeState[0]);
			// GetEntry removes what it returns, so a second call for the same frame gives null.
			Assert.Null(jitterBuffer.GetEntry(f));
		}

		// Once playback time is well past a frame, its late packet is refused.
		jitterBuffer.AdvanceTime(1.0f);
		Assert.False(jitterBuffer.AddStateUpdatePacket(packets[3], receiveDeltaBuffer, reset, out frame));
		Assert.Equal(503, frame);
	}

	[Fact]
	public void ReadingPastTheEndThrowsSerializeException()
	{
		ReadStream readStream = new ReadStream();
		readStream.Start(new byte[] { 0xFF, 0x01 });
		// Bits are read low bit first: all eight bits of 0xFF, then bit 0 of 0x01, giving 0x1FF;
		// only seven bits are left for the next read.
		Assert.Equal(0x1FFu, readStream.ReadBits(9));
		Assert.Throws<SerializeException>(() => readStream.ReadBits(8));

		// A truncated packet fails to read rather than decoding garbage.
		PacketSerializer serializer = new PacketSerializer(configuration);
		WriteStream writeStream = new WriteStream();
		writeStream.Start(new uint[300]);
		serializer.WriteServerInfoPacket(writeStream, new[] { true, true }, new ulong[] { 1, 2 }, new[] { "host", "guest" });
		writeStream.Finish();
		byte[] data = writeStream.GetData();
		// The last two bytes are cut off.
		readStream.Start(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(data, data.Length - 2)));
		Assert.Throws<SerializeException>(() => serializer.ReadServerInfoPacket(readStream, new bool[2], new ulong[2], new string[2]));

		// A packet of another type fails too, and so does writing past the end of the buffer.
		readStream.Start(data);
		// The stream is restarted on the whole server info packet, which must not read as an
		// initialization packet.
		Assert.Throws<SerializeException>(() => serializer.ReadInitializationPacket(readStream, null, null, null, null, null, null, out bool last));
		writeStream.Start(new uint[1]);
		// This fills the one-word buffer, so the next bit overflows.
		writeStream.WriteBits(1, 32);
		Assert.Throws<SerializeException>(() => writeStream.WriteBool(true));
	}
}

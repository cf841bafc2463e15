using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// Sequence numbers and acks of one peer-to-peer connection. Each packet sent takes a header
    /// from GeneratePacketHeader; each header received goes to ProcessPacketHeader, which records
    /// it for the acks we send back and marks our own packets that the peer acknowledged. GetAcks
    /// hands those newly acked sequences out once each.
    /// </summary>
    public class Connection
    {
        public const int BufferSize = 256;

        class SentPacket : ISequenceBuffer32Entry
        {
            public bool acked;
        }

        class ReceivedPacket : ISequenceBuffer32Entry
        {
        }

        ushort sequence;
        bool anyReceived;
        ushort mostRecentReceived;
        SequenceBuffer32<SentPacket> sentPackets = new SequenceBuffer32<SentPacket>(BufferSize);
        SequenceBuffer32<ReceivedPacket> receivedPackets = new SequenceBuffer32<ReceivedPacket>(BufferSize);
        List<ushort> pendingAcks = new List<ushort>();

        /// <summary>
        /// Numbers the next packet and acknowledges the most recent sequence received plus the 31
        /// before it (ack_bits, bit n for ack - n). Before anything is received ack and ack_bits
        /// are 0, which acknowledges nothing.
        /// </summary>
        public void GeneratePacketHeader(out PacketHeader header)
        {
            header = new PacketHeader();
            header.sequence = sequence;
            header.ack = anyReceived ? mostRecentReceived : (ushort)0;
            header.ack_bits = 0;
            if (anyReceived)
            {
                for (int i = 0; i < 32; i++)
                {
                    if (receivedPackets.Find((ushort)(header.ack - i)) != null)
                        header.ack_bits |= 1u << i;
                }
            }

            sentPackets.Insert(sequence).acked = false;
            sequence++;
        }

        public void ProcessPacketHeader(ref PacketHeader header)
        {
            // Slots hold the exact sequence, so a slot left from BufferSize sequences ago never
            // answers for a newer one.
            receivedPackets.Insert(header.sequence);
            if (!anyReceived || Util.SequenceGreaterThan(header.sequence, mostRecentReceived))
            {
                mostRecentReceived = header.sequence;
                anyReceived = true;
            }

            for (int i = 31; i >= 0; i--)
            {
                if ((header.ack_bits & (1u << i)) == 0)
                    continue;
                ushort ackedSequence = (ushort)(header.ack - i);
                SentPacket sent = sentPackets.Find(ackedSequence);
                if (sent != null && !sent.acked)
                {
                    sent.acked = true;
                    pendingAcks.Add(ackedSequence);
                }
            }
        }

        /// <summary>
        /// Copies the sequences acked since the last call into acks (oldest first, at most
        /// acks.Length) and sets numAcks to their count.
        /// </summary>
        public void GetAcks(ref ushort[] acks, ref int numAcks)
        {
            numAcks = System.Math.Min(pendingAcks.Count, acks.Length);
            for (int i = 0; i < numAcks; i++)
            {
                acks[i] = pendingAcks[i];
            }
            pendingAcks.Clear();
        }

        /// <summary>
        /// Back to a fresh connection: sequence 0, nothing sent, received or acked.
        /// </summary>
        public void Reset()
        {
            sequence = 0;
            anyReceived = false;
            mostRecentReceived = 0;
            sentPackets.Reset();
            receivedPackets.Reset();
            pendingAcks.Clear();
        }
    }
}

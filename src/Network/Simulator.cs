using System.Collections.Generic;

namespace Network
{
    /// <summary>
    /// Network conditions simulator: packets handed to SendPacket come out of ReceivePacket after
    /// latency plus up to jitter seconds, and packetLoss percent of them never come out. All zero
    /// (the default) passes packets straight through.
    /// </summary>
    public class Simulator
    {
        public float latency;                   // seconds added to every packet
        public float jitter;                    // up to this many seconds more, at random per packet
        public float packetLoss;                // percent of packets dropped, 0 to 100

        struct Packet
        {
            public byte[] data;
            public int to;
            public double deliveryTime;
        }

        List<Packet> packets = new List<Packet>();
        System.Random random = new System.Random(0);

        /// <summary>
        /// Queues a copy of the packet for connection "to", sent at time (seconds).
        /// </summary>
        public void SendPacket(byte[] packetData, int to, double time)
        {
            if (random.NextDouble() * 100.0 < packetLoss)
                return;
            Packet packet;
            packet.data = (byte[])packetData.Clone();
            packet.to = to;
            packet.deliveryTime = time + latency + random.NextDouble() * jitter;
            packets.Add(packet);
        }

        /// <summary>
        /// The packet due soonest whose delivery time has come by time, or null; "to" is where it
        /// was sent.
        /// </summary>
        public byte[] ReceivePacket(double time, out int to)
        {
            int best = -1;
            for (int i = 0; i < packets.Count; i++)
            {
                if (packets[i].deliveryTime <= time && (best < 0 || packets[i].deliveryTime < packets[best].deliveryTime))
                    best = i;
            }
            to = -1;
            if (best < 0)
                return null;
            Packet packet = packets[best];
            packets.RemoveAt(best);
            to = packet.to;
            return packet.data;
        }
    }
}

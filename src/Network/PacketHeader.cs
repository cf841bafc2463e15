namespace Network
{
    /// <summary>
    /// Header of a state update packet. sequence, ack and ack_bits come from Connection; the
    /// application fills in the rest.
    /// </summary>
    public struct PacketHeader
    {
        public ushort sequence;                 // sequence number of this packet, per connection
        public ushort ack;                      // most recent sequence received from the peer
        public uint ack_bits;                   // bit n set: the peer's packet ack - n was received (bit 0 is ack itself)
        public uint frameNumber;                // sender's physics frame when the packet was made
        public ushort resetSequence;            // packets from another reset sequence are dropped
        public float avatarSampleTimeOffset;    // sender's physicsTime - renderTime at send time
    }
}

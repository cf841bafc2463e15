/// <summary>
/// First byte of every packet (its first 8 bits), telling the receiver how to read the rest. 0 is
/// left unused so an empty buffer is never a packet.
/// </summary>
public enum PacketType
{
    ServerInfo = 1,
    StateUpdate = 2,
    SystemEvent = 3,
    Initialization = 4
}

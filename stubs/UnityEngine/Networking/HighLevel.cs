// Stand-in for UNET's high-level API types (UnityEngine.Networking) that src/ only names (Host.cs): plain.
namespace UnityEngine.Networking
{
    public class NetworkServer
    {
    }

    public class NetworkConnection
    {
        public int hostId = -1;
        public int connectionId = -1;
    }

    public class NetworkMessage
    {
        public NetworkConnection conn;
    }
}

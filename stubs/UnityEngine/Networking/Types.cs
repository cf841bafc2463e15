// Stand-in for UNET's match and relay identifiers (UnityEngine.Networking.Types): plain values.
namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public enum NodeID : ushort { Invalid = 0 }
    public enum SourceID : ulong { Invalid = ulong.MaxValue }

    public class NetworkAccessToken
    {
        public byte[] array;
        public NetworkAccessToken(byte[] array) { this.array = array; }
    }
}

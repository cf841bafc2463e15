// Stand-in for UNET's low-level transport (UnityEngine.Networking: NetworkTransport, ConnectionConfig,
// HostTopology, QosType, NetworkError, NetworkEventType, Utility). Real: the hosts of this process carry
// packets to each other over in-memory loopback queues (lossless, in order, every channel); the relay of a
// match (see NetworkMatch) leads a peer to the host that registered as that match's network host.
// As in UNET the transport is one per process: Receive polls every host and Shutdown closes them all.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public enum NetworkEventType { DataEvent, ConnectEvent, DisconnectEvent, Nothing }

    public enum NetworkError { Ok = 0, WrongHost, WrongConnection, WrongChannel, NoResources, Timeout, MessageToLong, WrongOperation }

    public enum QosType
    {
        Unreliable, UnreliableFragmented, UnreliableSequenced, Reliable, ReliableFragmented, ReliableSequenced,
        StateUpdate, ReliableStateUpdate, AllCostDelivery
    }

    public class ConnectionConfig
    {
        public ushort PacketSize = 1500;
        public ushort FragmentSize = 500;
        internal readonly List<QosType> channels = new List<QosType>();

        public byte AddChannel(QosType value)
        {
            channels.Add(value);
            return (byte)(channels.Count - 1);
        }
    }

    public class HostTopology
    {
        internal readonly ConnectionConfig config;
        internal readonly int maxConnections;

        public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections)
        {
            config = defaultConfig;
            maxConnections = maxDefaultConnections;
        }
    }

    public static class Utility
    {
        private static readonly Dictionary<NetworkID, NetworkAccessToken> tokens = new Dictionary<NetworkID, NetworkAccessToken>();

        /// <summary>
        /// Always 1 in this stub, whichever process asks; Unity derives the source id from the
        /// running device.
        /// </summary>
        public static SourceID GetSourceID() { return (SourceID)1; }

        public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken)
        {
            EngineLoop.Resetting -= tokens.Clear;
            EngineLoop.Resetting += tokens.Clear;
            tokens[netId] = accessToken;
        }

        public static NetworkAccessToken GetAccessTokenForNetwork(NetworkID netId)
        {
            NetworkAccessToken token;
            return tokens.TryGetValue(netId, out token) ? token : null;
        }
    }

    public static class NetworkTransport
    {
        private class Packet
        {
            public NetworkEventType type;
            public int connectionId, channelId;
            public byte[] data;
        }

        private class Link
        {
            public LoopHost peer;
            public int peerConnectionId;
        }

        private class LoopHost
        {
            public HostTopology topology;
            public int port;
            public Link[] links;                        // connection id n is links[n - 1]
            public readonly Queue<Packet> incoming = new Queue<Packet>();
            public readonly Queue<NetworkEventType> relayEvents = new Queue<NetworkEventType>();
        }

        private static readonly List<LoopHost> hosts = new List<LoopHost>();       // index is the host id, from 0
        private static readonly Dictionary<NetworkID, LoopHost> relayHosts = new Dictionary<NetworkID, LoopHost>();

        public static bool IsStarted { get; private set; }

        public static void Init()
        {
            EngineLoop.Resetting -= Shutdown;
            EngineLoop.Resetting += Shutdown;
            IsStarted = true;
        }

        public static void Shutdown()
        {
            IsStarted = false;
            hosts.Clear();
            relayHosts.Clear();
        }

        /// <summary>Port 0 takes any port; a port a live host holds gives -1.</summary>
        public static int AddHost(HostTopology topology, int port)
        {
            if (!IsStarted || (port != 0 && hosts.Any(h => h.port == port)))
            {
                Debug.LogError("NetworkTransport.AddHost failed on port " + port);
                return -1;
            }
            hosts.Add(new LoopHost { topology = topology, port = port, links = new Link[System.Math.Max(1, topology.maxConnections)] });
            return hosts.Count - 1;
        }

        /// <summary>Registers the host with the relay of a match it created (NetworkMatch.CreateMatch);
        /// the host then receives a relay ConnectEvent.</summary>
        public static void ConnectAsNetworkHost(int hostId, string address, int port, NetworkID network, SourceID source, NodeID node, out byte error)
        {
            LoopHost host = Find(hostId, out error);
            if (host == null)
                return;
            NetworkAccessToken token;
            if (!NetworkMatch.IsRelay(address, port) || !NetworkMatch.IsMatchHost(network, node, out token))
            {
                error = (byte)NetworkError.Timeout;
                return;
            }
            NetworkAccessToken given = Utility.GetAccessTokenForNetwork(network);
            if (given == null || given.array == null || !given.array.SequenceEqual(token.array))
            {
                error = (byte)NetworkError.WrongOperation;
                return;
            }
            // The host is registered and its relay ConnectEvent is queued at once. In Unity, the
            // relay server answers later over the network.
            relayHosts[network] = host;
            host.relayEvents.Enqueue(NetworkEventType.ConnectEvent);
        }

        /// <summary>Connects through the relay of a joined match to its network host; both ends receive a
        /// ConnectEvent. Connection ids are the lowest free slot of each host, from 1. For the project's
        /// Guest.</summary>
        public static int ConnectToNetworkPeer(int hostId, string address, int port, int exceptionConnectionId, int relaySlotId,
            NetworkID network, SourceID source, NodeID node, out byte error)
        {
            LoopHost host = Find(hostId, out error);
            if (host == null)
                return 0;
            LoopHost target;
            if (!NetworkMatch.IsRelay(address, port) || !relayHosts.TryGetValue(network, out target))
            {
                error = (byte)NetworkError.Timeout;
                return 0;
            }
            // exceptionConnectionId, relaySlotId, source and node are not read here; only the
            // relay address and port and the match's network pick the peer, and both links exist
            // on return. Unity sends these values to the relay server, and the connection
            // completes later.
            int local = System.Array.IndexOf(host.links, null) + 1, remote = System.Array.IndexOf(target.links, null) + 1;
            if (local == 0 || remote == 0)
            {
                error = (byte)NetworkError.NoResources;
                return 0;
            }
            host.links[local - 1] = new Link { peer = target, peerConnectionId = remote };
            target.links[remote - 1] = new Link { peer = host, peerConnectionId = local };
            target.incoming.Enqueue(new Packet { type = NetworkEventType.ConnectEvent, connectionId = remote });
            host.incoming.Enqueue(new Packet { type = NetworkEventType.ConnectEvent, connectionId = local });
            return local;
        }

        /// <summary>Closes the connection; the peer receives a DisconnectEvent. For the project's Guest.</summary>
        public static bool Disconnect(int hostId, int connectionId, out byte error)
        {
            Link link = FindLink(hostId, connectionId, out error);
            if (link == null)
                return false;
            hosts[hostId].links[connectionId - 1] = null;
            link.peer.links[link.peerConnectionId - 1] = null;
            link.peer.incoming.Enqueue(new Packet { type = NetworkEventType.DisconnectEvent, connectionId = link.peerConnectionId });
            return true;
        }

        public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
        {
            Link link = FindLink(hostId, connectionId, out error);
            if (link == null)
                return false;
            ConnectionConfig config = hosts[hostId].topology.config;
            if (channelId < 0 || channelId >= config.channels.Count)
            {
                error = (byte)NetworkError.WrongChannel;
                return false;
            }
            QosType qos = config.channels[channelId];
            bool fragmented = qos == QosType.UnreliableFragmented || qos == QosType.ReliableFragmented;
            if (size > buffer.Length || (!fragmented && size > config.PacketSize))
            {
                error = (byte)NetworkError.MessageToLong;
                return false;
            }
            byte[] data = new byte[size];
            System.Array.Copy(buffer, data, size);
            link.peer.incoming.Enqueue(new Packet { type = NetworkEventType.DataEvent, connectionId = link.peerConnectionId, channelId = channelId, data = data });
            return true;
        }

        /// <summary>The next event of any host, lowest host id first.</summary>
        public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            hostId = hosts.FindIndex(h => h.incoming.Count > 0);
            if (hostId < 0)
            {
                connectionId = channelId = receivedSize = 0;
                error = (byte)(IsStarted ? NetworkError.Ok : NetworkError.WrongOperation);
                return NetworkEventType.Nothing;
            }
            return ReceiveFromHost(hostId, out connectionId, out channelId, buffer, bufferSize, out receivedSize, out error);
        }

        /// <summary>A packet larger than bufferSize is dropped: Nothing with MessageToLong.</summary>
        public static NetworkEventType ReceiveFromHost(int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            connectionId = channelId = receivedSize = 0;
            LoopHost host = Find(hostId, out error);
            if (host == null || host.incoming.Count == 0)
                return NetworkEventType.Nothing;
            Packet packet = host.incoming.Dequeue();
            connectionId = packet.connectionId;
            channelId = packet.channelId;
            if (packet.data != null)
            {
                receivedSize = packet.data.Length;
                if (receivedSize > bufferSize || receivedSize > buffer.Length)
                {
                    error = (byte)NetworkError.MessageToLong;
                    return NetworkEventType.Nothing;
                }
                System.Array.Copy(packet.data, buffer, receivedSize);
            }
            return packet.type;
        }

        public static NetworkEventType ReceiveRelayEventFromHost(int hostId, out byte error)
        {
            LoopHost host = Find(hostId, out error);
            return host != null && host.relayEvents.Count > 0 ? host.relayEvents.Dequeue() : NetworkEventType.Nothing;
        }

        /// <summary>Loopback: no delay.</summary>
        public static int GetCurrentRTT(int hostId, int connectionId, out byte error)
        {
            // Gives 0 whenever called; only the error byte reflects an unknown host or connection.
            // Unity reports the measured round trip time of the connection in milliseconds.
            FindLink(hostId, connectionId, out error);
            return 0;
        }

        // The match was dropped by its host: the relay lets the registered host go.
        internal static void ReleaseRelay(NetworkID network)
        {
            LoopHost host;
            if (relayHosts.TryGetValue(network, out host))
            {
                relayHosts.Remove(network);
                host.relayEvents.Enqueue(NetworkEventType.DisconnectEvent);
            }
        }

        private static LoopHost Find(int hostId, out byte error)
        {
            LoopHost host = IsStarted && hostId >= 0 && hostId < hosts.Count ? hosts[hostId] : null;
            error = (byte)(host == null ? NetworkError.WrongHost : NetworkError.Ok);
            return host;
        }

        private static Link FindLink(int hostId, int connectionId, out byte error)
        {
            LoopHost host = Find(hostId, out error);
            if (host == null)
                return null;
            Link link = connectionId >= 1 && connectionId <= host.links.Length ? host.links[connectionId - 1] : null;
            if (link == null)
                error = (byte)NetworkError.WrongConnection;
            return link;
        }
    }
}

// Stand-in for UNET's matchmaker client (UnityEngine.Networking.Match: NetworkMatch, MatchInfo,
// MatchInfoSnapshot, the response delegates). Real: an in-process matchmaker shared by every NetworkMatch of
// this process; rooms created are listed to others and joined in-process, and each answer comes in the FrameUpdate
// of a later EngineLoop frame than the request's Time.frameCount, as a remote server answers later (asked from a
// frame: the next Step; asked between Steps: the second Step). Its relay is NetworkTransport's loopback.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Match
{
    public delegate void BasicResponseDelegate(bool success, string extendedInfo);
    public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

    public class MatchInfo
    {
        public string address { get; private set; }
        public int port { get; private set; }
        public NetworkID networkId { get; private set; }
        public NodeID nodeId { get; private set; }
        public NetworkAccessToken accessToken { get; private set; }

        internal MatchInfo(NetworkID networkId, NodeID nodeId, NetworkAccessToken accessToken)
        {
            address = NetworkMatch.RelayAddress;
            port = NetworkMatch.RelayPort;
            this.networkId = networkId;
            this.nodeId = nodeId;
            this.accessToken = accessToken;
        }
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; internal set; }
        public string name { get; internal set; }
    }

    public class NetworkMatch : MonoBehaviour
    {
        internal const string RelayAddress = "127.0.0.1";
        internal const int RelayPort = 9999;

        private class Room
        {
            public NetworkID id;
            public string name, password;
            public uint size;
            public bool advertise;
            public int domain;
            public NetworkAccessToken token;
            public NodeID hostNode;
            public List<NodeID> nodes = new List<NodeID>();
            public ushort lastNode;
        }

        private class Request
        {
            public NetworkMatch owner;
            public int frame;
            public Action answer;
        }

        private static readonly List<Room> rooms = new List<Room>();
        private static readonly List<Request> requests = new List<Request>();
        private static ulong lastNetworkId = 1000;

        /// <summary>The room is created when the answer comes; its creator is its first node and host.</summary>
        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            Defer(() =>
            {
                Room room = new Room { id = (NetworkID)(++lastNetworkId), name = matchName, password = matchPassword ?? "", size = matchSize,
                    advertise = matchAdvertise, domain = requestDomain, token = new NetworkAccessToken(Guid.NewGuid().ToByteArray()) };
                rooms.Add(room);
                room.hostNode = AddNode(room);
                callback(true, "", new MatchInfo(room.id, room.hostNode, room.token));
            });
        }

        /// <summary>Advertised rooms of the domain whose name contains the filter, a page at a time.</summary>
        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            Defer(() => callback(true, "", rooms
                .Where(r => r.advertise && r.domain == requestDomain && (string.IsNullOrEmpty(matchNameFilter) || r.name.Contains(matchNameFilter))
                    && !(filterOutPrivateMatchesFromResults && r.password != ""))
                .Skip(startPageNumber * resultPageSize).Take(resultPageSize)
                .Select(r => new MatchInfoSnapshot { networkId = r.id, name = r.name }).ToList()));
        }

        /// <summary>For the project's Guest. Fails on an unknown or full room or a wrong password.</summary>
        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            Defer(() =>
            {
                Room room = rooms.Find(r => r.id == netId && r.domain == requestDomain);
                if (room == null || room.nodes.Count >= room.size || room.password != (matchPassword ?? ""))
                    callback(false, room == null ? "Match not found" : room.nodes.Count >= room.size ? "Match full" : "Wrong password", null);
                else
                    callback(true, "", new MatchInfo(room.id, AddNode(room), room.token));
            });
        }

        /// <summary>The node leaves the room; when it is the host the room goes and the relay lets it go.</summary>
        public void DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback)
        {
            Defer(() =>
            {
                Room room = rooms.Find(r => r.id == netId && r.domain == requestDomain);
                if (room == null || !room.nodes.Remove(dropNodeId))
                {
                    callback(false, "Match or node not found");
                    return;
                }
                if (dropNodeId == room.hostNode)
                {
                    rooms.Remove(room);
                    NetworkTransport.ReleaseRelay(room.id);
                }
                callback(true, "");
            });
        }

        internal static bool IsRelay(string address, int port)
        {
            return address == RelayAddress && port == RelayPort;
        }

        internal static bool IsMatchHost(NetworkID netId, NodeID node, out NetworkAccessToken token)
        {
            Room room = rooms.Find(r => r.id == netId && r.hostNode == node);
            token = room != null ? room.token : null;
            return room != null;
        }

        private static NodeID AddNode(Room room)
        {
            NodeID node = (NodeID)(++room.lastNode);
            room.nodes.Add(node);
            return node;
        }

        private void Defer(Action answer)
        {
            EngineLoop.FrameUpdate -= Answer;
            EngineLoop.FrameUpdate += Answer;
            EngineLoop.Resetting -= Clear;
            EngineLoop.Resetting += Clear;
            requests.Add(new Request { owner = this, frame = Time.frameCount, answer = answer });
        }

        // Answers the requests of earlier frames whose NetworkMatch still lives, in the order asked.
        private static void Answer()
        {
            List<Request> due = requests.FindAll(r => r.frame != Time.frameCount);
            requests.RemoveAll(due.Contains);
            foreach (Request request in due)
            {
                if (request.owner != null)
                    request.answer();
            }
        }

        private static void Clear()
        {
            rooms.Clear();
            requests.Clear();
            EngineLoop.FrameUpdate -= Answer;
        }
    }
}

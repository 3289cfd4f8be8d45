// Stand-in for the uLink networking library (small working replacement over loopback): uLink.Network — server and client over TCP on this machine, approval, RPC routing, instantiation, state sync, one shared clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace uLink
{
	public static class Network
	{
		private const double sendInterval = 1.0 / 15.0;

		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static readonly object clockLock = new object();
		private static double offset;
		private static double bestRoundTrip = double.MaxValue;

		private static readonly Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
		private static readonly Dictionary<string, MethodInfo> rpcMethods = new Dictionary<string, MethodInfo>();
		private static NetworkPump pump;
		private static double nextSync;
		private static double nextPing;
		private static double lastPing;

		// Server side: every client connection by player id (approved or waiting), what was instantiated
		// (sent again to clients that connect later while the server's object lives).
		private static TcpListener listener;
		private static readonly Dictionary<int, Peer> peers = new Dictionary<int, Peer>();
		private static readonly List<Spawn> spawns = new List<Spawn>();
		private static int maxPlayers;
		private static int nextPlayer = 1;
		private static int nextViewID = 1000;

		// Client side.
		private static Peer host;
		private static bool accepted;
		private static int self = -1;

		private sealed class Spawn
		{
			internal int viewID;
			internal NetworkPlayer owner;
			internal byte[] ownerFrame;
			internal byte[] othersFrame;
		}

		static Network() { config = new NetworkConfig(); }

		public static NetworkConfig config { get; private set; }
		public static string incomingPassword { get; set; } = string.Empty;
		public static object[] loginData { get; private set; }
		public static int listenPort { get; private set; }
		public static bool isServer { get { return listener != null; } }
		public static bool isClient { get { return accepted; } }

		public static NetworkPlayer player
		{
			get { return isServer ? NetworkPlayer.server : accepted ? new NetworkPlayer(self) : NetworkPlayer.unassigned; }
		}

		// The server's clock; a client runs it from the offset measured with its pings.
		public static double time { get { lock (clockLock) return clock.Elapsed.TotalSeconds + offset; } }

		internal static double LocalNow { get { return clock.Elapsed.TotalSeconds; } }

		#region Server
		public static NetworkConnectionError InitializeServer(int maxConnections, int listenPort) { return InitializeServer(maxConnections, listenPort, listenPort); }

		// Listens on 127.0.0.1 at the first free port of the range.
		public static NetworkConnectionError InitializeServer(int maxConnections, int listenStartPort, int listenEndPort)
		{
			if (isServer || host != null)
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			for (int port = listenStartPort; port <= listenEndPort; port++)
			{
				// The server listens over TCP on the loopback address only, so only processes on
				// this machine can connect, while uLink itself carries its traffic over UDP.
				TcpListener candidate = new TcpListener(IPAddress.Loopback, port);
				try { candidate.Start(); }
				catch (SocketException) { continue; }
				listener = candidate;
				Network.listenPort = port;
				maxPlayers = maxConnections;
				new Thread(() => AcceptLoop(candidate)) { IsBackground = true, Name = "uLink listener" }.Start();
				EnsurePump();
				return NetworkConnectionError.NoError;
			}
			return NetworkConnectionError.CreateSocketOrThreadFailure;
		}

		private static void AcceptLoop(TcpListener from)
		{
			while (true)
			{
				TcpClient client;
				try { client = from.AcceptTcpClient(); }
				catch (Exception) { return; }
				Peer peer = new Peer();
				peer.Attach(client);
				peer.StartReading();
			}
		}

		private static void OnHello(Peer peer, double sent, string password, object[] login)
		{
			peer.helloSent = sent;
			peer.player = new NetworkPlayer(nextPlayer++);
			peer.loginData = new BitStream(false, new List<object>(login));
			peers[peer.player.index] = peer;
			int connected = 0;
			foreach (Peer p in peers.Values)
				if (p.approved)
					connected++;
			if (connected >= maxPlayers)
				Refuse(peer, NetworkConnectionError.TooManyConnectedPlayers);
			else if (password != (incomingPassword ?? string.Empty))
				Refuse(peer, NetworkConnectionError.InvalidPassword);
			else if (!Broadcast("uLink_OnPlayerApproval", new NetworkPlayerApproval(peer)))
				Approve(peer);
		}

		internal static void Approve(Peer peer)
		{
			if (peer.closed)
				return;
			peer.approved = true;
			NetworkPlayer who = peer.player;
			Engine.Post(() => Broadcast("uLink_OnPlayerConnected", who));
			peer.Send(Wire.Frame(Msg.Accept, w => { w.Write(who.index); w.Write(peer.helloSent); w.Write(time); }));
			foreach (Spawn s in spawns)
				if (Find(s.viewID) != null)
					peer.Send(s.owner == who ? s.ownerFrame : s.othersFrame);
		}

		internal static void Refuse(Peer peer, NetworkConnectionError reason)
		{
			peer.Send(Wire.Frame(Msg.Deny, w => w.Write((int)reason)));
			Drop(peer, false);
		}

		// The server ends a client's connection: the client hears Disconnected (with notification) or
		// finds the connection lost; the server's scripts get uLink_OnPlayerDisconnected next frame.
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			Peer peer;
			if (!isServer || !peers.TryGetValue(target.index, out peer))
				return;
			if (sendDisconnectionNotification)
				peer.Send(Wire.Frame(Msg.Bye, w => { }));
			Drop(peer, true);
		}

		private static void Drop(Peer peer, bool later)
		{
			bool wasConnected = peer.approved && !peer.closed;
			peer.Close();
			peers.Remove(peer.player.index);
			NetworkPlayer who = peer.player;
			if (!wasConnected)
				return;
			if (later)
				Engine.Post(() => Broadcast("uLink_OnPlayerDisconnected", who));
			else
				Broadcast("uLink_OnPlayerDisconnected", who);
		}

		private static void SendToClients(byte[] frame, Peer except)
		{
			foreach (Peer p in new List<Peer>(peers.Values))
				if (p.approved && p != except)
					p.Send(frame);
		}
		#endregion

		#region Client
		// Starts connecting; the outcome arrives as uLink_OnConnectedToServer or uLink_OnFailedToConnect.
		public static NetworkConnectionError Connect(string host, int remotePort, string password, params object[] loginData)
		{
			if (isServer || Network.host != null)
			{
				Engine.Post(() => Broadcast("uLink_OnFailedToConnect", NetworkConnectionError.AlreadyConnectedToAnotherServer));
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			}
			object[] login = loginData ?? new object[0];
			byte[] hello = Wire.Frame(Msg.Hello, w => { w.Write(LocalNow); w.Write(password ?? string.Empty); Wire.WriteValues(w, login); });
			Network.loginData = loginData;
			lock (clockLock)
				bestRoundTrip = double.MaxValue;
			Peer peer = new Peer();
			Network.host = peer;
			EnsurePump();
			new Thread(() =>
			{
				try
				{
					TcpClient client = new TcpClient();
					client.Connect(host, remotePort);
					peer.Attach(client);
				}
				catch (Exception)
				{
					Engine.Post(() => Lost(peer));
					return;
				}
				peer.Send(hello);
				peer.StartReading();
			}) { IsBackground = true, Name = "uLink connect" }.Start();
			return NetworkConnectionError.NoError;
		}

		// A client leaves (its scripts get uLink_OnDisconnectedFromServer(Disconnected) next frame);
		// the server shuts down, telling its clients.
		public static void Disconnect()
		{
			if (isServer)
			{
				SendToClients(Wire.Frame(Msg.Bye, w => { }), null);
				foreach (Peer p in peers.Values)
					p.Close();
				peers.Clear();
				spawns.Clear();
				listener.Stop();
				listener = null;
				return;
			}
			if (host == null)
				return;
			host.Send(Wire.Frame(Msg.Bye, w => { }));
			bool wasConnected = accepted;
			EndClient();
			if (wasConnected)
				Engine.Post(() => Broadcast("uLink_OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
		}

		private static void EndClient()
		{
			host.Close();
			host = null;
			accepted = false;
			self = -1;
		}

		private static void ClockSample(double sent, double serverTime, double heard)
		{
			double roundTrip = heard - sent;
			lock (clockLock)
			{
				if (roundTrip > bestRoundTrip)
					return;
				bestRoundTrip = roundTrip;
				offset = serverTime + roundTrip / 2 - heard;
			}
		}
		#endregion

		#region Receiving
		// On the reader thread: pings are answered there, everything else runs on the engine loop.
		internal static void Received(Peer peer, byte[] data, double heard)
		{
			Msg type = (Msg)data[0];
			if (type == Msg.Ping)
			{
				double sent = Wire.Body(data).ReadDouble();
				peer.Send(Wire.Frame(Msg.Pong, w => { w.Write(sent); w.Write(time); }));
			}
			else if (type == Msg.Pong)
			{
				BinaryReader r = Wire.Body(data);
				ClockSample(r.ReadDouble(), r.ReadDouble(), heard);
			}
			else
				Engine.Post(() => Handle(peer, type, Wire.Body(data), heard));
		}

		private static void Handle(Peer peer, Msg type, BinaryReader r, double heard)
		{
			bool fromServer = peer == host;
			if (peer.closed || !fromServer && !isServer)
				return;
			switch (type)
			{
				case Msg.Hello:
					if (peer.loginData == null)
						OnHello(peer, r.ReadDouble(), r.ReadString(), Wire.ReadValues(r));
					return;
				case Msg.Accept:
					self = r.ReadInt32();
					ClockSample(r.ReadDouble(), r.ReadDouble(), heard);
					accepted = true;
					Broadcast("uLink_OnConnectedToServer");
					return;
				case Msg.Deny:
					EndClient();
					Broadcast("uLink_OnFailedToConnect", (NetworkConnectionError)r.ReadInt32());
					return;
				case Msg.Bye:
					if (!fromServer)
						Drop(peer, false);
					else
					{
						EndClient();
						Broadcast("uLink_OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
					}
					return;
				case Msg.Instantiate:
					int viewID = r.ReadInt32();
					NetworkPlayer owner = new NetworkPlayer(r.ReadInt32());
					GameObject prefab = NetworkInstantiator.Find(r.ReadString());
					object[] place = Wire.ReadValues(r);
					double made = r.ReadDouble();
					Make(prefab, viewID, owner, (Vector3)place[0], (Quaternion)place[1], Wire.ReadValues(r), made);
					return;
				case Msg.Destroy:
					NetworkView gone = Find(r.ReadInt32());
					if (gone != null)
						UnityEngine.Object.Destroy(gone.gameObject);
					return;
			}
			if (!fromServer && !peer.approved)
				return;
			// Rpc and State: view id, sender (the server takes its client's word for none), timestamp.
			int id = r.ReadInt32();
			NetworkPlayer sender = new NetworkPlayer(r.ReadInt32());
			if (!fromServer)
				sender = peer.player;
			double timestamp = r.ReadDouble();
			NetworkView view = Find(id);
			if (type == Msg.Rpc)
			{
				string name = r.ReadString();
				RPCMode mode = (RPCMode)r.ReadByte();
				object[] args = Wire.ReadValues(r);
				if (!fromServer)
					Route(id, name, mode, sender, timestamp, args, peer);
				else if (view == null)
					Debug.LogError("uLink: RPC " + name + " for unknown view " + new NetworkViewID(id) + " dropped");
				else
					Deliver(view, name, args, new NetworkMessageInfo(sender, timestamp, view));
				return;
			}
			object[] values = Wire.ReadValues(r);
			if (view == null || !fromServer && view.owner != sender)
				return;
			Serialize(view, new BitStream(false, new List<object>(values)), new NetworkMessageInfo(sender, timestamp, view));
			if (!fromServer)
				SendToClients(StateFrame(id, sender, timestamp, values), peer);
		}

		// A connection closed or failed without a goodbye.
		internal static void Lost(Peer peer)
		{
			if (peer.closed)
				return;
			if (peer == host)
			{
				bool wasConnected = accepted;
				EndClient();
				if (wasConnected)
					Broadcast("uLink_OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
				else
					Broadcast("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			}
			else
				Drop(peer, false);
		}
		#endregion

		#region RPC
		internal static void SendRPC(NetworkView view, string name, RPCMode mode, object[] args)
		{
			args = args ?? new object[0];
			if (view.viewID == NetworkViewID.unassigned)
			{
				Debug.LogError("uLink: RPC " + name + " on " + view.gameObject.name + ", whose network view has no view id");
				return;
			}
			if (isServer)
			{
				Route(view.viewID.value, name, mode, NetworkPlayer.server, time, args, null);
				return;
			}
			if (!accepted)
			{
				Debug.LogError("uLink: RPC " + name + " while not connected");
				return;
			}
			double timestamp = time;
			bool mine = view.isOwner;
			if (!(mode == RPCMode.Owner && mine))
				host.Send(RpcFrame(view.viewID.value, name, mode, player, timestamp, args));
			if (mode == RPCMode.All || mode == RPCMode.Owner && mine)
				Deliver(view, name, args, new NetworkMessageInfo(player, timestamp, view));
		}

		// On the server: Server runs here; Others and All go to the clients (but the sender), and run
		// here too unless the server sent Others; Owner goes to the view's owner.
		private static void Route(int id, string name, RPCMode mode, NetworkPlayer sender, double timestamp, object[] args, Peer from)
		{
			NetworkView view = Find(id);
			bool here = mode == RPCMode.Server || mode == RPCMode.All || mode == RPCMode.Others && from != null;
			byte[] frame = RpcFrame(id, name, mode, sender, timestamp, args);
			if (mode == RPCMode.Others || mode == RPCMode.All)
				SendToClients(frame, from);
			else if (mode == RPCMode.Owner && view != null)
			{
				Peer owner;
				if (view.owner == NetworkPlayer.server)
					here = true;
				else if (view.owner != sender && peers.TryGetValue(view.owner.index, out owner) && owner.approved)
					owner.Send(frame);
			}
			if (view == null && (here || mode == RPCMode.Owner))
				Debug.LogError("uLink: RPC " + name + " for unknown view " + new NetworkViewID(id) + " dropped");
			else if (here)
				Deliver(view, name, args, new NetworkMessageInfo(sender, timestamp, view));
		}

		private static byte[] RpcFrame(int id, string name, RPCMode mode, NetworkPlayer sender, double timestamp, object[] args)
		{
			return Wire.Frame(Msg.Rpc, w => { w.Write(id); w.Write(sender.index); w.Write(timestamp); w.Write(name); w.Write((byte)mode); Wire.WriteValues(w, args); });
		}

		// Calls the [RPC] methods of that name on the view's scripts, with the message info appended
		// when the method's last parameter takes it.
		private static void Deliver(NetworkView view, string name, object[] args, NetworkMessageInfo info)
		{
			bool received = false;
			foreach (Component c in view.gameObject.components.ToArray())
			{
				MethodInfo m = c is UnityEngine.MonoBehaviour && !c.destroyed ? FindRpc(c.GetType(), name, args.Length) : null;
				if (m == null)
					continue;
				received = true;
				ParameterInfo[] parameters = m.GetParameters();
				object[] call = new object[parameters.Length];
				bool fits = true;
				for (int i = 0; i < args.Length; i++)
					fits &= Fit(args[i], parameters[i].ParameterType, out call[i]);
				if (parameters.Length > args.Length)
					call[args.Length] = info;
				if (!fits)
					Debug.LogError("uLink: RPC " + name + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.GetType().Name)) + ") doesn't fit " + c.GetType().Name + "." + m + "; dropped");
				else
				{
					try { m.Invoke(c, call); }
					catch (Exception e) { Engine.LogException(e); }
				}
			}
			if (!received)
				Debug.LogError("uLink: RPC " + name + " has no receiver on " + view.gameObject.name + " (" + view.viewID + "); dropped");
		}

		private static MethodInfo FindRpc(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			if (rpcMethods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] p = m.GetParameters();
					bool fits = p.Length == argCount || p.Length == argCount + 1 && p[argCount].ParameterType == typeof(NetworkMessageInfo);
					if (m.Name == name && fits && IsRpc(m))
					{
						found = m;
						break;
					}
				}
			}
			rpcMethods[key] = found;
			return found;
		}

		private static bool IsRpc(MethodInfo m)
		{
			return m.IsDefined(typeof(RPC), true);
		}

		// A value is taken as the type asked for if it is one; enums and ints stand for each other,
		// as they travel alike.
		internal static bool Fit(object value, Type type, out object result)
		{
			result = value;
			if (value == null)
				return !type.IsValueType;
			if (type.IsInstanceOfType(value))
				return true;
			if ((type.IsEnum || type == typeof(int)) && (value is Enum || value is int))
			{
				result = type.IsEnum ? Enum.ToObject(type, Convert.ToInt64(value)) : (object)Convert.ToInt32(value);
				return true;
			}
			return false;
		}
		#endregion

		#region Instantiation
		public static GameObject Instantiate(GameObject othersPrefab, GameObject serverPrefab, Vector3 position, Quaternion rotation, int group, params object[] initialData)
		{
			return Instantiate(NetworkPlayer.server, othersPrefab, othersPrefab, serverPrefab, position, rotation, group, initialData);
		}

		// The server makes its object from serverPrefab; each client (also those that connect later)
		// makes the owner's or the others' prefab, found by name.
		public static GameObject Instantiate(NetworkPlayer owner, GameObject proxyPrefab, GameObject ownerPrefab, GameObject serverPrefab, Vector3 position, Quaternion rotation, int group, params object[] initialData)
		{
			if (!isServer)
			{
				Debug.LogError("uLink: only the server instantiates network objects");
				return null;
			}
			object[] data = initialData ?? new object[0];
			double made = time;
			Spawn spawn = new Spawn { viewID = nextViewID++, owner = owner };
			spawn.ownerFrame = SpawnFrame(spawn, ownerPrefab, position, rotation, made, data);
			spawn.othersFrame = SpawnFrame(spawn, proxyPrefab, position, rotation, made, data);
			spawns.Add(spawn);
			foreach (Peer p in new List<Peer>(peers.Values))
				if (p.approved)
					p.Send(p.player == owner ? spawn.ownerFrame : spawn.othersFrame);
			return Make(serverPrefab, spawn.viewID, owner, position, rotation, data, made);
		}

		private static byte[] SpawnFrame(Spawn spawn, GameObject prefab, Vector3 position, Quaternion rotation, double made, object[] data)
		{
			string key = prefab == null ? string.Empty : prefab.assetPath ?? prefab.name;
			return Wire.Frame(Msg.Instantiate, w =>
			{
				w.Write(spawn.viewID);
				w.Write(spawn.owner.index);
				w.Write(key);
				Wire.WriteValues(w, new object[] { position, rotation });
				w.Write(made);
				Wire.WriteValues(w, data);
			});
		}

		private static GameObject Make(GameObject prefab, int viewID, NetworkPlayer owner, Vector3 position, Quaternion rotation, object[] data, double made)
		{
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
			NetworkView view = (NetworkView)go.FindComponent(typeof(NetworkView)) ?? go.AddComponent<uLinkNetworkView>();
			view.owner = owner;
			view.initialData = new BitStream(false, new List<object>(data));
			view.viewID = new NetworkViewID(viewID);
			NetworkMessageInfo info = new NetworkMessageInfo(NetworkPlayer.server, made, view);
			foreach (Component c in go.components.ToArray())
				if (c is UnityEngine.MonoBehaviour && !c.destroyed)
					Engine.Call(c, "uLink_OnNetworkInstantiate", info);
			return go;
		}

		public static void Destroy(GameObject gameObject)
		{
			NetworkView view = (NetworkView)gameObject.FindComponent(typeof(NetworkView));
			if (view == null || view.viewID == NetworkViewID.unassigned)
				UnityEngine.Object.Destroy(gameObject);
			else
				Destroy(view.viewID);
		}

		// On the server and on every client.
		public static void Destroy(NetworkViewID viewID)
		{
			if (!isServer)
			{
				Debug.LogError("uLink: only the server destroys network objects");
				return;
			}
			if (viewID == NetworkViewID.unassigned)
				return;
			spawns.RemoveAll(s => s.viewID == viewID.value);
			NetworkView view = Find(viewID.value);
			if (view != null)
				UnityEngine.Object.Destroy(view.gameObject);
			SendToClients(Wire.Frame(Msg.Destroy, w => w.Write(viewID.value)), null);
		}

		// Every object the server instantiated.
		public static void DestroyAll()
		{
			foreach (Spawn s in spawns.ToArray())
				Destroy(new NetworkViewID(s.viewID));
		}
		#endregion

		#region Views and state sync
		internal static void Register(NetworkView view)
		{
			if (view.viewID == NetworkViewID.unassigned)
				return;
			NetworkView old = Find(view.viewID.value);
			if (old != null && old != view)
				Debug.LogWarning("uLink: " + view.viewID + " moves from " + old.gameObject.name + " to " + view.gameObject.name);
			views[view.viewID.value] = view;
		}

		internal static void Unregister(NetworkView view)
		{
			NetworkView known;
			if (views.TryGetValue(view.viewID.value, out known) && ReferenceEquals(known, view))
				views.Remove(view.viewID.value);
		}

		private static NetworkView Find(int id)
		{
			NetworkView view;
			return views.TryGetValue(id, out view) && view != null ? view : null;
		}

		private static void EnsurePump()
		{
			if (pump != null)
				return;
			GameObject go = new GameObject("uLink");
			UnityEngine.Object.DontDestroyOnLoad(go);
			pump = go.AddComponent<NetworkPump>();
		}

		// Each frame: pings (client), time-outs, and at the send rate the owned views' state.
		internal static void Pump()
		{
			double now = LocalNow;
			if (host != null && accepted)
			{
				if (lastPing - Volatile.Read(ref host.lastHeard) > config.timeoutDelay)
				{
					Lost(host);
					return;
				}
				if (now >= nextPing)
				{
					nextPing = now + config.timeBetweenPings;
					lastPing = now;
					host.Send(Wire.Frame(Msg.Ping, w => w.Write(now)));
				}
			}
			if (isServer)
			{
				foreach (Peer p in new List<Peer>(peers.Values))
					if (p.approved && now - Volatile.Read(ref p.lastHeard) > config.timeoutDelay)
						Lost(p);
			}
			if (now < nextSync || !(isServer || accepted))
				return;
			nextSync = now + sendInterval;
			foreach (NetworkView view in new List<NetworkView>(views.Values))
			{
				if (view == null || !view.isOwner || !view.gameObject.activeInHierarchy)
					continue;
				BitStream stream = new BitStream(true, new List<object>());
				double timestamp = time;
				if (!Serialize(view, stream, new NetworkMessageInfo(player, timestamp, view)) || stream.values.Count == 0)
					continue;
				byte[] frame = StateFrame(view.viewID.value, player, timestamp, stream.values.ToArray());
				if (isServer)
					SendToClients(frame, null);
				else
					host.Send(frame);
			}
		}

		private static bool Serialize(NetworkView view, BitStream stream, NetworkMessageInfo info)
		{
			bool any = false;
			foreach (Component c in view.gameObject.components.ToArray())
			{
				if (!(c is UnityEngine.MonoBehaviour) || c.destroyed || Engine.FindMethod(c.GetType(), "uLink_OnSerializeNetworkView", 2) == null)
					continue;
				any = true;
				Engine.Call(c, "uLink_OnSerializeNetworkView", stream, info);
			}
			return any;
		}

		private static byte[] StateFrame(int id, NetworkPlayer sender, double timestamp, object[] values)
		{
			return Wire.Frame(Msg.State, w => { w.Write(id); w.Write(sender.index); w.Write(timestamp); Wire.WriteValues(w, values); });
		}
		#endregion

		#region Players
		// Network messages go to every script in the scene that has the method, as the engine's do.
		private static bool Broadcast(string message, params object[] args)
		{
			bool any = false;
			foreach (UnityEngine.MonoBehaviour b in Engine.behaviours.ToArray())
			{
				if (b.destroyed || b.gameObject == null || !b.gameObject.activeInHierarchy || Engine.FindMethod(b.GetType(), message, args.Length) == null)
					continue;
				any = true;
				Engine.Call(b, message, args);
			}
			return any;
		}

		internal static string AddressOf(NetworkPlayer p)
		{
			Peer peer;
			if (isServer && p == NetworkPlayer.server)
				return ((IPEndPoint)listener.LocalEndpoint).Address.ToString();
			return isServer && peers.TryGetValue(p.index, out peer) ? peer.address : string.Empty;
		}

		internal static bool IsConnected(NetworkPlayer p)
		{
			Peer peer;
			if (isServer)
				return p == NetworkPlayer.server || peers.TryGetValue(p.index, out peer) && peer.approved;
			return accepted && (p == NetworkPlayer.server || p.index == self);
		}

		internal static BitStream LoginDataOf(NetworkPlayer p)
		{
			Peer peer;
			return isServer && peers.TryGetValue(p.index, out peer) ? peer.loginData : null;
		}
		#endregion
	}
}

// Stand-in for the uLink networking library (small working replacement over loopback): its value types, enums, BitStream, message info, approval, config and prefab registry.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace uLink
{
	public enum RPCMode { Server, Others, All, Owner }

	public enum NetworkConnectionError { NoError, ConnectionFailed, InvalidPassword, TooManyConnectedPlayers, AlreadyConnectedToAnotherServer, CreateSocketOrThreadFailure }

	public enum NetworkDisconnection { Disconnected, LostConnection }

	// A peer of the game: the server is 0, clients are numbered from 1 in the order they connect.
	public struct NetworkPlayer
	{
		internal readonly int index;
		internal NetworkPlayer(int index) { this.index = index; }

		internal static readonly NetworkPlayer server = new NetworkPlayer(0);
		internal static readonly NetworkPlayer unassigned = new NetworkPlayer(-1);

		public int id { get { return index; } }
		public string ipAddress { get { return Network.AddressOf(this); } }
		public bool isConnected { get { return Network.IsConnected(this); } }
		public BitStream loginData { get { return Network.LoginDataOf(this); } }

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object other) { return other is NetworkPlayer && ((NetworkPlayer)other).index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	// The id of a network view, the same on every peer. 0 is unassigned; the start gives scene views
	// small ids (new NetworkViewID(1), ...), the server gives instantiated objects ids from 1000 up.
	public struct NetworkViewID
	{
		internal readonly int value;
		internal NetworkViewID(int value) { this.value = value; }

		public static NetworkViewID unassigned { get { return new NetworkViewID(0); } }

		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.value == b.value; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.value != b.value; }
		public override bool Equals(object other) { return other is NetworkViewID && ((NetworkViewID)other).value == value; }
		public override int GetHashCode() { return value; }
		public override string ToString() { return value == 0 ? "ViewID unassigned" : "ViewID " + value; }
	}

	// A stream of values, read back in the order and with the types they were written.
	public class BitStream
	{
		internal readonly List<object> values;
		private int position;

		internal BitStream(bool writing, List<object> values)
		{
			isWriting = writing;
			this.values = values;
		}

		public bool isWriting { get; private set; }

		public void Write<T>(T value, params object[] codecOptions)
		{
			if (!isWriting)
				throw new InvalidOperationException("uLink.BitStream: the stream is for reading");
			values.Add(value);
		}

		public T Read<T>(params object[] codecOptions)
		{
			if (isWriting)
				throw new InvalidOperationException("uLink.BitStream: the stream is for writing");
			if (position >= values.Count)
				throw new EndOfStreamException("uLink.BitStream: no value left to read as " + typeof(T).Name + " (" + values.Count + " written)");
			object read;
			object value = values[position++];
			if (!Network.Fit(value, typeof(T), out read))
				throw new InvalidCastException("uLink.BitStream: a " + (value == null ? "null" : value.GetType().Name) + " was written where a " + typeof(T).Name + " is read");
			return (T)read;
		}

		public bool ReadBoolean() { return Read<bool>(); }
		public int ReadInt32() { return Read<int>(); }
		public string ReadString() { return Read<string>(); }
		public NetworkViewID ReadNetworkViewID() { return Read<NetworkViewID>(); }
	}

	public class NetworkMessageInfo
	{
		internal NetworkMessageInfo(NetworkPlayer sender, double timestamp, NetworkView networkView)
		{
			this.sender = sender;
			this.timestamp = timestamp;
			this.networkView = networkView;
		}

		public NetworkPlayer sender { get; private set; }
		// The sender's Network.time when it sent the message.
		public double timestamp { get; private set; }
		public NetworkView networkView { get; private set; }
	}

	// Asked of the server's scripts for each connecting client; the answer may also come later.
	public class NetworkPlayerApproval
	{
		private readonly Peer peer;
		private bool answered;

		internal NetworkPlayerApproval(Peer peer) { this.peer = peer; }

		public void Approve(params object[] localData)
		{
			if (answered)
				return;
			answered = true;
			Network.Approve(peer);
		}

		public void Deny(NetworkConnectionError reason)
		{
			if (answered)
				return;
			answered = true;
			Network.Refuse(peer, reason);
		}
	}

	public class NetworkConfig
	{
		public float timeBetweenPings { get; set; } = 1f;
		public float timeoutDelay { get; set; } = 10f;
	}

	// Prefabs a client makes by name when the server instantiates: registered ones first, then the
	// Resources path the server's prefab came from (a blank placeholder when there is none).
	public static class NetworkInstantiator
	{
		private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static void AddPrefab(GameObject prefab) { prefabs[prefab.name] = prefab; }

		internal static GameObject Find(string key)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(key, out prefab) && prefab != null)
				return prefab;
			if (prefabs.TryGetValue(key.Substring(key.LastIndexOf('/') + 1), out prefab) && prefab != null)
				return prefab;
			return Resources.Load(key) as GameObject;
		}
	}
}

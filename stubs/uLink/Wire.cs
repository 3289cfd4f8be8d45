// Stand-in for the uLink networking library (small working replacement over loopback): the wire — TCP connections with length-prefixed frames and a type-tagged value encoding.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace uLink
{
	// Frame = int32 length (little-endian) + message type byte + body.
	internal enum Msg : byte { Hello, Accept, Deny, Ping, Pong, Rpc, Instantiate, Destroy, State, Bye }

	// One TCP connection (client to server, or the server's end of one client). Writes are locked;
	// one reader thread per connection posts each frame to the engine loop.
	internal sealed class Peer
	{
		private readonly object writeLock = new object();
		private TcpClient tcp;
		private NetworkStream stream;
		internal volatile bool closed;
		internal NetworkPlayer player = NetworkPlayer.unassigned;
		internal bool approved;
		internal BitStream loginData;
		internal string address = string.Empty;
		internal double helloSent;
		internal double lastHeard;

		internal void Attach(TcpClient client)
		{
			lock (writeLock)
			{
				client.NoDelay = true;
				tcp = client;
				stream = client.GetStream();
				address = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
				lastHeard = Network.LocalNow;
				if (closed)
					client.Close();
			}
		}

		internal void Send(byte[] frame)
		{
			lock (writeLock)
			{
				if (closed || stream == null)
					return;
				try { stream.Write(frame, 0, frame.Length); }
				catch (Exception) { }
			}
		}

		internal void Close()
		{
			lock (writeLock)
			{
				closed = true;
				if (tcp != null)
					tcp.Close();
			}
		}

		internal void StartReading()
		{
			Thread reader = new Thread(ReadLoop) { IsBackground = true, Name = "uLink reader" };
			reader.Start();
		}

		private void ReadLoop()
		{
			try
			{
				BinaryReader r = new BinaryReader(stream);
				while (true)
				{
					int length = r.ReadInt32();
					byte[] data = r.ReadBytes(length);
					if (data.Length < length || length < 1)
						break;
					double heard = Network.LocalNow;
					Volatile.Write(ref lastHeard, heard);
					Network.Received(this, data, heard);
				}
			}
			catch (Exception) { }
			Engine.Post(() => Network.Lost(this));
		}
	}

	internal static class Wire
	{
		internal static byte[] Frame(Msg type, Action<BinaryWriter> body)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(0);
			w.Write((byte)type);
			body(w);
			w.Flush();
			byte[] frame = ms.ToArray();
			BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
			return frame;
		}

		internal static BinaryReader Body(byte[] data) { return new BinaryReader(new MemoryStream(data, 1, data.Length - 1)); }

		internal static void WriteValues(BinaryWriter w, object[] values)
		{
			w.Write(values.Length);
			foreach (object v in values)
				WriteValue(w, v);
		}

		internal static object[] ReadValues(BinaryReader r)
		{
			object[] values = new object[r.ReadInt32()];
			for (int i = 0; i < values.Length; i++)
				values[i] = ReadValue(r);
			return values;
		}

		private static void WriteValue(BinaryWriter w, object v)
		{
			if (v == null) { w.Write((byte)0); }
			else if (v is bool) { w.Write((byte)1); w.Write((bool)v); }
			else if (v is int) { w.Write((byte)2); w.Write((int)v); }
			else if (v is float) { w.Write((byte)3); w.Write((float)v); }
			else if (v is double) { w.Write((byte)4); w.Write((double)v); }
			else if (v is string) { w.Write((byte)5); w.Write((string)v); }
			else if (v is Enum) { w.Write((byte)6); w.Write(v.GetType().FullName); w.Write(Convert.ToInt64(v)); }
			else if (v is Vector2) { Vector2 a = (Vector2)v; w.Write((byte)7); w.Write(a.x); w.Write(a.y); }
			else if (v is Vector3) { Vector3 a = (Vector3)v; w.Write((byte)8); w.Write(a.x); w.Write(a.y); w.Write(a.z); }
			else if (v is Quaternion) { Quaternion a = (Quaternion)v; w.Write((byte)9); w.Write(a.x); w.Write(a.y); w.Write(a.z); w.Write(a.w); }
			else if (v is NetworkViewID) { w.Write((byte)10); w.Write(((NetworkViewID)v).value); }
			else if (v is NetworkPlayer) { w.Write((byte)11); w.Write(((NetworkPlayer)v).index); }
			else if (v is object[]) { w.Write((byte)12); WriteValues(w, (object[])v); }
			else
				throw new ArgumentException("uLink: a value of type " + v.GetType().FullName + " can't be sent");
		}

		private static object ReadValue(BinaryReader r)
		{
			byte tag = r.ReadByte();
			switch (tag)
			{
				case 0: return null;
				case 1: return r.ReadBoolean();
				case 2: return r.ReadInt32();
				case 3: return r.ReadSingle();
				case 4: return r.ReadDouble();
				case 5: return r.ReadString();
				case 6:
					string name = r.ReadString();
					Type type = typeof(Network).Assembly.GetType(name) ?? Type.GetType(name);
					if (type == null)
						throw new InvalidDataException("uLink: unknown enum type " + name);
					return Enum.ToObject(type, r.ReadInt64());
				case 7: return new Vector2(r.ReadSingle(), r.ReadSingle());
				case 8: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 9: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 10: return new NetworkViewID(r.ReadInt32());
				case 11: return new NetworkPlayer(r.ReadInt32());
				case 12: return ReadValues(r);
				default: throw new InvalidDataException("uLink: unknown value tag " + tag);
			}
		}
	}
}

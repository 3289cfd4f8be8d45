// Stand-in for the uLink networking library (small working replacement over loopback): NetworkView, uLink.MonoBehaviour, the global uLinkNetworkView component, uLinkExtensions and uLinkTargetFrameRateFix.
using UnityEngine;

namespace uLink
{
	// A view is found by its id on every peer; it registers when its id is set and leaves when destroyed.
	public class NetworkView : UnityEngine.MonoBehaviour
	{
		private NetworkViewID id;

		public NetworkViewID viewID
		{
			get { return id; }
			set
			{
				Network.Unregister(this);
				id = value;
				Network.Register(this);
			}
		}

		// A scene view belongs to the server.
		public NetworkPlayer owner { get; internal set; }
		public bool isOwner { get { return owner == Network.player; } }
		public BitStream initialData { get; internal set; }

		public void RPC(string rpcName, RPCMode mode, params object[] args) { Network.SendRPC(this, rpcName, mode, args); }
		public void RPC<T>(string rpcName, RPCMode mode, T arg) { Network.SendRPC(this, rpcName, mode, new object[] { arg }); }

		private void OnDestroy() { Network.Unregister(this); }
	}

	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public new NetworkView networkView { get { return GetComponent<NetworkView>(); } }
	}

	// Drives pings, time-outs and state sync from the engine loop.
	internal sealed class NetworkPump : UnityEngine.MonoBehaviour
	{
		private void Update() { Network.Pump(); }
	}
}

public class uLinkNetworkView : uLink.NetworkView { }

public static class uLinkExtensions
{
	public static uLink.NetworkView uLinkNetworkView(this GameObject gameObject) { return gameObject.GetComponent<uLink.NetworkView>(); }
	public static uLink.NetworkView uLinkNetworkView(this Component component) { return component.GetComponent<uLink.NetworkView>(); }
}

public class uLinkTargetFrameRateFix : UnityEngine.MonoBehaviour
{
	public static void SetTargetFrameRate(int targetFrameRate) { Application.targetFrameRate = targetFrameRate; }
}

// Stand-in for Prime31's Facebook plug-in for Android (Facebook, FacebookAndroid, FacebookManager, FacebookFriend, FacebookFriendsResult, FacebookSessionDefaultAudience, P31Error; sign-in service not rebuilt): there is never a signed-in session, so every call ends in its failure answer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class Facebook
	{
		private const string NoSession = "no valid Facebook session";

		public static Facebook instance { get; } = new Facebook();

		public void graphRequest(string path, Action<string, object> completionHandler)
		{
			// Each request here answers at once, within the call, with an error text and a null
			// result, where the plug-in would ask the service and answer later.
			completionHandler(NoSession, null);
		}

		public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
		{
			completionHandler(NoSession, null);
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			completionHandler(NoSession, null);
		}

		public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
		{
			completionHandler(NoSession, null);
		}

		public void checkSessionValidityOnServer(Action<bool> completionHandler)
		{
			completionHandler(false);
		}
	}

	public static class FacebookAndroid
	{
		public static void init(bool printDebugInfo)
		{
			Debug.Log("FacebookAndroid.init: sign-in service not available");
		}

		public static bool isSessionValid()
		{
			return false;
		}

		public static string getAccessToken()
		{
			return string.Empty;
		}

		public static void loginWithReadPermissions(string[] permissions)
		{
			// Fails at once whatever the permissions and shows no sign-in, so isSessionValid above
			// stays false, where the plug-in opens the sign-in flow.
			FacebookManager.raiseLoginFailed(new P31Error("login failed: sign-in service not available"));
		}

		public static void reauthorizeWithReadPermissions(string[] permissions)
		{
			Debug.Log("FacebookAndroid.reauthorizeWithReadPermissions: no session");
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			Debug.Log("FacebookAndroid.reauthorizeWithPublishPermissions: no session");
		}

		public static void logout()
		{
			Debug.Log("FacebookAndroid.logout: no session");
		}

		public static void showDialog(string dialogType, Dictionary<string, string> options)
		{
			FacebookManager.raiseDialogFailed(new P31Error(dialogType + " dialog failed: no session"));
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			FacebookManager.raiseShareDialogFailed(new P31Error("share dialog failed: no session"));
		}
	}

	// The answers of the sign-in service; the stand-in fires them inside the call that asked.
	public static class FacebookManager
	{
		// Some events are never sent to a user who has not paid or signed in; src still subscribes to them.
		#pragma warning disable CS0067
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action<string> dialogCompletedWithUrlEvent;
		public static event Action<P31Error> dialogFailedEvent;
		public static event Action<object> graphRequestCompletedEvent;
		public static event Action<P31Error> graphRequestFailedEvent;
		public static event Action<bool> facebookComposerCompletedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> shareDialogFailedEvent;
		public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;

		internal static void raiseLoginFailed(P31Error error) { loginFailedEvent?.Invoke(error); }
		internal static void raiseDialogFailed(P31Error error) { dialogFailedEvent?.Invoke(error); }
		internal static void raiseShareDialogFailed(P31Error error) { shareDialogFailedEvent?.Invoke(error); }
	}

	public class FacebookFriend
	{
		public string id { get; set; }
		public string name { get; set; }
	}

	public class FacebookFriendsResult
	{
		public List<FacebookFriend> data;
	}

	public enum FacebookSessionDefaultAudience
	{
		OnlyMe
	}

	public class P31Error
	{
		private readonly string message;

		public P31Error(string message)
		{
			this.message = message;
		}

		public override string ToString()
		{
			return message;
		}
	}
}

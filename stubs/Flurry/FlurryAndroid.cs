// Stand-in for the Flurry analytics plug-in for Android (FlurryAndroid; analytics service not rebuilt): events are written to the log.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in parameters)
		{
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		Debug.Log("Flurry event " + eventName + " {" + string.Join(", ", pairs) + "}" + (isTimed ? " (timed)" : string.Empty));
	}
}

/*
 * Tracks an estimate of the server's clock and the game values the server tunes. Awake makes this
 * the singleton and anchors the clock to the device's UTC time; SyncServerTime and SyncServerVars
 * go through WebModel, and their success handlers replace the clock anchor or the static values
 * before raising the matching delegate. A failure of either logs the error and opens
 * LoadingModel's reconnect panel. Between syncs the clock runs forward by the real seconds since
 * the last anchor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Scene singleton holding the server's clock and the tunables the server sends. The tunables are
/// static and keep these defaults until SyncServerVars gets an answer.
/// </summary>
public class ServerVarsModel : MonoBehaviour
{
	public delegate void SyncedServerTimeDelegate();
	public delegate void ServerVarsSyncedDelegate();

#region singleton

	private static ServerVarsModel sharedInstance;
	public static ServerVarsModel instance { get { return sharedInstance; } }

#endregion

#region server vars

	public static int xpPerRace = 20;
	// Indexed by race position - 1.
	public static int[] bonusCoinsPerPosition = new int[]{30, 20, 10, 5};
	/// <summary>
	/// With four entries, GetLeaguePointsChange(1, …) gives +10 and GetLeaguePointsChange(4, …)
	/// gives -4.
	/// </summary>
	public static int[] leaguePointsPerPosition = new int[]{10, 6, 2, -4};
	public static int diamonds_to_change_login_name = 50;
	public static int coinsToGetOnMount = 20;
	public static int fastHatchDiamondRatio = 5;
	/// <summary>
	/// In minutes: 720 is 12 hours and 240 is 4 hours.
	/// </summary>
	public static double regularEggHatchMinutes = 720;
	public static double goldenEggHatchMinutes = 240;
	public static float friendsListAutoRefreshRate = 30;
	public static bool needToSyncBankItemAmounts = false;
	public static bool showTapjoyVideo = false;
	public static string privacyURL = string.Empty;

#endregion

	public SyncedServerTimeDelegate syncedServerTimeDelegate;
	public ServerVarsSyncedDelegate serverVarsSyncedDelegate;

	// The server time of the last sync and the real time it arrived at; the device clock until then.
	private DateTime syncedServerTime;
	private float syncedRealTime;

	void Awake()
	{
		sharedInstance = this;
		syncedServerTime = DateTime.UtcNow;
		syncedRealTime = Time.realtimeSinceStartup;
	}

	public DateTime GetCurrentServerTime()
	{
		// Real time since startup is not scaled by Time.timeScale, so slowed or paused game time
		// does not skew the clock: anchored at 12:00:00 when real time was 100 s, a read at 145.5
		// s gives 12:00:45.5.
		return syncedServerTime.AddSeconds(Time.realtimeSinceStartup - syncedRealTime);
	}

	public int GetLeaguePointsChange(int iRacePosition, LeagueID iLeagueID)
	{
		// The position must run from 1 to the array's length, 4 with the defaults; any other value
		// falls outside the array.
		return leaguePointsPerPosition[iRacePosition - 1];
	}

#region syncing

	public void SyncServerTime()
	{
		WebModel.instance.GetServerTime(SyncServerTimeSuccessfulHandler, SyncFailedHandler);
	}

	public void SyncServerVars()
	{
		WebModel.instance.SyncServerVars(SyncServerVarsSuccessfulHandler, SyncFailedHandler);
	}

	private void SyncServerTimeSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		DateTime serverTime;
		// An unparsable time goes down the failure path, so the old anchor stays and the reconnect
		// panel opens.
		if (!DateTime.TryParse(WebModel.GetStringFromResponseData(GHConst.field_server_time, iResult), out serverTime))
		{
			SyncFailedHandler(GHConst.ERROR_CODE_UNKNOWN, "server_time cannot be parsed", iResult, iSenderID);
			return;
		}
		syncedServerTime = serverTime;
		// Both halves of the anchor change together, so elapsed time is counted from this answer's
		// arrival.
		syncedRealTime = Time.realtimeSinceStartup;
		if (syncedServerTimeDelegate != null)
		{
			syncedServerTimeDelegate();
		}
	}

	private void SyncServerVarsSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		// Only the two arrays keep their current values on a missing key; every other value takes
		// whatever the WebModel getter returns for it.
		xpPerRace = WebModel.GetIntFromResponseData("xp_per_race", iResult);
		bonusCoinsPerPosition = GetIntArrayFromResponseData("bonus_coins_per_position", iResult, bonusCoinsPerPosition);
		leaguePointsPerPosition = GetIntArrayFromResponseData("league_points_per_position", iResult, leaguePointsPerPosition);
		diamonds_to_change_login_name = WebModel.GetIntFromResponseData("diamonds_to_change_login_name", iResult);
		coinsToGetOnMount = WebModel.GetIntFromResponseData("coins_to_get_on_mount", iResult);
		fastHatchDiamondRatio = WebModel.GetIntFromResponseData("fast_hatch_diamond_ratio", iResult);
		regularEggHatchMinutes = WebModel.GetFloatFromResponseData("regular_egg_hatch_minutes", iResult);
		goldenEggHatchMinutes = WebModel.GetFloatFromResponseData("golden_egg_hatch_minutes", iResult);
		friendsListAutoRefreshRate = WebModel.GetFloatFromResponseData("friends_list_auto_refresh_rate", iResult);
		needToSyncBankItemAmounts = WebModel.GetBoolFromResponseData("need_to_sync_bank_item_amounts", iResult);
		showTapjoyVideo = WebModel.GetBoolFromResponseData("show_tapjoy_video", iResult);
		privacyURL = WebModel.GetStringFromResponseData("privacy_url", iResult);
		if (serverVarsSyncedDelegate != null)
		{
			serverVarsSyncedDelegate();
		}
	}

	// Either sync failing offers the reconnect panel, whose Yes resyncs both.
	private void SyncFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.LogError("GH: ServerVarsModel sync failed:(" + iErrorCode + ")" + iErrorMessage);
		LoadingModel.instance.ShowReconnectPanel();
	}

	/// <summary>
	/// A JSON array of numbers as int[]; the current values when the key is missing.
	/// </summary>
	private static int[] GetIntArrayFromResponseData(string iKey, Dictionary<string, object> iResult, int[] iCurrentValues)
	{
		// A key holding anything but a JSON array also gives null here and keeps the current
		// values.
		List<object> values = iResult.ContainsKey(iKey) ? iResult[iKey] as List<object> : null;
		if (values == null)
		{
			Debug.LogWarning("Key does not exist in response data:" + iKey);
			return iCurrentValues;
		}
		// An empty array replaces the values with none, after which no race position lies inside
		// the league points array. Convert.ToInt32 takes the JSON numbers whether they arrive as
		// integers or doubles, rounding a fraction to the nearest integer.
		int[] result = new int[values.Count];
		for (int i = 0; i < values.Count; i++)
		{
			result[i] = Convert.ToInt32(values[i]);
		}
		return result;
	}

#endregion
}

using UnityEngine;
using System.Collections.Generic;

/*StatsModel keeps track of what we want to know from an
end user perspective and logs it as Flurry events.*/

public class StatsModel : MonoBehaviour {
	
	//Singleton instance of the StatsModel
	private static StatsModel sharedInstance;
	
	public static StatsModel instance
	{
		get
		{
			return sharedInstance;
		}	
	}



	//Flurry Parameters 
	private string FLURRY_PARAM_CURRENT_LEVEL = "CURRENT_LEVEL";
	
	//Flurry Events
	
	private string GAMES_PLAYED = "GAMES_PLAYED";
	private string FLURRY_EVENT_START_RACE = "START_RACE";
	private string FLURRY_EVENT_END_RACE = "END_RACE";

	private void Awake()
	{
		// The last StatsModel to wake becomes the instance, which is null before any has woken.
		sharedInstance = this;
	}

	void Start () {
	
	}
	
	private void LogFlurryEvent(string iEvent, bool iIsTimed)
	{
		Dictionary<string, string> eventInfo = new Dictionary<string, string>();
		// Every event carries the player's current level as a string parameter.
		eventInfo.Add(FLURRY_PARAM_CURRENT_LEVEL, GameModel.instance.playerModel.level.ToString());
		
		FlurryAndroid.logEvent(iEvent, eventInfo, iIsTimed);
	}
		
		public void LogFlurryStartRace()
		{
		// Start is logged as a timed event, while end is not.
		LogFlurryEvent(FLURRY_EVENT_START_RACE, true);
		}

		public void LogFlurryEndRace()
		{
		LogFlurryEvent(FLURRY_EVENT_END_RACE, false);
		}
		

}

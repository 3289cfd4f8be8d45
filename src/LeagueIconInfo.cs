/*
 * Immutable league record pairing a league ID with an image name and a per-language title array.
 */
using UnityEngine;

public class LeagueIconInfo
{
	public LeagueIconInfo(LeagueID iLeagueID, string iImageName, string[] iLeagueTitle) {
		leagueID = iLeagueID;
		imageName = iImageName;
		leagueTitle = iLeagueTitle;
	}
	
	public LeagueID leagueID { get; private set; }
	public string imageName { get; private set; }
	public string[] leagueTitle { get; private set; }
}

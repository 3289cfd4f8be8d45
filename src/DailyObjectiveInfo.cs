/*
 * Read-only record of one daily objective's rewards and progress target, with its title and
 * description held as one string per language.
 */
using UnityEngine;

public class DailyObjectiveInfo
{
	public DailyObjectiveInfo(int iObjectiveID, string[] iTitle, string[] iDescription, int iRewardCoin, int iRewardDiamond, int iRewardEgg, int iTotalProgress) {
		objectiveID = iObjectiveID;
		title = iTitle;
		description = iDescription;
		rewardCoin = iRewardCoin;
		rewardDiamond = iRewardDiamond;
		rewardEgg = iRewardEgg;
		totalProgress = iTotalProgress;
	}
	
	public int objectiveID { get; private set; }
	public int rewardCoin { get; private set; }
	public int rewardDiamond { get; private set; }
	public int rewardEgg { get; private set; }
	public int totalProgress { get; private set; }
	
	private string[] title;
	private string[] description;
	
	/// <summary>
	/// Indexes the array by the player's current language option cast to int, so the title and
	/// description arrays need an entry for every language value.
	/// </summary>
	public string GetTitle()
	{
		return title[(int)GameModel.instance.playerModel.optionLanguage];
	}
	
	public string GetDescription()
	{
		return description[(int)GameModel.instance.playerModel.optionLanguage];
	}
}

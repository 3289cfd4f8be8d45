/*
 * Tracks one objective's state and progress, and fires a static delegate the first time the
 * objective completes. Progress updates are capped at totalProgress, and reaching that cap
 * completes the objective. The public methods set the state to NotShowing, Showing, Completed or
 * Collected. The title and description are picked by the player's language option.
 */
using UnityEngine;

public class ObjectiveInfo
{
	public delegate void CompleteObjectiveDelegate(ObjectiveID iObjectiveID);
	/// <summary>
	/// A single static delegate is shared by every objective, so one subscriber hears about all
	/// completions.
	/// </summary>
	public static CompleteObjectiveDelegate completeObjectiveDelegate;
	
	public ObjectiveInfo(ObjectiveID iObjectiveID, ObjectiveState iObjectiveState, string[] iTitle, string[] iDescription, int iRewardCoin, int iRewardDiamond, int iRewardXP, int iCurrentProgress, int iTotalProgress, int iSkipDiamond) {
		objectiveID = iObjectiveID;
		objectiveState = iObjectiveState;
		title = iTitle;
		description = iDescription;
		rewardCoin = iRewardCoin;
		rewardDiamond = iRewardDiamond;
		rewardXP = iRewardXP;
		currentProgress = iCurrentProgress;
		totalProgress = iTotalProgress;
		skipDiamond = iSkipDiamond;
	}
	
	public ObjectiveID objectiveID { get; private set; }
	public ObjectiveState objectiveState { get; private set; }
	public int rewardCoin { get; private set; }
	public int rewardDiamond { get; private set; }
	public int rewardXP { get; private set; }
	public int currentProgress { get; private set; }
	public int totalProgress { get; private set; }
	public int skipDiamond { get; private set; }
	
	private string[] title;
	private string[] description;

	
	
	public string GetTitle()
	{
		return title[(int)GameModel.instance.playerModel.optionLanguage];
	}
	
	public string GetEnglishTitle()
	{
		// Returns the first entry of the title array, whatever the player's language option is.
		return title[0];
	}
	
	public string GetDescription()
	{
		return description[(int)GameModel.instance.playerModel.optionLanguage];
	}
	
	public void NotShowObjective()
	{
		// This and ShowObjective overwrite any state, including Completed and Collected.
		UpdateObjectiveState(ObjectiveState.NotShowing);
	}
	
	public void ShowObjective()
	{
		UpdateObjectiveState(ObjectiveState.Showing);
	}
	
	public void CompleteObjective()
	{
		// Notifies only when the state is neither Completed nor Collected, so repeated completion
		// calls notify just once.
		if (objectiveState != ObjectiveState.Completed && objectiveState != ObjectiveState.Collected && completeObjectiveDelegate != null) {
			completeObjectiveDelegate(objectiveID);
		}
		
		// The state is set to Completed unless it was already Collected, so it never moves back
		// from Collected.
		if (objectiveState != ObjectiveState.Collected) {
			UpdateObjectiveState(ObjectiveState.Completed);
		}
	}
	
	public void CollectObjective()
	{
		UpdateObjectiveState(ObjectiveState.Collected);
	}
	
	public void AddProgress(int amount)
	{
		currentProgress += amount;
		
		// For example, with total 10 and progress 8, AddProgress(5) stores 10 and completes.
		// Negative amounts lower progress without changing the state.
		if (currentProgress >= totalProgress) {
			currentProgress = totalProgress;
			CompleteObjective();
		}
    }
	
    public void SetProgress(int amount)
    {
        // The stored value is replaced rather than added to. A value below the total leaves the
        // state as it was, even if it is Completed.
        currentProgress = amount;
        
        if (currentProgress >= totalProgress)
        {
            currentProgress = totalProgress;
            CompleteObjective();
        }
    }
	
	private void UpdateObjectiveState(ObjectiveState iState)
	{
		objectiveState = iState;
	}
}

/*
 * Holds one customization's prices and unlock requirements, and derives its type and specific ID
 * from the combined customization ID through CustomizationModel. The lock checks report whether a
 * requirement is still unmet. The parameterless overloads read the player's level and
 * collected-objective count from GameModel, while the int overloads take those counts from the
 * caller.
 */
using UnityEngine;


public class CustomizationInfo
{
	public CustomizationInfo(){}
	
	public CustomizationInfo(int iCustomizationID, string[] iName, int iCostInCoins, int iCostInDiamonds, int iLevelToUnlock, int iCostToUnlock, int iObjectivesToUnlock)
	{
		customizationID = iCustomizationID;
		specificID = CustomizationModel.GetSpecificCustomizationID(iCustomizationID);
		customizationType = CustomizationModel.GetCustomizationType(iCustomizationID);
		name = iName;
		costInCoins = iCostInCoins;
		costInDiamonds = iCostInDiamonds;
		levelToUnlock = iLevelToUnlock;
		costToUnlock = iCostToUnlock;
		objectivesToUnlock = iObjectivesToUnlock;
	}
	
	public int customizationID{get; protected set;}
	public int specificID{get; protected set;} //without customization type
	public string[] name{get; protected set;}
	public CustomizationType customizationType{get; protected set;}
	public int costInCoins{get; protected set;}
	public int costInDiamonds{get; protected set;}
	public int levelToUnlock{get; protected set;}
	public int costToUnlock{get; protected set;}
	public int objectivesToUnlock{get; protected set;}
	public bool showInScrollList{get; set;}
	
	/// <summary>
	/// Coins count as the price only when costInCoins is above zero, so a zero or negative value
	/// returns false.
	/// </summary>
	public bool IsCostInCoins()
	{
		if (costInCoins > 0) {
			return true;
		}
		
		return false;
	}
	
	public bool IsLockedByLevel()
	{
		return IsLockedByLevel(GameModel.instance.playerModel.level);
	}
	
	/// <summary>
	/// A levelToUnlock of zero or less means there is no level requirement. For example,
	/// levelToUnlock 5 locks a level 4 player and unlocks at level 5.
	/// </summary>
	public bool IsLockedByLevel(int playerLevel)
	{
		return (levelToUnlock > 0 && playerLevel < levelToUnlock);
	}
	
	public bool IsLockedByObjectives()
	{
		return IsLockedByObjectives(GameModel.instance.objectiveModel.numCollectedObjective);
	}
	
	/// <summary>
	/// An objectivesToUnlock of zero or less means there is no objective requirement. For example,
	/// objectivesToUnlock 3 with 2 collected stays locked.
	/// </summary>
	public bool IsLockedByObjectives(int objectivesComplete)
	{
		return (objectivesToUnlock > 0 && objectivesComplete < objectivesToUnlock);
	}
	
	public bool IsLocked()
	{
		return IsLockedByLevel() || IsLockedByObjectives();
	}
	
	/// <summary>
	/// When both requirements are set, the level requirement wins and only its text is returned.
	/// With neither set, the result is an empty string.
	/// </summary>
	public string GetUnlockRequirementText()
	{
		if (levelToUnlock > 0) {
			return CustomizationMenuItemScript.LVL_LOCKED_COLOR+"Reach Level " + levelToUnlock;
		}
		else if (objectivesToUnlock > 0) {
			return CustomizationMenuItemScript.OBJ_LOCKED_COLOR+"Complete " + objectivesToUnlock + " Objectives";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Only customizationID and customizationType are refreshed here; specificID keeps whatever
	/// value it had before.
	/// </summary>
	public void SetCustomizationID(int iCustomizationID)
	{
		customizationID = iCustomizationID;
		customizationType = CustomizationModel.GetCustomizationType(iCustomizationID);
	}
}

/*
 * Trail customization entry; it adds no members and passes every constructor argument unchanged to
 * CustomizationInfo.
 */
using UnityEngine;

public class TrailInfo : CustomizationInfo
{
	public TrailInfo(int iCustomizationID, string[] iName, int iCostInCoins, int iCostInDiamonds, int iLevelToUnlock, int iCostToUnlock, int iObjectivesToUnlock) : base(iCustomizationID, iName, iCostInCoins, iCostInDiamonds, iLevelToUnlock, iCostToUnlock, iObjectivesToUnlock)
	{
		
	}
}

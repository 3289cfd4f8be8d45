//Information for differentiating base characters from each other
public class BaseCharacterInfo : CustomizationInfo
{
	/// <summary>
	/// Adds no fields; the separate type lets callers tell base characters apart from other
	/// customizations.
	/// </summary>
	public BaseCharacterInfo(int iCustomizationID, string[] iName, int iCostInCoins, int iCostInDiamonds, int iLevelToUnlock, int iCostToUnlock, int iObjectivesToUnlock)
		: base(iCustomizationID, iName, iCostInCoins, iCostInDiamonds, iLevelToUnlock, iCostToUnlock, iObjectivesToUnlock)
	{
		
	}
}

//ClothesInfo holds information regarding a base character
public class ClothesInfo : CustomizationInfo
{
	/// <summary>
	/// Passes the cost and unlock data to CustomizationInfo and adds only the base character these
	/// clothes are tied to.
	/// </summary>
	public ClothesInfo(int iCustomizationID, string[] iName, int iCostInCoins, int iCostInDiamonds, BaseCharacterID iDefaultToCharacter, int iLevelToUnlock, int iCostToUnlock, int iObjectivesToUnlock)
		: base(iCustomizationID, iName, iCostInCoins, iCostInDiamonds, iLevelToUnlock, iCostToUnlock, iObjectivesToUnlock)
	{
		this.defaultToCharacter = iDefaultToCharacter;
	}
	
	/// <summary>
	/// Set once in the constructor; the private setter keeps it fixed after that.
	/// </summary>
	public BaseCharacterID defaultToCharacter
	{
		get;
		private set;
	}
}

/*
 * Fills a shop panel with one button per egg pack, cloned from a prefab and laid out in a grid:
 * one row per egg type and one column per pack size. An optional egg type limits the panel to that
 * type's packs and shrinks its frame. Pressing a pack button calls BuyEggPack with the button
 * object's name, and the close button hides the shop. The title is re-localized whenever the
 * player's language changes.
 */
using UnityEngine;
using System.Collections.Generic;
public class BuyEggPanelScript : MonoBehaviour
{
	public tk2dButton closeButton;
    public tk2dSlicedSprite background;
	public SpriteText title;
	
	public GameObject eggPackGO;
	
	/// <summary>
	/// Empty means every egg type is shown; GetEggPackPosition also reads this to place the single
	/// row.
	/// </summary>
	string onlyShowEggType = string.Empty;
	
	/// <summary>
	/// Keyed by pack ID; a repeated ID overwrites the earlier entry.
	/// </summary>
	private Dictionary<string, BuyEggPanelButtonScript> allEggPacks = new Dictionary<string, BuyEggPanelButtonScript>();

	#region Monobehavior functions
	private void Start()
	{
        // The subscription is removed in OnDestroy, so the static delegate does not keep calling a
        // destroyed panel.
        PlayerModel.languageChangedDelegate += UpdateLanguage;
		UpdateLanguage();
	}
	
	private void OnDestroy()
	{
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
	#endregion
	
	/// <summary>
	/// iEggType must not be null because its Length is read; pass an empty string to show all
	/// packs.
	/// </summary>
	public void InitPanel(string iEggType)
	{
		onlyShowEggType = iEggType;
		if (iEggType.Length > 0)
		{
            background.dimensions = new Vector2(600f, 280);
            title.transform.localPosition = new Vector3(0, 3.11f, -0.1f);
            closeButton.transform.localPosition = new Vector3(9.244326f, 4.497478f, 0);
		}
			
		Camera hudCamera = MenuHandler.instance.HUDCamera;
		
		foreach (string eggPackID in EggPack.GetAllEggPackIDs())
		{
			string eggPackType = EggPack.GetEggPackEggType(eggPackID);
			if (onlyShowEggType.Length > 0 && eggPackType != iEggType)
				continue;
			GameObject newEggPack = Object.Instantiate(eggPackGO) as GameObject;
			BuyEggPanelButtonScript newEggPackScript = newEggPack.GetComponent<BuyEggPanelButtonScript>();
			newEggPack.transform.parent = transform;
			newEggPackScript.InitButton(MountModel.GetEggPackCost(eggPackID), MountModel.GetIsEggPackCostInDiamond(eggPackID), MountModel.GetEggPackAmount(eggPackID),
				GetEggPackName(eggPackID), GetEggPackSpriteName(eggPackType), GetEggPackSaleAmount(eggPackID));
			newEggPackScript.GetButton().viewCamera = hudCamera;
			// Naming the clone after its pack ID is what lets EggButtonHandler find the pack to
			// buy.
			newEggPack.name = eggPackID;
			newEggPackScript.GetButton().ButtonPressedEvent += EggButtonHandler;
			allEggPacks[eggPackID] = newEggPackScript;
			
			Transform trans = newEggPack.transform;
			trans.localPosition = GetEggPackPosition(eggPackType, eggPackID);
			
		}
		closeButton.viewCamera = hudCamera;
		closeButton.ButtonPressedEvent += CloseButtonHandler;
	}
	
	/// <summary>
	/// Column comes from the pack ID: 0 by default, 1 for the "1" packs, 2 for the "2" packs. For
	/// example, Legendary2 with no filter gives x = -5.2 + 5.4 * 2 = 5.6 and y = 4.46 - 5.2 * 2 =
	/// -5.94.
	/// </summary>
	private Vector3 GetEggPackPosition(string iEggType, string iEggPackID)
	{
		int eggPackTypeIndex = 0;
		if (iEggPackID == EggPack.White1 || iEggPackID == EggPack.Golden1 || iEggPackID == EggPack.Legendary1)
			eggPackTypeIndex = 1;
		else if (iEggPackID == EggPack.White2 || iEggPackID == EggPack.Golden2 || iEggPackID == EggPack.Legendary2)
			eggPackTypeIndex = 2;
		
		float eggPackStep = 5.4f;
		float eggPackStartX = -5.2f;
		float xPos = eggPackStartX + eggPackStep * eggPackTypeIndex;
		
		float rowStep = 5.2f;
		float rowStartY = 4.46f;
		
		float yPos = rowStartY - rowStep * GetEggTypeIndex(iEggType);
		// With a single type shown, every pack sits on the second row, at y = -0.74.
		if (onlyShowEggType.Length > 1)
			yPos = rowStartY - rowStep;
		return new Vector3(xPos, yPos, -0.001f);
	}
	
	public static string GetEggPackType(int iIndex)
	{
		string eggType = "white";
		if (iIndex == 1)
		{
			eggType = "golden";	
		}
		else if (iIndex == 2)
		{
			eggType = "legendary";
		};
		return eggType;
	}
	
	/// <summary>
	/// Inverse of GetEggPackType; any unrecognized string maps to 0, the white row.
	/// </summary>
	public static int GetEggTypeIndex(string iEggType)
	{
		int eggTypeIndex = 0;
		if (iEggType == "golden")
		{
			eggTypeIndex = 1;	
		}
		else if (iEggType == "legendary")
		{
			eggTypeIndex = 2;
		};
		return eggTypeIndex;
	}
	
	public static string GetEggPackSpriteName(string iEggType)
	{
		string eggSpriteName = "eggWithNestWhite";
		if(iEggType == "golden")
		{
			eggSpriteName = "eggWithNestGolden";	
		}
		else if(iEggType == "legendary")
		{
			eggSpriteName = "eggWithNestLegendary";
		}
		return eggSpriteName;
	}
	
	/// <summary>
	/// Sale amount is 20 for the "1" packs, 40 for the "2" packs, and 0 for any other ID.
	/// </summary>
	public static int GetEggPackSaleAmount(string iEggPackID)
	{
		int saleAmount = 0;
		if (iEggPackID == EggPack.White1 || iEggPackID == EggPack.Golden1 || iEggPackID == EggPack.Legendary1)
			saleAmount = 20;
		else if (iEggPackID == EggPack.White2 || iEggPackID == EggPack.Golden2 || iEggPackID == EggPack.Legendary2)
			saleAmount = 40;
		return saleAmount;
	}
	
	public static string GetEggPackName(string iEggPackID)
	{
		int amount = MountModel.GetEggPackAmount(iEggPackID);
		string eggType = EggPack.GetEggPackEggType(iEggPackID);
		string eggText = string.Empty+amount;
		// Each egg type gets the text for the same localization key.
		string eggName = LocalizationModel.GetLocalizedString(LocConst.EGGS_WITH_TEXT);
		if(eggType == "golden")
		{
			eggName = LocalizationModel.GetLocalizedString(LocConst.EGGS_WITH_TEXT);	
		}
		else if(eggType == "legendary")
		{
			eggName = LocalizationModel.GetLocalizedString(LocConst.EGGS_WITH_TEXT);
		}
		return eggName;
	}
	

	
	private int GetPackIndex(int iEggTypeIndex, int iPackType)
	{
		return iEggTypeIndex*GHConst.EGG_TYPE_COUNT + iPackType;
	}
	
	private void EggButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		// The pressed button's object name is passed on as the pack ID.
		MountModel.instance.BuyEggPack(iButton.name);
	}
	
	private void CloseButtonHandler(tk2dButton iSender)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountModel.instance.HideEggShop();
	}
	
	private void UpdateLanguage()
	{
		FontModel.instance.SetDefaultMyraidFont(title);
        title.Text = LocalizationModel.GetLocalizedString(LocConst.HIW_EGG);
	}
}

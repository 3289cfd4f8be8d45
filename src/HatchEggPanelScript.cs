/*
 * Panel for hatching mount eggs of three tiers, keyed by the strings "white", "golden" and
 * "legendary", which the numbered select and buy buttons follow in order. Select buttons call
 * HatchEgg and remove the tutorial marker, buy buttons open the egg shop for their tier, and both
 * close buttons hide the panel through MountModel. RefreshPanel updates the egg counts, may create
 * the second mount tutorial marker, and then calls UpdateLanguage to reapply fonts and localized
 * text. Start also subscribes UpdateLanguage to language changes, and OnDestroy removes it.
 */
using System;
using UnityEngine;

public class HatchEggPanelScript : MonoBehaviour
{
	public SpriteText title;
	public tk2dButton closeButton;
	public tk2dButton bigCloseButton;
	public tk2dButton selectButton1;
	public tk2dButton selectButton2;
	public tk2dButton selectButton3;
	public tk2dButton buyButton1;
	public tk2dButton buyButton2;
	public tk2dButton buyButton3;
	public SpriteText egg1Description;
	public SpriteText egg2Description;
	public SpriteText egg3Description;
	public SpriteText egg1Type;
	public SpriteText egg2Type;
	public SpriteText egg3Type;
	public SpriteText egg1Count;
	public SpriteText egg2Count;
	public SpriteText egg3Count;
	public SpriteText egg1HatchText;
	public SpriteText egg2HatchText;
	public SpriteText egg3HatchText;
	public SpriteText egg1BuyText;
	public SpriteText egg2BuyText;
	public SpriteText egg3BuyText;
	/// <summary>
	/// Marker returned by MenuHandler.ShowMountTutorial2; it is kept so only one is created and so
	/// it can be destroyed when the player hatches an egg or closes the panel.
	/// </summary>
	private GameObject mountTutorial2GO;
	/// <summary>
	/// Inline color tags placed before text segments in GetEggDescriptionString; labels, values and
	/// the detail line each get their own tag.
	/// </summary>
	private string regularColor = "[#e6e9e1]";
	private string timeColor = "[#fb934d]";
	private string colorDetail = "[#e5d86d]";
	private string mountColor = "[#fad369]";

	private void Start()
	{
		selectButton1.viewCamera = MenuHandler.instance.HUDCamera;
		selectButton1.ButtonPressedEvent += SelectButton1Handler;
		selectButton2.viewCamera = MenuHandler.instance.HUDCamera;
		selectButton2.ButtonPressedEvent += SelectButton2Handler;
		selectButton3.viewCamera = MenuHandler.instance.HUDCamera;
		selectButton3.ButtonPressedEvent += SelectButton3Handler;
		buyButton1.viewCamera = MenuHandler.instance.HUDCamera;
		buyButton1.ButtonPressedEvent += BuyButton1Handler;
		buyButton2.viewCamera = MenuHandler.instance.HUDCamera;
		buyButton2.ButtonPressedEvent += BuyButton2Handler;
		buyButton3.viewCamera = MenuHandler.instance.HUDCamera;
		buyButton3.ButtonPressedEvent += BuyButton3Handler;
		closeButton.viewCamera = MenuHandler.instance.HUDCamera;
		closeButton.ButtonPressedEvent += CloseButtonHandler;
		bigCloseButton.viewCamera = MenuHandler.instance.HUDCamera;
		bigCloseButton.ButtonPressedEvent += CloseButtonHandler;
		// The descriptions are filled here as well because UpdateLanguage runs only from
		// RefreshPanel or after a language change.
		egg1Description.Text = GetEggDescriptionString(1);
		egg2Description.Text = GetEggDescriptionString(2);
		egg3Description.Text = GetEggDescriptionString(3);
		// The delegate is static, so the removal in OnDestroy stops a destroyed panel from being
		// called on later language changes.
		PlayerModel.languageChangedDelegate += UpdateLanguage;
	}

	private void OnDestroy()
	{
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}

	public void RefreshPanel()
	{
		// Each count is shown as "x" followed by the number, e.g. 3 golden eggs gives "x3".
		egg1Count.Text = "x" + MountModel.instance.GetEggCount("white");
		egg2Count.Text = "x" + MountModel.instance.GetEggCount("golden");
		egg3Count.Text = "x" + MountModel.instance.GetEggCount("legendary");
		// The marker appears only when the player has reached the mount unlock level and owns no
		// mounts; the null check stops repeated refreshes from creating a second copy.
		if (GameModel.instance.playerModel.level >= GHConst.LEVEL_TO_UNLOCK_MOUNT && MountModel.instance.GetMountCount() <= 0 && mountTutorial2GO == null)
		{
			mountTutorial2GO = MenuHandler.ShowMountTutorial2(gameObject.transform.position);
		}
		UpdateLanguage();
	}

	/// <summary>
	/// Builds a three-line description: a labeled first value, a labeled second value and a detail
	/// line, each after its color tag. For index 2 the result is regularColor, string 359, ": ",
	/// timeColor, string 352, a newline, then the same pattern with string 360 and "4 " plus string
	/// 354, a newline, then colorDetail and string 350. For an index outside 1 to 3 all three
	/// values stay empty, but both labels are still written.
	/// </summary>
	private string GetEggDescriptionString(int iEggIndex)
	{
		string firstValue = string.Empty;
		string secondValue = string.Empty;
		string detail = string.Empty;
		if (iEggIndex == 1)
		{
			firstValue = LocalizationModel.GetLocalizedString(351);
			secondValue = "12 " + LocalizationModel.GetLocalizedString(354);
			detail = string.Empty;
		}
		else if (iEggIndex == 2)
		{
			firstValue = LocalizationModel.GetLocalizedString(352);
			secondValue = "4 " + LocalizationModel.GetLocalizedString(354);
			detail = LocalizationModel.GetLocalizedString(350);
		}
		else if (iEggIndex == 3)
		{
			firstValue = LocalizationModel.GetLocalizedString(353);
			secondValue = LocalizationModel.GetLocalizedString(358);
			// Tier 3 has a two-line detail, and its second line switches to its own color tag.
			detail = LocalizationModel.GetLocalizedString(356) + "\n[#f74c4c]" + LocalizationModel.GetLocalizedString(357);
		}
		return regularColor + LocalizationModel.GetLocalizedString(359) + ": " + timeColor + firstValue + "\n"
			+ regularColor + LocalizationModel.GetLocalizedString(360) + ": " + timeColor + secondValue + "\n"
			+ colorDetail + detail;
	}

	private void SelectButton1Handler(tk2dButton iSender)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountModel.instance.HatchEgg("white");
		DestroyMountTutorial2GO();
	}

	private void SelectButton2Handler(tk2dButton iSender)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountModel.instance.HatchEgg("golden");
		DestroyMountTutorial2GO();
	}

	private void SelectButton3Handler(tk2dButton iSender)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountModel.instance.HatchEgg("legendary");
		DestroyMountTutorial2GO();
	}

	private void BuyButton1Handler(tk2dButton iSender)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountModel.instance.ShowEggShop("white");
	}

	private void BuyButton2Handler(tk2dButton iSender)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountModel.instance.ShowEggShop("golden");
	}

	private void BuyButton3Handler(tk2dButton iSender)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountModel.instance.ShowEggShop("legendary");
	}

	private void BuyEggsButtonHandler(tk2dButton iSender)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountModel.instance.ShowEggShop(string.Empty);
	}

	private void CloseButtonHandler(tk2dButton iSender)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		// The regular and big close buttons share this handler, so both hide the panel and remove
		// the marker.
		MountModel.instance.HideHatchEggPanel();
		DestroyMountTutorial2GO();
	}

	private void DestroyMountTutorial2GO()
	{
		// Unity's overloaded equality treats a destroyed object as null, so RefreshPanel's null
		// check can create the marker again later even though this field is not cleared.
		if (mountTutorial2GO != null)
		{
			UnityEngine.Object.DestroyObject(mountTutorial2GO);
		}
	}

	/// <summary>
	/// The font is set on each label before its text; the three hatch labels share string 279 and
	/// the three buy labels share string 26.
	/// </summary>
	private void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(title);
		fontModel.SetHatcEggDescriptionFont(egg1Description);
		fontModel.SetHatcEggDescriptionFont(egg2Description);
		fontModel.SetHatcEggDescriptionFont(egg3Description);
		fontModel.SetDefaultMyraidFont(egg1Type);
		fontModel.SetDefaultMyraidFont(egg2Type);
		fontModel.SetDefaultMyraidFont(egg3Type);
		fontModel.SetDefaultMyraidFont(egg1HatchText);
		fontModel.SetDefaultMyraidFont(egg2HatchText);
		fontModel.SetDefaultMyraidFont(egg3HatchText);
		fontModel.SetDefaultMyraidFont(egg1BuyText);
		fontModel.SetDefaultMyraidFont(egg2BuyText);
		fontModel.SetDefaultMyraidFont(egg3BuyText);
		title.Text = LocalizationModel.GetLocalizedString(350);
		egg1Description.Text = GetEggDescriptionString(1);
		egg2Description.Text = GetEggDescriptionString(2);
		egg3Description.Text = GetEggDescriptionString(3);
		egg1Type.Text = LocalizationModel.GetLocalizedString(361);
		egg2Type.Text = LocalizationModel.GetLocalizedString(362);
		egg3Type.Text = LocalizationModel.GetLocalizedString(363);
		egg1HatchText.Text = LocalizationModel.GetLocalizedString(279);
		egg2HatchText.Text = LocalizationModel.GetLocalizedString(279);
		egg3HatchText.Text = LocalizationModel.GetLocalizedString(279);
		egg1BuyText.Text = LocalizationModel.GetLocalizedString(26);
		egg2BuyText.Text = LocalizationModel.GetLocalizedString(26);
		egg3BuyText.Text = LocalizationModel.GetLocalizedString(26);
	}
}

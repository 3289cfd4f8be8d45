/*
 * Fills the panel from one MountInfo and slides it in or out with GHTool's tweens.
 * ShowMountInfoPanel keeps the mount in currentMountInfo, which the sell and trade handlers read
 * later, so a button acts on the mount shown last. Selling asks through a confirmation panel, and
 * only that panel's Yes handler calls MountModel.SellMount.
 */
using UnityEngine;

/// <summary>
/// Shows one mount's name and stats, with buttons to sell it or trade it for the featured mount
/// (not for the default mount). ShowLoading swaps the details for a loading text until the next
/// ShowMountInfoPanel.
/// </summary>
public class MountInfoPanel : MonoBehaviour
{
	public GameObject detailsGO;
	public SpriteText loadingText;
	public SpriteText mountName;
	public SpriteText stats1Text;
	public SpriteText stats2Text;
	public SpriteText stats3Text;
	public SpriteText stats4Text;
	public tk2dButton sellButton;
	public tk2dButton tradeButton;

	private MountInfo currentMountInfo;

	void Start()
	{
		sellButton.ButtonPressedEvent += SellButtonHandler;
		tradeButton.ButtonPressedEvent += TradeButtonHandler;
		sellButton.viewCamera = MenuHandler.instance.HUDCamera;
		tradeButton.viewCamera = MenuHandler.instance.HUDCamera;
	}

	public void ShowMountInfoPanel(MountInfo iMountInfo)
	{
		currentMountInfo = iMountInfo;
		// Clears a loading state left by an earlier ShowLoading(true), putting the details back
		// before they are filled.
		ShowLoading(false);
		FontModel.instance.SetDefaultMyraidFont(mountName);
		mountName.Text = MountModel.instance.GetMountName(iMountInfo.customizationID) + string.Empty;
		// The same stats, in the same order, as the player data panel shows.
		stats1Text.Text = iMountInfo.mountTotalDuration + string.Empty;
		stats2Text.Text = iMountInfo.mountBoostAmount + string.Empty;
		stats3Text.Text = iMountInfo.mountAttackDuration + string.Empty;
		stats4Text.Text = iMountInfo.respawnTime + string.Empty;
		// Both buttons hide for the default mount, so neither handler can run for it.
		bool canSell = iMountInfo.mountUniqueID != GHConst.DEFAULT_MOUNT_UNIQUE_ID;
		sellButton.gameObject.SetActive(canSell);
		tradeButton.gameObject.SetActive(canSell);
		// The first GHTool call on this object records its local position at that moment as the
		// in-view place, so the panel must sit in view in the scene; MoveOut sends it 100 units
		// along x.
		GHTool.MoveIn(gameObject);
	}

	public void HideMountInfoPanel()
	{
		GHTool.MoveOut(gameObject);
	}

	public void ShowLoading(bool iIsLoading)
	{
		FontModel.instance.SetDefaultMyraidFont(loadingText);
		loadingText.Text = LocalizationModel.GetLocalizedString(283);//Loading...
		loadingText.gameObject.SetActive(iIsLoading);
		detailsGO.SetActive(!iIsLoading);
	}

	private void SellButtonHandler(tk2dButton iButton)
	{
		string description = LocalizationModel.GetLocalizedString("Sell this mount for <amount> coins?");
		description = GHTool.ReplaceStringInString(description, "<amount>", MountModel.instance.GetMountSellPrice(currentMountInfo) + string.Empty);
		PanelScript confirmationPanel = MenuHandler.CreateConfirmationPanel(SellYesButtonHandler, null, null, LocalizationModel.GetLocalizedString("Sell Mount"), description);
		// The id rides on the panel so the Yes handler sells this mount even if another
		// ShowMountInfoPanel has replaced currentMountInfo meanwhile.
		confirmationPanel.parameter1 = currentMountInfo.mountUniqueID;
	}

	private void SellYesButtonHandler(PanelScript iPanelScript)
	{
		MountModel.instance.SellMount(iPanelScript.parameter1.ToString());
	}

	private void TradeButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountModel.instance.ShowTradeMountPanel(currentMountInfo.mountUniqueID);
	}
}

/*
 * Info panel for one item. InitializeItemInfoPanel stores the ID and fills in the name, level,
 * description, icon and category sprite. UpdateLanguage runs in Start and on each language change;
 * it reapplies fonts and rebuilds the same text from the stored ID.
 */
using UnityEngine;

public class ItemInfoPanelScript : PanelScript
{
	public SpriteText itemTitle;
	public SpriteText itemDescription;
	public tk2dSprite itemSprite;
	public tk2dSprite itemCategorySprite;

	public ItemID itemID { get; private set; }

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		UpdateLanguage();
		PlayerModel.languageChangedDelegate += UpdateLanguage;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}

	public void InitializeItemInfoPanel(ItemID iItemID)
	{
		itemID = iItemID;
		ItemModel itemModel = GameModel.instance.itemModel;
		// The level shown is the model's level plus one, so a stored level of 0 reads "Lv.1".
		itemTitle.Text = itemModel.GetItemName(iItemID) + " Lv." + (itemModel.GetItemLevel(iItemID) + 1);
		itemDescription.Text = itemModel.GetItemDescription(iItemID);
		GHTool.ChangeSprite(itemSprite, "itemIcon" + iItemID);
		GHTool.ChangeSprite(itemCategorySprite, "itemBG" + itemModel.GetItemCategory(iItemID));
	}

	private void UpdateLanguage()
	{
		FontModel.instance.SetDefaultMyraidFont(title);
		FontModel.instance.SetDefaultMyraidFont(itemTitle);
		FontModel.instance.SetItemInfoDescriptionFont(itemDescription);
		FontModel.instance.SetDefaultMyraidFont(yesButtonText);
		ItemModel itemModel = GameModel.instance.itemModel;
		SetTitle(LocalizationModel.GetLocalizedString(368));
		// If InitializeItemInfoPanel has not been called yet, this uses the default ItemID value.
		itemTitle.Text = itemModel.GetItemName(itemID) + " Lv." + (itemModel.GetItemLevel(itemID) + 1);
		itemDescription.Text = itemModel.GetItemDescription(itemID);
		SetYesButtonText(LocalizationModel.GetLocalizedString(12));
	}
}

/*
 * Panel that lists new customizations. A caller adds items by ID and then calls
 * UpdateItemsPosition to lay them out in a centred row. The title shows the app version. The small
 * close button is hidden, and Yes destroys the panel through its delegate because automatic
 * destruction on button press is turned off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WhatsNewPanelScript : PanelScript {

	const float ITEM_GAP = 3.8f;
	public GameObject whatsNewItemContainerPrefab;

	List<Transform> allItemContainerGOs = new List<Transform>();
	string TITLE_COLOR = "[#626a12]";

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();

		if (title != null)
		{
			FontModel.instance.SetDefaultMyraidFont(title);
		}

		string titleContent = TITLE_COLOR + LocalizationModel.GetLocalizedString(LocID.Panel_WhatsNew) + " (v" + GameModel.appVersion + ")";
		SetTitle(titleContent);

		// With automatic destruction turned off, YesButtonPressedDelegate destroys the panel
		// instead.
		pressButtonDestroyPanel = false;
		yesButtonDelegate += YesButtonPressedDelegate;
		smallCloseButton.gameObject.SetActive(false);
	}

	void YesButtonPressedDelegate(PanelScript iPanelScript)
	{
		Destroy(gameObject);
	}

	IEnumerator TestShowPanel()
	{
		AddNewItem(CustomizationModel.GetCustomizationID(MountID.Bee));
		AddNewItem(CustomizationModel.GetCustomizationID(ClothID.Bartender));
		AddNewItem(CustomizationModel.GetCustomizationID(HeadAccessoryID.DeerHat));
		AddNewItem(CustomizationModel.GetCustomizationID(BaseCharacterID.Molly));

		UpdateItemsPosition();

		SetDescription("Also, new daily objects!");
		yield return new WaitForSeconds(0.5f);
	}

	public void AddNewItem(int iCustomizationID)
	{
		Transform newItemGO = (GameObject.Instantiate(whatsNewItemContainerPrefab) as GameObject).transform;
		// Parenting the item under the panel makes the local positions set in UpdateItemsPosition
		// relative to the panel.
		newItemGO.parent = theTransform;

		WhatsNewItemContainerScript itemContainerScript = newItemGO.GetComponent<WhatsNewItemContainerScript>();
		if (itemContainerScript != null)
		{
			itemContainerScript.DisplayCustomization(iCustomizationID);
		}

		allItemContainerGOs.Add(newItemGO);
	}

	public void UpdateItemsPosition()
	{
		// For 4 items, startX is 1.9 - 7.6 = -5.7, so the x positions are -5.7, -1.9, 1.9 and 5.7.
		// Call this after all items are added, because each call repositions every item.
		float startX = 1.9f - (allItemContainerGOs.Count * ITEM_GAP) / 2;
		for (int i = 0; i < allItemContainerGOs.Count; i ++)
		{
			allItemContainerGOs[i].localPosition = new Vector3(startX + ITEM_GAP * i, 0.8f,  - 0.1f);
		}
	}
}

/*
 * Drives the HUD item button: it forwards press, hold and release to ClientLogic and animates the
 * item and category sprites. While randomizing, Update shows a random item for the current
 * character every randomizeTime seconds. GotItem stops that, shows the given item, and 0.4 seconds
 * later checks the owner character's current item again. A separate shake mode jitters the button
 * around a saved rest position until StopShakeAnimation puts it back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ItemButtonScript : MonoBehaviour
{
	public float randomizeTime = 0.1f;
	public tk2dButton itemButton;
	public tk2dSprite itemCategorySprite;
	public tk2dSprite itemSprite;
	protected bool playRandomizeAnimation;
	protected float randomizeTimer;
	protected bool doShakeAnimation;
	/// <summary>
	/// Rest position for the shake; Start sets it from GHTool.GetBakedPosition and DoShakeAnimation
	/// captures it again.
	/// </summary>
	protected Vector3 orignalPosition = Vector3.zero;
	private CharacterDirectorO characterDirectorO;
	private BaseCharacterID currentCharacter;

	private void Start()
	{
		itemButton.viewCamera = MenuHandler.instance.HUDCamera;
		itemButton.ButtonDownEvent += ItemButtonPressedDownHandler;
		itemButton.ButtonAutoFireEvent += ItemButtonAutoFireEventHandler;
		itemButton.ButtonUpEvent += ItemButtonUpHandler;
		orignalPosition = GHTool.GetBakedPosition(gameObject, true);
	}

	private void Update()
	{
		if (playRandomizeAnimation)
		{
			randomizeTimer += Time.deltaTime;
			// The timer resets to zero instead of subtracting, so overshoot is dropped: with
			// randomizeTime 0.1 and 0.03-second frames, a swap comes every fourth frame, at 0.12
			// seconds.
			if (randomizeTimer >= randomizeTime)
			{
				randomizeTimer = 0f;
				ItemID randomItem = GameModel.instance.itemModel.GetRandomItemID(currentCharacter);
				ChangeItemSprite(randomItem);
				ChangeItemCategorySprite(randomItem);
			}
		}
		if (doShakeAnimation)
		{
			float angle = UnityEngine.Random.Range(0f, 360f);
			// Rotating Vector3.right about the Z axis gives a random unit direction in the XY
			// plane; scaled by 0.1, it puts the button 0.1 units from rest at a new spot each
			// frame.
			Vector3 direction = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
			transform.localPosition = orignalPosition + direction * 0.1f;
		}
	}

	public void DoShakeAnimation()
	{
		// Returning early while shaking stops the already offset position from being saved as the
		// new rest position.
		if (doShakeAnimation)
		{
			return;
		}
		orignalPosition = transform.localPosition;
		doShakeAnimation = true;
	}

	public void StopShakeAnimation()
	{
		doShakeAnimation = false;
		transform.localPosition = orignalPosition;
	}

	public void PlayRandomizeAnimation()
	{
		// The character is captured once here, so random picks keep using it for the whole
		// animation.
		currentCharacter = GameModel.instance.customizationModel.currentCharacter;
		playRandomizeAnimation = true;
	}

	public void ResetItemButtonSprite()
	{
		playRandomizeAnimation = false;
		ChangeItemSprite(ItemID.none);
		ChangeItemCategorySprite(ItemID.none);
	}

	public void GotItem(ItemID itemID)
	{
		playRandomizeAnimation = false;
		ChangeItemSprite(itemID);
		ChangeItemCategorySprite(itemID);
		StartCoroutine(CheckItemSpriteAgainSoon());
	}

	private IEnumerator CheckItemSpriteAgainSoon()
	{
		yield return new WaitForSeconds(0.4f);
		// The director is looked up once and cached; if there is no owner character yet, the check
		// is skipped.
		if (characterDirectorO == null && ClientLogic.instance.ownerCharacter != null)
		{
			characterDirectorO = ClientLogic.instance.ownerCharacter.GetComponent<CharacterDirectorO>();
		}
		if (characterDirectorO != null)
		{
			ItemID currentItem = characterDirectorO.currentItem;
			if (currentItem != ItemID.none)
			{
				ChangeItemSprite(currentItem);
				ChangeItemCategorySprite(currentItem);
			}
		}
	}

	protected void ChangeItemSprite(ItemID itemID)
	{
		// ItemID.none maps to a transparent pixel; any other item maps to "itemIcon" followed by
		// its enum name.
		if (itemID == ItemID.none)
		{
			GHTool.ChangeSprite(itemSprite, "hudTransparentPixel");
		}
		else
		{
			GHTool.ChangeSprite(itemSprite, "itemIcon" + itemID.ToString());
		}
	}

	protected void ChangeItemCategorySprite(ItemID itemID)
	{
		if (itemID == ItemID.none)
		{
			GHTool.ChangeSprite(itemCategorySprite, "hudTransparentPixel");
		}
		else
		{
			ItemCategory category = GameModel.instance.itemModel.GetItemCategory(itemID);
			GHTool.ChangeSprite(itemCategorySprite, "itemBG" + category.ToString());
		}
	}

	public void ToggleButtonUseState(bool isUseable)
	{
		if (isUseable)
		{
			itemCategorySprite.color = Color.white;
			itemSprite.color = Color.white;
		}
		else
		{
			// The unusable state tints both sprites gray at half alpha; the usable state sets them
			// back to white.
			Color disabledColor = Color.gray;
			disabledColor.a = 0.5f;
			itemCategorySprite.color = disabledColor;
			itemSprite.color = disabledColor;
		}
	}

	public void ItemButtonPressedDownHandler(tk2dButton iButton)
	{
		ClientLogic.instance.TellCharacterItemButtonPressed();
	}

	public void ItemButtonAutoFireEventHandler(tk2dButton iButton)
	{
		ClientLogic.instance.TellCharacterItemButtonHeld();
	}

	public void ItemButtonUpHandler(tk2dButton iButton)
	{
		ClientLogic.instance.TellCharacterItemButtonReleased(ItemButtonState.normal);
	}
}

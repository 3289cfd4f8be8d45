/*
 * Display-only version of the item button's sprite animation: it cycles random items for the
 * current character, shows a chosen item, and shakes around a rest position, with no input
 * handling and no delayed recheck.
 */
using System;
using UnityEngine;

public class ItemIconScript : MonoBehaviour
{
	public float randomizeTime = 0.1f;
	public tk2dSprite itemCategorySprite;
	public tk2dSprite itemSprite;
	protected bool playRandomizeAnimation;
	protected float randomizeTimer;
	protected bool doShakeAnimation;
	protected Vector3 orignalPosition = Vector3.zero;
	private BaseCharacterID currentCharacter;

	private void Awake()
	{
		// Rest position taken in Awake; DoShakeAnimation replaces it with the position at the
		// moment shaking starts.
		orignalPosition = transform.localPosition;
	}

	private void Update()
	{
		if (playRandomizeAnimation)
		{
			randomizeTimer += Time.deltaTime;
			// Any time past randomizeTime is dropped when the timer resets, so there is at most
			// one swap per frame.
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
			Vector3 direction = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
			// Each frame the icon sits 0.1 units from rest in a random XY direction.
			transform.localPosition = orignalPosition + direction * 0.1f;
		}
	}

	public void DoShakeAnimation()
	{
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

	public void GotItem(ItemID itemID)
	{
		// Clearing the flag first stops the next Update from replacing the chosen item with a
		// random one.
		playRandomizeAnimation = false;
		ChangeItemSprite(itemID);
		ChangeItemCategorySprite(itemID);
	}

	public void PlayRandomizeAnimation()
	{
		currentCharacter = GameModel.instance.customizationModel.currentCharacter;
		playRandomizeAnimation = true;
	}

	public void ResetItemButtonSprite()
	{
		playRandomizeAnimation = false;
		ChangeItemSprite(ItemID.none);
		ChangeItemCategorySprite(ItemID.none);
	}

	protected void ChangeItemSprite(ItemID itemID)
	{
		// ItemID.none shows a transparent pixel; otherwise the sprite name is "itemIcon" or
		// "itemBG" followed by the enum name.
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
}

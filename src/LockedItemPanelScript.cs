/*
 * Slide-in panel showing a locked customization item, its unlock cost and requirement, with a buy
 * button and a close button. InitScript fills the panel for one customization id, and a buy press
 * passes that id to the delegate given in InitializePanel. MoveIn and MoveOut only set flags;
 * Update then slides the panel along x at constant speed, snaps it to the end position, and after
 * sliding out calls the move-out delegate.
 */
using UnityEngine;

public class LockedItemPanelScript : MonoBehaviour {
	public float moveTime = 0.5f;
	public tk2dButton buyButton;
	public SpriteText buyButtonText, buyButtonAmount;
	public SpriteText titleText, requirementText, requirementDescriptionText;
	public tk2dSprite itemSprite;
	public SpriteText itemNameText;
	protected int customizationID;
	public Vector3 localPosIn, localPosOut;
	public tk2dButton closeButton;
	
	protected bool isMovingIn, isMovingOut;
	public bool isIn {get; protected set;}
	protected float moveSpeed;
	
	public delegate void LockedBuyButtonDelegate (int iCustomizationID);
	public LockedBuyButtonDelegate lockedButtonBuyDelegate;
	
	public delegate void MoveOutCompleteDelegate();
	public MoveOutCompleteDelegate moveOutCompleteDelegate;
	
	void Start () {
		buyButton.viewCamera = MenuHandler.instance.HUDCamera;
		buyButton.ButtonPressedEvent += TK2DBuyButtonHandler;
		closeButton.viewCamera = MenuHandler.instance.HUDCamera;
		
		// Constant speed over the x distance, e.g. x from -10 to 0 with moveTime 0.5 gives 20
		// units per second.
		moveSpeed = Mathf.Abs(localPosIn.x - localPosOut.x)/moveTime;
	}

	public void InitializePanel(LockedBuyButtonDelegate iLockedButtonBuyDelegate, tk2dButton.ButtonHandlerDelegate closeButtonHandler, MoveOutCompleteDelegate iMoveOutCompleteDelegate)
	{
		lockedButtonBuyDelegate = iLockedButtonBuyDelegate;
		// Close handlers and move-out callbacks are added with +=, so each call stacks another,
		// while the buy delegate is replaced.
		closeButton.ButtonPressedEvent += closeButtonHandler;
		moveOutCompleteDelegate += iMoveOutCompleteDelegate;
	}

	public int CurrentCustomizationID()
	{
		return customizationID;
	}
	
	protected void TK2DBuyButtonHandler(tk2dButton iSender)
	{
		if(lockedButtonBuyDelegate != null)
		{
			lockedButtonBuyDelegate(customizationID);
		}
	}

	public void SetIn()
	{
		transform.localPosition = localPosIn;
		isIn = true;
	}
	public void SetOut()
	{
		transform.localPosition = localPosOut;
		isIn = false;
	}

	public void MoveIn()
	{
		isMovingOut = false;
		isMovingIn = true;
	}

	public void MoveOut()
	{
		isMovingOut = true;
		isMovingIn = false;
	}
	
	void Update () {
		if(isMovingIn)
		{
			// Moving in goes right and moving out goes left, so localPosIn.x must exceed
			// localPosOut.x or the slide never reaches its snap test.
			transform.localPosition += Vector3.right * Time.deltaTime * moveSpeed;
			if(transform.localPosition.x > localPosIn.x)
			{
				// Snaps to the exact end point after overshooting, since one frame's step rarely
				// lands on it.
				transform.localPosition = localPosIn;
				isMovingIn = false;
				isIn = true;
			}
		}
		else if(isMovingOut)
		{
			transform.localPosition += Vector3.left * Time.deltaTime * moveSpeed;
			if(transform.localPosition.x < localPosOut.x)
			{
				transform.localPosition = localPosOut;
				isMovingOut = false;
				isIn = false;
				if(moveOutCompleteDelegate != null)
				{
					// Fires only after a slide out, not after SetOut.
					moveOutCompleteDelegate();
				}
			}
		}
	}

	public void InitScript(int iCustomizationID)
	{
		customizationID = iCustomizationID;

		string spriteName = "iconNone";
		string enumName = CustomizationModel.GetCustomizationEnumName(iCustomizationID);
		string customizationType = CustomizationModel.GetCustomizationTypeName(iCustomizationID);
		// Items whose enum name is "none" keep the placeholder icon; others build the sprite name
		// from type and enum name.
		if(enumName != "none")
		{
			spriteName = "icon" + customizationType + enumName;
		}
		GHTool.ChangeSprite(itemSprite.gameObject, spriteName);
		itemSprite.color = Color.white;
		
		itemNameText.Text = GameModel.instance.customizationModel.GetCustomizationName(iCustomizationID);
		buyButtonAmount.Text = string.Empty + GameModel.instance.customizationModel.GetCustomizationUnlockCost(iCustomizationID);
		requirementDescriptionText.Text = GameModel.instance.customizationModel.GetCustomizationUnlockRequirementText(iCustomizationID);
	}
}

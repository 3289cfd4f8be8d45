/*
 * Base for modal panels with optional yes, no, small-close and big-close buttons, a title, a
 * description and a resizable background. Start connects each assigned button to a virtual handler
 * and marks a panel open, and OnDestroy marks it closed. Each handler plays a click sound if
 * enabled, calls the caller's delegate with this panel, and then may destroy the panel, depending
 * on its flag. Pressing Escape destroys the panel without calling any delegate. Subclasses
 * override the lifecycle methods and handlers.
 */
using UnityEngine;

public class PanelScript : MonoBehaviour 
{
	public delegate void BackgroundCloseButtonDelegate(PanelScript iPanelScript);
	public delegate void CheckBoxButtonDelegate(bool iValue);
	public delegate void CloseButtonDelegate(PanelScript iPanelScript);
	public delegate void NoButtonDelegate(PanelScript iPanelScript);
	public delegate void YesButtonDelegate(PanelScript iPanelScript);
	
	public tk2dButton yesButton;
	public tk2dButton noButton;
	public tk2dButton smallCloseButton;
	public tk2dButton bigCloseButton;
	public SpriteText title;
	public SpriteText description;
	public SpriteText yesButtonText;
	public SpriteText noButtonText;
	public tk2dSlicedSprite backgroundSprite;
	public Transform theTransform;

	public object parameter1;
	public object parameter2;
	public object parameter3;
	
	public bool playClickSound = true;
	
	public PanelScript.YesButtonDelegate yesButtonDelegate;
	public PanelScript.NoButtonDelegate noButtonDelegate;
	public PanelScript.CloseButtonDelegate closeButtonDelegate;
	public PanelScript.BackgroundCloseButtonDelegate backgroundCloseButtonDelegate;
	public PanelScript.CheckBoxButtonDelegate checkBoxButtonDelegate;
	/// <summary>
	/// Controls the yes, no and big-close buttons. The small close button uses
	/// smallCloseButtonNeedToDestroyPanel instead.
	/// </summary>
	public bool pressButtonDestroyPanel = true;
	public bool smallCloseButtonNeedToDestroyPanel = true;

	/// <summary>
	/// Subtracted from the background collider width to get the text wrap width, in world units
	/// because maxWidthInPixels is turned off.
	/// </summary>
	private float PANEL_TEXT_BORDER_SIZE = 0.5f;

	protected virtual void Awake()
	{
		theTransform = transform;
	}
		
	/// <summary>
	/// Buttons left unassigned are skipped. Each assigned one is pointed at the HUD camera.
	/// </summary>
	protected virtual void Start()
	{
		if (yesButton != null) 
		{
			yesButton.ButtonPressedEvent += YesButtonHandler;
			yesButton.viewCamera = MenuHandler.instance.HUDCamera;
		}
		
		if (noButton != null) 
		{
			noButton.ButtonPressedEvent += NoButtonHandler;
			noButton.viewCamera = MenuHandler.instance.HUDCamera;
		}
		
		if (smallCloseButton != null) 
		{
			smallCloseButton.ButtonPressedEvent += SmallCloseButtonHandler;
			smallCloseButton.viewCamera = MenuHandler.instance.HUDCamera;


		}
		
		if (bigCloseButton != null) 
		{
			
			bigCloseButton.ButtonPressedEvent += BigCloseButtonHandler;
			bigCloseButton.viewCamera = MenuHandler.instance.HUDCamera;
		}
		ClientLogic.instance.SetPanelOpen();
	}
	
	protected virtual void Update()
	{

		// Escape skips every delegate, but OnDestroy still marks the panel closed.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Destroy(this.gameObject);
		}
	}	
		
	protected virtual void OnDestroy()
	{
		ClientLogic.instance.SetPanelClosed();
	}
	
	public void SetYesButtonText(string iString)
	{
		if (yesButtonText != null) 
		{
			yesButtonText.Text = iString;
 		}
	}
	
	public void SetNoButtonText(string iString)
	{
		if (noButtonText != null) 
		{
			noButtonText.Text = iString;
 		}
	}

	public void HideSmallCloseButton()
	{
		smallCloseButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves the title, description, yes, no and small-close positions in proportion to the size
	/// change, then sets the wrap widths. Example: going from 380x300 to 440x320 moves a title at
	/// local (0, 90) to (0, 96). The big close button is not moved.
	/// </summary>
	public void SetPanelSize(Vector2 iNewSizeInPixels)
	{
		Vector2 theOldSize = backgroundSprite.dimensions;
		backgroundSprite.dimensions = iNewSizeInPixels;
		
		if (title != null) 
		{
			SetGOToNewLocation(title.gameObject, theOldSize, iNewSizeInPixels);
		}
		
		if (description != null) 
		{
			SetGOToNewLocation(description.gameObject, theOldSize, iNewSizeInPixels);
		}
		
		if (yesButton != null) 
		{
			SetGOToNewLocation(yesButton.gameObject, theOldSize, iNewSizeInPixels);
		}
		
		if (noButton != null) 
		{
			SetGOToNewLocation(noButton.gameObject, theOldSize, iNewSizeInPixels);
		}
		
		if (smallCloseButton != null) 
		{
			SetGOToNewLocation(smallCloseButton.gameObject, theOldSize, iNewSizeInPixels);
		}

		// Width is read from the background's BoxCollider after the new dimensions are applied.
		Vector2 theNewSize = (Vector2)backgroundSprite.GetComponent<BoxCollider>().size;
		SetTextMaxWidth(title, theNewSize);
		SetTextMaxWidth(description, theNewSize);
	}
        
	public void SetToSmallPanel()
	{
		SetPanelSize(new Vector2(380, 300));
	}
	
	public void SetToMediumPanel()
	{
		SetPanelSize(new Vector2(440, 320));
	}
	
	
	virtual protected void SetGOToNewLocation(GameObject iGO, Vector2 iOldBackgroundSizeInPixels, Vector2 iNewBackgroundSizeInPixels)
	{
		if(iGO !=null)
		{
			float theLocalZPosition = -0.001f;
			Transform theTransfrom = iGO.transform;
			// x and y are scaled by the new/old ratio per axis. z is fixed at -0.001 so the
			// element sits just in front of the background.
			theTransfrom.localPosition = new Vector3(theTransfrom.localPosition.x * iNewBackgroundSizeInPixels.x / iOldBackgroundSizeInPixels.x, theTransfrom.localPosition.y * iNewBackgroundSizeInPixels.y / iOldBackgroundSizeInPixels.y, theLocalZPosition);						
		}
	}
	
	virtual protected void SetTextMaxWidth(SpriteText iText, Vector2 iNewBackgroundSize)
	{
		// With pixel mode off, maxWidth is taken in world units.
		iText.maxWidthInPixels = false;
		iText.maxWidth = iNewBackgroundSize.x - PANEL_TEXT_BORDER_SIZE;
	}

	/// <summary>
	/// A string that already starts with a color tag such as "[#2f582d]" is used as it is. Anything
	/// else gets the alert title color prefix. The length check keeps Substring within range.
	/// </summary>
	public void SetTitle(string iString)
	{
		if (title == null) 
		{
			Debug.LogWarning(this.name + "title is null! Go drag it in!");
		}
		else if(iString.Length > 1 && iString.Substring(0,2) == "[#")
		{
			title.Text = iString;
		}
		else
		{
			title.Text = GHConst.COLOR_ALERT_PANEL_TITLE + iString;
		}
	}
		
	public void SetDescription(string iDescription)
	{
		if (description == null)
		{
			Debug.LogWarning(this.name + "description is null! Go drag it in!");
		}
		else
		{
			// The default font is set before the text, whatever tag the text carries.
			FontModel.instance.SetDefaultMyraidFont(description);
			if(iDescription.Length > 1 && iDescription.Substring(0,2) == "[#")
			{
				description.Text = iDescription;
			}
			else
			{
				description.Text = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + iDescription;
			}
		}
	}

	//
	// Button handlers
	//

	protected virtual void YesButtonHandler(tk2dButton iButton)
	{
		if (playClickSound) 
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}
		
		// The delegate runs before Destroy, so the callback can still read this panel's parameters
		// and fields.
		if(yesButtonDelegate != null)
		{
			yesButtonDelegate.Invoke(this);
		}
		
		if( pressButtonDestroyPanel )
		{
			Destroy(this.gameObject);
		}
    }
    
	protected virtual void NoButtonHandler(tk2dButton iButton)
	{
		if (playClickSound) 
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}

		if( noButtonDelegate != null )
		{
			noButtonDelegate.Invoke(this);
		}
		if( pressButtonDestroyPanel )
		{
			Destroy(this.gameObject);
		}
	}
	
	
	/// <summary>
	/// Shares closeButtonDelegate with the big close button, but its own flag decides whether the
	/// panel is destroyed.
	/// </summary>
	protected virtual void SmallCloseButtonHandler(tk2dButton iButton)
	{
		print("smallclose butotn pressed");
		if (playClickSound) 
		{
			
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}
		
		if( closeButtonDelegate != null )
		{
			closeButtonDelegate.Invoke(this);
		}
		if( smallCloseButtonNeedToDestroyPanel )
		{
			Destroy(this.gameObject);
		}
	}
	
	
	protected virtual void BigCloseButtonHandler(tk2dButton iButton)
	{
		if (playClickSound) 
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}
		print("big close butotn pressed");
		if( closeButtonDelegate != null )
		{
			closeButtonDelegate.Invoke(this);
		}
		if( pressButtonDestroyPanel )
		{
			Destroy(this.gameObject);
		}
	}
}

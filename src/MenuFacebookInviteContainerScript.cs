/*
 * Shows one selectable friend in a Facebook invite list. InitContainer stores the friend's id,
 * asks WebModel for the square profile picture and sets the name. The image callback falls back to
 * the default avatar whenever no texture arrives. Tapping the select button toggles a check-mark
 * sprite and the selected flag. Every select or unselect call reports the id and current state
 * through friendPickedStatusDelegate.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuFacebookInviteContainerScript : MonoBehaviour 
{
	public delegate void FriendPickedStatusChanged(string facebookId, bool selected);
	public FriendPickedStatusChanged friendPickedStatusDelegate;

	private bool selected;
	private string facebookId = string.Empty;
	
    public FacebookImageScript facebookImage;
    public SpriteText nameText;
    public UIButton selectButton;
    public tk2dSprite selectButtonSprite;
    
    private Color COLOR_INVITE_BUTTON_REMOVE = new Color(1.0f, 0, 0);
    private Color COLOR_INVITE_BUTTON_ADD = new Color(0, 1.0f, 0);

    public void Start()
    {
        if (this.selectButton != null)
        {
            // Taps reach the toggle handler only when a select button is assigned.
            this.selectButton.AddInputDelegate(this.SelectButtonPressedHandler);     
        }
    }
    
    public void InitContainer(string name, string facebookID)
    {
		// A null id skips the picture request and shows the default avatar at once; facebookId
		// keeps its earlier value.
		if (facebookID != null)
		{
			this.facebookId = facebookID;
        	// Only a success handler is passed; PlayerImageLoadSuccessful deals with a null or
        	// incomplete result itself.
        	WebModel.instance.GetWebImage(string.Concat("http://graph.facebook.com/", facebookID, "/picture?type=square"), 
	                                  	  this.PlayerImageLoadSuccessful, null, null);
		}
		else
		{
			this.facebookImage.ShowDefaultImage();
		}
		if (name != null)
        {
            this.nameText.Text = name;
        }
    }
    
    /// <summary>
    /// Shows the default avatar when the dictionary is null, lacks the image key, or holds
    /// something that is not a Texture2D.
    /// </summary>
    public void PlayerImageLoadSuccessful(Dictionary<string, object> iDict, object iSenderID)
    {
        if (iDict != null)
        {
            if (iDict.ContainsKey(GHConst.field_image))
            {
                Texture2D tex = iDict[GHConst.field_image] as Texture2D;
                if (tex != null)
                {
                    this.facebookImage.LoadImage(tex);
                }
                else
                {
                    print("texture error...:" + iSenderID);
                    ShowDefaultAvatar();
                }
            }
            else
            {
                print("image error...");
                ShowDefaultAvatar();
            }
        }
        else
        {
            ShowDefaultAvatar();
        }
    }

    
    private void ShowDefaultAvatar()
    {
        this.facebookImage.ShowDefaultImage();
    }
    
    /// <summary>
    /// The sprite changes only on a real change, but the delegate is notified on every call, even
    /// when the item was already selected.
    /// </summary>
    public void SelectItem()
    {
        if (!this.selected)
        {
            GHTool.ChangeSprite(this.selectButtonSprite, "menuCustomizationCheckMark");
            this.selected = true;
        }
        if (this.friendPickedStatusDelegate != null)
        {
            this.friendPickedStatusDelegate(this.facebookId, this.selected);
        }
    }
    
    public void UnselectItem()
    {
        if (this.selected)
        {
            GHTool.ChangeSprite(this.selectButtonSprite, "menuCustomizationCheckMarkOff");
            this.selected = false;
        }
        if (this.friendPickedStatusDelegate != null)
        {
             this.friendPickedStatusDelegate(this.facebookId, this.selected);
        }
    }

    /// <summary>
    /// Only TAP events count, and each tap flips the current selection.
    /// </summary>
    private void SelectButtonPressedHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (!this.selected)
            {
                this.SelectItem();
            }
            else
            {
                this.UnselectItem();
            }
        }
    }
    
}

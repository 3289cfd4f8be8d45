/*
 * Confirmation panel for a paid fast hatch. Init applies the default font to its texts, fills the
 * title, description and button labels with localized strings, shows the given cost and attaches
 * the caller's yes handler. The no and big close buttons destroy the panel themselves.
 */
using UnityEngine;

public class FastHatchScript : PanelScript
{
    public SpriteText costText;

    public void Init(string iCostText, PanelScript.YesButtonDelegate iYesButtonHandler)
    {
        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(title);
        fontModel.SetDefaultMyraidFont(description);
        fontModel.SetDefaultMyraidFont(yesButtonText);
        fontModel.SetDefaultMyraidFont(noButtonText);
        fontModel.SetDefaultMyraidFont(costText);

        SetTitle(LocalizationModel.GetLocalizedString(370));
        SetDescription(LocalizationModel.GetLocalizedString(371));
        SetYesButtonText(LocalizationModel.GetLocalizedString(48));
        SetNoButtonText(LocalizationModel.GetLocalizedString(49));
        
        // Added with +=, so calling Init twice on one panel runs the handler twice per press.
        yesButtonDelegate += iYesButtonHandler;
        costText.Text = iCostText;
        pressButtonDestroyPanel = false;
        smallCloseButtonNeedToDestroyPanel = true;
    }

    #region Event Handlers
    
    /*
    * No button handler
    */
    protected override void NoButtonHandler(tk2dButton iButton)
    {
        if (playClickSound)
        {
            SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        }
        
        // Destroys the panel directly instead of going through the base class's close handling;
        // the big close handler does the same.
        Destroy(gameObject);
    }
    
    /*
    * Big close button handler
    */
    protected override void BigCloseButtonHandler(tk2dButton iButton)
    {
        if (playClickSound)
        {
            SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        }
        
        Destroy(gameObject);
    }
    
    #endregion
}

/*
 * Lets the player type a name and open that player's info dialog, either by tapping the add button
 * or by finishing input in the text field.
 */
using UnityEngine;

public class PlayerSearchBarScript : MonoBehaviour 
{
	public InputField	inputField;
	public UIButton	 	addButton;	
	
	// Use this for initialization
	void Start () 
	{
		addButton.AddInputDelegate( AddButtonHandler );
		inputField.inputFieldOnDoneDelegate += InputFieldOnDoneHandler;		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OpenPlayerInfoDialog()
	{
		// Text that is only whitespace is ignored. Otherwise the trimmed name is used and the
		// field is cleared afterwards.
		if(inputField.fieldText.Text.Trim() != string.Empty)
		{
			LeagueAndFriendsModel.instance.OpenPlayerInfoDialog(inputField.fieldText.Text.Trim(), true);
			inputField.ClearText();
		}
	}
	
	void AddButtonHandler(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) 
		{
			OpenPlayerInfoDialog();
			
			// The click sound plays on every tap, even when the field was empty.
			SoundManager.instance.PlaySound( SoundEnum.ClickButtonSound );
		}
	}
	
	void InputFieldOnDoneHandler(bool iWasCanceled)
	{
		if(!iWasCanceled) 
		{
			OpenPlayerInfoDialog();
		}
	}
}

/*
 * Singleton that drives the on-screen touch keyboard for registered input fields. Registering
 * subscribes to a field's focus event. Focusing a field unfocuses any previous one, opens the
 * keyboard with the field's text and options, and starts a coroutine. That coroutine copies the
 * keyboard text into the field every 0.1 seconds until the keyboard closes, then unfocuses the
 * field with the keyboard's cancel state. Only one field is current at a time, held in
 * currentInputField.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class KeyboardModel: MonoBehaviour {
	
	// Use this for initialization
	void Start () {	  
	}
	
	// Update is called once per frame
	void Update () 
	{
	}	

	public static KeyboardModel instance
	{
		get { return sharedInstance; }
	}
	private void Awake()
	{
		// The static instance points at whichever KeyboardModel ran Awake most recently.
		sharedInstance = this;
	}
	
	private static KeyboardModel	sharedInstance;

	private TouchScreenKeyboard keyboard;
	
	private InputField currentInputField;
	private bool isKeyboardShowing;
	private string currentString = String.Empty;
	
	#region Functions
	public void RegisterInputField(InputField iInputField)
	{
		iInputField.inputFieldOnFocusDelegate += InputFieldOnFocusHandler;
	}
	
	public void UnRegisterInputField(InputField iInputField)
	{
		iInputField.inputFieldOnFocusDelegate -= InputFieldOnFocusHandler;
		// Cancels focus on whatever field is current, since the unfocus handler works on
		// currentInputField rather than on its argument.
		InputFieldOnUnfocusHandler(iInputField, true);
		
		if(currentInputField == iInputField)
		{
			currentInputField = null;
		}
	}

	public void UnFocusCurrentInputField(bool iWasCanceled)
	{
		if(currentInputField != null)
			InputFieldOnUnfocusHandler(currentInputField, iWasCanceled);
	}
	
	public void ClearText()
	{
		currentString = String.Empty;
	}
	
	private void InputFieldOnFocusHandler(InputField iInputField)
	{
		if(currentInputField != null)
		{
			InputFieldOnUnfocusHandler(currentInputField, true);
		}
		
		currentInputField = iInputField;
        
        isKeyboardShowing = true;
		currentString = iInputField.GetCurrentText();
		// The keyboard opens with multiline off and with the field's autocorrect and password
		// flags. The returned handle is what CheckKeyboardInput polls.
		keyboard = TouchScreenKeyboard.Open(currentString, TouchScreenKeyboardType.Default, iInputField.autoCorrectSpelling, false, iInputField.isPassword);
        StartCoroutine(CheckKeyboardInput());
	}
	
	private void InputFieldEnterPressedHandler(InputField iInputField)
	{
		if(iInputField.enterCountsAsDoneAndClose)
			InputFieldOnUnfocusHandler(currentInputField, false);
		else
			iInputField.EnterPressed();
	}
	
	/// <summary>
	/// Works on currentInputField, not on iInputField. With no current field, it only clears the
	/// showing flag.
	/// </summary>
	private void InputFieldOnUnfocusHandler(InputField iInputField, bool iWasCanceled)
	{
		if(currentInputField != null)
		{
			currentInputField.SetUnfocus(iWasCanceled);
		}
		
		isKeyboardShowing = false;
		currentInputField = null;
	}

	private IEnumerator CheckKeyboardInput()
	{
		// Each pass overwrites the field's text with the whole keyboard text, not just the new
		// characters.
		while(keyboard.active)
		{
				if(currentInputField != null)
				{
					currentInputField.SetText(keyboard.text);
				}
			yield return new WaitForSeconds(0.1f);
		}

		// If the field was already unfocused elsewhere, currentInputField is null and nothing more
		// happens.
		if(currentInputField != null)
		{
			InputFieldOnUnfocusHandler(currentInputField, keyboard.wasCanceled);
		}
		yield return new WaitForSeconds(0f);
	}
	
	#endregion
}

/*
 * A tappable text field. Pressing its button focuses it, which hides the default text, optionally
 * clears the text, starts a blinking cursor and calls the focus delegate. SetUnfocus hides the
 * cursor and tells the done delegate whether input was canceled. The field registers with
 * KeyboardModel in Start and unregisters in OnDestroy, and it stays subscribed to PlayerModel's
 * language event from Awake to OnDestroy. Start also sizes the tap collider from the background
 * collider and shifts the text inward.
 */
using UnityEngine;
using System.Collections;

public class InputField : MonoBehaviour{
	public tk2dButton fieldButton;
	public tk2dSlicedSprite fieldBackground;
	public BoxCollider buttonCollider;
	public BoxCollider backgroundCollider;
	public GHSpriteText fieldText;
	public GHSpriteText defaultText;
	public tk2dSlicedSprite cursorSprite;
	public bool isPassword;
	public Transform parentPanelTransform;
	public int maxCharacterLength;
	public float touchableHeightBiggerAmount;
	public bool autoCorrectSpelling;
	public bool clearInputTextOnClick = true;
	public bool needToMovePanelToTop = true;
	public bool enterCountsAsDoneAndClose = true;
	
	/// <summary>
	/// Start adds a margin to x once, so the final offset is the inspector value plus one tenth of
	/// the text's character size.
	/// </summary>
	public Vector2 CURSOR_OFFSET = Vector2.zero;
	
	public delegate void InputFieldOnDoneDelegate(bool iWasCanceled);
	public InputFieldOnDoneDelegate inputFieldOnDoneDelegate;
	public delegate void InputFieldOnFocusDelegate(InputField iInputField);
	public InputFieldOnFocusDelegate inputFieldOnFocusDelegate;
	public delegate void EnterPressedDelegate();
	public EnterPressedDelegate enterPressedDelegate;
	public bool hasClickedOnce { get; private set; }
	
	private Vector3 parentPanelOriginalPos;
	/// <summary>
	/// This static is shared by every field, and each field's Start overwrites it with the same
	/// computation.
	/// </summary>
	private static float screenTopY;
	private bool isOnFocus;
	
	void Awake()
	{
		PlayerModel.languageChangedDelegate += UpdateLanguage;
	}
	
	// Use this for initialization
	void Start ()
	{
		KeyboardModel.instance.RegisterInputField(this);
		
		fieldButton.viewCamera = MenuHandler.instance.HUDCamera;
		fieldButton.ButtonPressedEvent += FieldButtonPressedHandler;
		hasClickedOnce = false;
		
		//resize
		float touchableWidth = backgroundCollider.size.x;
		float touchableHeight = backgroundCollider.size.y;
		// The tap area copies the background's width and height and adds
		// touchableHeightBiggerAmount to the height. Centering it at half width and minus half
		// height splits that extra height evenly above and below the background.
		buttonCollider.size = new Vector3(touchableWidth, touchableHeight + touchableHeightBiggerAmount, 0.1f);
		buttonCollider.center = new Vector3(touchableWidth/2f, -touchableHeight/2f, -0.1f);
		
		// Worked example: a character size of 10 gives a margin unit of 1. The text's max width
		// becomes the collider width minus 6, the text moves right by 2, and the cursor offset
		// grows by 1.
		float inputFieldTextRightSide = fieldText.characterSize * .1f;
		fieldText.maxWidth = touchableWidth - inputFieldTextRightSide * 6;
		Vector3 originalInputFieldTextPos = fieldText.transform.position;
		originalInputFieldTextPos.x += inputFieldTextRightSide * 2;
		fieldText.transform.position = originalInputFieldTextPos;
		
		CURSOR_OFFSET.x += inputFieldTextRightSide;
		
		SetScreenTopY();
		
		if (parentPanelTransform != null)
		{
			parentPanelOriginalPos = parentPanelTransform.localPosition;
		}
		
		// Start ends by unfocusing with iWasCanceled true, so a done delegate that is already
		// assigned is called once at startup.
		SetUnfocus(true);
	}
	
	void Update()
	{
	}
	
	void OnDestroy()
	{
		KeyboardModel.instance.UnRegisterInputField(this);
		
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
	
	private void FieldButtonPressedHandler(tk2dButton iButton)
	{
		SetFocus();
		
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
	}
	
	public void SetText(string iText)
	{
		// A maxCharacterLength of zero or less disables truncation. For example, a limit of 8
		// stores "abcdefghij" as "abcdefgh".
		if (maxCharacterLength > 0 && iText.Length > maxCharacterLength) {
			fieldText.Text = iText.Substring(0, maxCharacterLength);
		}else{
			fieldText.Text = iText;
		}
		UpdateCursorPosition();
	}
	
	public string GetCurrentText()
	{
		return fieldText.Text;
	}
	
	/// <summary>
	/// Clears both this field's displayed text and KeyboardModel's text.
	/// </summary>
	public void ClearText()
	{
		print("clear text!!");
		fieldText.Text = string.Empty;
		KeyboardModel.instance.ClearText();
	}
	
	public void EnterPressed()
	{
		if (enterPressedDelegate != null) {
			enterPressedDelegate();
		}
	}
	
	/// <summary>
	/// There is no guard against repeat calls, so the done delegate fires on every call, even when
	/// the field is already unfocused.
	/// </summary>
	public void SetUnfocus(bool iWasCanceled)
	{
		isOnFocus = false;
		cursorSprite.gameObject.SetActive(false);
		
		if (inputFieldOnDoneDelegate != null) {
			inputFieldOnDoneDelegate(iWasCanceled);
		}
		
		MoveFieldToTop(false);
	}
	
	public void SetFocus()
	{
		// The early return keeps a second tap from clearing the text again or starting a second
		// blink coroutine.
		if (isOnFocus) {
			return;
		}
		
		if (defaultText != null){
			defaultText.gameObject.SetActive(false);
		}
		
		isOnFocus = true;
		hasClickedOnce = true;
		
		if (clearInputTextOnClick) {
			fieldText.Text = string.Empty;
		}
		
		cursorSprite.gameObject.SetActive(true);
		StartCoroutine(StartBlinkingCursor());
		
		if(inputFieldOnFocusDelegate != null){
			inputFieldOnFocusDelegate(this);
		}
	
		MoveFieldToTop(true);
	}
	
	private void MoveFieldToTop(bool iMoveToTop)
	{
	}

	private void SetScreenTopY()
	{
		Camera hudCam = MenuHandler.instance.HUDCamera;
		float screenCenterY = hudCam.orthographicSize;
		float aspectRatio = hudCam.aspect;
		
		// On iPad the half-height is fixed at 1440/108 units. Otherwise, when the aspect is below
		// GHConst.MIN_ASPECT_RATIO, the orthographic size is scaled by aspect divided by that
		// ratio.
		if (GameModel.IsIPad()) {
			screenCenterY = 1440;
			screenCenterY = screenCenterY/108; //convert from pixel to unity #
		} else {
			if (aspectRatio < GHConst.MIN_ASPECT_RATIO) {
				//Higher than 3:2
				screenCenterY = hudCam.orthographicSize * aspectRatio/GHConst.MIN_ASPECT_RATIO;
			}
		}
		
		screenTopY = screenCenterY + MenuHandler.instance.transform.position.y;
	}
	
	IEnumerator StartBlinkingCursor()
	{
		Color originalColor = cursorSprite.color;
		
		float showDuration = 1f;
		float hideDuration = .6f;
		
		// The cursor shows for 1 second and hides for 0.6 seconds by turning fully transparent.
		// The loop stops at the next check after unfocus, having restored the original color
		// first.
		while (isOnFocus) {
			if (gameObject == null) {
				Debug.LogError("game object is null!!! destroying");
				isOnFocus = false;
			}
			
			yield return new WaitForSeconds(showDuration);
			cursorSprite.color = new Color(0,0,0,0);
			
			yield return new WaitForSeconds(hideDuration);
			cursorSprite.color = originalColor;
		}
	}
	
	void UpdateCursorPosition()
	{
		// The cursor moves only while the field is focused. With empty text it stays at the text's
		// x; otherwise it shifts right by CursorWidth. In both cases it is lowered by
		// CursorHeight, and then CURSOR_OFFSET is added.
		if (isOnFocus) {
			Vector3 cursorTextPosition = fieldText.transform.localPosition;
			if (fieldText.Text == string.Empty) {
				cursorTextPosition.y -= fieldText.CursorHeight;
			} else {
				cursorTextPosition.x += fieldText.CursorWidth;
				cursorTextPosition.y -= fieldText.CursorHeight;
			}
			
			
			//offset
			cursorTextPosition.x += CURSOR_OFFSET.x;
			cursorTextPosition.y += CURSOR_OFFSET.y;
			
			cursorSprite.transform.localPosition = cursorTextPosition;
		}
	}
	
	private void UpdateLanguage()
	{
	}
}

/*
 * Runs a tutorial overlay that points the player at the six item buttons of the main menu's
 * character panel. Start sets up the pulsing hand icons and the localized tab text, then hooks the
 * overlay's own buttons to the HUD camera and to press handlers. After a short delay,
 * WaitAndPositionDarkScreen reads the live positions of the menu panels and the character panel's
 * buttons, and lines the overlay up on top of them. Pressing any overlay button ends the tutorial:
 * the overlay moves off screen, forwards the press to the matching character panel handler, and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ItemInfoTutorialScript : MonoBehaviour {
	public tk2dSprite handSprite1;
	public tk2dSprite handSprite2;
	public tk2dSprite handSprite3;
	public SpriteText  tabInfoText;	
	public tk2dButton item1WeakProjectileButton;	
	public tk2dButton item2StrongProjectileButton;
	public tk2dButton item3CloseCombatButton;
	public tk2dButton item4TrapButton;
	public tk2dButton item5SpeedBoostButton;
	public tk2dButton item6OverpowerButton;
	/// <summary>
	/// Of the three dark screens, only darkScreenGO1 is given the HUD camera through its
	/// tk2dButton, and only the first two are moved horizontally by WaitAndPositionDarkScreen.
	/// </summary>
	public GameObject darkScreenGO1;
	public GameObject darkScreenGO2;
	public GameObject darkScreenGO3;
	
	//----------------------------------------------------------------------------------------------------
	
	private void Start() {
		// Moving the root transform shifts every child of the overlay 3.73 units down on iPad, so
		// the later x-only alignment keeps this vertical offset.
		if (GameModel.IsIPad()) {
			gameObject.transform.position += new Vector3(0f, -3.73f, 0f);
		}
		
		// PulsateHotIconHelper scales all three hand sprites on every step, so pulsing only starts
		// when all three links are set.
		if (handSprite1 == null || handSprite2 == null || handSprite3 == null) {
			Debug.LogError("handSprite link is broken. Drag it back in!");
		} else {
			StartPulsateHotIcon();
		}		
		tabInfoText.Text = LocalizationModel.GetLocalizedString(274);
		// Each overlay button and the first dark screen's button is given the HUD camera as its
		// view camera.
		Camera hudCamera = MenuHandler.instance.HUDCamera;
		item1WeakProjectileButton.viewCamera = hudCamera;
		item2StrongProjectileButton.viewCamera = hudCamera;
		item3CloseCombatButton.viewCamera = hudCamera;
		item4TrapButton.viewCamera = hudCamera;
		item5SpeedBoostButton.viewCamera = hudCamera;
		item6OverpowerButton.viewCamera = hudCamera;
		darkScreenGO1.GetComponent<tk2dButton>().viewCamera = hudCamera;	
		// Each of the six buttons gets its own handler, and every handler tears the overlay down
		// after forwarding the press.
		item1WeakProjectileButton.ButtonPressedEvent += Item1WeakProjectileButtonHandler;
		item2StrongProjectileButton.ButtonPressedEvent += Item2StrongProjectileButtonHandler;
		item3CloseCombatButton.ButtonPressedEvent += Item3CloseCombatButtonHandler;
		item4TrapButton.ButtonPressedEvent += Item4TrapButtonHandler;
		item5SpeedBoostButton.ButtonPressedEvent += Item5SpeedBoostButtonHandler;
		item6OverpowerButton.ButtonPressedEvent += Item6OverpowerButtonHandler;	
		// Alignment runs as a coroutine, so the panel positions are read after a delay rather than
		// during Start.
		StartCoroutine(WaitAndPositionDarkScreen());
	}

	//----------------------------------------------------------------------------------------------------
	
	private IEnumerator WaitAndPositionDarkScreen() {
		// The character panel is looked up once, before the wait, and reused for the hand and
		// button alignment below.
		CharacterPanel characterPanel = MenuHandler.instance.mainMenu.characterPanel;
		yield return new WaitForSeconds(0.73f);
		// The hands sit 0.1 units right of the first and sixth item buttons, keeping their own y
		// and z; handSprite2 is not moved here.
		handSprite1.transform.position = new Vector3(characterPanel.itemWeakProjectileButton.transform.position.x + 0.1f, handSprite1.transform.position.y, handSprite1.transform.position.z);
		handSprite3.transform.position = new Vector3(characterPanel.itemOverPowerButton.transform.position.x + 0.1f, handSprite3.transform.position.y, handSprite3.transform.position.z);
		
		GameObject customizationPanelRightGO  = MenuHandler.instance.mainMenu.customizationPanel.panelRightGO;
		GameObject leaguePanelLeftGO = MenuHandler.instance.mainMenu.leagueAndFriendsModel.panelLeftGO;
		
		// 1st screen
		float newX1 = leaguePanelLeftGO.transform.position.x + darkScreenGO1.collider.bounds.size.x/2 - 0.16f;
		// Here the screen's centre is set half its collider width right of the league panel's
		// anchor, minus 0.16. For example, an anchor at x = -5 with a width of 4 gives -5 + 2 -
		// 0.16 = -3.16, which puts the screen's left edge 0.16 past the anchor.
		darkScreenGO1.transform.position = new Vector3(newX1, darkScreenGO1.transform.position.y, darkScreenGO1.transform.position.z);
		
		//3rd screen
		float newX2 = customizationPanelRightGO.transform.position.x - darkScreenGO2.collider.bounds.size.x/2 + 0.16f;
		// This mirrors the first screen from the right: with an anchor at x = 5 and a width of 4,
		// the centre is 5 - 2 + 0.16 = 3.16, so the right edge lands 0.16 past the anchor.
		darkScreenGO2.transform.position = new Vector3(newX2, darkScreenGO2.transform.position.y, darkScreenGO2.transform.position.z);
		
		// 2nd screen buttons	
		item1WeakProjectileButton.transform.position = new Vector3(characterPanel.itemWeakProjectileButton.transform.position.x, characterPanel.itemWeakProjectileButton.transform.position.y, -145f);	
		// Like the line above, each overlay button copies the x and y of its character panel
		// counterpart, but its z is fixed at -145 instead of being copied.
		item2StrongProjectileButton.transform.position = new Vector3(characterPanel.itemStrongProjectileButton.transform.position.x, characterPanel.itemStrongProjectileButton.transform.position.y, -145f);	
		item3CloseCombatButton.transform.position = new Vector3(characterPanel.itemCloseCombatButton.transform.position.x, characterPanel.itemCloseCombatButton.transform.position.y, -145f);	
		item4TrapButton.transform.position = new Vector3(characterPanel.itemTrapButton.transform.position.x, characterPanel.itemTrapButton.transform.position.y, -145f);
		item5SpeedBoostButton.transform.position = new Vector3(characterPanel.itemSpeedBoostButton.transform.position.x, characterPanel.itemSpeedBoostButton.transform.position.y, -145f);
		item6OverpowerButton.transform.position = new Vector3(characterPanel.itemOverPowerButton.transform.position.x, characterPanel.itemOverPowerButton.transform.position.y, -145f);
	}

	//----------------------------------------------------------------------------------------------------
	
	private void Item1WeakProjectileButtonHandler(tk2dButton iButton) {
		// Unity's Destroy takes effect at the end of the frame, so moving the overlay off screen
		// first hides it at once; the forwarded press then runs while the object still exists.
		gameObject.transform.position = GHConst.POS_OFF_SCREEN;
		MenuHandler.instance.mainMenu.characterPanel.ItemWeakProjectileButtonHandler(iButton);				
		Destroy(gameObject);
	}

	//----------------------------------------------------------------------------------------------------
	
	private void Item2StrongProjectileButtonHandler(tk2dButton iButton) {
		gameObject.transform.position = GHConst.POS_OFF_SCREEN;
		MenuHandler.instance.mainMenu.characterPanel.ItemStrongProjectileButtonHandler(iButton);					
		Destroy(gameObject);
	}

	//----------------------------------------------------------------------------------------------------
	
	private void Item3CloseCombatButtonHandler(tk2dButton iButton) {
		gameObject.transform.position = GHConst.POS_OFF_SCREEN;
		print("hererere");
		MenuHandler.instance.mainMenu.characterPanel.ItemCloseCombatButtonHandler(iButton);				
		Destroy(gameObject);
	}

	//----------------------------------------------------------------------------------------------------
	
	private void Item4TrapButtonHandler(tk2dButton iButton) {
		gameObject.transform.position = GHConst.POS_OFF_SCREEN;
		MenuHandler.instance.mainMenu.characterPanel.ItemTrapButtonHandler(iButton);		
		Destroy(gameObject);
	}

	//----------------------------------------------------------------------------------------------------
	
	private void Item5SpeedBoostButtonHandler(tk2dButton iButton) {
		gameObject.transform.position = GHConst.POS_OFF_SCREEN;
		MenuHandler.instance.mainMenu.characterPanel.ItemSpeedBoostButtonHandler(iButton);					
		Destroy(gameObject);
	}

	//----------------------------------------------------------------------------------------------------
	
	private void Item6OverpowerButtonHandler(tk2dButton iButton) {
		gameObject.transform.position = GHConst.POS_OFF_SCREEN;
		MenuHandler.instance.mainMenu.characterPanel.ItemOverPowerButtonHandler(iButton);				
		Destroy(gameObject);
	}
	
	//----------------------------------------------------------------------------------------------------
	
	private void OnDestroy() {
	}
	
	//----------------------------------------------------------------------------------------------------
	
	private void StartPulsateHotIcon() {
		// A coroutine started by name can only be stopped by name, so stopping it before
		// restarting keeps at most one pulsation loop running.
		StopCoroutine("PulsateHotIconHelper");
		StartCoroutine("PulsateHotIconHelper");
	}
	
	//----------------------------------------------------------------------------------------------------	
	
	private void StopPulsateHotIcon() {
		// This stops only a pulsation started through StartPulsateHotIcon's string name.
		StopCoroutine("PulsateHotIconHelper");
	}
	
	//----------------------------------------------------------------------------------------------------
	
	private IEnumerator PulsateHotIconHelper() {	
		// One loop runs three oscillations of 0.25 + 0.06 + 0.01 = 0.32 s, which is 0.96 s in
		// total, then pauses 0.4 s, so it repeats every 1.36 s. Each wait equals the duration
		// passed to ScaleTo.
		Vector3 SCALE_UP = new Vector3(1.10f, 1.10f, 1.10f);
		Vector3 SCALE_DOWN = new Vector3(0.93f, 0.93f, 0.93f);
		Vector3 SCALE_ORIGINAL = new Vector3(1.00f, 1.00f, 1.00f);
		float DUR_UP = 0.25f;
		float DUR_DOWN = 0.06f;
		float DUR_ORIGINAL = 0.01f;
		float WAIT_NEXT_OSCIL = 0.4f;
		int OSCIL = 3;
		
		// The loop never exits by itself; it ends only when the coroutine is stopped or the
		// overlay is destroyed.
		while (true) {
			for (int i = 0; i < OSCIL; i++) {
				GHTool.ScaleTo(handSprite1.gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(handSprite2.gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(handSprite3.gameObject, SCALE_UP, DUR_UP);
				yield return new WaitForSeconds(DUR_UP);
				
				GHTool.ScaleTo(handSprite1.gameObject, SCALE_DOWN, DUR_DOWN);
				GHTool.ScaleTo(handSprite2.gameObject, SCALE_DOWN, DUR_DOWN);
				GHTool.ScaleTo(handSprite3.gameObject, SCALE_DOWN, DUR_DOWN);
				yield return new WaitForSeconds(DUR_DOWN);
				
				GHTool.ScaleTo(handSprite1.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				GHTool.ScaleTo(handSprite2.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				GHTool.ScaleTo(handSprite3.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				yield return new WaitForSeconds(DUR_ORIGINAL);
			} // for
			yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
		} // while
	}
	
	//----------------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------	
	
}

/*
 * Makes the character jump: Start gives the jump button the HUD camera and subscribes to its
 * ButtonDownEvent, and each press-down event calls ClientLogic.MakeCharacterJump.
 */
using UnityEngine;

public class JumpButtonScript : MonoBehaviour {
	public tk2dButton       jumpButton;

	public bool             isItemBoxLockedInRandom { get; private set;}
	

	//----------------------------------------------------------------------------------------------------

	void Start () {
		jumpButton.viewCamera = MenuHandler.instance.HUDCamera;		
		jumpButton.ButtonDownEvent += JumpButtonPressedDownHandler;
	}
	
	void Update () {
	}
		
	//----------------------------------------------------------------------------------------------------
	
	public void JumpButtonPressedDownHandler(tk2dButton iButton) {
		ClientLogic.instance.MakeCharacterJump();
	}
}

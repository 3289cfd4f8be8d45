/*
 * Maps keys to CharacterDirectorO calls each frame. Space jumps; X presses, holds and releases the
 * item button; C mounts; and K sends a respawn RPC at the current position. The X release counts
 * only while the race HUD is the current menu window.
 */
using UnityEngine;

public class CharacterKeyboardInput : MonoBehaviour {

	public CharacterDirectorO characterDirectorO;

	private void Start () {

		if(characterDirectorO == null) {
			characterDirectorO = gameObject.GetComponent<CharacterDirectorO>();
		}

	}
	
	private void Update () {
				
		//jump
		if(Input.GetKeyDown(KeyCode.Space)) { 
	      characterDirectorO.MakeCharacterJump();
	    }
		
		if(Input.GetKey(KeyCode.Space)) { 
	      characterDirectorO.JumpButtonHeld();
	    } else {
	      characterDirectorO.JumpButtonUp();
	    }
		
		
		//item
		if(Input.GetKeyDown(KeyCode.X)) {
			characterDirectorO.ItemButtonPressed();
        }
		
		if(Input.GetKey(KeyCode.X)) {
			characterDirectorO.ItemButtonHeld();
		}
				
		if(Input.GetKeyUp(KeyCode.X) && (MenuHandler.instance.currentWindow.window_ID == MenuViewID.RaceHUD) ) {
			characterDirectorO.ItemButtonReleased(ItemButtonState.normal);
		}
		
		//mount attach
		if(Input.GetKeyDown(KeyCode.C)) {
			characterDirectorO.MountButtonPressed();
		}
		
		//suicide
		if(Input.GetKeyDown(KeyCode.K)) {
			// The self-respawn uses a respawn time of 1 second and no reaction.
			characterDirectorO.uLinkNetworkView().RPC("RespawnFromHazardOrWeapon", uLink.RPCMode.All, characterDirectorO.transform.position, 1f, ReactionID.none );
		}
		
	}
}

/*
 * Fades a passage's front sprites and hides or reveals characters in its trigger, depending on
 * whether the local owner character is inside. The owner reference arrives through
 * ClientLogic.gotOwnerCharacterDelegate, which is subscribed in Start and removed in OnDestroy.
 * The characters list records who is inside. When the owner enters, everyone inside is revealed
 * and the front fades to 0.3 alpha. When the owner leaves, the others still inside are hidden and
 * the front fades back to opaque.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HiddenPassageScript : MonoBehaviour
{
	public GameObject front;
	private GameObject character = null;
	private tk2dSprite[] images = null;
	protected List<GameObject> characters;

	void Start()
	{
		ClientLogic.gotOwnerCharacterDelegate += gotOwnerCharacter;
		// Front sprites are collected once here, so sprites added under front later are not faded.
		images = front.GetComponentsInChildren<tk2dSprite>();
		characters = new List<GameObject>();
	}

	void OnDestroy()
	{
		ClientLogic.gotOwnerCharacterDelegate -= gotOwnerCharacter;
	}
	
	private void gotOwnerCharacter(GameObject iCharacter)
	{
		character = iCharacter;
	}

	void OnTriggerEnter(Collider iCollider)
	{
		if(iCollider.collider.gameObject == character)
		{
			// The isInHiddenPath flag stops a repeated enter from toggling the HUD button and
			// starting the fades a second time.
			if(character.GetComponent<CharacterStateOPS>().isInHiddenPath)
				return;

			MenuHandler.instance.raceHud.ToggleHiddenPathButtonState(false);
			character.GetComponent<CharacterStateOPS>().isInHiddenPath = true;

			characters.Add(iCollider.collider.gameObject);
			foreach(GameObject _character in characters) _character.GetComponent<CharacterAnimationOP>().RevealCharacter();

			foreach(tk2dSprite image in images) StartCoroutine("TweenAlphaOut", image);
		} else {
			if(iCollider.collider.gameObject.GetComponent<CharacterAnimationOP>())
			{
				characters.Add(iCollider.collider.gameObject);
				// A non-owner is hidden on entry only while the owner is not inside; otherwise it
				// stays visible.
				if(!characters.Contains(character))
					iCollider.collider.gameObject.GetComponent<CharacterAnimationOP>().HideCharacter();
			}
		}
	}
	
	void OnTriggerExit(Collider iCollider)
	{
		if(iCollider.collider.gameObject == character)
		{
			if(!character.GetComponent<CharacterStateOPS>().isInHiddenPath)
				return;

			MenuHandler.instance.raceHud.ToggleHiddenPathButtonState(true);
			character.GetComponent<CharacterStateOPS>().isInHiddenPath = false;

			characters.Remove(iCollider.collider.gameObject);
			foreach(tk2dSprite image in images) StartCoroutine("TweenAlphaIn", image);
			foreach(GameObject _character in characters) _character.GetComponent<CharacterAnimationOP>().HideCharacter();
		} else {
			if(iCollider.collider.gameObject.GetComponent<CharacterAnimationOP>())
			{
				characters.Remove(iCollider.collider.gameObject);
				// A non-owner leaving is revealed whatever the owner's state.
				iCollider.collider.gameObject.GetComponent<CharacterAnimationOP>().RevealCharacter();
			}
		}
	}

	IEnumerator TweenAlphaOut(tk2dSprite iSprite)
	{
		Color newColor = new Color(1f, 1f, 1f, 1f);
		// Alpha steps through 1.0, 0.9 and so on down to 0.4, one step each 0.01 s, then settles
		// at 0.3.
		int i = 100;
		while(i > 30)
		{
			newColor.a = 1f * (i / 100f);
			iSprite.color = newColor;
			yield return new WaitForSeconds(0.01f);
			i -= 10;
		}

		newColor.a = 0.3f;
		iSprite.color = newColor;
	}

	IEnumerator TweenAlphaIn(tk2dSprite iSprite)
	{
		Color newColor = new Color(1f, 1f, 1f, 0);
		// Alpha steps from 0.3 up to 0.9, one step each 0.01 s, then is set to 1.
		int i = 30;
		while(i < 100)
		{
			newColor.a = 1f * (i / 100f);
			iSprite.color = newColor;
			yield return new WaitForSeconds(0.01f);
			i += 10;
		}
		
		newColor.a = 1f;
		iSprite.color = newColor;
	}
}

/*
 * Handles how a weapon looks. Start places its sprite's depth in front of or behind characters,
 * and OnDestroy spawns a destruction effect and plays a sound unless the application is quitting.
 */
using UnityEngine;

public class WeaponAnimationOP : uLink.MonoBehaviour {

	//Weapon GUI Information
	public WeaponID weaponID;
		
	public GameObject destroyAnimationPS;
	
	public GameObject cartoonDestroyAnimationPS;
	
	public SoundEnum destructionSound;
	
	protected tk2dSprite mySprite;
	
	public bool weaponInFrontOfCharacter = true;	//Z position in front or behind character
	public bool destructionAnimationInFrontOfCharacter = true;	//Z position in front or behind character
	
	protected bool isAppExiting = false;

	// Use this for initialization
	public virtual void Start () {
		mySprite = GetComponentInChildren<tk2dSprite>();
		if(mySprite != null)
		{
			Vector3 currentPosition = mySprite.gameObject.transform.position;
			// Only z changes; the sprite keeps its x and y.
			currentPosition.z = weaponInFrontOfCharacter ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z;
			mySprite.gameObject.transform.position = currentPosition;
		}
	}
	
	public virtual void Update () {
	
	}
	
	public virtual void OnDestroy()
	{
		// Set by OnApplicationQuit, so objects torn down at shutdown do not spawn effects or play
		// sounds.
		if(isAppExiting) return;
		
		if(cartoonDestroyAnimationPS != null)
		{
			Vector3 effectPosition = transform.position;
			effectPosition.z = destructionAnimationInFrontOfCharacter ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z;
			Instantiate(cartoonDestroyAnimationPS, effectPosition, transform.rotation);
		}
		SoundManager.instance.PlaySound(destructionSound,transform.position);
	}
	
	void OnApplicationQuit()
    {
        isAppExiting = true;
    }
}

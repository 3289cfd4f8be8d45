/*
 * The server spawns shotsToCreate speeder weapons spaced timeBetweenShots apart. Other peers wait
 * the same total time and then stop the attack animation. Every peer applies the owner's speed
 * boost and starts the attack animation.
 */
using UnityEngine;
using System.Collections;

public class SpeederMountScript : GenericMountScript
{	
	public int shotsToCreate = 5;
	public float timeBetweenShots = 0.3f;
	
	protected override void Start()
	{	
		destroyTimer = MountTotalDuration;
		
		if(uLink.Network.isServer)
		{
			StartCoroutine(CreateWeaponRepeated());
		}
		else
		{
			// Non-server peers spawn nothing; with the defaults they wait 5 × 0.3 = 1.5 seconds,
			// matching the server's spawn loop.
			StartCoroutine(StopAttackSoon());
		}			
		
		// play audio on self
		if(uLink.Network.isClient && creationSound != null)
		{
			AudioSource audioSource = SoundManager.instance.PlaySound(creationSound, gameObject);
		}
		
		// apply speed boost
		ownerStateOPS.AddSpeedModifier(ModifierType.Mount, MountBoostAmount, MountAcceleration, MountTotalDuration);
				
		// animation
		PlayMountAttackAnimation();
	}
	
	protected IEnumerator CreateWeaponRepeated()
	{		
		for(int i = 0; i < shotsToCreate; i++)
		{
			// create weapon
			WeaponHandler.CreateWeapon(WeaponID.SpeederWeapon, 0, ownerCharacter);
			
			// delay
			yield return new WaitForSeconds(timeBetweenShots);
		}
	}
	
	protected IEnumerator StopAttackSoon()
	{	
		// just wait
		for(int i = 0; i < shotsToCreate; i++)
		{			
			// delay
			yield return new WaitForSeconds(timeBetweenShots);
		}
		
		// stop animation
		StopMountAttackAnimation();
	}
}

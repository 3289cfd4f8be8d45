using UnityEngine;

public class TankMountScript : GenericMountScript
{	
	protected override void Start()
	{
		// base.Start is skipped. Exactly one TankBullet is spawned, on the server only. The
		// creation sound is set to loop.
		PlayMountAttackAnimationOnce();
		destroyTimer = MountTotalDuration;
		
		if(uLink.Network.isServer)
		{
			// create weapon
			WeaponHandler.CreateWeapon(WeaponID.TankBullet, 0, ownerCharacter);
		}	
		
		// play audio on self
		if(uLink.Network.isClient && creationSound != null)
		{
			AudioSource audioSource = SoundManager.instance.PlaySound(creationSound, gameObject);
			
			// set to loop
			audioSource.loop = true;
		}
		
		// apply speed boost
		ownerStateOPS.AddSpeedModifier(ModifierType.Mount, MountBoostAmount, MountAcceleration, MountTotalDuration);
	}
	
	public override void StopMountAttackAnimation()
	{
		// do nothing for this mount
	}
}

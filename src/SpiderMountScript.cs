using UnityEngine;

public class SpiderMountScript : GenericMountScript
{	
	protected float timer = 0f;
	protected int NumberOfWeapons = 5;
	protected int weaponsCreated = 0;
	protected float DelayBetweenEachWeapon = 0.1f;
	
	protected override void Update()
	{
		base.Update();
		
		// check to release more weapons
		if(uLink.Network.isServer && weaponsCreated < NumberOfWeapons)
		{
			// see if its time to
			if(timer < DelayBetweenEachWeapon)
			{
				timer += Time.deltaTime;
			}
			else
			{
				// The timer resets to zero instead of carrying the remainder, so spacing is at
				// least DelayBetweenEachWeapon. Spawning stops after NumberOfWeapons.
				timer = 0f;
				
				// create a weapon
				WeaponHandler.CreateWeapon(WeaponID.TinySpider, 0, ownerCharacter);
				
				weaponsCreated += 1;
			}
		}
	}
}

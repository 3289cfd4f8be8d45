/*
 * On the server, fires a TinyBolt weapon from the owner every DelayBetweenEachWeapon seconds until
 * NumberOfWeapons (5) exist, on top of the base mount behaviour.
 */
using UnityEngine;

public class LadyBugMountScript : GenericMountScript 
{
	protected float timer;
	protected int weaponsCreated;
	
	protected int NumberOfWeapons = 5;
	protected float DelayBetweenEachWeapon = 0.1f;
	
	#region Monoevents

	
	protected override void Update()
	{
		base.Update();
		if (uLink.Network.isServer)
		{
			if (weaponsCreated < NumberOfWeapons)
			{
				// Time builds up across frames, and the spawn happens on the next frame after it
				// reaches .1s, so the first bolt comes at least .1s after the mount appears.
				if (timer < DelayBetweenEachWeapon)
				{
					timer += Time.deltaTime;
				}
				else
				{
					timer = 0;
					WeaponHandler.CreateWeapon(WeaponID.TinyBolt, 0, ownerCharacter);
					weaponsCreated++;
				}
			}
		}
	}
	#endregion
}

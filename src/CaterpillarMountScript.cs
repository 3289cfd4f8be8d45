/*
 * On the server, drops a Poo weapon 3 units behind and 1 unit above the mount at spaced intervals
 * from Update, stopping after NumberOfWeapons (10). It also plays the attack animation once on top
 * of the base setup.
 */
using UnityEngine;

public class CaterpillarMountScript : GenericMountScript 
{
	protected float timer;
	protected int weaponsCreated;
	
	protected int NumberOfWeapons = 10;
	protected float DelayBetweenEachWeapon = 0.05f;
	
	#region Monoevents
	override protected void Start()
	{
		base.Start();
		// Both counters are reset here, so spawning starts from zero when the mount starts.
		timer = 0;
		weaponsCreated = 0;
		PlayMountAttackAnimationOnce();
	}
	
	
	override protected void Update()
	{
		base.Update();
		if (uLink.Network.isServer)
		{
			if (weaponsCreated < NumberOfWeapons)
			{
				if (timer < DelayBetweenEachWeapon)
				{
					// The spawn happens on the first frame after the accumulated time reaches the
					// delay, and that spawn frame adds no time. The result is at most one Poo per
					// frame and at least .05s between drops.
					timer += Time.deltaTime;
				}
				else
				{
					timer = 0;
					WeaponHandler.CreateWeapon(WeaponID.Poo, 0, ownerCharacter, transform.position + new Vector3(-3f, 1f, 0f));
					weaponsCreated++;
				}
			}
		}
	}
	#endregion
}

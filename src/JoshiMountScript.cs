/*
 * On the server only, a coroutine spawns NumberOfWeapons (10) ThrowingEgg weapons from the owner,
 * one every DelayBetweenEachWeapon seconds. Each egg gets a running number and is initialized on
 * all peers through EggProxyInitialize, then marked with SetJoshi.
 */
using System.Collections.Generic;
using UnityEngine;

public class JoshiMountScript : GenericMountScript 
{
	protected int numCreated;
	protected int NumberOfWeapons = 10;
	protected float DelayBetweenEachWeapon = 0.01f;
	
	#region Monoevents
	
	protected override void Start()
	{
		base.Start();
		if (uLink.Network.isServer)
		{
			StartCoroutine(CreateWeaponRepeated());
		}
	}
	#endregion
	
	System.Collections.IEnumerator CreateWeaponRepeated()
	{
		// The count is copied before the loop, so the total is fixed when the coroutine starts.
		int weaponsToCreate = NumberOfWeapons;
		for (int i = 0; i < weaponsToCreate; ++i)
		{
			ThrowingEggWeaponScript weaponScript = (ThrowingEggWeaponScript)WeaponHandler.CreateWeapon(WeaponID.ThrowingEgg, 0, ownerCharacter);
			
			if (weaponScript != null)
			{
				// numCreated grows only when creation succeeds, so eggs get consecutive numbers
				// starting at 1, even if some creations fail.
				numCreated++;
				weaponScript.uLinkNetworkView().RPC("EggProxyInitialize", uLink.RPCMode.All, weaponScript.transform.position, numCreated);
				weaponScript.SetJoshi();
			}
			
			// The wait happens even after a failed creation. A .01s delay is usually shorter than
			// a frame, giving about one egg per frame.
			yield return new WaitForSeconds(DelayBetweenEachWeapon);
		}
	}
}

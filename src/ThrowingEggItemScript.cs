/*
 * Throws a level-based number of eggs one after another, then destroys the item. Each created
 * weapon is cast to ThrowingEggWeaponScript and announced to all peers with its position and a
 * running index.
 */
using UnityEngine;
using System.Collections;

public class ThrowingEggItemScript : ItemScript
{
	public int[] NumberOfWeapons;
	public float DelayBetweenEachWeapon = 0.01f;
	protected int numCreated;
	
	public override void Activate()
	{
		StartCoroutine(CreateWeaponRepeated());
	}

	private IEnumerator CreateWeaponRepeated()
	{
		// get weapons to create
		int weaponsToCreate = 0;
		// Past the array's end the last count is reused. A null array or a zero count ends the
		// item immediately.
		if (NumberOfWeapons!=null && itemLevel < NumberOfWeapons.Length)
        {
            weaponsToCreate = NumberOfWeapons[itemLevel];
        }
        else if (NumberOfWeapons != null && NumberOfWeapons.Length > 0 && itemLevel >= NumberOfWeapons.Length)
        {
            weaponsToCreate = NumberOfWeapons[NumberOfWeapons.Length-1];
        }
		
		if(NumberOfWeapons == null || weaponsToCreate == 0)
		{
            DestroyItem();
            yield break;
		}
		
		// repeatedly create weapons
		for(int i = 0; i < weaponsToCreate; i++)
		{
			ThrowingEggWeaponScript weaponScript = (ThrowingEggWeaponScript)CreateWeapon();
			if(weaponScript!=null)
			{
				// The first egg announced gets index 1. numCreated is a field and is not reset
				// here.
				numCreated++;
				weaponScript.GetComponent<uLink.NetworkView>().RPC("EggProxyInitialize", uLink.RPCMode.All, weaponScript.transform.position, numCreated);
			}
			yield return new WaitForSeconds(DelayBetweenEachWeapon);
		}
		
		// kill me
		DestroyItem();
	}
}

/*
 * Creates a number of weapons chosen by item level, one every DelayBetweenEachWeapon seconds, then
 * destroys the item.
 */
using UnityEngine;
using System.Collections;

public class ThrowingAxeItemScript : ItemScript
{
    public int[] NumberOfWeapons;
	public float DelayBetweenEachWeapon = 0.5f;
	
	public override void Activate()
	{
		StartCoroutine(CreateWeaponRepeated());
	}

	private IEnumerator CreateWeaponRepeated()
	{
		// get weapons to create
		int weaponsToCreate = 0;
		// Levels past the array's end reuse its last entry, e.g. counts {1,2,3} at level 5 give 3.
		// A null or empty array, or a count of zero, destroys the item at once.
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
			CreateWeapon();
			yield return new WaitForSeconds(DelayBetweenEachWeapon);
		}
		
		// kill me
		DestroyItem();
	}
}

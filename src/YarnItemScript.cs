/*
 * Creates a level-based number of weapons, one every DelayBetweenEachWeapon seconds (0.5 by
 * default), then destroys the item.
 */
using UnityEngine;
using System.Collections;

public class YarnItemScript : ItemScript
{
    public int[] NumberOfWeapons;
    public float DelayBetweenEachWeapon = 0.5f;

    public override void Activate()
    {
        StartCoroutine(CreateWeaponRepeated());
    }

    private IEnumerator CreateWeaponRepeated()
    {
        int weaponsToCreate = 0;
        // Levels past the array's end reuse its last count, e.g. counts {2,4} at level 3 give 4. A
        // null or empty array, or a zero count, destroys the item at once.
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

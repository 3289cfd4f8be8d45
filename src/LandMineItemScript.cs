/*
 * Creates a leveled number of weapons one after another, waiting DelayBetweenEachWeapon seconds
 * after each, then destroys the item.
 */
using UnityEngine;
using System.Collections;

public class LandMineItemScript : ItemScript {
	// ===========================================================
	// Constants
	// ===========================================================

    public float DelayBetweenEachWeapon = 0.5f;

    public int[] NumberOfWeapons; 

	// ===========================================================
	// Constructors
	// ===========================================================
	
	public LandMineItemScript() {
	}
	
	// ===========================================================
	// Methods
	// ===========================================================
		
    public override void Activate() {
        StartCoroutine(CreateWeaponRepeated());
    }
    
    IEnumerator CreateWeaponRepeated() {
        int weaponsToCreate = 0;
        if (NumberOfWeapons != null && itemLevel < NumberOfWeapons.Length) {
            weaponsToCreate = NumberOfWeapons[itemLevel];
        } else if (itemLevel >= NumberOfWeapons.Length) {
            weaponsToCreate = NumberOfWeapons[NumberOfWeapons.Length-1];
        }
        // A count of 0 removes the item at once without creating anything.
        if (NumberOfWeapons == null || weaponsToCreate == 0) {
            DestroyItem();
            yield break;
        }
        
        // The wait also follows the last weapon: with 3 weapons and a 0.5 s delay, weapons come at
        // 0, 0.5 and 1.0 s, and the item is destroyed at 1.5 s.
        for (int i=0; i<weaponsToCreate; ++i) {
            CreateWeapon();
            yield return new WaitForSeconds(DelayBetweenEachWeapon);
        }
        
        DestroyItem();
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Server-side item that makes the owner hold a launcher on every peer, fires a burst of weapons,
/// then releases it.
/// </summary>
public class LauncherWeaponItemScript : ItemScript
{
    public string goToLoad;
    
    public int[] NumberOfWeapons;
    public float DelayBetweenEachWeapon = 0.5f;

    public override void Activate()
    {
        if (ownerCharacter != null)
        {
            ownerCharacter.GetComponent<uLink.NetworkView>().RPC("HoldLauncherItem", uLink.RPCMode.All, goToLoad);
        }
        StartCoroutine(CreateWeaponRepeated());
    }

    /// <summary>
    /// The count comes from NumberOfWeapons indexed by itemLevel; a level past the end reuses the
    /// last entry, so with {1,2,3} level 5 fires 3.
    /// </summary>
    protected virtual IEnumerator CreateWeaponRepeated()
    {
				// Calculate the number of weapons to create
        int weaponsToCreate = 0;
        if (NumberOfWeapons != null && itemLevel < NumberOfWeapons.Length)
        {
            weaponsToCreate = NumberOfWeapons[itemLevel];
        }
        else if (NumberOfWeapons != null && NumberOfWeapons.Length > 0 && itemLevel >= NumberOfWeapons.Length)
        {
            weaponsToCreate = NumberOfWeapons[NumberOfWeapons.Length-1];
        }

        // Just die if we aren't creating any weapons
        if (NumberOfWeapons == null || weaponsToCreate == 0)
        {
            DestroyItem();
            yield break;
        }
        
				// Repeatedly create weapons with a smal delay between each.
        for (int i = 0; i < weaponsToCreate; i++)
        {
            CreateWeapon();
            yield return new WaitForSeconds(DelayBetweenEachWeapon);
        }
        
				// Destroy the item
        DestroyItem();
    }

    /// <summary>
    /// The release RPC is sent before the base destroy so every peer drops the held launcher while
    /// the owner reference is still valid.
    /// </summary>
    public override void DestroyItem()
    {
        //remove from player's holding hands
        if (ownerCharacter != null)
        {
            ownerCharacter.GetComponent<uLink.NetworkView>().RPC("ReleaseLauncherItem", uLink.RPCMode.All);
        }
        base.DestroyItem();
    }
}

/*
 * Base for items attached to a racing character. Initialize takes the owner and level, stores
 * them, maps the item to a weapon and, when ActivateOnStart is set, calls Activate; the default
 * Activate creates one weapon and destroys the item at once. Clients fill the same owner fields
 * from the network instantiation data. CreateWeapon and DestroyItem return early on clients, so
 * only the server spawns weapons or removes items. Two helpers read leveled arrays, clamping the
 * level into range.
 */
using UnityEngine;
using System.Collections;

public class ItemScript : uLink.MonoBehaviour {
	// ===========================================================
	// Constants
	// ===========================================================
    
    public ItemID itemID;
    public ItemCategory itemCategory;
    
    public bool ActivateOnStart = true;
    public bool UseCastingAnimation = true;

	// ===========================================================
	// Fields
	// ===========================================================
    
    protected GameObject ownerCharacter;
    protected uLink.NetworkViewID ownerViewID;
    protected CharacterStateOPS ownerStateOPS;
    protected CharacterAnimationOP ownerAnimationOP;
    protected CharacterDirectorO ownerDirectorO;
    /// <summary>
    /// Indexes the subclasses' leveled arrays.
    /// </summary>
    protected int itemLevel;
    protected WeaponID weaponID;
    
    /// <summary>
    /// Set on quit so that subclasses' OnDestroy can skip cleanup during shutdown.
    /// </summary>
    protected bool isAppExiting = false;

	// ===========================================================
	// Constructors
	// ===========================================================
    
    public virtual void uLink_OnNetworkInstantiate(uLink.NetworkMessageInfo data) {
        if (uLink.Network.isServer) {
            return;
        }
        
        // The read order is fixed, owner view ID then an Int32 level, so the instantiation data
        // must be written in that order.
        ownerViewID = data.networkView.initialData.ReadNetworkViewID();
        itemLevel = data.networkView.initialData.ReadInt32();
        ownerCharacter = ClientLogic.instance.GetCharacterFromViewID(ownerViewID);
        if (ownerCharacter != null) {
            ownerStateOPS = ownerCharacter.GetComponent<CharacterStateOPS>();
            ownerAnimationOP = ownerCharacter.GetComponent<CharacterAnimationOP>();
            ownerDirectorO = ownerCharacter.GetComponent<CharacterDirectorO> ();
            // Parenting to the owner makes the item follow the character.
            transform.parent = ownerCharacter.transform;
        }
    }
    
    public virtual void Initialize(GameObject OwnerCharacter, int ItemLevel) {
        // A missing owner removes the item without activating it.
        if (OwnerCharacter == null) {
            DestroyItem();
            return;
        }
        ownerCharacter = OwnerCharacter;
        ownerViewID = OwnerCharacter.uLinkNetworkView().viewID;
        // ownerAnimationOP and ownerDirectorO are not set on this path, only in
        // uLink_OnNetworkInstantiate.
        ownerStateOPS = OwnerCharacter.GetComponent<CharacterStateOPS>();
        itemLevel = ItemLevel;
        // weaponID stays WeaponID.none when the item has no same-named weapon, and then
        // CreateWeapon does nothing.
        weaponID = GameModel.instance.itemModel.GetWeaponIDFromItemID(itemID);
        transform.parent = ownerCharacter.transform;
        
        if (ActivateOnStart) {
            Activate();
        }
    }

	// ===========================================================
	// Methods
	// ===========================================================
        
    public virtual void Activate() {
        CreateWeapon();
        DestroyItem();
    }
    
    public virtual void PlayCastingAnimation() {
        if (ownerCharacter != null) {
            ownerCharacter.uLinkNetworkView().RPC("PlayCastAnimation", uLink.RPCMode.All);
        }
    }

    public virtual WeaponScript CreateWeapon() {
        if (!uLink.Network.isServer) {
            return null;
        }
        // Requires a weapon for this item, an owner state component and an owner still running the
        // race; otherwise the method returns null.
        if (weaponID != WeaponID.none && ownerStateOPS != null) {
            if (ownerStateOPS.IsCharacterRunningRace()) {
                if (UseCastingAnimation) {
                    PlayCastingAnimation();
                }
                return WeaponHandler.CreateWeapon(weaponID, itemLevel, ownerCharacter);
            }
        }
        return null;
    }
    
    public virtual WeaponScript CreateWeapon(Vector3 iSpawnPosition) {
        if (!uLink.Network.isServer) {
            return null;
        }
        // Applies the same checks as CreateWeapon(), but the weapon spawns at the given position.
        if (weaponID != WeaponID.none && ownerStateOPS != null) {
            if (ownerStateOPS.IsCharacterRunningRace()) {
                if (UseCastingAnimation) {
                    PlayCastingAnimation();
                }
                return WeaponHandler.CreateWeapon(weaponID, itemLevel, ownerCharacter, iSpawnPosition);
            }
        } 
        return null;
    }
    
    public virtual void DestroyItem() {
        if (!uLink.Network.isServer) {
            return;
        }
        ItemHandler.DestroyItem(gameObject);
    }
    
    public virtual void DestroyItem(float delayTime) {
        // The coroutine runs on any peer, but the DestroyItem it ends with does nothing on
        // clients; Unity stops the coroutine if this object is destroyed first.
        StartCoroutine(DelayDestroy(delayTime));
    }

    private IEnumerator DelayDestroy(float delayTime) {
        yield return new WaitForSeconds(delayTime);
        DestroyItem();
    }
    
    protected virtual void OnApplicationQuit() {
        isAppExiting = true;
    }
    
    public float GetFloatFromLeveledArray(float[] array, int level) {
        float result = 0;
        // Clamps the level: with 3 entries, level 5 reads index 2 and level -1 reads index 0; a
        // null or empty array logs an error and gives 0.
        if (array == null || array.Length <= 0) {
            Debug.LogError("Trying to get value from uninitialized array on " + gameObject.name);
            return result;
        }
        if (level < 0) {
            result = array[0];
        } else if (level >= array.Length) {
            result = array[array.Length-1];
        } else {
            result = array[level];
        }
        return result;
    }
    
    public int GetIntFromLeveledArray(int[] array, int level) {
        int result = 0;
        // Applies the same clamping as GetFloatFromLeveledArray to int arrays.
        if (array == null || array.Length <= 0) {
            Debug.LogError("Trying to get value from uninitialized array on " + gameObject.name);
            return result;
        }
        if (level < 0) {
            result = array[0];
        } else if (level >= array.Length) {
            result = array[array.Length-1];
        } else {
            result = array[level];
        }
        return result;
    }
}

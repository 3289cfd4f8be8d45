/*
 * Creates a leveled number of weapons one at a time. Activate resets the counters and reads how
 * many to create. Update spawns the next weapon each time DelayBetweenEachWeapon seconds have
 * built up. Before each spawn, a raycast checks for stage ground under the owner, and the ground's
 * z tilt picks a height offset.
 */
using UnityEngine;

public class GooItemScript : ItemScript {
	// ===========================================================
	// Constants
	// ===========================================================
    
    public float DelayBetweenEachWeapon = 0.5f;

	// ===========================================================
	// Fields
	// ===========================================================
    
    protected float timer;
    /// <summary>
    /// Counts only spawns whose raycast hit; Update stops spawning once it reaches weaponsToCreate.
    /// </summary>
    protected int weaponsCreated;
    protected int weaponsToCreate;
    
    public int[] NumberOfWeapons;

	// ===========================================================
	// Constructors
	// ===========================================================
	
	public GooItemScript() {
	}
	
	// ===========================================================
	// Methods
	// ===========================================================
		
    public override void Activate() {
        timer = 0;
        weaponsCreated = 0;
        weaponsToCreate = 0;
        // With NumberOfWeapons {1, 2, 3} and itemLevel 5, weaponsToCreate is 3.
        if (NumberOfWeapons != null && itemLevel < NumberOfWeapons.Length) {
            weaponsToCreate = NumberOfWeapons[itemLevel];
        } else if (itemLevel >= NumberOfWeapons.Length) {
            weaponsToCreate = NumberOfWeapons[NumberOfWeapons.Length-1];
        }
    }
    
    public void Update() {
        if (weaponsCreated < weaponsToCreate) {
            if (timer < DelayBetweenEachWeapon) {
                timer += Time.deltaTime;
            } else {
                // The timer resets even when the raycast misses, so a miss waits a full delay
                // before retrying and does not count as a spawn.
                timer = 0;
                Vector3 rayOrigin = ownerCharacter.transform.position + new Vector3(0, 1, 0);
                // The mask holds only the stage ground layer, so other colliders neither block nor
                // satisfy the ray.
                int layerMask = 1 << GHConst.LAYER_STAGE_GROUND;
                RaycastHit hitInfo;
                // Casts 50 units along the item's down axis from one unit above the owner.
                if (Physics.Raycast(rayOrigin, -transform.up, out hitInfo, 50f, layerMask)) {
                    float zDiff = 0.5f;
                    // Untilted ground keeps 0.5. A tilt under 10 degrees either way (0 to 10 or
                    // 350 to 360) gives 0.7, and a tilt of 10 to 40 degrees either way gives 2.0.
                    // Other angles keep 0.5. The second chain assigns the same values as the first
                    // for the ranges it covers; z 345, for example, gives 2.0 in both.
                    if (hitInfo.transform.rotation != Quaternion.identity) {
                        float zValue = hitInfo.transform.rotation.eulerAngles.z;
                        if (zValue > 0 && zValue < 10) {
                            zDiff = 0.7f;
                        } else if (zValue >= 10 && zValue < 20) {
                            zDiff = 2.0f;
                        } else if (zValue >= 20 && zValue < 30) {
                            zDiff = 2.0f;
                        } else if (zValue >= 30 && zValue < 40) {
                            zDiff = 2.0f;
                        } else if (zValue >= 350 && zValue < 360) {
                            zDiff = 0.7f;
                        } else if (zValue >= 340 && zValue < 350) {
                            zDiff = 2.0f;
                        } else if (zValue >= 330 && zValue < 340) {
                            zDiff = 2.0f;
                        } else if (zValue >= 320 && zValue < 330) {
                            zDiff = 2.0f;
                        }
                        if (zValue >= 350 && zValue < 359) {
                            zDiff = 0.7f;
                        } else if (zValue >= 340 && zValue < 349) {
                            zDiff = 2.0f;
                        } else if (zValue >= 330 && zValue < 339) {
                            zDiff = 2.0f;
                        } else if (zValue >= 320 && zValue < 329) {
                            zDiff = 2.0f;
                        }
                    }
                    // The spawn point is the owner's position plus the offset, not the hit point.
                    Vector3 position = ownerCharacter.transform.position + new Vector3(0, zDiff, 0);
                    CreateWeapon(position);
                    weaponsCreated++;
                }
            }
        }
    }
}

/*
 * Passes each Player-tagged object entering this trigger to the set weapon's attack.
 */
using UnityEngine;

public class BGEColliderScript : MonoBehaviour {
	public BGEWeaponScript weaponScript;
	
	protected void OnTriggerEnter(Collider iCollider) {
		if (weaponScript != null && iCollider.gameObject.tag == "Player") {
			weaponScript.AttackPlayer(iCollider.gameObject);
		}
	}
}

/*
 * Attaches a particle trail to the fireball.
 */
using UnityEngine;

public class FireballWeaponAnimationOP : WeaponAnimationOP {
    public GameObject fireballPSPrefab;

    public override void Start() {
        base.Start();
        if (fireballPSPrefab != null) {
            // The trail is spawned at the fireball's position and then parented with zero local
            // offset, so it follows the fireball as it moves.
            GameObject trailPSGO = Instantiate(fireballPSPrefab, transform.position, Quaternion.identity) as GameObject;
            if (trailPSGO != null) {
                trailPSGO.transform.parent = transform;
                trailPSGO.transform.localPosition = Vector3.zero;
            }
        }
    }

}

/*
 * Filters what a bullet reacts to before the base handler.
 */
using uLink;
using UnityEngine;

public class GunWeaponDirectorS : WeaponDirectorS {

    protected override void OnTriggerEnter(Collider iCollider) {
        // Coins and item boxes never reach the base handler, and neither does the shooter's own
        // character. Everything else does.
        if (iCollider.gameObject.tag == "Coin" || iCollider.gameObject.tag == "ItemBox")
            return;

        if (iCollider.gameObject.tag == "Player" &&
            iCollider.gameObject.uLinkNetworkView().viewID == ownerCharacterNetworkViewID)
            return;

        base.OnTriggerEnter(iCollider);
    }

}

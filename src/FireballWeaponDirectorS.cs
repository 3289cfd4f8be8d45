/*
 * Counts hits per fireball, so a list of view IDs is the only state. Start launches the timed
 * removal, and the FireballDestroyWeapon RPC it sends is handled by FireballWeaponStateOPS on each
 * peer.
 */
using uLink;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Respawns each rival the fireball touches, once, and removes the fireball on every peer after
/// duration seconds.
/// </summary>
public class FireballWeaponDirectorS : WeaponDirectorS {

    public float duration = 5.0f;

    /// <summary>
    /// View IDs already hit by this fireball. Entries are only ever added, so each player is passed
    /// to the base handler at most once.
    /// </summary>
    protected List<NetworkViewID> playersHit = new List<NetworkViewID>();

    // Use this for initialization
    protected override void Start() {
        base.Start();
        StartCoroutine(delayedDestroy());
    }

    protected override void OnTriggerEnter(Collider iCollider) {
        if (iCollider.tag == "Player") {
            if (!playersHit.Contains(iCollider.gameObject.uLinkNetworkView().viewID)) {
                // A player who is respawning is neither recorded nor hit, so they can still be hit
                // after the respawn ends.
                if(iCollider.gameObject.GetComponent<CharacterStateOPS>().characterState == CharacterState.respawning)
                    return;

                if(iCollider.gameObject.uLinkNetworkView().viewID == ownerCharacterNetworkViewID)
                    return;
                playersHit.Add(iCollider.gameObject.uLinkNetworkView().viewID);
                base.OnTriggerEnter(iCollider);
            }
        }
    }

    private IEnumerator delayedDestroy() {
        yield return new WaitForSeconds(duration);
        // Sent with RPCMode.All, so the fireball is removed on every peer at the same moment.
        this.uLinkNetworkView().RPC("FireballDestroyWeapon", RPCMode.All);
    }

}

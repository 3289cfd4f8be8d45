/*
 * When the mount kills a player, it asks every peer to stun that player with either ScreenCrash or
 * LaunchBack, each at 50% odds, after the base kill logic runs. It then asks the other peers to
 * play the hit sound at the player's position.
 */
using UnityEngine;

public class AlpacaMountScript : GenericMountScript
{
    public AudioClip hitSound;

    public override void KillPlayer(GameObject Player)
    {
        base.KillPlayer(Player);

        // Random.value lies in [0, 1], so values below 0.5 pick ScreenCrash and the rest pick
        // LaunchBack.
        if (Random.value < 0.5f)
        {
            Player.uLinkNetworkView().RPC("GetStunned", uLink.RPCMode.All, StunnedAnimations.ScreenCrash, ModifierType.Other, 0f, 0f, 0f, 0f, false);
        }
        else 
        {
            Player.uLinkNetworkView().RPC("GetStunned", uLink.RPCMode.All, StunnedAnimations.LaunchBack, ModifierType.Other, 0f, 0f, 0f, 0f, false);
        }

        // RPCMode.Others skips the sender, so the caller never plays hitSound through this RPC.
        this.uLinkNetworkView().RPC("PlayHitSound", uLink.RPCMode.Others, Player.transform.position);
    }

    [RPC]
    public void PlayHitSound(Vector3 position)
    {
        if (hitSound != null)
        {
            SoundManager.instance.PlaySound(hitSound, position);
        }
    }
}

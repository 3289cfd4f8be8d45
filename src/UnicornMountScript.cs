/*
 * Plays an explosion particle effect on other peers whenever the mount kills a player, then runs
 * the shared kill handling.
 */
using UnityEngine;

public class UnicornMountScript : GenericMountScript
{
	public ParticleSystem explosionPS;
	
	public override void KillPlayer(GameObject Player)
	{
		// play explosion PS
		this.uLinkNetworkView().RPC("PlayAttackAnimation", uLink.RPCMode.Others);
		
		base.KillPlayer(Player);
	}
	
	[RPC]
	public void PlayAttackAnimation()
	{
		if(explosionPS != null)
		{
			explosionPS.Play();
		}
	}
}

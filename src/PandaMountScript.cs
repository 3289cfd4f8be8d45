/*
 * On the server, repeatedly spawns bamboo weapons at a point offset from the mount. Every peer
 * then initializes each weapon at that position and plays the launcher particle effect.
 */
using UnityEngine;

public class PandaMountScript : GenericMountScript
{
	public ParticleSystem launcherPS;
	
	protected float DelayBetweenEachWeapon = 1f;
	
	protected override void Start()
	{
		base.Start();
		
		// start creating bamboo weapons
		if(uLink.Network.isServer)
		{
			// CreateWeapon is invoked by name, so renaming the method silently stops spawning. The
			// first call comes after 0.5 seconds, then one every second until the object is
			// destroyed.
			InvokeRepeating("CreateWeapon", 0.5f, 1f);
		}
	}
	
	private void CreateWeapon()
	{
		// create weapon above head
		Vector3 position = transform.position + new Vector3(1f, 2.3f, 0f);
		BambooWeaponScript weapon = (BambooWeaponScript)WeaponHandler.CreateWeapon(WeaponID.Bamboo, 0, ownerCharacter, position);
		if(weapon != null)
		{
			weapon.uLinkNetworkView().RPC("Init", uLink.RPCMode.All, weapon.transform.position);
		}
									
		// play PS
		this.uLinkNetworkView().RPC("PlayPS", uLink.RPCMode.All);
	}
	
	[RPC]
	public void PlayPS()
	{
		if(launcherPS != null)
		{
			launcherPS.Play();
		}
	}
}

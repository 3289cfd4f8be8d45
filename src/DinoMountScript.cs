/*
 * Shows the attack window with particle effects and a looping sound that start and stop together
 * with the base attack animation. Kills electrocute the victim instead of using the base respawn
 * RPC. DestroyThisWeapon first broadcasts StopPSEffects to every peer, so the effects are detached
 * and wound down before the mount object is removed.
 */
using UnityEngine;

public class DinoMountScript : GenericMountScript 
{
	public GameObject PSEffects;
	public RandomAudioRepeatScript repeatAudio;
	
	#region Monoevents
	public override void PlayMountAttackAnimation()
	{
		base.PlayMountAttackAnimation();
		StartPSEffects();
	}
	
	public override void StopMountAttackAnimation()
	{
		base.StopMountAttackAnimation();
		StopPSEffects();
	}
	
	public override void DestroyThisWeapon()
	{
		// RPCMode.All runs the stop on the server and every client before the weapon is destroyed.
		this.uLinkNetworkView().RPC("StopPSEffects", uLink.RPCMode.All);
		base.DestroyThisWeapon();
	}
	#endregion
	
	#region Attack and kill player
	public override void KillPlayer(GameObject Player)
	{
		if (uLink.Network.isClient || Player == null)
			return;
		
		Vector3 playerPosition = Player.transform.position;
		Vector2 pos = new Vector2(playerPosition.x, playerPosition.y);
		// Only the x and y of the victim travel in the RPC. PlayAttackPS puts back a fixed z.
		this.uLinkNetworkView().RPC("PlayAttackPS", uLink.RPCMode.Others, pos);
		
		ServerLogic.instance.IncrementPlayerKillCount(ownerViewID, WeaponID.MountAttack);
		// The victim is sent GetElectrocuted with RespawnTime, scaled by the parameter3 stat, in
		// place of the base RespawnFromHazardOrWeapon call.
		Player.uLinkNetworkView().RPC("GetElectrocuted", uLink.RPCMode.All, RespawnTime);
	}
	#endregion
	
	#region PS Effects
	[RPC]
	public void StartPSEffects()
	{
		if (PSEffects != null)
		{
			// The effects are re-parented to the mount so they follow it while it attacks.
			PSEffects.transform.parent = transform;
			ParticleSystem[] ps = PSEffects.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem p in ps)
			{
				p.enableEmission = true;
			}
		}
		
		if (repeatAudio != null)
			repeatAudio.StartLoop();
	}
	
	[RPC]
	public void StopPSEffects()
	{
		if (PSEffects != null)
		{
			// Detaching the effects and only disabling emission lets particles already emitted
			// stay in the world and fade out. DestroyThisTimed then removes the object 2s later.
			PSEffects.transform.parent = null;
			ParticleSystem[] ps = PSEffects.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem p in ps)
			{
				p.enableEmission = false;
			}
			
			PSEffects.AddComponent<DestroyThisTimed>().DestroyTime = 2f;
		}
		
		if (repeatAudio != null)
			repeatAudio.StopLoop();
	}
	#endregion
}

/*
 * Laser mount: after a short delay it plays a transform animation, and the server then tells every
 * peer to start the attack. While the attack timer runs, each peer casts a ray rightward from the
 * muzzle to find where ground cuts the beam. Clients draw the beam and move the tail effect there.
 * The server casts again over that length for players and attacks the one hit. Ending the attack
 * plays a second transform that chains back to the run loop. Destruction removes the speed boost
 * and restores running.
 */
using UnityEngine;
using System.Collections;

public class SpacecraftMountScript : GenericMountScript
{
	public ParticleSystem explosionPS;
	public AudioClip explosionSound;
	public LineRenderer laserLR;
	public Transform laserMuzzle;
	public ParticleSystem HeadPS;
	public ParticleSystem TailPS;
	public AudioSource laserAS;
	public AudioClip transformSound;
	
	/// <summary>
	/// Masks are built from layer indices, so each ray tests only ground or only players.
	/// </summary>
	protected int groundLayerMask = 1 << GHConst.LAYER_STAGE_GROUND;
	protected int playerLayerMask = 1 << GHConst.LAYER_PLAYERS;
	protected float transformTime = 2f;
	
	protected override void Awake()
	{
		base.Awake();
		
		// ps off
		SetSpecialEffects(false);
	}
	
	protected override void Start()
	{
		// Start skips the base version: it sets the lifetime and boost itself and leaves
		// attackTimer to DoAttack.
		destroyTimer = MountTotalDuration;
		
		if(uLink.Network.isClient && creationSound != null)
		{
			SoundManager.instance.PlaySound(creationSound, gameObject);
		}
		
		// apply speed boost
		if(ownerStateOPS != null)
		{
			ownerStateOPS.AddSpeedModifier(ModifierType.Mount, MountBoostAmount, MountAcceleration, MountTotalDuration);
		}
		
		// start animating
		StartCoroutine(WaitAndTransform());		
		
	}
	
	private IEnumerator WaitAndTransform()
	{
		yield return new WaitForSeconds(0.5f);
		
		// state 1
		if(ownerAnimationOP != null)
		{
			// When the one-shot Special1 finishes, the handler unsubscribes itself and switches to
			// the looped Attack animation.
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate += SetToAttackRunAnimation;			
			ownerAnimationOP.myMountScriptLWF.PlayAnimationOnce(MountScriptLWF.MountAnimations.Special1, true);
		}
		
		if(uLink.Network.isClient && transformSound != null)
		{
			SoundManager.instance.PlaySound(transformSound, transform.position);
		}
		
		// do the attack after delay
		if(uLink.Network.isServer)
		{
			// DoAttack is sent about 2.5 seconds after Start: the 0.5-second wait plus
			// transformTime.
			yield return new WaitForSeconds(transformTime);
			this.uLinkNetworkView().RPC("DoAttack", uLink.RPCMode.All);
		}
	}
	
	protected void SetToAttackRunAnimation(int startFrame, int endFrame)
	{
		if(ownerAnimationOP != null)
		{
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate -= SetToAttackRunAnimation;		
			ownerAnimationOP.myMountScriptLWF.PlayAnimationLooped(MountScriptLWF.MountAnimations.Attack, true);
		}
	}
	
	protected void SetToRunAnimation(int startFrame, int endFrame)
	{
		if(ownerAnimationOP != null)
		{
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate -= SetToRunAnimation;		
			ownerAnimationOP.myMountScriptLWF.PlayAnimationLooped(MountScriptLWF.MountAnimations.Run, false);
		}
	}
	
	protected void SetSpecialEffects(bool isOn)
	{
		if(HeadPS != null) HeadPS.gameObject.SetActive(isOn);
		if(TailPS != null) TailPS.gameObject.SetActive(isOn);
		if(laserLR != null) laserLR.enabled = isOn;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if(attackTimer > 0f)
		{
			Vector3 laserStart = laserMuzzle.position;
			Ray ray = new Ray(laserStart, Vector3.right);
			RaycastHit interceptLocation;
			Vector3 laserEnd = laserMuzzle.position;
			// Without a ground hit, the beam ends at x 1200 at the muzzle's height; the ground ray
			// itself searches only 1000 units.
			laserEnd.x = 1200f;
						
			// find laser trail end
			if(Physics.Raycast(ray, out interceptLocation, 1000f, groundLayerMask))
			{
				// hit a wall
				laserEnd = interceptLocation.point;	
			}
			
			if(uLink.Network.isClient)
			{
				// render line
				if(laserLR != null)
				{
					laserLR.SetPosition(0, laserStart);
					laserLR.SetPosition(1, laserEnd);
				}
				
				// move tail PS to location
				if(TailPS != null)
				{
					TailPS.transform.position = laserEnd;
				}
			}
			else
			{
				// process hit detection
				float distToSearch = laserEnd.x - laserStart.x;
				// The player search stops at the beam end. With the muzzle at x 100 and a wall at
				// x 400, it covers 300 units, so players behind the wall are not hit.
				if(Physics.Raycast(ray, out interceptLocation, distToSearch, playerLayerMask))
				{
					// player hit
					AttackPlayer(interceptLocation.collider.gameObject);
				}
			}
		}
	}
	
	public override void StopMountAttackAnimation()
	{
		SetSpecialEffects(false);
		
		if(ownerAnimationOP != null)
		{
			// Special3 plays once, then SetToRunAnimation loops Run and unsubscribes itself.
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate += SetToRunAnimation;			
			ownerAnimationOP.myMountScriptLWF.PlayAnimationOnce(MountScriptLWF.MountAnimations.Special3, true);
		}	
		
		if(uLink.Network.isClient && transformSound != null)
		{
			SoundManager.instance.PlaySound(transformSound, transform.position);
		}
		
		if(laserAS != null) laserAS.Stop();
	}
	
	public override void OnDestroy()
	{
		if(ownerStateOPS != null)
		{
			// remove speed modifier
			ownerStateOPS.AddSpeedModifier(ModifierType.Mount, 0f, 0f, 0f);
		}
			
		// set run animation back
		if(ownerAnimationOP != null)
		{
			// Both handlers are removed in case destruction happens mid-animation, so the owner's
			// sprite stops calling back into this object.
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate -= SetToAttackRunAnimation;
			ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate -= SetToRunAnimation;
			ownerAnimationOP.myMountScriptLWF.PlayAnimationLooped(MountScriptLWF.MountAnimations.Run, false);
		}
		
		base.OnDestroy();
	}
	
	[RPC]
	public void DoAttack()
	{
		// start animation
		PlayMountAttackAnimation();		
		
		// cache attack time
		attackTimer = MountAttackDuration;
		
		// start special effects
		SetSpecialEffects(true);
		
		// start audio
		if(laserAS != null) laserAS.Play();	
	}
}

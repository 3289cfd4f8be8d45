/*
 * Runs a timed punch for a close-combat weapon when a vulnerable player other than the owner stays
 * in its trigger. Clients play the attack animation, while the server starts a cycle that Update
 * steps through Idle, Extending, Active and Retracting. The separate hit collider is enabled only
 * while Active, so damage arrives through the collider script. Kills are relayed to other peers so
 * clients play the hit sound and particles, and destruction hands the visuals to the animation
 * script.
 */
using UnityEngine;
using System.Collections.Generic;
using Network = uLink.Network;
using RPCMode = uLink.RPCMode;

public class BGEWeaponScript : CloseCombatWeaponScript {
	protected enum BGEState {
		Idle,
		Extending,
		Active,
		Retracting,
	};
	
	public BGEColliderScript colliderScript;
	public BGELWFScript LWFScript;
	public AudioClip hitSoundClip;
	public GameObject hitPSPrefab;
	public Transform hitBoxTransform;
	
	protected Dictionary<GameObject, CharacterStateOPS> playerState;
	protected float bigPunchTimer;
	protected BGEState weaponState;
	
	protected override void Start () {
		base.Start();
		playerState = new Dictionary<GameObject, CharacterStateOPS>();
	}
	protected override void Update () {
		base.Update();
		
		// Only server side
		if (Network.isClient) return;
		
		// Extending lasts 0.1 s, Active 0.1 s with the collider on, and Retracting 0.2 s, so a
		// full punch takes about 0.4 s before OnTriggerStay can start another.
		if (bigPunchTimer > 0) {
			bigPunchTimer -= Time.deltaTime;
			
			if (bigPunchTimer <= 0f) {
				// BigPunchState is flipped.
				if (weaponState == BGEState.Extending) {
					bigPunchTimer = 0.1f;
					weaponState = BGEState.Active;
					
					if (colliderScript != null)
						colliderScript.gameObject.SetActive(true);
				} else if (weaponState == BGEState.Active) {
					bigPunchTimer = 0.2f;
					weaponState = BGEState.Retracting;
					
					if (colliderScript != null)
						colliderScript.gameObject.SetActive(false);
				} else if (weaponState == BGEState.Retracting) {
					weaponState = BGEState.Idle;
				}
			}
		}
	}
	
	/// <summary>
	/// Left empty so the base enter handling does not run; AttackPlayer is reached only through the
	/// collider script.
	/// </summary>
	protected override void OnTriggerEnter(Collider iCollider) {
		// Do Nothing
	}
	
	protected void OnTriggerStay(Collider iCollider) {
		if (iCollider.gameObject.tag == "Player") {
			GameObject target = iCollider.gameObject;
			if (target == ownerCharacter)
				return;

			if (!playerState.ContainsKey(target)) {
				// Caches the component for each player object, so later stays skip GetComponent.
				playerState[target] = target.GetComponent<CharacterStateOPS>();
			}
			
			if (playerState[target].IsCharacterInvulnerable())
				return;
				
			if (Network.isClient) {
				if (LWFScript != null)
					LWFScript.PlayAttackAnimation();
			} else {
				// Already attacking.
				if (weaponState != BGEState.Idle)
					return;
				if (colliderScript == null)
					return;
				
				bigPunchTimer = 0.1f;
				weaponState = BGEState.Extending;
			}
		}
	}
	
	// overwrite to play even for client.
	public override void KillPlayer(GameObject Player) {
		base.KillPlayer(Player);
		
		networkView.RPC("PlayBGEEffects", RPCMode.Others);
	}
	
	[RPC]
	public void PlayBGEEffects() {
		if (!Network.isClient)
			return;
		
		// Play the sound.
		if (hitSoundClip != null) {
			SoundManager.instance.PlaySound(hitSoundClip, gameObject);	
		}
		if (hitPSPrefab != null && hitBoxTransform != null) {
			Instantiate(hitPSPrefab, hitBoxTransform.position, Quaternion.identity);
		}
	}
	
	public override void OnDestroy () {
		if (LWFScript != null) {
			LWFScript.PlayDestroyAnimation();
		}
		
		base.OnDestroy();
	}
}

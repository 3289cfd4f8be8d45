/*
 * Simulates a thrown axe that flies along a spinning ballistic arc and leaves one or more line
 * trails behind it. Start offsets the spawn point, seeds the spin and vertical speed and fills the
 * trail history; Update then moves the axe each frame and shifts that history along. Only the
 * server handles trigger hits, and it sends one of three RPCs to every peer. Each RPC sets
 * doUpdate to false to stop the flight, plays the impact sound on clients, spawns a particle
 * effect and starts FadeTrail. After a kill, hasKilledPlayer makes DestroyThisWeapon remove only
 * the collider.
 */
using System;
using UnityEngine;

public class ThrowingAxeWeaponScript : WeaponScript
{
	protected override void Start()
	{
		base.Start();
		if (uLink.Network.isClient)
		{
			// The looping flight sound plays only on clients, and its source is kept so that both
			// impact sound methods can stop it.
			this.flyingSource = SoundManager.instance.PlaySound(this.flyingSound, base.gameObject);
			if (this.flyingSource != null)
			{
				this.flyingSource.loop = true;
			}
		}
		// The spawn point moves 1.5 units right and 1 unit up in world space.
		base.transform.position += Vector3.right * 1.5f + Vector3.up;
		// The spin starts from the spawn rotation's z angle, so the first frame does not snap the
		// axe to zero.
		this.currentAngle = base.transform.rotation.eulerAngles.z;
		this.verticalVelocity = this.launchUpVelocity;
		// trailPoints is indexed by trail renderer and then by history slot. Every slot starts at
		// the renderer's position, so the first frames draw a line of zero length.
		this.trailPoints = new Vector3[this.trail.Length, this.NUM_OF_POINTS];
		if (this.trail != null)
		{
			for (int i = 0; i < this.trail.Length; i++)
			{
				this.trail[i].SetVertexCount(this.NUM_OF_POINTS);
				for (int j = 0; j < this.NUM_OF_POINTS; j++)
				{
					this.trailPoints[i, j] = this.trail[i].gameObject.transform.position;
					this.trail[i].SetPosition(j, this.trailPoints[i, j]);
				}
			}
		}
	}

	protected override void Update()
	{
		if (this.doUpdate)
		{
			base.Update();
			// Velocity changes before position. With the defaults at 60 fps, the first frame gives
			// a vertical speed of 29.67, x grows by 0.75 and y by about 0.49; the arc peaks after
			// 30/20 = 1.5 s.
			this.verticalVelocity -= this.gravity * Time.deltaTime;
			Vector3 position = base.transform.position;
			position.x += this.speed * Time.deltaTime;
			position.y += this.verticalVelocity * Time.deltaTime;
			base.transform.position = position;
			// At the default 180 degrees per second the axe makes half a turn each second about
			// the back axis.
			this.currentAngle += this.rotationSpeed * Time.deltaTime;
			base.transform.rotation = Quaternion.AngleAxis(this.currentAngle, Vector3.back);
		}
		// Trails keep shifting after motion stops, so they shrink onto the resting point until
		// FadeTrail sets trail to null.
		if (this.trail != null)
		{
			for (int i = 0; i < this.trail.Length; i++)
			{
				// Slots are copied from the tail toward the front so no slot is overwritten before
				// it is copied on. Slot 0 gets the newest position, so the trail spans
				// NUM_OF_POINTS frames and its length depends on frame rate.
				for (int j = this.NUM_OF_POINTS - 1; j > 0; j--)
				{
					this.trailPoints[i, j] = this.trailPoints[i, j - 1];
					this.trail[i].SetPosition(j, this.trailPoints[i, j]);
				}
				this.trailPoints[i, 0] = this.trail[i].gameObject.transform.position;
				this.trail[i].SetPosition(0, this.trailPoints[i, 0]);
			}
		}
	}

	protected override void OnTriggerEnter(Collider iCollider)
	{
		// Hits are decided by the server. A non-empty playersHit means the axe has already struck
		// someone, and any later contact is ignored.
		if (uLink.Network.isClient)
		{
			return;
		}
		if (this.playersHit.Count > 0)
		{
			return;
		}
		if (iCollider.gameObject.tag == "ItemBox")
		{
			return;
		}
		if (iCollider.gameObject.tag == "Player")
		{
			this.AttackPlayer(iCollider.gameObject);
		}
		else if (iCollider.gameObject.tag == "StageGround")
		{
			// The collider is destroyed first so that no more trigger events fire before the RPC
			// arrives. The server's position is sent so every peer places the axe at the same
			// point.
			UnityEngine.Object.Destroy(base.collider);
			base.networkView.RPC("DestroyAndStickInGround", uLink.RPCMode.All, new object[]
			{
				base.transform.position
			});
		}
		else if (iCollider.gameObject.tag == "Hazard")
		{
			UnityEngine.Object.Destroy(base.collider);
			base.networkView.RPC("DestroyAndStickInHazard", uLink.RPCMode.All, new object[]
			{
				base.transform.position
			});
		}
	}

	public override void KillPlayer(GameObject Player)
	{
		// The flag is set before the base call, so a later DestroyThisWeapon removes only the
		// collider and leaves the axe on the ragdoll.
		this.hasKilledPlayer = true;
		base.networkView.RPC("DestroyAndStickToCharacterRagdoll", uLink.RPCMode.All, new object[]
		{
			Player.uLinkNetworkView().viewID
		});
		base.KillPlayer(Player);
	}

	public override void DestroyThisWeapon()
	{
		if (this.hasKilledPlayer)
		{
			UnityEngine.Object.Destroy(base.collider);
		}
		else
		{
			base.DestroyThisWeapon();
		}
	}

	protected void PlayHitGroundSound()
	{
		// The server plays no audio.
		if (uLink.Network.isServer)
		{
			return;
		}
		SoundManager.instance.PlaySound(this.impactSound, base.gameObject);
		if (this.flyingSource != null)
		{
			this.flyingSource.Stop();
		}
	}

	protected void PlayHitCharacterSound()
	{
		if (uLink.Network.isServer)
		{
			return;
		}
		SoundManager.instance.PlaySound(this.hitCharacterSound, base.gameObject);
		if (this.flyingSource != null)
		{
			this.flyingSource.Stop();
		}
	}

	[RPC]
	public void DestroyAndStickToCharacterRagdoll(uLink.NetworkViewID characterViewID)
	{
		this.PlayHitCharacterSound();
		this.doUpdate = false;
		base.StartCoroutine(this.FadeTrail());
		if (uLink.Network.isClient)
		{
			// This runs only on clients. It parents the axe to the ragdoll of the character that
			// the view ID names.
			ClientLogic.instance.GetCharacterFromViewID(characterViewID).GetComponent<CharacterAnimationOP>().AttachGOToRagdoll(base.gameObject);
			GameObject hitPS = null;
			// weaponLevel chooses the blood effect. A level outside 1 to 3, or a missing prefab,
			// means no effect is spawned.
			if (this.weaponLevel == 1 && this.BloodyHitPS1 != null)
			{
				hitPS = this.BloodyHitPS1;
			}
			else if (this.weaponLevel == 2 && this.BloodyHitPS2 != null)
			{
				hitPS = this.BloodyHitPS2;
			}
			else if (this.weaponLevel == 3 && this.BloodyHitPS3 != null)
			{
				hitPS = this.BloodyHitPS3;
			}
			if (hitPS != null)
			{
				Vector3 hitPosition = base.transform.position;
				// The z value comes from the GHConst constants and puts the effect in front of or
				// behind characters.
				hitPosition.z = (this.destructionAnimationInFrontOfCharacter ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z);
				UnityEngine.Object.Instantiate(hitPS, hitPosition, base.transform.rotation);
			}
		}
	}

	[RPC]
	public void DestroyAndStickInHazard(Vector3 endPosition)
	{
		base.transform.position = endPosition;
		Quaternion stuckRotation = Quaternion.identity;
		// The axe rests at a fixed angle: 240 degrees in a hazard, 250 in the ground.
		stuckRotation.eulerAngles = new Vector3(0f, 0f, 240f);
		base.transform.rotation = stuckRotation;
		this.PlayHitGroundSound();
		this.doUpdate = false;
		base.StartCoroutine(this.FadeTrail());
		if (this.RegHitPS != null)
		{
			Vector3 hitPosition = base.transform.position;
			hitPosition.z = (this.destructionAnimationInFrontOfCharacter ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z);
			UnityEngine.Object.Instantiate(this.RegHitPS, hitPosition, base.transform.rotation);
		}
	}

	[RPC]
	public void DestroyAndStickInGround(Vector3 endPosition)
	{
		base.transform.position = endPosition;
		Quaternion stuckRotation = Quaternion.identity;
		stuckRotation.eulerAngles = new Vector3(0f, 0f, 250f);
		base.transform.rotation = stuckRotation;
		this.PlayHitGroundSound();
		this.doUpdate = false;
		base.StartCoroutine(this.FadeTrail());
		if (this.RegHitPS != null)
		{
			Vector3 hitPosition = base.transform.position;
			hitPosition.z = (this.destructionAnimationInFrontOfCharacter ? GHConst.WEAPON_FRONT_Z : GHConst.WEAPON_BACK_Z);
			UnityEngine.Object.Instantiate(this.RegHitPS, hitPosition, base.transform.rotation);
		}
	}

	private System.Collections.IEnumerator FadeTrail()
	{
		// The loop lowers alpha inside the per-renderer loop, so each renderer fades further than
		// the one before it. With one trail the end alpha drops by 1/15 every 1/15 s and reaches 0
		// after about 15 steps, or 1 s; the start alpha reaches 0 after 10 steps.
		yield return new WaitForSeconds(0.0666666767f);
		Color startAlpha = Color.white;
		startAlpha.a = 1f;
		Color endAlpha = Color.white;
		endAlpha.a = 1f;
		while (this.trail != null && endAlpha.a > 0f)
		{
			for (int i = 0; i < this.trail.Length; i++)
			{
				startAlpha.a -= 0.1f;
				endAlpha.a -= 0.0666666767f;
				if (startAlpha.a < 0f)
				{
					startAlpha.a = 0f;
				}
				if (endAlpha.a < 0f)
				{
					endAlpha.a = 0f;
				}
				this.trail[i].SetColors(startAlpha, endAlpha);
			}
			yield return new WaitForSeconds(0.0666666767f);
		}
		// A null trail also stops Update from shifting the trails.
		this.trail = null;
		yield break;
	}

	public float speed = 45f;

	public float rotationSpeed = 180f;

	public float launchUpVelocity = 30f;

	public float gravity = 20f;

	protected float currentAngle;

	protected float verticalVelocity;

	/// <summary>
	/// This must be set before Start runs, because it sizes both the buffer and the vertex count.
	/// </summary>
	public int NUM_OF_POINTS = 20;

	protected Vector3[,] trailPoints;

	public int updatePerSecond = 10;

	protected float trailTime;

	public LineRenderer[] trail;

	protected bool hasKilledPlayer;

	/// <summary>
	/// When false, Update stops moving and spinning the axe.
	/// </summary>
	protected bool doUpdate = true;

	public SoundEnum flyingSound = SoundEnum.Swing1Sound;

	public SoundEnum impactSound = SoundEnum.Impact1Sound;

	public SoundEnum hitCharacterSound = SoundEnum.AxeCutSound;

	public GameObject RegHitPS;

	public GameObject BloodyHitPS1;

	public GameObject BloodyHitPS2;

	public GameObject BloodyHitPS3;

	protected AudioSource flyingSource;

	protected AudioSource throwingSource;
}

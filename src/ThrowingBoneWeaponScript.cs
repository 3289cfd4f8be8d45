/*
 * Simulates a thrown bone with the same arc and spin as the axe but with a single trail renderer.
 * The server alone resolves hits. When it strikes a player it either slows that player by
 * level-based amounts, turning them into a dog run, or dismounts a mounted player, and it records
 * the player in playersHit. Hitting the ground or a hazard broadcasts an RPC that plays sounds and
 * dust on clients and then destroys the bone. DogBoneProxyInitialize lets each bone in a group
 * vary its launch by its index.
 */
using System;
using UnityEngine;

public class ThrowingBoneWeaponScript : WeaponScript
{
	protected override void Start()
	{
		base.Start();
		if (uLink.Network.isClient)
		{
			// The looping flight sound is kept so PlayHitSound can stop it.
			this.flyingSource = SoundManager.instance.PlaySound(SoundEnum.Swing1Sound, base.gameObject);
			if (this.flyingSource != null)
			{
				this.flyingSource.loop = true;
			}
		}
		base.transform.position += Vector3.right * 1.5f + Vector3.up;
		this.currentAngle = base.transform.rotation.eulerAngles.z;
		// The launch speed is added with += so that any amount DogBoneProxyInitialize has already
		// added is kept.
		this.verticalVelocity += this.launchUpVelocity;
		this.trailPoints = new Vector3[this.NUM_OF_POINTS];
		if (this.trail != null)
		{
			this.trail.SetVertexCount(this.NUM_OF_POINTS);
			for (int i = 0; i < this.NUM_OF_POINTS; i++)
			{
				// Every history slot starts at the trail's position so the first frames draw a
				// line of zero length.
				this.trailPoints[i] = this.trail.gameObject.transform.position;
				this.trail.SetPosition(i, this.trailPoints[i]);
			}
		}
		if (uLink.Network.isClient)
		{
			// A second, one-shot swing sound plays at the spawn position.
			SoundManager.instance.PlaySound(SoundEnum.Swing1Sound, base.transform.position);
		}
	}

	[RPC]
	public void DogBoneProxyInitialize(Vector3 iPosition, int weaponNumberCreated)
	{
		base.transform.position = iPosition;
		// The bone's index in its group scales both offsets. For example, index 2 with yOffset 5
		// and xOffset 3 adds 10 to vertical speed and 3 × 2 = 6 to speed, so 45 becomes 51.
		this.verticalVelocity += (float)weaponNumberCreated * this.yOffset;
		this.speed += (float)weaponNumberCreated * this.xOffset;
		this.doUpdate = true;
	}

	protected override void Update()
	{
		if (this.doUpdate)
		{
			base.Update();
			this.verticalVelocity -= this.gravity * Time.deltaTime;
			Vector3 position = base.transform.position;
			position.x += this.speed * Time.deltaTime;
			position.y += this.verticalVelocity * Time.deltaTime;
			base.transform.position = position;
			this.currentAngle += this.rotationSpeed * Time.deltaTime;
			base.transform.rotation = Quaternion.AngleAxis(this.currentAngle, Vector3.back);
		}
		if (this.trail != null)
		{
			// History slots are shifted from the tail so each one is copied before it is
			// overwritten, and slot 0 gets the newest position.
			for (int i = this.NUM_OF_POINTS - 1; i > 0; i--)
			{
				this.trailPoints[i] = this.trailPoints[i - 1];
				this.trail.SetPosition(i, this.trailPoints[i]);
			}
			this.trailPoints[0] = this.trail.gameObject.transform.position;
			this.trail.SetPosition(0, this.trailPoints[0]);
		}
	}

	protected override void OnTriggerEnter(Collider iCollider)
	{
		if (uLink.Network.isClient)
		{
			return;
		}
		// Once any player is recorded, later contacts are ignored.
		if (this.playersHit.Count > 0)
		{
			return;
		}
		if (iCollider.gameObject.tag == "Player")
		{
			this.AttackPlayer(iCollider.gameObject);
		}
		else if (iCollider.gameObject.tag == "StageGround")
		{
			UnityEngine.Object.Destroy(base.collider);
			// The ground RPC also sends ownerViewID, to match the two parameters of
			// DestroyAndStickInGround.
			base.networkView.RPC("DestroyAndStickInGround", uLink.RPCMode.All, new object[]
			{
				base.transform.position,
				this.ownerViewID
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

	public override void AttackPlayer(GameObject Player)
	{
		if (uLink.Network.isClient)
		{
			return;
		}
		// These guards skip a player already hit, the thrower and any invulnerable character, so
		// none of them is slowed.
		if (this.playersHit.Contains(Player.uLinkNetworkView().viewID))
		{
			return;
		}
		if (Player.uLinkNetworkView().viewID == this.ownerViewID)
		{
			return;
		}
		CharacterStateOPS characterStats = Player.GetComponent<CharacterStateOPS>();
		if (characterStats.IsCharacterInvulnerable())
		{
			return;
		}
		// A player who is not mounted is slowed. A mounted player is dismounted instead.
		if (!characterStats.IsCharacterMounted())
		{
			this.SlowPlayer(Player);
		}
		else
		{
			this.DismountPlayer(Player);
		}
		// Recording the hit makes OnTriggerEnter ignore the bone's later triggers.
		this.playersHit.Add(Player.uLinkNetworkView().viewID);
		if (this.destroyOnHit)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void SlowPlayer(GameObject Player)
	{
		// The sticking RPC is sent before the slow so every peer removes the bone and shows the
		// dizzy effect.
		this.uLinkNetworkView().RPC("DestroyAndStickToCharacter", uLink.RPCMode.All, new object[]
		{
			Player.uLinkNetworkView().viewID
		});
		float slowAmount = 0f;
		float slowAcceleration = 0f;
		float slowTime = 0f;
		// The slow values for this weaponLevel are read from the SlowAmount, SlowAcceleration and
		// SlowTime arrays with GetFloatFromLeveledArray.
		slowAmount = this.GetFloatFromLeveledArray(this.SlowAmount, this.weaponLevel);
		slowAcceleration = this.GetFloatFromLeveledArray(this.SlowAcceleration, this.weaponLevel);
		slowTime = this.GetFloatFromLeveledArray(this.SlowTime, this.weaponLevel);
		// The hit counts toward the thrower's kill count for ThrowingBone.
		ServerLogic.instance.IncrementPlayerKillCount(this.ownerViewID, WeaponID.ThrowingBone);
		// TransformToDogRun goes to every peer with the slow values. GetTransformedToDogRun goes
		// only to the others and carries the item and the slow time.
		Player.uLinkNetworkView().RPC("TransformToDogRun", uLink.RPCMode.All, new object[]
		{
			ModifierType.Weapon,
			slowAmount,
			slowAcceleration,
			slowTime
		});
		Player.uLinkNetworkView().RPC("GetTransformedToDogRun", uLink.RPCMode.Others, new object[]
		{
			ItemID.ThrowingBone,
			slowTime
		});
	}

	public override void DestroyThisWeapon()
	{
		// The collider is removed before the base destroy so no more triggers fire.
		UnityEngine.Object.Destroy(base.collider);
		base.DestroyThisWeapon();
	}

	public void PlayHitSound()
	{
		if (uLink.Network.isServer)
		{
			return;
		}
		SoundManager.instance.PlaySound(SoundEnum.Impact1Sound, base.gameObject);
		if (this.flyingSource != null)
		{
			this.flyingSource.Stop();
		}
	}

	[RPC]
	public void DestroyAndStickToCharacterRagdoll(uLink.NetworkViewID characterViewID)
	{
		print("destroy stick to character called");
		this.PlayHitSound();
		this.doUpdate = false;
		base.StartCoroutine(this.FadeTrail());
		if (uLink.Network.isClient)
		{
			GameObject character = ClientLogic.instance.GetCharacterFromViewID(characterViewID);
			character.GetComponent<CharacterAnimationOP>().AttachGOToRagdoll(base.gameObject);
			CharacterAnimationOP animationOP = character.GetComponent<CharacterAnimationOP>();
			// The hit effect is parented to the character's attach object at a local offset of (0,
			// 1.4, -10), so it follows the character.
			GameObject hitPS = UnityEngine.Object.Instantiate(this.destroyAnimationPS) as GameObject;
			hitPS.transform.parent = animationOP.AttachPSToThisGO.transform;
			hitPS.transform.localPosition = new Vector3(0f, 1.4f, -10f);
		}
	}

	[RPC]
	public void DestroyAndStickToCharacter(uLink.NetworkViewID characterViewID)
	{
		this.PlayHitSound();
		this.doUpdate = false;
		if (uLink.Network.isClient)
		{
			GameObject character = ClientLogic.instance.GetCharacterFromViewID(characterViewID);
			CharacterAnimationOP animationOP = character.GetComponent<CharacterAnimationOP>();
			// The dizzy effect and the hit effect share the same parent and offset.
			GameObject dizzyPS = UnityEngine.Object.Instantiate(this.playerDizzyPS) as GameObject;
			dizzyPS.transform.parent = animationOP.AttachPSToThisGO.transform;
			dizzyPS.transform.localPosition = new Vector3(0f, 1.4f, -10f);
			GameObject hitPS = UnityEngine.Object.Instantiate(this.destroyAnimationPS) as GameObject;
			hitPS.transform.parent = animationOP.AttachPSToThisGO.transform;
			hitPS.transform.localPosition = new Vector3(0f, 1.4f, -10f);
		}
		base.StartCoroutine(this.FadeTrail());
		// The bone is destroyed on every peer that runs this RPC.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	[RPC]
	public void DestroyAndStickInHazard(Vector3 endPosition)
	{
		base.transform.position = endPosition;
		this.PlayHitSound();
		this.doUpdate = false;
		base.StartCoroutine(this.FadeTrail());
		if (uLink.Network.isClient)
		{
			// The destruction sound plays only when one is set.
			if (this.destructionSound != SoundEnum.none)
			{
				SoundManager.instance.PlaySound(this.destructionSound, base.transform.position);
			}
			GameObject boneDust = UnityEngine.Object.Instantiate(this.boneDustPS) as GameObject;
			boneDust.transform.position = base.transform.position;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	[RPC]
	public void DestroyAndStickInGround(Vector3 endPosition, uLink.NetworkViewID iViewID)
	{
		base.transform.position = endPosition;
		this.PlayHitSound();
		this.doUpdate = false;
		base.StartCoroutine(this.FadeTrail());
		if (uLink.Network.isClient)
		{
			if (this.destructionSound != SoundEnum.none)
			{
				SoundManager.instance.PlaySound(this.destructionSound, base.transform.position);
			}
			GameObject boneDust = UnityEngine.Object.Instantiate(this.boneDustPS) as GameObject;
			boneDust.transform.position = base.transform.position;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The LineRenderer is looked up among the children. Each step lowers alpha once: the end alpha
	/// reaches 0 after 15 steps of 1/15 s, about 1 s, and the start alpha after 10.
	/// </summary>
	private System.Collections.IEnumerator FadeTrail()
	{
		yield return new WaitForSeconds(0.0666666767f);
		Color startAlpha = Color.white;
		startAlpha.a = 1f;
		Color endAlpha = Color.white;
		endAlpha.a = 1f;
		LineRenderer trail = base.gameObject.GetComponentInChildren<LineRenderer>();
		// The loop ends when the renderer is null or destroyed, or when the end alpha reaches 0.
		while (trail && endAlpha.a > 0f)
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
			trail.SetColors(startAlpha, endAlpha);
			yield return new WaitForSeconds(0.0666666767f);
		}
		this.trail = null;
		yield break;
	}

	public override void OnDestroy()
	{
		if (WeaponScript.isAppExiting)
		{
			return;
		}
	}

	public float speed = 45f;

	public float rotationSpeed = 180f;

	public float launchUpVelocity = 30f;

	public float gravity = 20f;

	public float xOffset;

	public float yOffset;

	protected float currentAngle;

	protected float verticalVelocity;

	protected int NUM_OF_POINTS = 20;

	protected Vector3[] trailPoints;

	public int updatePerSecond = 10;

	protected float trailTime;

	public LineRenderer trail;

	protected bool hasKilledPlayer;

	protected bool doUpdate = true;

	/// <summary>
	/// The three slow arrays are indexed through GetFloatFromLeveledArray by weaponLevel.
	/// </summary>
	public float[] SlowAmount;

	public float[] SlowAcceleration;

	public float[] SlowTime;

	protected AudioSource flyingSource;

	protected AudioSource throwingSource;

	public GameObject boneDustPS;

	public GameObject playerDizzyPS;
}

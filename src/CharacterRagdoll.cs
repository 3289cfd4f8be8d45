/*
 * Runs a sprite ragdoll made of head, body, arm and foot GameObjects plus an optional tail, each
 * with a rigidbody. Start records each part's local position, so ResetBodyPartPositions can
 * restore the pose when the ragdoll is reused. InitializeRagdoll dresses the parts with accessory
 * and clothes prefabs. A set of velocity methods throws the parts, and ExplodeRagdollWithVelocity
 * may also break hinge joints. Update fades the sprites after FadeRagdoll. Every autoDestroyTime
 * seconds it checks the camera: an intact ragdoll that is offscreen goes to
 * ragdollOffscreenDelegate for recycling, while an exploded one destroys its offscreen pieces and
 * finally itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterRagdoll : MonoBehaviour
{	
	/// <summary>
	/// Chooses which cleanup path Update takes. Only the explode method sets it, and no method here
	/// clears it.
	/// </summary>
	protected bool hasExploded = false;
	/// <summary>
	/// Both lists are created only by ExplodeRagdollWithVelocity and stay null before that. Update
	/// reads them only when hasExploded is true.
	/// </summary>
	protected List<GameObject> disconnectedBodyParts;
	protected List<GameObject> connectedBodyParts;

	public GameObject head;
	public GameObject body;
	public GameObject leftFoot;
	public GameObject rightFoot;
	public GameObject leftArm;
	public GameObject rightArm;
	public GameObject tail;

	/// <summary>
	/// Only one attached object of each kind is tracked. Attaching another replaces the reference,
	/// so ResetBodyPartPositions destroys only the latest one.
	/// </summary>
	protected GameObject attachedPS;
	protected GameObject attachedGO;

	/// <summary>
	/// A static value shared by all ragdolls, and the length of each offscreen-check interval.
	/// </summary>
	protected static float autoDestroyTime = 5f;
	/// <summary>
	/// Counts down in Update and is restarted whenever a checked part is still onscreen.
	/// </summary>
	protected float autoDestroyTimer = autoDestroyTime;
	
	public delegate void RagdollOffscreenDelegate(GameObject ragdoll);
	/// <summary>
	/// Receives the whole ragdoll GameObject. If none is set, an offscreen intact ragdoll is not
	/// recycled, and because the timer stays at or below zero the check repeats every frame.
	/// </summary>
	public RagdollOffscreenDelegate ragdollOffscreenDelegate;

	/// <summary>
	/// These positions are captured once in Start, so the pose that ResetBodyPartPositions restores
	/// is the one the ragdoll was spawned with.
	/// </summary>
	protected Vector3 headLocalPosition = Vector3.zero;
	protected Vector3 bodyLocalPosition = Vector3.zero;
	protected Vector3 leftFootLocalPosition = Vector3.zero;
	protected Vector3 rightFootLocalPosition = Vector3.zero;
	protected Vector3 leftArmLocalPosition = Vector3.zero;
	protected Vector3 rightArmLocalPosition = Vector3.zero;
	protected Vector3 tailLocalPosition = Vector3.zero;

	protected bool fading = false;
	protected float fadeTime;
	protected float fadeTimer;
	protected tk2dSprite[] mySprites;

	// Use this for initialization
	protected void Start () 
	{
		// head, body, both arms and both feet must be assigned in the inspector; only tail is
		// optional.
		headLocalPosition = head.transform.localPosition;
		bodyLocalPosition = body.transform.localPosition;
		leftFootLocalPosition = leftFoot.transform.localPosition;
		rightFootLocalPosition = rightFoot.transform.localPosition;
		leftArmLocalPosition = leftArm.transform.localPosition;
		rightArmLocalPosition = rightArm.transform.localPosition;

		if (tail != null)
		{
			tailLocalPosition = tail.transform.localPosition;
		}
	}

	public void ResetBodyPartPositions()
	{
		// Rotations and positions are restored together because the physics moved both.
		head.transform.localRotation = Quaternion.identity;
		body.transform.localRotation = Quaternion.identity;
		leftFoot.transform.localRotation = Quaternion.identity;
		rightFoot.transform.localRotation = Quaternion.identity;
		leftArm.transform.localRotation = Quaternion.identity;
		rightArm.transform.localRotation = Quaternion.identity;

		if (tail != null)
		{
			tail.transform.localRotation = Quaternion.identity;
		}

		head.transform.localPosition = headLocalPosition;
		body.transform.localPosition = bodyLocalPosition;
		leftFoot.transform.localPosition = leftFootLocalPosition;
		rightFoot.transform.localPosition = rightFootLocalPosition;
		leftArm.transform.localPosition = leftArmLocalPosition;
		rightArm.transform.localPosition = rightArmLocalPosition;

		if (tail != null)
		{
			tail.transform.localPosition = tailLocalPosition;
		}

		// Attached effects are destroyed on reset, so a reused ragdoll does not carry the previous
		// owner's effects.
		if (attachedPS != null)
		{
			Destroy(attachedPS);
		}

		if (attachedGO != null)
		{
			Destroy(attachedGO);
		}
	}

	public void AttachPSToBody(GameObject psToAttach)
	{
		psToAttach.transform.parent = body.transform;
		attachedPS = psToAttach;
	}

	public void AttachGOToHead(GameObject goToAttach)
	{
		goToAttach.transform.parent = head.transform;
		attachedGO = goToAttach;
	}
	
	/// <summary>
	/// Every added sprite is parented to its limb, so it follows that limb's rigidbody.
	/// </summary>
	public void InitializeRagdoll( GameObject headAccessoryPrefab, GameObject faceAccessoryPrefab, GameObject clothesAccessoryPrefab)
	{
		// add headAccessory and faceAccessory
		tk2dSprite headSprite = head.GetComponentInChildren<tk2dSprite>();
		
		if(headAccessoryPrefab != null)
		{
			// Accessories are placed in z in front of the head sprite: the head accessory at
			// -0.089 sits below the face accessory at -0.049, so the two layer in a fixed order.
			Vector3 position = headSprite.transform.position;
			position.z += -0.089f;
			GameObject ha = Instantiate(headAccessoryPrefab, position, headSprite.transform.rotation) as GameObject;
			ha.transform.parent = head.transform;
		}

		if(faceAccessoryPrefab != null)
		{
			Vector3 position = headSprite.transform.position;
			position.z += -0.049f;
			GameObject fa = Instantiate(faceAccessoryPrefab, position, headSprite.transform.rotation) as GameObject;
			fa.transform.parent = head.transform;
		}
		
		if(clothesAccessoryPrefab != null)
		{
			ClothesRagdoll cr = clothesAccessoryPrefab.GetComponent<ClothesRagdoll>();
			
			// The error is only logged, and execution carries on into the lines below that read
			// cr's fields.
			if(cr == null)
			{
				Debug.LogError("Ragdoll clothes prefab doesnt have CLothes Ragdoll script attached");
			}			
			
			// Body
			tk2dSprite bodySprite = body.GetComponentInChildren<tk2dSprite>();
			Vector3 position = bodySprite.transform.position;
			
			// The clothes sprite is offset by -0.0001 in z, which places it just in front of the
			// limb sprite it covers.
			position.z += -0.0001f;
			
			GameObject ca = Instantiate(cr.bodySprite, position, bodySprite.transform.rotation) as GameObject;
			ca.transform.parent = body.transform;
			
			// leftArm
			bodySprite = leftArm.GetComponentInChildren<tk2dSprite>();
			position = bodySprite.transform.position;
			
			position.z += -0.0001f;
			
			ca = Instantiate(cr.leftArmSprite, position, bodySprite.transform.rotation) as GameObject;
			ca.transform.parent = leftArm.transform;
			
			// leftLeg
			bodySprite = leftFoot.GetComponentInChildren<tk2dSprite>();
			position = bodySprite.transform.position;
			
			position.z += -0.0001f;
			
			ca = Instantiate(cr.leftLegSprite, position, bodySprite.transform.rotation) as GameObject;
			ca.transform.parent = leftFoot.transform;
			
			// rightArm
			bodySprite = rightArm.GetComponentInChildren<tk2dSprite>();
			position = bodySprite.transform.position;
			
			position.z += -0.0001f;
			
			ca = Instantiate(cr.rightArmSprite, position, bodySprite.transform.rotation) as GameObject;
			ca.transform.parent = rightArm.transform;
			
			// rightLeg
			bodySprite = rightFoot.GetComponentInChildren<tk2dSprite>();
			position = bodySprite.transform.position;
			
			position.z += -0.0001f;
			
			ca = Instantiate(cr.rightLegSprite, position, bodySprite.transform.rotation) as GameObject;
			ca.transform.parent = rightFoot.transform;

			// tail
			if (tail != null && cr.tailSprite != null)
			{	
				bodySprite = tail.GetComponentInChildren<tk2dSprite>();
				position = bodySprite.transform.position;
				
				position.z += -0.0001f;
				
				ca = Instantiate(cr.tailSprite, position, bodySprite.transform.rotation) as GameObject;
				ca.transform.parent = tail.transform;
			}
		}
	}

	public void ExplodeRagdoll(GameObject prefabPSAttachToLimbs, float explosionForce)
	{
		ExplodeRagdollWithVelocity(prefabPSAttachToLimbs, explosionForce, Vector2.zero);
	}

	public void ExplodeRagdoll(GameObject prefabPSAttachToLimbs, float explosionForce, float chanceOfDismemberment)
	{
		ExplodeRagdollWithVelocity(prefabPSAttachToLimbs, explosionForce, Vector2.zero, chanceOfDismemberment);
	}
	
	public void ExplodeRagdollWithVelocity(GameObject prefabPSAttachToLimbs, float explosionForce, Vector2 velocity)
	{
		ExplodeRagdollWithVelocity(prefabPSAttachToLimbs, explosionForce, velocity, 1f);
	}

	public void ExplodeRagdollWithVelocity(GameObject prefabPSAttachToLimbs, float explosionForce, Vector2 velocity, float chanceOfDismemberment)
	{
		// Setting this switches Update to per-part cleanup. The body always counts as connected,
		// while the feet and tail are added to neither list.
		hasExploded = true;
		connectedBodyParts = new List<GameObject>();
		disconnectedBodyParts = new List<GameObject>();
		connectedBodyParts.Add(body);

		Vector3 velocity3 = new Vector3(velocity.x, velocity.y, 0f);

		// head
		HingeJoint hj = head.hingeJoint;
		// The particle effect is placed at the head joint's anchor and turned to face away from
		// the body, with Vector3.back as the up direction.
		Vector3 position = head.transform.position + hj.anchor;
		Quaternion rotation = Quaternion.LookRotation(head.transform.position - body.transform.position, Vector3.back);

		// The head detaches with probability chanceOfDismemberment, and each arm with 0.07 times
		// that. With the default of 1 the head almost always detaches and each arm has about a 7%
		// chance; with 0.5 the figures are 50% and 3.5%.
		if (Random.value < chanceOfDismemberment)
		{
			Destroy(hj);
			disconnectedBodyParts.Add(head);
		}
		else
		{
			connectedBodyParts.Add(head);
		}
		// The impulse points from the body to the part and scales with distance, so parts farther
		// out are pushed harder.
		head.rigidbody.AddForce((head.transform.position - body.transform.position) * explosionForce, ForceMode.Impulse);
		head.rigidbody.AddTorque(0f, 0f, -50f, ForceMode.Impulse);
		// In Unity, force added with AddForce is applied during the next physics step, so the part
		// ends up at the given velocity plus the impulse rather than the impulse being
		// overwritten.
		head.rigidbody.velocity = velocity3;
		GameObject ps = Instantiate(prefabPSAttachToLimbs, position, rotation) as GameObject;
		ps.transform.parent = head.transform;

		hj = leftArm.hingeJoint;
		position = leftArm.transform.position + hj.anchor;
		rotation = Quaternion.LookRotation(leftArm.transform.position - body.transform.position, Vector3.back);
		if (Random.value < ( chanceOfDismemberment * 0.07f ))
		{
			Destroy(hj);
			disconnectedBodyParts.Add(leftArm);
		}
		else
		{
			connectedBodyParts.Add(leftArm);
		}

		leftArm.rigidbody.AddForce((leftArm.transform.position - body.transform.position) * explosionForce, ForceMode.Impulse);

		leftArm.rigidbody.velocity = velocity3;

		hj = rightArm.hingeJoint;
		position = rightArm.transform.position + hj.anchor;
		rotation = Quaternion.LookRotation(rightArm.transform.position - body.transform.position, Vector3.back);
		if (Random.value < ( chanceOfDismemberment * 0.07f ))
		{
			Destroy(hj);
			disconnectedBodyParts.Add(rightArm);
		}
		else
		{
			connectedBodyParts.Add(rightArm);
		}
		rightArm.rigidbody.AddForce((rightArm.transform.position - body.transform.position) * explosionForce, ForceMode.Impulse);
		rightArm.rigidbody.velocity = velocity3;

		// The body gets only the inherited velocity, with no explosion impulse.
		body.rigidbody.velocity = velocity3;
	}

	public void SlamIntoGround(Vector2 velocity)
	{
		Vector3 velocity3 = new Vector3(velocity.x, velocity.y, 0f);
		// Every part except the tail gets the same velocity with 25 extra downward. Example: (10,
		// 5) becomes (10, -20).
		velocity3 += Vector3.down * 25f;

		head.rigidbody.velocity = velocity3;
		body.rigidbody.velocity = velocity3;
		rightArm.rigidbody.velocity = velocity3;
		rightFoot.rigidbody.velocity = velocity3;
		leftArm.rigidbody.velocity = velocity3;
		leftFoot.rigidbody.velocity = velocity3;
	}

	public void TrippedUp(Vector2 velocity)
	{
		// The incoming y is replaced by 1, then 10 upward is added. Example: velocity.x 10 gives
		// the body and arms (7, 11), the head (12, 11) and the feet (2, 11), which tips the figure
		// over.
		Vector3 velocity3 = new Vector3(velocity.x * 0.7f, 1f, 0f);
		velocity3 += Vector3.up * 10f;

		body.rigidbody.velocity = velocity3;
		rightArm.rigidbody.velocity = velocity3;
		leftArm.rigidbody.velocity = velocity3;

		velocity3 += Vector3.right * 5f;
		head.rigidbody.velocity = velocity3;

		velocity3 += Vector3.left * 10f;
		rightFoot.rigidbody.velocity = velocity3;
		leftFoot.rigidbody.velocity = velocity3;
	}

	public void Repelled(Vector2 velocity)
	{
		Vector3 velocity3 = new Vector3(velocity.x, velocity.y, 0f);

		body.rigidbody.velocity = velocity3;
		rightArm.rigidbody.velocity = velocity3;
		leftArm.rigidbody.velocity = velocity3;
		rightFoot.rigidbody.velocity = velocity3;
		leftFoot.rigidbody.velocity = velocity3;
		// Only the head's horizontal speed is doubled, so it leads the rest of the body.
		velocity3.x *= 2f;
		head.rigidbody.velocity = velocity3;
	}

	public void FlipInAir(Vector2 inheritedVelocity)
	{
		Vector3 velocity3 = new Vector3(inheritedVelocity.x, inheritedVelocity.y, 0f);
		// All parts except the tail get the inherited velocity plus 5 upward.
		velocity3 += Vector3.up * 5f;

		head.rigidbody.velocity = velocity3;
		body.rigidbody.velocity = velocity3;
		rightArm.rigidbody.velocity = velocity3;
		rightFoot.rigidbody.velocity = velocity3;
		leftArm.rigidbody.velocity = velocity3;
		leftFoot.rigidbody.velocity = velocity3;
	}

	public void ApplyDirectionalVelocity(Vector2 velocity)
	{
		Vector3 velocity3 = new Vector3(velocity.x, velocity.y, 0f);
		
		head.rigidbody.velocity = velocity3;
		body.rigidbody.velocity = velocity3;
		rightArm.rigidbody.velocity = velocity3;
		rightFoot.rigidbody.velocity = velocity3;
		leftArm.rigidbody.velocity = velocity3;
		leftFoot.rigidbody.velocity = velocity3;
	}

	public void PunchedAway()
	{
		Vector2 velocity = new Vector2(40f, 15f);
		// One random factor scales both axes. With a factor of 1, the upper body moves at (40, 15)
		// and the feet, whose x is zeroed, at (0, 15), so the legs trail behind.
		velocity *= Random.Range(0.8f, 1.2f);

		Vector2 velocity2 = velocity;
		velocity2.x = 0;

		head.rigidbody.velocity = velocity;
		body.rigidbody.velocity = velocity;
		rightArm.rigidbody.velocity = velocity;
		rightFoot.rigidbody.velocity = velocity2;
		leftArm.rigidbody.velocity = velocity;
		leftFoot.rigidbody.velocity = velocity2;
	}

	public void PunchedAwayHard()
	{
		// The same scheme as PunchedAway, starting from (60, 40).
		Vector2 velocity = new Vector2(60f, 40f);
		velocity *= Random.Range(0.8f, 1.2f);
		
		Vector2 velocity2 = velocity;
		velocity2.x = 0;
		
		head.rigidbody.velocity = velocity;
		body.rigidbody.velocity = velocity;
		rightArm.rigidbody.velocity = velocity;
		rightFoot.rigidbody.velocity = velocity2;
		leftArm.rigidbody.velocity = velocity;
		leftFoot.rigidbody.velocity = velocity2;
	}


	/// <summary>
	/// Clears the fade state and turns every sprite back to white for reuse. It does not touch
	/// autoDestroyTimer, hasExploded or the part positions.
	/// </summary>
	public void ReEnqueueHelper()
	{
		fading = false;
		fadeTime = 0f;
		fadeTimer = 0f;
		mySprites = GetComponentsInChildren<tk2dSprite>();
		foreach (tk2dSprite mySprite in mySprites)
		{
			mySprite.color = Color.white;
		}
	}
	
	
	/// <summary>
	/// The sprites are collected when the fade starts, so sprites added afterwards are not faded.
	/// </summary>
	public void FadeRagdoll( float time )
	{
		fadeTime = time;
		fadeTimer = time;
		fading = true;
		mySprites = GetComponentsInChildren<tk2dSprite>();
	}
	
	protected void Update()
	{
		if (fading)
		{
			if (fading)
			{
				fadeTimer -= Time.deltaTime;
			}
			else
			{
				fadeTimer += Time.deltaTime;
			}
			
			if (fadeTimer <= 0)
			{
				Destroy (gameObject);
			}
			// The fade stops once fadeTimer/fadeTime drops below 0.6, which also ends this whole
			// block. With time 2, the sprites darken until fadeTimer falls under 1.2 and are left
			// at about 0.6 grey. The Destroy above runs only if fadeTimer reaches 0 while the fade
			// is still active.
			if (fading && ((fadeTimer/fadeTime) < 0.6f))
			{
				fading = false;
			}
			foreach (tk2dSprite mySprite in mySprites)
			{
				Color myColor = mySprite.color;
				// Sprites are only ever darkened, never brightened: a sprite whose red channel is
				// already below the ratio is skipped. Alpha is left unchanged.
				if (myColor.r < fadeTimer/fadeTime)
				{
					continue;
				}
				myColor.r = fadeTimer/fadeTime;
				myColor.g = fadeTimer/fadeTime;
				myColor.b = fadeTimer/fadeTime;
				mySprite.color = myColor;
			}
		}
		
		autoDestroyTimer -= Time.deltaTime;
		if (autoDestroyTimer <= 0f)
		{
			// The main camera must carry a CameraScript component.
			CameraScript cameraScript = Camera.mainCamera.gameObject.GetComponent<CameraScript>();
			if (!hasExploded)
			{
				// check whether the .body is onscreen
				if (!cameraScript.IsGameObjectOnscreen(body))
				{
					// if it's not onscreen turn the object off
					// that will just recycle it.
					if (ragdollOffscreenDelegate != null)
					{
						ragdollOffscreenDelegate(gameObject);
					}
				}
				else
				{
					// if it is onscreen - don't recycle it until it goes offscreen
					autoDestroyTimer = autoDestroyTime;
				}
			}
			else
			{
				// check whether the body/connected parts are onscreen
				if (connectedBodyParts.Count > 0 && !cameraScript.IsGameObjectOnscreen(body))
				{
					// if they're not onscreen destroy the parts.
					foreach (GameObject connectedBodyPart in connectedBodyParts)
					{
						Destroy(connectedBodyPart);
					}
					connectedBodyParts.Clear();
				}
				else
				{
					autoDestroyTimer = autoDestroyTime;
				}
				
				// for each of the disconnectedBodyParts
				for (int i = disconnectedBodyParts.Count - 1; i >= 0; --i)
				{
					GameObject disconnectedBodyPart = disconnectedBodyParts[i];
					if (!cameraScript.IsGameObjectOnscreen(disconnectedBodyPart))
					{
						Destroy(disconnectedBodyPart);
						disconnectedBodyParts.RemoveAt(i);
					}
					else
					{
						autoDestroyTimer = autoDestroyTime;
					}
				}
				
				// The whole ragdoll is destroyed only after both lists have emptied.
				if (connectedBodyParts.Count == 0 && disconnectedBodyParts.Count == 0)
				{
					Destroy(gameObject);
				}
			}
		}
	}
}

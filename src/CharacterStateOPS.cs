/*
 * Simulates a networked side-scrolling race character: its movement, mount and respawn sequences,
 * status effects and podium finish, all driven by characterState. Each Update either integrates
 * local physics through RegularPhysicsUpdate and moves the CharacterController, or replays a move
 * that UpdateState precomputed from the latest network sync. uLink_OnSerializeNetworkView writes
 * position and velocity when sending; when receiving, UpdateState drops stale or laggy packets,
 * probes the slope at the synced position, simulates forward by the lag and stores the result for
 * the next Update. RPCs start effects whose timers Update counts down, and speed changes go
 * through a CharacterSpeedModifierScript that Start adds, so Start must run before syncs or
 * modifiers are used.
 */
using UnityEngine;

/// <summary>
/// Every movement path in this class moves through this controller, which Awake fetches.
/// </summary>
[RequireComponent(typeof(CharacterController))]
/**
 * This script requires uLink plugin to function. As a result, it will inherit from
 * uLink.MonoBehaviour and will provide networking functionality that can be synchronized
 * over the network on top of the regular Unity runtime functionalies.
 * 
 * This script uses NetworkView to achieve this will will also automatically add a NetworkView
 * component to the GameObject that has this component. NetworkView can not be added to the same
 * component more than once.
 */
[RequireComponent(typeof(uLinkNetworkView))]
public class CharacterStateOPS : uLink.MonoBehaviour
{		
	//
	// Character Attributes
	//

	public float maximumGroundedHorizontalVelocity = 8.0f;
	/// <summary>
	/// Units per second squared; RegularPhysicsUpdate, MountedRespawnUpdate and the podium approach
	/// all scale it, and InitializeCharacterAttributes overwrites it.
	/// </summary>
	public float groundedHorizontalAcceleration = 0.5f;
	
	/// <summary>
	/// Applied as a fixed downward y velocity on each grounded physics step that had no jump, not
	/// as an acceleration.
	/// </summary>
	public float groundedGravityConstant = 8.0f;
	
	/// <summary>
	/// Clamps velocity.y only on airborne steps of RegularPhysicsUpdate.
	/// </summary>
	public float maximumAirVelocityDown = 40.0f;
	public float maximumAirVelocityUp = 40.0f;
	public float maximumAirVelocityHorizontal = 8.0f;
	/// <summary>
	/// Subtracted from velocity.y per second while airborne, in RegularPhysicsUpdate and during the
	/// podium run-up.
	/// </summary>
	protected float airborneGravityAcceleration = 75.0f;
	
	/// <summary>
	/// Horizontal velocity the character is given when a hazard respawn completes.
	/// </summary>
	public float respawnMovementSpeed = 2.5f;
	/// <summary>
	/// Overwritten with respawnTime on each hazard respawn, so RespawnUpdate interpolates across
	/// the whole respawn duration.
	/// </summary>
	public float timeToResetCamera = 0.25f;
	
	/// <summary>
	/// Written straight into velocity.y on a grounded jump; with gravity 75 the peak height is
	/// about 26² / (2·75) ≈ 4.5 units.
	/// </summary>
	protected float jumpImpulseVelocity = 26.0f;
	public float maximumHoldJumpTime = 0.66f; // Added to animation frames 4 to 10.
	public float holdJumpDegradationFactor = 1.0f;
	
	/// <summary>
	/// Recorded on each airborne frame while useSmoothLandingBonus is on.
	/// </summary>
	protected Vector2 lastAirVelocity = Vector2.zero;
	/// <summary>
	/// When false, DoJump ignores every jump request made while not grounded.
	/// </summary>
	public bool canDoubleJump = true;
	/// <summary>
	/// Read only in Awake, where it copies the ground-jump impulse into the double-jump impulse.
	/// </summary>
	public bool doubleJumpParametersSameAsRegularJump = true;
	protected float doubleJumpImpulseVelocity = 20.0f;
	
	/// <summary>
	/// When the controller's last Move hit something above, velocity.y is forced to
	/// -deflectionSpeed.
	/// </summary>
	public bool deflectPlayerFromCeiling = true;
	public float deflectionSpeed = 2.5f;
	
	public float bonusSpeedFromMountBoostBonusPercentage = 0.5f;
	protected float boostedSpeed = 25.0f;
	public bool useSmoothLandingBonus;
	public float canBoostAfterAirTime = 0.5f;
	public float smoothLandingMinAngle = 105.0f;
	public float smoothLandingMaxAngle = 125.0f;
	public float smoothLandingBoostTime = 1.0f;
	
	/// <summary>
	/// podiumPosition is the finishedRace target; podiumJumpFromPosition is refreshed on each
	/// run-up frame and becomes the start of the arc; finishingRacePosition 4 slides without an
	/// arc.
	/// </summary>
	protected Vector3 podiumPosition = Vector3.zero;
	protected Vector3 podiumJumpFromPosition = Vector3.zero;
	protected int finishingRacePosition = 4;
	/// <summary>
	/// -1 is a sentinel, so the first UpdateState adopts whatever timestamp arrives.
	/// </summary>
	protected double lastServerMessageTime = -1.0f; // but is has to be at least Epoch 0 for first message though...
	
	/// <summary>
	/// Divides the slope speed ratio: 1 leaves it unchanged, 2 halves it.
	/// </summary>
	public float hillSpeedDegradationFactor = 1.0f;
	
	/// <summary>
	/// Window for the signed grounded angle in degrees, negative going downhill to the right; with
	/// a minimum of 0, downhill slopes never change top speed.
	/// </summary>
	public float hillSpeedEffectMinimumAngle;
	public float hillSpeedEffectMaximumAngle = 360.0f;
	
	/// <summary>
	/// Multipliers applied to the controller on mounting and divided back out on dismounting.
	/// </summary>
	public float characterControllerMountWidthIncrease = 2.0f;
	public float characterControllerMountHeightIncrease = 1.5f;
	//
	// Dynamic Attributes
	//
	
	protected Vector2 velocity = Vector2.zero;
	public CharacterController characterController{get;protected set;}
	
	// done this way to avoid velocity loss when landing/colliding with slopes
	protected Vector2 velocityLastFrame = Vector2.zero;
	
	//
	// Meta Data
	//
		
	
	protected bool isInitialized;
	
	/// <summary>
	/// While set, the boost and acceleration totals are replaced by -3 and -2, which gives top
	/// speed / 4 and acceleration × 1/3.
	/// </summary>
	protected bool isSlowedFromItemButton;
	protected float itemButtonHeldSpeed = -3.0f;
	protected float itemButtonHeldAcceleration = -2.0f;
	
	/// <summary>
	/// Signed slope angle under the character, refreshed each Update from a downward raycast.
	/// </summary>
	protected float groundedAngle;
	
	/// <summary>
	/// Start point of the straight-line or hop interpolation used by the respawn sequences.
	/// </summary>
	protected Vector3 originalDisplacement;
	protected float airTimer;

	/// <summary>
	/// Has two roles: it counts down the respawn animation while respawning, then it is reset to
	/// invincibilityAfterRespawnTime and counts down post-respawn invincibility.
	/// </summary>
	protected float respawnInvincibilityTimer;
    public float invincibilityAfterRespawnTime = 1.5f;

	public float boostTimeFromMount = 1.0f;

	public bool isInHiddenPath;

	public int serverFinishingPosition {get;protected set;}
	public CharacterState characterState{get;protected set;}
	
	protected float defaultAccelerationFactor = 1f;

	/// <summary>
	/// Makes the finish trigger fire only once per character.
	/// </summary>
	protected bool hasCrossedFinishLine;

	protected float boostedSpeedFromMountBonusPercentage;
	/// <summary>
	/// Added in Start; the speed methods below need it, so they must not be called before Start.
	/// </summary>
	protected CharacterSpeedModifierScript speedModifier;
	
	//
	// Effects
	//

	public bool isCharacterTiedUp{get;protected set;}
	/// <summary>
	/// Counted down in Update; reaching zero unties the character.
	/// </summary>
	protected float untieTimer;

	public bool isTransformedToDog{get;protected set;}
	/// <summary>
	/// Counted down in Update; reaching zero ends the dog form.
	/// </summary>
	protected float transformedToDogTimer;

	public bool isElectrocuted{get;protected set;}
	/// <summary>
	/// Counted down in Update; reaching zero clears isElectrocuted.
	/// </summary>
	protected float electrocutedTimer;

	public bool isStunned{get;protected set;}
	/// <summary>
	/// stunnedTimer ends the stun, and stunnedCooldownTimer blocks new stuns while it is above
	/// zero.
	/// </summary>
	protected float stunnedTimer;
	protected float stunnedCooldownTimer;

	/// <summary>
	/// hasDoubleJumped is cleared on any grounded step; hasJumpedThisFrame stops the next grounded
	/// step from replacing the jump impulse with ground gravity.
	/// </summary>
	protected bool hasDoubleJumped;
	protected bool hasJumpedThisFrame;

	//
	// Misc
	//

	public Transform theTransform;

	public Vector3 respawnPosition;
	public bool gotFinalPositionFromServer {get;protected set;}

	private Vector2 deltaToTargetPosition = new Vector2(0, 0);
	private bool needToFollowTargetPos;
	/// <summary>
	/// Written by UpdateState and consumed by the next Update that sees receivedSyncThisFrame.
	/// </summary>
	private Vector2 syncedVelocity = Vector2.zero;
	private Vector3 syncedMoveFromPosition = Vector3.zero;

	public delegate void PlayerDeathDelegate  ();
	public delegate void PlayerFinishedRaceDelegate  ();
	public delegate void PlayerIncapacitatedDelegate  ();

	/// <summary>
	/// Invoked on hazard respawn, on incapacitating effects and on crossing the finish line
	/// respectively; each is null-checked first.
	/// </summary>
	public PlayerDeathDelegate playerDeathDelegate;
	public PlayerIncapacitatedDelegate playerIncapacitatedDelegate;
	public PlayerFinishedRaceDelegate playerFinishedRaceDelegate;

	/// <summary>
	/// Set by UpdateState and cleared by Update once the synced move is replayed; syncbool1 carries
	/// the jumped-this-frame flag and syncbool2 the double-jumped flag.
	/// </summary>
	private bool receivedSyncThisFrame;
	private Vector3 syncedCharacterMoveVector;
	private bool syncbool1;
	private bool syncbool2;
	
    /// <summary>
    /// Looked up in Start by type name; may be null, so most callers check before use.
    /// </summary>
    public CharacterAnimationOP characterAnimationOP {get;private set;}
	public CharacterDirectorO characterDirectorO {get;private set;}
	
	/// <summary>
	/// Sets the initial waiting state and copies the jump parameters before any jump can read them.
	/// </summary>
	protected virtual void Awake()
	{
		theTransform = transform;
		characterState = CharacterState.waitingToRace;
		
		// check if we don't need to set up different parameters for the second jump that we already have
		// if so, copy parameters from regular jump
		if(doubleJumpParametersSameAsRegularJump)
		{
			doubleJumpImpulseVelocity = jumpImpulseVelocity;
		}

		characterController = gameObject.GetComponent<CharacterController>();
		
		// Only logs; later movement code still reads characterController.
		if(characterController == null)
		{
			Debug.LogError("Can not find character controller on " + gameObject.name + ".");
		}
	}
	
	/// <summary>
	/// Objects whose view ID is still unassigned stay uninitialized, and Update calls Start again
	/// once an ID is assigned.
	/// </summary>
	void Start()
	{
		// skip player that's not from this game.
		if(networkView.viewID == uLink.NetworkViewID.unassigned)
		{
			return;
		}
		isInitialized = true;
		// Runs only on the call that sets isInitialized, because Update calls Start again only
		// while isInitialized is false.
		speedModifier = gameObject.AddComponent<CharacterSpeedModifierScript>();

		gotFinalPositionFromServer = false;
		serverFinishingPosition = 0;		

		characterAnimationOP = (CharacterAnimationOP)GetComponent("CharacterAnimationOP");
		characterDirectorO = (CharacterDirectorO)GetComponent("CharacterDirectorO");
		
		isCharacterTiedUp= false;
		isTransformedToDog = false;
		
		isElectrocuted = false;
		isStunned = false;

		isInHiddenPath = false;
	}

	/// <summary>
	/// Derives speed and acceleration from the player level and replaces the inspector defaults.
	/// </summary>
	[RPC]
	public void InitializeCharacterAttributes(BaseCharacterID baseCharacterID, int playerLevel)
	{

		float speedBase = 8 * 2;
		float speedMultiplier = 0.035f * 4;

		float accelerationBase = 0.5f * 32;
		float accelerationMultiplier = 0.025f * 16;

		// Example: a top-speed level of 10 gives 10 · 0.14 + 16 = 17.4 for both ground and air
		// caps.
		maximumGroundedHorizontalVelocity = (PlayerModel.GetTopSpeedLevel(playerLevel) * speedMultiplier) + speedBase;
		maximumAirVelocityHorizontal = (PlayerModel.GetTopSpeedLevel(playerLevel) * speedMultiplier) + speedBase;
		// Example: an acceleration level of 10 gives 10 · 0.4 + 16 = 20.
		groundedHorizontalAcceleration = (PlayerModel.GetAccelerationLevel(playerLevel) * accelerationMultiplier) + accelerationBase;
	}
	
	/// <summary>
	/// Reacts only to colliders tagged "Finish"; later entries are ignored because
	/// hasCrossedFinishLine stays set.
	/// </summary>
	protected void OnTriggerEnter(Collider iCollider)
	{
		string tagName = iCollider.gameObject.tag;
		
		if(tagName == "Finish")
		{
			if(!hasCrossedFinishLine)
			{
                hasCrossedFinishLine = true;
				if (playerFinishedRaceDelegate != null)
				    playerFinishedRaceDelegate();

				// Dismounts before the finish is reported.
				if(IsCharacterMounted())
				{
					RespawnFromMount(transform.position);
				}
				
				// also send message for notifying finished position
				
				if(uLink.Network.isServer)
				{
					// The server registers the finish directly, and a client reports it through
					// ClientLogic instead.
					ServerLogic.instance.PlayerFinish(this.uLinkNetworkView().viewID);
				}
				else
				{
					ClientLogic.instance.FinishRace(gameObject);
				}
			}	
		}
	}

	/// <summary>
	/// Forwards to speedModifier, which exists only after Start.
	/// </summary>
	public void AddSpeedModifier(ModifierType type, float boostAmount, float accelerationRate, float duration)
	{
		speedModifier.AddSpeedModifier (type, boostAmount, accelerationRate, duration);
	}

	public void ResetSpeedModifier()
	{
		speedModifier.ResetSpeedModifier ();
	}
	
	public void SetItemButtonSlowed(bool isSlowed)
	{
		isSlowedFromItemButton = isSlowed;
	}
	
	/// <summary>
	/// Only a character still waiting can start; calls in any other state are ignored.
	/// </summary>
	public void StartRacing()
	{
		if(characterState != CharacterState.waitingToRace)
		{
			return;
		}
		
		characterState = CharacterState.racing;
	}
	
	[RPC]
	public void GetFinishingPositionFromServer(int position) {
		Stage stage;
		if (uLink.Network.isServer)
			stage = ServerLogic.instance.currentStage;
		else
			stage = ClientLogic.instance.currentStage;
		
		if (stage == null)
			return;

		serverFinishingPosition = position;
		gotFinalPositionFromServer = true;
		
		if(IsCharacterMounted())
		{
			RespawnFromMount(transform.position);
		}

		// A character more than 10 units short of the finish line is teleported onto it, and a
		// respawning character is moved to finishedRace.
		if (transform.position.x < stage.finishLinePosition.position.x - 10f) {

			transform.position = stage.finishLinePosition.position;
			if (characterState == CharacterState.respawning ||
				characterState == CharacterState.mountedRespawning) {				
				characterState = CharacterState.finishedRace;
			}

			// The camera jump and the owner's finishing position apply only to characters that are
			// not flagged as bots.
			if (characterDirectorO != null  && !characterDirectorO.isBotFlag) {
				Camera.mainCamera.gameObject.GetComponent<CameraScript>().TeleportCamera();
			}
		}
		if (characterDirectorO != null && !characterDirectorO.isBotFlag)
			ClientLogic.instance.SetOwnerCharacterFinishingPosition(position, gameObject);

		MoveToPodium (position);
	}
	
	/// <summary>
	/// Positions 1–3 use their own podium spot and every other value, including 0 or above 4, uses
	/// the fourth; the stage must be loaded.
	/// </summary>
	public void MoveToPodium(int position)
	{
		characterState = CharacterState.finishedRace;
		
		finishingRacePosition = position;
		Stage stage;
		if(uLink.Network.isServer)
		{
			stage = ServerLogic.instance.currentStage;
		}
		else
		{
			stage = ClientLogic.instance.currentStage;
		}

		Vector3 posToGoTo = this.transform.position;
		if(position == 1)
		{
			posToGoTo = stage.podium.firstPosition.position;
		}
		else if(position == 2)
		{
			posToGoTo = stage.podium.secondPosition.position;
		}
		else if(position == 3)
		{
			posToGoTo = stage.podium.thirdPosition.position;
		}
		else
		{
			posToGoTo = stage.podium.fourthPosition.position;
		}
		// Update moves the character toward this point while the state is finishedRace.
		podiumPosition = posToGoTo;
		
		CharacterAnimationOP tempCharacterAnimationOP = GetComponent<CharacterAnimationOP>();
		if(tempCharacterAnimationOP != null)
		{
			tempCharacterAnimationOP.AnimationFinishRace(position);
		}
	}

	[RPC]
	public void GetOnMountRPC()
	{
		//Mounting more than once can cause problems, so we do a quick exit.
		if (characterState == CharacterState.mountedRacing || characterState == CharacterState.finishedRace) {
			return;
		}

		characterState = CharacterState.mountedRacing;

		// The state guard above keeps these size multipliers from being applied twice.
		IncreaseCharacterControllerWhenGetOnMount();
		
		if (characterAnimationOP != null) {
			characterAnimationOP.CharacterAnimationGetOnMount ();
		}
		
	}

	/// <summary>
	/// Example: radius 0.5 becomes 1 and height 2 becomes 3 with center.y 1 becoming 1.5, so the
	/// bottom (center.y − height/2) stays at 0.
	/// </summary>
	public void IncreaseCharacterControllerWhenGetOnMount()
	{
		characterController.radius *= characterControllerMountWidthIncrease;
		characterController.height *= characterControllerMountHeightIncrease;
		Vector3 center = characterController.center;
		center.y *= characterControllerMountHeightIncrease;
		characterController.center = center;
	}

	/// <summary>
	/// Exact inverse of the increase, so every mount must be matched by exactly one dismount.
	/// </summary>
	public void DecreaseCharacterControllerWhenGetOffMount()
	{
		characterController.radius /= characterControllerMountWidthIncrease;
		characterController.height /= characterControllerMountHeightIncrease;
		Vector3 center = characterController.center;
		center.y /= characterControllerMountHeightIncrease;
		characterController.center = center;
	}


	[RPC]
	public void AddSpeedModifierToPlayer(ModifierType modifier, float boostAmount, float boostAcceleration, float boostTime)
	{
		AddSpeedModifier (modifier, boostAmount, boostAcceleration, boostTime);
	}

	/// <summary>
	/// Electrocution takes precedence; otherwise other effects are cleared and the modifier list is
	/// reset so only this slowdown applies.
	/// </summary>
	[RPC]
	public void TiePlayerUp(ModifierType modifier, float boostAmount, float boostAcceleration, float boostTime)
	{
		if (isElectrocuted)
			return;

		isCharacterTiedUp = true;
		isTransformedToDog = false;
		isStunned = false;
		ResetSpeedModifier ();

		AddSpeedModifier (modifier, boostAmount, boostAcceleration, boostTime);

		untieTimer = boostTime;

		if (playerIncapacitatedDelegate != null)
			playerIncapacitatedDelegate ();
	}
	
	public void UntiePlayer()
	{
		isCharacterTiedUp = false;
	}
	
	/// <summary>
	/// Same precedence and reset rules as TiePlayerUp, with its own timer.
	/// </summary>
	[RPC]
	public void TransformToDogRun(ModifierType modifier, float boostAmount, float boostAcceleration, float boostTime)
	{
		if (isElectrocuted)
			return;

		isTransformedToDog = true;
		isCharacterTiedUp = false;
		isStunned = false;
		ResetSpeedModifier ();

		AddSpeedModifier (modifier, boostAmount, boostAcceleration, boostTime);

		transformedToDogTimer = boostTime;

		if (playerIncapacitatedDelegate != null)
			playerIncapacitatedDelegate ();
	}

	/// <summary>
	/// Always applies and clears the other effects first.
	/// </summary>
	[RPC]
	public void GetElectrocuted(float time)
	{
		electrocutedTimer = time;

		isElectrocuted = true;
		
		isTransformedToDog = false;
		isCharacterTiedUp = false;
		isStunned = false;
		ResetSpeedModifier ();

		// A -10000 boost divides top speed by 10001; above the cap the rate becomes -10001, so
		// speed drops to the cap almost at once.
		AddSpeedModifier (ModifierType.Other, -10000f, -10000f, time);

		if (playerIncapacitatedDelegate != null)
			playerIncapacitatedDelegate ();
	}
	
	[RPC]
	public void GetStunned(StunnedAnimations animation, ModifierType type, float boostAmount, float accelerationRate, float duration, float cooldown, bool incapacitatePlayer)
	{
		// During the cooldown the whole call is ignored, including its speed modifier.
		if (stunnedCooldownTimer > 0f)
			return;

		// The modifier applies even when another effect blocks the stun itself.
		AddSpeedModifier (type, boostAmount, accelerationRate, duration);

		if (isElectrocuted || isTransformedToDog || isCharacterTiedUp)
			return;

		// The cooldown starts only when the stun actually takes effect.
		stunnedTimer = duration;
		stunnedCooldownTimer = cooldown;

		isStunned = true;
		if (incapacitatePlayer) {
			if (playerIncapacitatedDelegate != null)
					playerIncapacitatedDelegate ();
		}

		if(characterAnimationOP != null)
		{
			switch(animation)
			{
			case StunnedAnimations.TripForward:
				characterAnimationOP.characterSpriteAnimationHelper.SetAnimationToTripForward ();
				break;
			case StunnedAnimations.TripBackward:
				characterAnimationOP.characterSpriteAnimationHelper.SetAnimationToTripBackward ();
				break;
			case StunnedAnimations.OuchFoot:
				characterAnimationOP.characterSpriteAnimationHelper.SetAnimationToOuchFoot ();
				break;
			case StunnedAnimations.ScreenCrash:
				characterAnimationOP.CrashIntoScreen ();
				break;
			case StunnedAnimations.LaunchBack:
				characterAnimationOP.LaunchOffScreen ();
				break;
			}
		}
	}
	
	public void TransformBackFromDog()
	{
		isTransformedToDog = false;
	}
	
	/// <summary>
	/// Ignored while invulnerable, which covers respawn states, post-respawn time and finishing.
	/// </summary>
	[RPC]
	public void RespawnFromHazardOrWeapon(Vector3 respawnLocation, float respawnTime, ReactionID reactionID)
	{
		if(IsCharacterInvulnerable())
		{
			Debug.LogWarning("Tried to respawn when invulnerable");
			return;
		}

		// Dismounts first, because RespawnFromMount sets mountedRespawning and the respawning
		// state below must overwrite it.
		if(IsCharacterMounted())
		{
			RespawnFromMount(transform.position);
		}
		
		// Keeps the current depth so the interpolation stays in the character's plane.
		respawnLocation.z = transform.position.z;
		originalDisplacement = transform.position;
		respawnPosition = respawnLocation;
		
		respawnInvincibilityTimer = respawnTime;
		timeToResetCamera = respawnTime;

		characterState = CharacterState.respawning;
		
		ResetSpeedModifier ();

		UntiePlayer ();

		if(characterAnimationOP != null)
			characterAnimationOP.CreateRagdoll(reactionID);
		
		if(playerDeathDelegate != null)
		{
			playerDeathDelegate();
		}
	}
	
	/// <summary>
	/// Does nothing unless mounted; a character that has already finished keeps finishedRace.
	/// </summary>
	[RPC]
	protected void RespawnFromMount(Vector2 respawnLocationVec2)
	{
		if(IsCharacterMounted())
		{
			Vector3 respawnLocation = new Vector3(respawnLocationVec2.x, respawnLocationVec2.y, 0);
			respawnPosition = respawnLocation;
            if (characterState != CharacterState.finishedRace)
			    characterState = CharacterState.mountedRespawning;	
			
			if(characterAnimationOP != null)
			{
				characterAnimationOP.CharacterAnimationGetOffMount();			
			}

			DecreaseCharacterControllerWhenGetOffMount();
		}
	}

	// Will receive a RPC even if sent to OTHERS
	// info.sender gives us who the sender is.
	[RPC]
	public void DoJump(Vector2 pos, uLink.NetworkMessageInfo info)
	{
		// The owner and remote branches apply the same jump rules; only remote copies also re-sync
		// position from the sender. If canDoubleJump is false, only the second, airborne jump is
		// ignored.
		if(this.uLinkNetworkView().isOwner)
		{
			if(!canDoubleJump && !characterController.isGrounded) return;
			
			if(characterController.isGrounded)
			{
				velocity.y = jumpImpulseVelocity;
				hasJumpedThisFrame = true;
			}
			else if(!hasDoubleJumped)
			{
				velocity.y = doubleJumpImpulseVelocity;
				hasDoubleJumped = true;
				hasJumpedThisFrame = true;
			}

		}
		else
		{	
			if(!canDoubleJump && !characterController.isGrounded) return;
			
			if(characterController.isGrounded)
			{
				velocity.y = jumpImpulseVelocity;
				hasJumpedThisFrame = true;
			}
			else if(!hasDoubleJumped)
			{
				velocity.y = doubleJumpImpulseVelocity;
				hasDoubleJumped = true;
				hasJumpedThisFrame = true;
			}

			// isJump forces the lag simulation to treat the character as airborne, so gravity acts
			// on the jump impulse.
			UpdateState(pos, velocity, info.timestamp, true);
		}
	}

	/// <summary>
	/// Sends only the x/y position and velocity; the reader must read them in the same order.
	/// </summary>
	void uLink_OnSerializeNetworkView(uLink.BitStream stream, uLink.NetworkMessageInfo info)
	{

		if(stream.isWriting)
		{
			Vector2 pos = new Vector2(transform.position.x, transform.position.y);
			stream.Write(pos);
			stream.Write(velocity);
		}
		else
		{
			Vector2 readPos = stream.Read<Vector2>();
			Vector2 readVelocity = stream.Read<Vector2>();												

			UpdateState(readPos, readVelocity, info.timestamp, false);
		}
	}

	/// <summary>
	/// The velocity parameter hides the field, so the simulation below changes only the local copy,
	/// which is stored as syncedVelocity.
	/// </summary>
	private void UpdateState (Vector2 position, Vector2 velocity, double timestamp, bool isJump)
	{
		if(!isInitialized)
		{
			return;
		}

		if (lastServerMessageTime == -1.0f) {
			lastServerMessageTime = timestamp;
		}

		// Timestamps equal to the last accepted one still pass.
		if (timestamp < lastServerMessageTime) {// newer information from server, just skip all
			return;
		}
		lastServerMessageTime = timestamp;

		// Respawn and finish sequences move the character on their own, so syncs are ignored
		// during them.
		if (characterState == CharacterState.finishedRace)
			return;
		if (characterState == CharacterState.respawning)
			return;

		//Return immediately whenever animations setting characters' positions etc are playing.
		if (characterState == CharacterState.mountedRespawning) {
			return;
		}

		Vector3 pos = new Vector3(position.x, position.y, 0);
		
		
		// Example: lag 0.1 s plus a 0.016 s frame simulates 0.116 s, lag 0.3 s is capped to 0.15
		// s, and lag above 0.5 s drops the packet.
		float lag = (float)(uLink.Network.time - timestamp);
		
		if (lag > 0.50f) {
			return;
		}
		
		float groundedAngle = 0f;
		Vector3 textPos = transform.position;
		transform.position = pos;
		syncedMoveFromPosition = pos;
		// Hits every layer except layer 9.
		int layerMask = (1<<9);
		layerMask = ~layerMask;
		Ray bottomRay = new Ray (characterController.transform.position, Vector3.down);
		RaycastHit bottomInfo;
		Physics.Raycast (bottomRay, out bottomInfo, 5f, layerMask);
		if (bottomInfo.collider != null) {
			Vector3 ray = bottomInfo.normal;
			float forwardAngle = Vector3.Angle(Vector3.up, ray);
			float angle = Vector3.Angle(Vector3.right, ray);
			// The result is negative when the normal leans toward +x (ground falling away to the
			// right) and positive on a rise.
			if (angle <= 90)
				forwardAngle *= -1;
			groundedAngle = forwardAngle;

		}

		Vector3 characterMoveVector;
		bool tempHasDoubleJumped = hasDoubleJumped;
		bool tempHasJumpedThisFrame = hasJumpedThisFrame;

		RegularPhysicsUpdate(isJump ? false : characterController.isGrounded, groundedAngle, isSlowedFromItemButton, speedModifier, velocity,
		                     ref tempHasDoubleJumped, ref tempHasJumpedThisFrame, ref velocity, out characterMoveVector, GetMaxDeltaTimeAllowed((float)(lag + Time.deltaTime)));

		transform.position = textPos;

		receivedSyncThisFrame = true;
		syncedVelocity = velocity;
		syncedCharacterMoveVector = characterMoveVector;
		syncbool1 = tempHasJumpedThisFrame;
		syncbool2 = tempHasDoubleJumped;


	}
	
	/// <summary>
	/// Order matters: slope probe, respawn sequences, race movement, podium movement, saving
	/// velocityLastFrame, then effect timers.
	/// </summary>
	void Update()
	{
		Vector3 prevPos = transform.position;
		// Temp fix for characters not initialized.
		if (!isInitialized && networkView.viewID != uLink.NetworkViewID.unassigned) {
			Debug.LogError("character state OPS not initialized, calling Start()...");
			Start ();
			return;
		}

		int layerMask = (1<<9);
		layerMask = ~layerMask;
		Ray bottomRay = new Ray (characterController.transform.position, Vector3.down);
		RaycastHit bottomInfo;
		Physics.Raycast (bottomRay, out bottomInfo, 5f, layerMask);
		if (bottomInfo.collider != null) {
			Vector3 ray = bottomInfo.normal;
			float forwardAngle = Vector3.Angle(Vector3.up, ray);
			float angle = Vector3.Angle(Vector3.right, ray);
			if (angle <= 90)
				forwardAngle *= -1;
			groundedAngle = forwardAngle;
		}

		if (characterState == CharacterState.respawning) {
			RespawnUpdate();
		} else {
			// RespawnUpdate decrements the timer itself while respawning, so it is counted down
			// here only in other states.
			if (respawnInvincibilityTimer > 0) {
				respawnInvincibilityTimer -= Time.deltaTime;
			}
		}
		
		if (characterState == CharacterState.mountedRespawning) {
			MountedRespawnUpdate();
		}

		if(IsCharacterRunningRace())
		{
			// we need to mirror any sync movements on EVERY client so that it's perfectly synced
			// only because our physics running in here can be different than the one from the message
			if (!receivedSyncThisFrame) {
				if (useSmoothLandingBonus) {
					if(!characterController.isGrounded)
					{
						// Air time accumulates while airborne and resets to zero on landing.
						airTimer += Time.deltaTime;
						lastAirVelocity = velocity;
					}

					// later do only multiplier due to effect on back kill...
					if(characterController.isGrounded && useSmoothLandingBonus)
					{
						if(airTimer >= canBoostAfterAirTime)
						{
							Ray bottomRay2 = new Ray (characterController.transform.position, Vector3.down);
							RaycastHit bottomInfo2;
							
							Physics.Raycast(bottomRay2, out bottomInfo2, 5f);
							
							if(bottomInfo2.collider != null)
							{
								Vector3 ray = bottomInfo2.normal;
								float forwardAngle = Vector3.Angle(Vector3.up, ray);
								float angle = Vector3.Angle (Vector3.right, ray);
								if(angle > 90) 
									forwardAngle *= -1;
								
								Vector3 prevVelRay = new Vector3(lastAirVelocity.x, lastAirVelocity.y, 0f);
								float forwardAngle2 = Vector3.Angle(Vector3.up, prevVelRay);
								float angle2 = Vector3.Angle(ray, prevVelRay);
								
								if(angle2 > smoothLandingMinAngle && angle2 < smoothLandingMaxAngle)
								{				
									if(forwardAngle > 0)
									{
									}
								}
							}
						}
						airTimer = 0f;
					}
				}

				Vector3 characterMoveVector;
				RegularPhysicsUpdate(characterController.isGrounded, groundedAngle, isSlowedFromItemButton, speedModifier, velocityLastFrame, 
									 ref hasDoubleJumped, ref hasJumpedThisFrame, ref velocity, out characterMoveVector, Time.deltaTime);
				characterController.Move(characterMoveVector);
				Vector3 tmpPos = transform.position;
				// Pins z to 0 so controller collisions cannot push the character off the 2D plane.
				tmpPos.z = 0;
				transform.position = tmpPos;
			} else {
				receivedSyncThisFrame = false;
				
				// Snaps to the synced start and lets the controller apply the precomputed move so
				// collisions are still resolved locally.
				transform.position = syncedMoveFromPosition;
				
				characterController.Move(syncedCharacterMoveVector);
				velocity = syncedVelocity;
				Vector3 tmpPos = transform.position;
				tmpPos.z = 0;
				transform.position = tmpPos;

				hasJumpedThisFrame = syncbool1;
				hasDoubleJumped = syncbool2;
			}
		}

		if(characterState == CharacterState.finishedRace)
		{
			// Run-up phase: gravity and acceleration to top speed, with the current position kept
			// as the arc start for the next phase.
			if(transform.position.x < podiumPosition.x - 10f) {

				Vector3 characterMoveVector = Vector3.zero;

				if(!characterController.isGrounded)
				{
					velocity.y -= airborneGravityAcceleration * Time.deltaTime;
				}
				
				characterMoveVector.y = velocity.y;
				
				velocity.x += groundedHorizontalAcceleration * Time.deltaTime;
				
				if(velocity.x > maximumGroundedHorizontalVelocity)
				{
					velocity.x = maximumGroundedHorizontalVelocity;
				}
				
				characterMoveVector.x = velocity.x;
				
				characterMoveVector *= Time.deltaTime;
				
				characterController.Move(characterMoveVector);	
				podiumJumpFromPosition = transform.position;
			} else {
				
				Vector3 characterMoveVector = Vector3.zero;
				characterMoveVector.x = maximumGroundedHorizontalVelocity * Time.deltaTime;
				// Snaps onto the podium rather than overshooting it.
				if(transform.position.x + characterMoveVector.x > podiumPosition.x)
				{
					transform.position = podiumPosition;
				} else {
					
					characterMoveVector = transform.position + characterMoveVector;
					
					if(finishingRacePosition != 4)
					{
						float jumpYDistance = podiumPosition.y - podiumJumpFromPosition.y;
						float currentProgressX = (transform.position.x - podiumJumpFromPosition.x) / (podiumPosition.x - podiumJumpFromPosition.x);
						// Height is a linear blend from the jump start to the podium plus 25·(0.25
						// − (0.5 − p)²); at p = 0.5 this adds 6.25 units and at p = 0 or 1 it adds
						// none.
						characterMoveVector.y = (currentProgressX * jumpYDistance) + podiumJumpFromPosition.y;
						float distanceFactor = 0.5f - currentProgressX;
						distanceFactor = distanceFactor * distanceFactor;
						distanceFactor = -distanceFactor;
						distanceFactor += 0.25f;
						characterMoveVector.y += distanceFactor * 25;
						velocity.y = characterMoveVector.y - transform.position.y;
						characterController.Move(characterMoveVector - transform.position);
					} else {
						transform.position = characterMoveVector;
					}
				}	
			}
		}
		
		// Saved after every branch so the next frame's trapezoid averaging uses this frame's final
		// velocity.
		velocityLastFrame = velocity;
		
		if(isCharacterTiedUp)
		{
			untieTimer -= Time.deltaTime;
			if(untieTimer <= 0)
			{
				UntiePlayer();
			}
		}
		
		if(isTransformedToDog)
		{
			transformedToDogTimer -= Time.deltaTime;
			if(transformedToDogTimer <= 0)
			{
				TransformBackFromDog();
			}
		}

		if(isElectrocuted)
		{
			electrocutedTimer -= Time.deltaTime;
			if(electrocutedTimer <= 0)
			{
				isElectrocuted = false;
			}
		}
		
		if(isStunned)
		{
			stunnedTimer -= Time.deltaTime;
			if(stunnedTimer <= 0)
			{
				isStunned = false;
			}
		}

		// May end slightly below zero; GetStunned only checks for a value above zero.
		if(stunnedCooldownTimer > 0)
		{
			stunnedCooldownTimer -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Returns the smaller of the given time and 0.15 s.
	/// </summary>
	private float GetMaxDeltaTimeAllowed(float iDeltaTime)
	{
		float maxDeltaTimeAllowed = iDeltaTime;
		
		float maxDeltaTimeAllowed2 = 0.15f;
		if (maxDeltaTimeAllowed > maxDeltaTimeAllowed2)
			maxDeltaTimeAllowed = maxDeltaTimeAllowed2;
		
		return maxDeltaTimeAllowed;
	}
	
	/// <summary>
	/// Works on passed-in copies so UpdateState can simulate without touching the fields, yet it
	/// still reads the controller's collision flags and real isGrounded.
	/// </summary>
	private void RegularPhysicsUpdate(bool isGrounded, float groundedAngle, bool isSlowedFromItemButton, CharacterSpeedModifierScript speedModifier,
	                                  Vector2 velocityLastFrame, ref bool hasDoubleJumped, ref bool hasJumpedThisFrame, ref Vector2 velocity, out Vector3 characterMoveVector,
	                                  float deltaTime)
	{
		if(isGrounded)
		{
			hasDoubleJumped = false;
			// A jump made on this grounded step keeps its impulse and the flag is consumed.
			if(!hasJumpedThisFrame)
			{
				velocity.y = -groundedGravityConstant;
			}
			else
			{
				hasJumpedThisFrame = false;
			}
		}
		// hit a roof and we are deflecting - apply impulse downwards
		if(deflectPlayerFromCeiling && (characterController.collisionFlags & CollisionFlags.Above) != 0)
		{
			velocity.y = -deflectionSpeed;
		}
		
		characterMoveVector = Vector3.zero;
		
		// True in every state except waiting and finished, so respawn states also get horizontal
		// control.
		if(IsCharacterRacing())
		{
			float tempMaximumGroundedHorizontalVelocity = maximumGroundedHorizontalVelocity;
			// ignore half circles for speed bonuses (avoid to slow us down when, e.g., running on a bent pathway or device like that)
			if(groundedAngle >= hillSpeedEffectMinimumAngle && groundedAngle <= hillSpeedEffectMaximumAngle)
			{
				if(isGrounded)
				{	
					// Example: a 30° rise gives (90 − 30)/90 ≈ 0.67, so a top speed of 8 becomes
					// about 5.33.
					float hillSpeedMod = (90 - groundedAngle) / 90;
					hillSpeedMod /= hillSpeedDegradationFactor;
					tempMaximumGroundedHorizontalVelocity *= hillSpeedMod;
				}
			}
			float tempMaximumGroundedHorizontalVelocity2 = tempMaximumGroundedHorizontalVelocity;
			float tempTotalBoostAmount = speedModifier.TotalBoostAmount;
			float tempTotalAccelerationRate = speedModifier.TotalAccelerationRate;
			if(isSlowedFromItemButton)
			{
				tempTotalBoostAmount = itemButtonHeldSpeed;
				tempTotalAccelerationRate = itemButtonHeldAcceleration;
			}
			// Example: a boost of 0.5 makes 8 into 12, and a boost of -3 makes 8 into 2.
			if(tempTotalBoostAmount >= 0)
			{
				tempMaximumGroundedHorizontalVelocity2 *= (tempTotalBoostAmount + 1f);
			}
			else
			{
				tempMaximumGroundedHorizontalVelocity2 /= (Mathf.Abs(tempTotalBoostAmount) + 1f);
			}
			
			//Apply effect of acceleration from modifiers.
			if (velocity.x < tempMaximumGroundedHorizontalVelocity2)
			{
				// A rate r ≥ 0 multiplies acceleration by 1 + r; a negative rate multiplies it by
				// 1/(1 + |r|).
				if(tempTotalAccelerationRate >= 0)
				{
					++tempTotalAccelerationRate;
				}
				else
				{
					tempTotalAccelerationRate = 1f / (Mathf.Abs(tempTotalAccelerationRate) + 1f);
				}
				velocity.x += groundedHorizontalAcceleration * tempTotalAccelerationRate * deltaTime;
				if (velocity.x > tempMaximumGroundedHorizontalVelocity2) {
					velocity.x = tempMaximumGroundedHorizontalVelocity2;
				}
			}
			else if(velocity.x > tempMaximumGroundedHorizontalVelocity2)
			{
				// Example: r = 0 decelerates at -1× acceleration, r = 3 at -0.25×, and r = -2 at
				// -3×.
				if(tempTotalAccelerationRate >= 0)
				{
					tempTotalAccelerationRate = -1f / (tempTotalAccelerationRate + 1f);
				}
				else
				{
					--tempTotalAccelerationRate;
				}
				
				// decelerate a bit slower when in air so you don't feel like hitting a wall
				if(characterController.isGrounded)
				{
					velocity.x += groundedHorizontalAcceleration * tempTotalAccelerationRate * deltaTime;
				}
				else
				{
					velocity.x += groundedHorizontalAcceleration * tempTotalAccelerationRate * deltaTime / 2f;
				}
				// Stops deceleration from undershooting the cap.
				if (velocity.x < tempMaximumGroundedHorizontalVelocity2) {
					velocity.x = tempMaximumGroundedHorizontalVelocity2;
				}
			}

			// Horizontal speed never goes backward.
			if(velocity.x < 0) {
				velocity.x = 0;
			}			
		}
		
		if(!isGrounded) {
			velocity.y -= airborneGravityAcceleration * deltaTime;
			
			if(velocity.y < -maximumAirVelocityDown)
			{
				velocity.y = -maximumAirVelocityDown;
			}
			
			if(velocity.y > maximumAirVelocityUp)
			{
				velocity.y = maximumAirVelocityUp;
			}
		}
		
		// Example: last frame 8, now 10, delta 0.02 gives x = 18 · 0.02 / 2 = 0.18.
		characterMoveVector.x = (velocityLastFrame.x + velocity.x) * deltaTime / 2f;
		characterMoveVector.y = (velocityLastFrame.y + velocity.y) * deltaTime / 2f;	

	}

	/// <summary>
	/// Clamps into [-iMaxValue, iMaxValue]; for example 12 or -12 with a maximum of 8 becomes 8 or
	/// -8.
	/// </summary>
	float BoundByLowerBoundValue(float iGivenValue, float iMaxValue)
	{
		float lowered = iGivenValue;
		if (iGivenValue > 0) {
			if (iGivenValue > iMaxValue) {
				lowered = iMaxValue;
			}
		} else {
			if (iGivenValue < (-1.0f * iMaxValue)) {
				lowered = (-1.0f * iMaxValue);
			}
		}

		return lowered;
	}

	private void RespawnUpdate()
	{
		respawnInvincibilityTimer -= Time.deltaTime;
		if(respawnInvincibilityTimer <= timeToResetCamera)
		{
			// Example with respawnTime 2: at a timer of 1.5 the fraction is (2 − 1.5)/2 = 0.25 of
			// the way to respawnPosition.
			transform.position = originalDisplacement + ((respawnPosition - originalDisplacement) * ((timeToResetCamera - respawnInvincibilityTimer)/timeToResetCamera));
			
			if(!respawnHalfwayDone)
			{
				// The halfway callbacks fire once per respawn, guarded by respawnHalfwayDone.
				if(respawnInvincibilityTimer < (timeToResetCamera / 2f))
				{
					respawnHalfwayDone = true;
					if (gameObject.GetComponent<CharacterDirectorO>()!=null) {
						gameObject.GetComponent<CharacterDirectorO>().CharacterRespawnHalfwayDone(respawnInvincibilityTimer);
					}
					if (gameObject.GetComponent<CharacterAnimationOP>()!=null) {
						gameObject.GetComponent<CharacterAnimationOP>().CharacterRespawnHalfwayDone(respawnInvincibilityTimer);
					}

				}
			}
		}
		
		if(respawnInvincibilityTimer <= 0)
		{
			velocity = new Vector2(respawnMovementSpeed, 0);
			transform.position = respawnPosition;
			characterState = CharacterState.racing;
			
			// Reuses the same timer as post-respawn invincibility and re-arms the halfway flag for
			// the next respawn.
			respawnInvincibilityTimer = invincibilityAfterRespawnTime;
			respawnHalfwayDone = false;
		}
	}

	bool respawnHalfwayDone;
	
	/// <summary>
	/// Moves along x at accelerating speed and derives y from x progress, adding a triangular hop
	/// that peaks 3 units up halfway.
	/// </summary>
	private void MountedRespawnUpdate()
	{
		// get horizontal character move vector
		
		velocity.x += groundedHorizontalAcceleration * Time.deltaTime;
		float tempMaximumGroundedHorizontalVelocity = maximumGroundedHorizontalVelocity;
		if(velocity.x > tempMaximumGroundedHorizontalVelocity)
		{
			velocity.x = tempMaximumGroundedHorizontalVelocity;
		}
		
		float horMoveVector = (velocityLastFrame.x + velocity.x) * Time.deltaTime / 2f;
		
		// get vertical move vector from
		// y = mx
		// y = respawnLocY - originalPositionY
		// x = respawnLocX - originalPositionX
		// m = ((y.respawnLoc - y.original) / (x.respawnLoc - x.original))
		
		float a = respawnPosition.y - originalDisplacement.y;
		float b = respawnPosition.x - originalDisplacement.x;
		float xProgress = (horMoveVector + transform.position.x - originalDisplacement.x) / (b);
		
		float y = xProgress * a;
		
		if(xProgress < 0.5f)
		{
			// Example: progress 0.25 adds 1.5 units; progress 0.75 also adds 1.5.
			y += 3.0f * (xProgress / 0.5f);
		}
		else
		{
			y += 3.0f - (3.0f * ((xProgress - 0.5f) / 0.5f));
		}
		
		y += originalDisplacement.y;
		
		Vector3 tmp = transform.position + new Vector3(horMoveVector, 0, 0);
		tmp.y = y;
		transform.position = tmp;
		
		if(transform.position.x >= respawnPosition.x)
		{
			transform.position = respawnPosition;
			// Leaves finishedRace and respawning untouched, since those states run their own
			// motion.
			if (characterState!= CharacterState.finishedRace && characterState != CharacterState.respawning) {
				characterState = CharacterState.racing;				
			}
		}
	}
	
	public Vector2 GetVelocity()
	{
		return velocity;
	}
	
	/// <summary>
	/// Sets hasJumpedThisFrame so a grounded physics step keeps this y velocity instead of
	/// replacing it with ground gravity.
	/// </summary>
	public void SetVelocity(float xVelocity, float yVelocity)
	{
		Vector3 newVelocity = velocity;
		
		newVelocity.x = xVelocity;
		newVelocity.y = yVelocity;
		
		velocity = newVelocity;

		hasJumpedThisFrame = true;
	}
	
	public bool IsCharacterRacing()
	{
		return !(characterState == CharacterState.waitingToRace || characterState == CharacterState.finishedRace);
	}
	
	public bool IsCharacterMounted()
	{
		return characterState == CharacterState.mountedRacing;
	}

	public bool IsCharacterSlowed()
	{
		return isSlowedFromItemButton;
	}	
	
	public bool IsCharacterRunningRace()
	{
		return (characterState == CharacterState.mountedRacing || characterState == CharacterState.racing);
	}
	
	/// <summary>
	/// Covers only the post-respawn window; respawning itself is excluded.
	/// </summary>
	public bool IsCharacterInvincible()
	{
		return (respawnInvincibilityTimer > 0) && !(characterState == CharacterState.respawning);
	}

	/// <summary>
	/// Broader than IsCharacterInvincible; RespawnFromHazardOrWeapon refuses to run while this is
	/// true.
	/// </summary>
	public bool IsCharacterInvulnerable()
	{
		return (respawnInvincibilityTimer > 0)
			|| (characterState == CharacterState.respawning)
				|| (characterState == CharacterState.mountedRespawning)
					|| (characterState == CharacterState.finishedRace);
	}
	
	public void SetRespawnInvincibilityTimer(float iTime)
	{
		respawnInvincibilityTimer = iTime;
	}
	
	/// <summary>
	/// Bypasses every guard used by StartRacing and the mount and respawn methods.
	/// </summary>
	public void SetCharacterState(CharacterState iCharaterState)
	{
		characterState = iCharaterState;
	}	

	/// <summary>
	/// Stuns are not counted here.
	/// </summary>
	public bool isCharacterIncapacitated() {
		return (isTransformedToDog || isCharacterTiedUp || isElectrocuted);
	}
}

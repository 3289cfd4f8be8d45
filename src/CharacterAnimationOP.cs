/*
 * Drives how one networked race character looks: it builds the character's sprites, trail, ragdoll
 * pool and mount from a look description, then each frame picks an animation from the state
 * component's velocity, grounded flag and race state and from its own status flags. RPCs and
 * public calls set those flags (tied up, slither, dog, goo, hoverboard, held launcher, fart,
 * mount) and the timers that Update counts down and clears. A death hides the sprites, detaches
 * the particle effects and takes a ragdoll from a per-character pool that refills itself when the
 * ragdoll goes offscreen. Double-jump swooshes and the soul effect are static and shared by all
 * characters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake, Start and Update are virtual, so a derived class can extend them. Some paths use prefabs,
/// the ragdoll pool and the mount, which LoadCharacterLook fills, so it has to run before
/// CreateRagdoll, the mount calls or CreateHeadAvatar.
/// </summary>
public class CharacterAnimationOP : uLink.MonoBehaviour
{

    /// <summary>
    /// Looked up on the same GameObject in Awake only when nothing was assigned. Almost every
    /// animation call, sprite load and particle parenting goes through it.
    /// </summary>
    public CharacterSpriteAnimationHelper characterSpriteAnimationHelper;
    /// <summary>
    /// Supplies velocity, grounded state, race state and invulnerability. Update reads it every
    /// frame, in most branches without a null check.
    /// </summary>
    public CharacterStateOPS characterStateOPS;

    public GameObject lightningEffectPrefab;
    public GameObject directionalBloodPSPrefab;
    public GameObject cartoonDirectionalBloodPSPrefab;
    public GameObject smokeTrailPSPrefab;
    public GameObject cartoonSmokeTrailPSPrefab;
    public GameObject burntRagdollSmokePSPrefb;

    public SpriteText displayName;
    public GameObject CharacterButtonGO;
    public tk2dButton CharacterButton;

    /// <summary>
    /// Passed unchanged to the helper's UpdateRunSpeed each frame, along with the current and the
    /// top horizontal speed.
    /// </summary>
    public float percentageMinimumRunAnimationFPS = 0.25f;

    /// <summary>
    /// Lowest opacity of the invulnerability blink. Update clamps the fade between this floor and
    /// 1.
    /// </summary>
    public float invinciblityAnimationFadeValue = 0.7f;
    /// <summary>
    /// Opacity change per second, multiplied by Time.deltaTime. With the defaults, half a cycle
    /// takes (1 - 0.7) / 0.05 = 6 seconds, so one full blink takes 12 seconds.
    /// </summary>
    public float invincibiltyAnimationFadeRate = 0.05f;

    /// <summary>
    /// Upward speed that a jump must fall through while airborne to play the crest pose. For
    /// example, 6.5 last frame and 5.8 this frame crosses 6 and fires it once.
    /// </summary>
    public float velocityToTriggerJumpCrestAnimation = 6f;
    /// <summary>
    /// A landing whose previous frame had a y velocity of minus this value or lower plays the hard
    /// end-jump. A gentler landing plays the soft one.
    /// </summary>
    public float velocityToTriggerHardLanding = 6f;

    /// <summary>
    /// Set by SetDisplayAndLoginName. CharacterButtonPressed opens the player info dialog only when
    /// this name is longer than two characters.
    /// </summary>
    private string loginName;
    /// <summary>
    /// Built in LoadCharacterLook and read by CreateHeadAvatar, so an avatar can only be made after
    /// a look has been loaded.
    /// </summary>
    protected CharacterLookInfo characterLookInfo;

    protected GameObject animationBodySpriteGO;
    protected GameObject animationHeadSpriteGO;
    protected GameObject animationClothesSpriteGO;
    protected GameObject animationHeadAccessorySpriteGO;
    protected GameObject animationFaceAccessorySpriteGO;
    /// <summary>
    /// Mount instance created in LoadCharacterLook and parked off-screen until the get-on-mount RPC
    /// moves it onto the character. OnDestroy destroys it along with the character.
    /// </summary>
    protected GameObject myMountSprite;
    protected GameObject ragdollPrefab;
    protected GameObject ragdollHeadAccessoryPrefab;
    protected GameObject ragdollFaceAccessoryPrefab;
    protected GameObject ragdollClothesAccessoryPrefab;
    protected GameObject mountSpritePrefab;
    protected GameObject fastForwardTrailPSPrefab;
    /// <summary>
    /// Head of the most recent ragdoll of a human-controlled character. CreateSoul and
    /// FadeLatestRagdoll use it, and nothing here clears it when the ragdoll returns to the pool.
    /// </summary>
    protected GameObject lastestRagdollHead;
    /// <summary>
    /// Component on the instantiated trail, if there is one. StartPSEffects enables it and
    /// StopPSEffects disables it.
    /// </summary>
    protected TrailPSScript trailScript;

    /// <summary>
    /// Layer index from ClientLogic. Every z in this class is zOrder * OFFSET_BETWEEN_CHARACTERS_Z
    /// plus a per-part constant, which puts each character's parts in their own z band.
    /// </summary>
    protected float zOrder;

    /// <summary>
    /// Written at the end of Update. Comparing these values with the current frame is how jumps,
    /// landings, crests and double jumps are detected.
    /// </summary>
    protected Vector2 velocityLastFrame = Vector2.zero;
    protected Vector3 positionLastFrame = Vector3.zero;
    /// <summary>
    /// Saddle offset already applied to the accessories. On each mounted frame, Update moves them
    /// by only the difference from this value.
    /// </summary>
    protected Vector3 saddleOffsetLastFrame = Vector3.zero;

    protected bool groundedLastFrame;
    /// <summary>
    /// Set on the first mid-air rise in vertical velocity, so the swoosh and the double-jump
    /// animation play once per airborne stretch. Cleared at the end of any Update in which the
    /// character is grounded.
    /// </summary>
    protected bool hasDoubleJumped;

    /// <summary>
    /// Podium spot chosen in AnimationFinishRace. The placement loop animations play only while
    /// transform.position equals it.
    /// </summary>
    protected Vector3 podiumPosition = Vector3.zero;

    /// <summary>
    /// Defaults to 4, so a finished character with no reported place gets the fourth-place loop.
    /// </summary>
    protected int finishingPosition = 4;

    /// <summary>
    /// Latch for SetAnimationToSuperdash, so the helper is told only once per dash. Update clears
    /// it once isSuperDashing turns false.
    /// </summary>
    public bool superDashSet = false;

    /// <summary>
    /// One soul object shared by every character, created hidden and far off-screen the first time
    /// any character runs Awake.
    /// </summary>
    protected static GameObject soul = null;
    protected static bool soulInitialized = false;

    /// <summary>
    /// Ragdolls built from this character's look. ReturnRagdollDelegateHandler puts them back when
    /// they report that they are offscreen.
    /// </summary>
    protected Queue<GameObject> ragdollPool;

    /// <summary>
    /// Held launcher parented to this character. Update keeps it at the held-item point and drops
    /// it once the race is no longer running.
    /// </summary>
    protected GameObject launcherGO;

    /// <summary>
    /// While isFarting is true, Update only counts fartTime down and skips every lower-priority
    /// branch, so the animation set by PlayFart is not replaced.
    /// </summary>
    protected bool isFarting = false;
    protected float fartTime = 0.0f;

    protected GameObject hoverBoardGO;

    /// <summary>
    /// Yarn sprite shown while tied up or slithering. It is parented to the sprite helper, and
    /// Update re-places it each frame.
    /// </summary>
    protected GameObject tiedUpSpriteGO;
    /// <summary>
    /// Seconds left before Update calls UntieNow. Each GetTiedUp or GetSlither call sets it again.
    /// </summary>
    protected float untieTimer;

    /// <summary>
    /// Seconds left in dog form. At zero, Update calls UndoDogTransformation, which only clears the
    /// flag.
    /// </summary>
    protected float transformedToDogTimer;
    /// <summary>
    /// Chosen in DoGooWalk only when the character is grounded. It picks which goo walk variant
    /// Update plays.
    /// </summary>
    protected bool isWalkingOnGooDiagonal;

    /// <summary>
    /// State of the invulnerability blink. spriteInvisible is set when the character is hidden
    /// after a death or crash, and the first Update outside respawning turns it into a blink that
    /// starts at the low opacity.
    /// </summary>
    protected bool fadingDown = true;
    protected bool spriteInvisible = false;
    protected float currentOpacity = 1.0f;
    protected bool doInvincibilityAnimation = false;

    /// <summary>
    /// Minimum seconds between ragdolls. CreateRagdoll refuses to make another while
    /// ragdollCooldownTimer, counted down in Update, is still positive.
    /// </summary>
    protected float ragdollCooldown = 1.0f;
    protected float ragdollCooldownTimer = 0.0f;

    /// <summary>
    /// Object to stick to the head of the next stabbed-in-back ragdoll. It is used once and then
    /// cleared.
    /// </summary>
    private GameObject attachToRagdollGO;


    /// <summary>
    /// Set from the mount instance in LoadCharacterLook. The mount animation methods call it
    /// without a null check.
    /// </summary>
    public MountScriptLWF myMountScriptLWF
    {
        get;
        private set;
    }

    /// <summary>
    /// Set when a launcher is held and cleared by DestroyLauncherGO. While it is true, Update plays
    /// the item run and item jump animations.
    /// </summary>
    public bool isHoldingItem
    {
        get;
        set;
    }

    public bool isMountAttacking
    {
        get;
        set;
    }

    public bool isSuperDashing
    {
        get;
        set;
    }

    public bool isOnHoverBoard
    {
        get;
        private set;
    }

    public bool isTiedUp
    {
        get;
        private set;
    }

    public bool isSlither
    {
        get;
        private set;
    }

    public bool isTransformedToDogRun
    {
        get;
        private set;
    }

    public bool isWalkingOnGoo
    {
        get;
        private set;
    }

    /// <summary>
    /// Holder for this character's particle effects. It is parented to the sprite helper while the
    /// character is alive and detached on death, so particles already emitted stay behind.
    /// </summary>
    public GameObject AttachPSToThisGO
    {
        get;
        private set;
    }


    private int runnn;

    /// <summary>
    /// Static pool of double-jump swooshes shared by every character. It starts with four and grows
    /// whenever all of them are in use.
    /// </summary>
    protected static Queue<GameObject> doubleJumpSwooshPool;
    protected static bool jumpSwooshPoolInitialized = false;
    protected static GameObject doubleJumpSwooshEffectPrefab;

    // Use this for initialization
    protected virtual void Awake()
    {

        // Searched only when nothing was assigned in the inspector. A missing helper is only
        // logged, and the code that follows still uses the field.
        if (characterSpriteAnimationHelper == null)
        {
            characterSpriteAnimationHelper = 
                gameObject.GetComponent<CharacterSpriteAnimationHelper>();

            if (characterSpriteAnimationHelper == null)
            {
                Debug.LogError("Character Animation can not find CharacterSpriteAnimationHelper");
            }
        }

        // The particle holder hangs on the sprite helper found above, and has to exist before the
        // rest runs, because StopPSEffects and the trail code use it later.
        StartPSEffects();

        // The swoosh pool and the soul are created by whichever character wakes first. Later
        // characters skip both steps because the static flags are already set.
        if (!jumpSwooshPoolInitialized)
        {
            InitializeDoubleJumpSwooshPool();
        }

        if (!soulInitialized)
        {
            InitializeSoul();
        }

    }

    // Use this for initialization
    protected virtual void Start()
    {
        // Registers with ClientLogic, hooks the name button to the player info dialog and hides
        // the button until AnimationFinishRace shows it.
        ClientLogic.instance.RegisterCharacter(this.gameObject);

        CharacterButton.ButtonPressedEvent += CharacterButtonPressed;
        CharacterButtonGO.SetActive(false);

        // Every status flag starts cleared, overriding anything set before Start ran.
        isWalkingOnGoo = false;
        isOnHoverBoard = false;
        isTransformedToDogRun = false;
        isTiedUp = false;
        isSlither = false;

    }

    // Update is called once per frame
    protected virtual void Update()
    {

        // A tie or slither ends as soon as the character respawns or finishes, whatever time is
        // left on untieTimer.
        if (isTiedUp || isSlither)
        {
            if (characterStateOPS.characterState == CharacterState.respawning ||
                characterStateOPS.characterState == CharacterState.finishedRace)
            {
                UntieNow();
            }
        }

        // A hidden character that has left the respawning state comes back with the blink,
        // starting at the low opacity and rising. Its particle holder is attached to the sprite
        // helper again.
        if (spriteInvisible && characterStateOPS.characterState != CharacterState.respawning)
        {
            doInvincibilityAnimation = true;
            currentOpacity = invinciblityAnimationFadeValue;
            fadingDown = false;
            spriteInvisible = false;

            StartPSEffects();
        }

        // Opacity bounces between invinciblityAnimationFadeValue and 1. With the defaults it
        // starts at 0.7, reaches 1 after 6 seconds and then falls back to 0.7 over another 6.
        if (doInvincibilityAnimation)
        {
            if (fadingDown)
            {
                currentOpacity -= (invincibiltyAnimationFadeRate * Time.deltaTime);

                if (currentOpacity <= invinciblityAnimationFadeValue)
                {
                    fadingDown = false;
                    currentOpacity = invinciblityAnimationFadeValue;
                }
                SetCharacterOpacity(currentOpacity);
            }
            else
            {
                currentOpacity += (invincibiltyAnimationFadeRate * Time.deltaTime);

                if (currentOpacity >= 1f)
                {
                    fadingDown = true;
                    currentOpacity = 1f;
                }
                SetCharacterOpacity(currentOpacity);
            }

            // The blink stops and the sprites become fully visible as soon as invulnerability ends
            // or the race is finished.
            if (!characterStateOPS.IsCharacterInvulnerable() || characterStateOPS.characterState == CharacterState.finishedRace)
            {
                doInvincibilityAnimation = false;
                SetCharacterVisible();
            }

        }

        // The animation choice below is a priority chain, and only the first matching state runs
        // each frame. A podium, mount, dog, fart or superdash state hides every branch below it.
        Vector2 currentVelocity = characterStateOPS.GetVelocity();
        bool isGroundedThisFrame = characterStateOPS.characterController.isGrounded;

        // The podium loop starts only once the character stands on podiumPosition. On the way
        // there, the branches below still choose the animation.
        if (characterStateOPS.characterState == CharacterState.finishedRace && transform.position == podiumPosition)
        {
            // Places 1 to 3 get their own loops. Any other value, including the default 4, gets
            // the fourth-place loop.
            if (finishingPosition == 1)
            {
                characterSpriteAnimationHelper.SetAnimationToFirstPlaceLoop();
            }
            else if (finishingPosition == 2)
            {
                characterSpriteAnimationHelper.SetAnimationToSecondPlaceLoop();
            }
            else if (finishingPosition == 3)
            {
                characterSpriteAnimationHelper.SetAnimationToThirdPlaceLoop();
            }
            else
            {
                characterSpriteAnimationHelper.SetAnimationToFourthPlaceLoop();
            }
        }
        else if (characterStateOPS.IsCharacterMounted())
        {
            // The saddle moves with the mount animation, so each frame the accessories shift by
            // only the change since the last frame. If the saddle y goes from 0.4 to 0.5, every
            // accessory moves up 0.1. z is zeroed so depth never changes.
            Vector3 saddleOffset = myMountSprite.GetComponent<MountScript>().saddlePosition.localPosition;

            SetAnimationToMounted(saddleOffset.y);

            saddleOffset.z = 0f;
            Vector3 diffVector = saddleOffset - saddleOffsetLastFrame;

            CharacterAccessorySpriteHelper[] accessories = GetComponentsInChildren<CharacterAccessorySpriteHelper>();
            foreach (CharacterAccessorySpriteHelper accessorySprite in accessories)
            {
                accessorySprite.SetLocalPosition(accessorySprite.gameObject.transform.localPosition + diffVector);
            }

            saddleOffsetLastFrame = saddleOffset;
        }
        else if (characterStateOPS.characterState == CharacterState.mountedRespawning)
        {
            // While respawning on a mount, a hoverboard is kept half a unit above the held-item
            // point, at a fixed local z of 1.15. Without a board, the fall pose plays.
            if (isOnHoverBoard)
            {
                SetAnimationToHoverBoard();

                Vector3 itemPos = characterSpriteAnimationHelper.GetHeldItemLocalPosition() + Vector3.up * 0.5f;
                itemPos.z = 1.15f;
                hoverBoardGO.transform.localPosition = itemPos;
            }
            else
            {
                SetAnimationToFallJump();
            }
        }
        else if (isTransformedToDogRun)
        {
            // Dog form counts down and reverts at zero, but the rest of this branch still runs on
            // that frame.
            transformedToDogTimer -= Time.deltaTime;

            if (transformedToDogTimer <= 0f)
            {
                UndoDogTransformation();
            }

            // Grounded last frame and airborne now means a takeoff. Only an upward takeoff plays
            // the jump sound. Walking off a ledge changes nothing here.
            if (!isGroundedThisFrame && groundedLastFrame)
            {
                if (currentVelocity.y > 0f)
                {
                    SetAnimationToDogRun();

                    SoundManager.instance.PlaySound(SoundEnum.JumpSound, gameObject);
                }
            }
            else if (!isGroundedThisFrame && !groundedLastFrame)
            {
                // Airborne on both frames with the y velocity higher than last frame means a
                // second jump was applied mid-air. The swoosh goes at last frame's position, in
                // this character's swoosh z layer.
                if (currentVelocity.y > velocityLastFrame.y)
                {
                    if (!hasDoubleJumped)
                    {
                        Vector3 newPos = positionLastFrame;

                        //Set the z to to wizardEffect Z                   
                        newPos.z = zOrder * GHConst.OFFSET_BETWEEN_CHARACTERS_Z + GHConst.CHARACTERS_JUMP_SWOOSH_Z;

                        PlaySwooshAtPos(newPos);

                        SetAnimationToDogRun();
                        SoundManager.instance.PlaySound(SoundEnum.DoubleJumpSound, gameObject);
                    }

                    // Set even when it was already true, so a later rise in the same airborne
                    // stretch plays nothing.
                    hasDoubleJumped = true;
                }
            }
            else if (currentVelocity.x > 0f && isGroundedThisFrame)
            {
                // Any grounded frame with forward speed, landings included, keeps the dog run. The
                // dog has no separate jump pose here.
                SetAnimationToDogRun();
            }
        }
        else if (isFarting)
        {
            // Only the timer runs here. The fart animation was set once in PlayFart, and the lower
            // branches are skipped until it runs out or StopFart is called.
            fartTime -= Time.deltaTime;
            if (fartTime <= 0.0f)
            {
                isFarting = false;
            }
        }
        else if (isSuperDashing)
        {
            // Called on every frame of the dash, but the superDashSet latch means the helper is
            // told only once.
            SetAnimationToSuperdash();
        }
        else if (isHoldingItem)
        {
            // Plays the item run on any grounded frame, and the item crest pose on takeoff and on
            // a mid-air rise. Here a rise plays no swoosh and does not set hasDoubleJumped.
            if (isGroundedThisFrame)
            {
                SetAnimationToItemRun();
            }
            else if (!isGroundedThisFrame && groundedLastFrame)
            {
                SetAnimationToItemCrestJump();
            }
            else if (!isGroundedThisFrame && !groundedLastFrame && currentVelocity.y > velocityLastFrame.y)
            {
                SetAnimationToItemCrestJump();
            }
        }
        else if (isTiedUp || isSlither)
        {
            // The yarn sprite follows the held-item point, at a local z of -0.15 under the sprite
            // helper.
            if (tiedUpSpriteGO != null)
            {
                Vector3 itemPos = characterSpriteAnimationHelper.GetHeldItemLocalPosition();
                itemPos.z = -0.15f;
                tiedUpSpriteGO.transform.localPosition = itemPos;
            }

            // When the timer runs out, UntieNow clears both flags, so the next frame falls through
            // to the lower branches.
            untieTimer -= Time.deltaTime;
            if (untieTimer <= 0)
            {
                UntieNow();
            }

            // Uses the same takeoff and double-jump detection as the default branch, with the
            // tied-up or slither animations in place of the jump ones.
            if (!isGroundedThisFrame && groundedLastFrame)
            {
                if (currentVelocity.y > 0f)
                {
                    if (isTiedUp)
                    {
                        SetAnimationToTiedUpJump();
                    }
                    else
                    {
                        SetAnimationToSlitherJump();
                    }

                    SoundManager.instance.PlaySound(SoundEnum.JumpSound, gameObject);
                }

            }
            else if (!isGroundedThisFrame && !groundedLastFrame)
            {
                if (currentVelocity.y > velocityLastFrame.y)
                {
                    if (!hasDoubleJumped)
                    {
                        Vector3 newPos = positionLastFrame;

                        //Set the z to to wizardEffect Z                   
                        newPos.z = zOrder * GHConst.OFFSET_BETWEEN_CHARACTERS_Z + GHConst.CHARACTERS_JUMP_SWOOSH_Z;

                        PlaySwooshAtPos(newPos);

                        if (isTiedUp)
                        {
                            SetAnimationToTiedUpJump();
                        }
                        else
                        {
                            SetAnimationToSlitherJump();
                        }
                        SoundManager.instance.PlaySound(SoundEnum.DoubleJumpSound, gameObject);
                    }

                    hasDoubleJumped = true;
                }
            }
            else if (currentVelocity.x > 0f && isGroundedThisFrame)
            {
                if (isTiedUp)
                {
                    SetAnimationToTiedUpRun();
                }
                else
                {
                    SetAnimationToSlitherRun();
                }
            }

        }
        else if (isOnHoverBoard)
        {
            // Only the board's position is updated here. The hoverboard animation was set in
            // GetOnHoverBoard.
            Vector3 itemPos = characterSpriteAnimationHelper.GetHeldItemLocalPosition() + Vector3.up * 0.5f;
            itemPos.z = 1.15f;
            hoverBoardGO.transform.localPosition = itemPos;
        }
        else if (characterStateOPS != null && characterStateOPS.isElectrocuted)
        {
            // Electrocution and stun rank above goo and normal movement. A stunned character keeps
            // whatever animation was already playing.
            characterSpriteAnimationHelper.SetAnimationToElectrocuted();
        }
        else if (characterStateOPS != null && characterStateOPS.isStunned)
        {
            // do nothing
        }
        else if (isWalkingOnGoo)
        {
            // Uses the same jump, crest, double-jump and landing logic as the default branch, but
            // grounded movement plays the goo walk.
            if (!isGroundedThisFrame && groundedLastFrame)
            {
                if (currentVelocity.y > 0f)
                {
                    SetAnimationToStartJump();
                    SoundManager.instance.PlaySound(SoundEnum.JumpSound, gameObject);
                }
                else
                {
                    SetAnimationToFallJump();
                }

            }
            else if (!isGroundedThisFrame && !groundedLastFrame)
            {
                // The crest pose plays when the vertical speed crosses the threshold downward
                // between two airborne frames, and only before a double jump. With the default of
                // 6, going from 7 to 5 fires it.
                if (velocityLastFrame.y >= velocityToTriggerJumpCrestAnimation && currentVelocity.y < velocityToTriggerJumpCrestAnimation && !hasDoubleJumped)
                {
                    SetAnimationToCrestJump();
                }

                if (currentVelocity.y > velocityLastFrame.y)
                {
                    if (!hasDoubleJumped)
                    {
                        Vector3 newPos = positionLastFrame;

                        //Set the z to to wizardEffect Z                   
                        newPos.z = zOrder * GHConst.OFFSET_BETWEEN_CHARACTERS_Z + GHConst.CHARACTERS_JUMP_SWOOSH_Z;

                        PlaySwooshAtPos(newPos);

                        SetAnimationToStartDoubleJump();
                        SoundManager.instance.PlaySound(SoundEnum.DoubleJumpSound, gameObject);
                    }

                    hasDoubleJumped = true;
                }
            }
            else if (!groundedLastFrame && isGroundedThisFrame)
            {
                // A hard landing needs last frame's y velocity at or below minus the threshold.
                // With the defaults, -7 plays EndJump and -3 plays SoftEndJump.
                if (velocityLastFrame.y <= -velocityToTriggerHardLanding)
                {
                    SetAnimationToEndJump();
                }
                else
                {
                    SetAnimationToSoftEndJump();
                }
            }
            else if (currentVelocity.x >= characterStateOPS.maximumGroundedHorizontalVelocity)
            {
                // Reached only when grounded on both frames. At or above the maximum grounded
                // speed the character leaves the goo: the run plays and isWalkingOnGoo is cleared.
                SetAnimationToRun();
                isWalkingOnGoo = false;
            }
            else if (currentVelocity.x >= 0.0f && isGroundedThisFrame)
            {
                if (isWalkingOnGooDiagonal)
                {
                    SetAnimationToGooWalkDiagonal();
                }
                else
                {
                    SetAnimationToGooWalk();
                }
            }
        }
        else
        {
            // During respawning no movement animation is chosen, so the respawn visuals are left
            // alone.
            if (characterStateOPS.characterState != CharacterState.respawning)
            {
                if (!isGroundedThisFrame && groundedLastFrame)
                {
                    if (currentVelocity.y > 0f)
                    {
                        SetAnimationToStartJump();
                        SoundManager.instance.PlaySound(SoundEnum.JumpSound, gameObject);
                    }
                    else
                    {
                        SetAnimationToFallJump();
                    }

                }
                else if (!isGroundedThisFrame && !groundedLastFrame)
                {
                    if (velocityLastFrame.y >= velocityToTriggerJumpCrestAnimation && currentVelocity.y < velocityToTriggerJumpCrestAnimation && !hasDoubleJumped)
                    {
                        SetAnimationToCrestJump();
                    }

                    if (currentVelocity.y > velocityLastFrame.y)
                    {
                        if (!hasDoubleJumped)
                        {
                            Vector3 newPos = positionLastFrame;

                            //Set the z to to wizardEffect Z                   
                            newPos.z = zOrder * GHConst.OFFSET_BETWEEN_CHARACTERS_Z + GHConst.CHARACTERS_JUMP_SWOOSH_Z;

                            PlaySwooshAtPos(newPos);

                            SetAnimationToStartDoubleJump();
                            SoundManager.instance.PlaySound(SoundEnum.DoubleJumpSound, gameObject);
                        }

                        hasDoubleJumped = true;
                    }
                }
                else if (!groundedLastFrame && isGroundedThisFrame)
                {
                    if (velocityLastFrame.y <= -velocityToTriggerHardLanding)
                    {
                        SetAnimationToEndJump();
                    }
                    else
                    {
                        SetAnimationToSoftEndJump();
                    }
                }
                else if (currentVelocity.x > 0f && isGroundedThisFrame)
                {
                    // Reached only when grounded on both this frame and the last, because takeoff,
                    // mid-air and landing are handled above. A speed of zero or less leaves the
                    // current animation.
                    SetAnimationToRun();
                }
            }
        }

        // The ragdoll cooldown counts down whichever branch ran.
        if (ragdollCooldownTimer > 0f)
        {
            ragdollCooldownTimer -= Time.deltaTime;
        }

        // The double-jump flag is cleared after the branches, so a landing frame still sees it and
        // the next takeoff starts fresh.
        if (isGroundedThisFrame)
        {
            hasDoubleJumped = false;
        }

        // Stored last, so that the next frame's comparisons see this frame's values.
        velocityLastFrame = currentVelocity;
        groundedLastFrame = isGroundedThisFrame;
        positionLastFrame = transform.position;

        // Releases the superdash latch once the dash ends, so the next dash sets the animation
        // again.
        if (superDashSet == true && !isSuperDashing)
        {
            superDashSet = false;
        }
        // The run animation speed follows the horizontal speed on every frame, whatever branch
        // ran.
        UpdateRunSpeed(currentVelocity.x, characterStateOPS.maximumGroundedHorizontalVelocity);

        
        // A held launcher follows the held-item point while the race runs and is dropped once it
        // stops.
        if (launcherGO != null)
        {
            if (!characterStateOPS.IsCharacterRunningRace())
            {
                DestroyLauncherGO();
            }
            else
            {
                Vector3 itemPos = GetHeldItemLocalPosition();
                launcherGO.transform.localPosition = itemPos;
            }
        }

    }

    /// <summary>
    /// The mount sprite is a separate instance created in LoadCharacterLook, so it is destroyed
    /// here along with the character.
    /// </summary>
    protected void OnDestroy()
    {
        if (myMountSprite != null)
        {
            Destroy(myMountSprite);
        }
    }

    /// <summary>
    /// Loads the soul prefab once and parks the instance hidden at (-999, -999, -999). CreateSoul
    /// later activates it and moves it.
    /// </summary>
    protected static void InitializeSoul()
    {
        if (soulInitialized)
        {
            return;
        }

        GameObject soulPrefab = Resources.Load("Prefabs/SoulPrefab") as GameObject;

        soul = Instantiate(soulPrefab,
            Vector3.one * -999f,
            Quaternion.identity) as GameObject;

        soul.SetActive(false);

        soulInitialized = true;
    }

    /// <summary>
    /// Prewarms four hidden swooshes. Each one's done delegate is ReturnSwoosh, so a swoosh comes
    /// back to the queue by itself after playing.
    /// </summary>
    protected static void InitializeDoubleJumpSwooshPool()
    {
        if (jumpSwooshPoolInitialized)
        {
            return;
        }

        doubleJumpSwooshEffectPrefab = Resources.Load("Prefabs/DoubleJumpSwooshEffect") as GameObject;

        doubleJumpSwooshPool = new Queue<GameObject>();

        for (int i = 0; i < 4; ++i)
        {
            GameObject jumpSwoosh = Instantiate(
                doubleJumpSwooshEffectPrefab,
                Vector3.one * -999f,
                Quaternion.identity) as GameObject;

            jumpSwoosh.GetComponent<JumpEffectScript>().jumpAnimationDoneDelegate +=
                ReturnSwoosh;

            doubleJumpSwooshPool.Enqueue(jumpSwoosh);
            jumpSwoosh.SetActive(false);
        }

        jumpSwooshPoolInitialized = true;
    }

    /// <summary>
    /// Takes a pooled swoosh or, when all are busy, builds a new one that joins the pool on its
    /// return, so the pool only grows. A dequeued entry that compares equal to null is dropped, and
    /// nothing plays.
    /// </summary>
    protected static void PlaySwooshAtPos(Vector3 pos)
    {
        GameObject jumpSwoosh;

        if (doubleJumpSwooshPool.Count > 0)
        {
            jumpSwoosh = doubleJumpSwooshPool.Dequeue();
            if (jumpSwoosh != null)
            {
                jumpSwoosh.SetActive(true);
            }
        }
        else
        {
            jumpSwoosh = Instantiate(
                doubleJumpSwooshEffectPrefab,
                Vector3.one * -999f,
                Quaternion.identity) as GameObject;

            jumpSwoosh.GetComponent<JumpEffectScript>().jumpAnimationDoneDelegate +=
                ReturnSwoosh;
        }

        if (jumpSwoosh != null)
        {
            jumpSwoosh.transform.position = pos;
            jumpSwoosh.GetComponent<JumpEffectScript>().PlaySwoosh();
        }
    }

    /// <summary>
    /// Callback from JumpEffectScript. It re-queues and hides the swoosh so that PlaySwooshAtPos
    /// can reuse it.
    /// </summary>
    public static void ReturnSwoosh(GameObject swoosh)
    {
        doubleJumpSwooshPool.Enqueue(swoosh);
        swoosh.SetActive(false);
    }

    public Vector3 GetHeldItemLocalPosition()
    {
        return characterSpriteAnimationHelper.GetHeldItemLocalPosition();
    }

    /// <summary>
    /// Plays the item-use sound and the cast animation once. On a later frame Update may replace
    /// the animation according to its branches.
    /// </summary>
    [RPC]
    public void PlayCastAnimation()
    {
        SoundManager.instance.PlaySound(SoundEnum.UseItemSound, gameObject);
        SetAnimationToCast();
    }

    /// <summary>
    /// Sets the animation right away. Update then holds it for the given number of seconds by
    /// skipping its lower branches, though the higher-priority states still take over.
    /// </summary>
    public void PlayFart(float time)
    {
        SetAnimationToFartAttack();
        fartTime = time;
        isFarting = true;
    }

    /// <summary>
    /// Ends the hold early. The next Update picks an animation in the normal way.
    /// </summary>
    public void StopFart()
    {
        isFarting = false;

    }

    /// <summary>
    /// Replaces any held launcher with one loaded by name from Resources under PrefabsWeapons. If
    /// the prefab is missing, it returns after the old item has already been dropped, leaving
    /// isHoldingItem false.
    /// </summary>
    [RPC]
    public void HoldLauncherItem(string goToLoad)
    {
        // if we are already holding an itme destroy it first
        if (launcherGO != null)
        {
            DestroyLauncherGO();
        }

        GameObject itemGO = Resources.Load("PrefabsWeapons/" + goToLoad) as GameObject;
        if (itemGO == null)
        {
            return;
        }

        // Parented to this character and placed at the held-item point. Update keeps that local
        // position current.
        launcherGO = Instantiate(itemGO, this.transform.position, Quaternion.identity) as GameObject;
        launcherGO.transform.parent = this.gameObject.transform;

        Vector3 itemPos = GetHeldItemLocalPosition();
        launcherGO.transform.localPosition = itemPos;

        isHoldingItem = true;
    }

    [RPC]
    public void ReleaseLauncherItem()
    {
        DestroyLauncherGO();
    }

    /// <summary>
    /// Detaches the launcher, gives it a ChainsawDestroyAnimation component and forgets it.
    /// isHoldingItem is cleared even when nothing was held.
    /// </summary>
    private void DestroyLauncherGO()
    {
        if (launcherGO != null)
        {
            launcherGO.transform.parent = null;
            launcherGO.AddComponent<ChainsawDestroyAnimation>();
            launcherGO = null;
        }

        isHoldingItem = false;
    }

    /// <summary>
    /// Records the place and the matching podium spot. Update switches to the placement loop only
    /// once the character stands on that spot, and any place other than 1 to 3 uses the fourth
    /// spot.
    /// </summary>
    [RPC]
    public void AnimationFinishRace(int position)
    {
        finishingPosition = position;

        Vector3 finshPosition = transform.position;

        // Reads the podium transforms of the current stage at call time.
        Stage stageInstance = ClientLogic.instance.currentStage;

        if (position == 1)
        {
            finshPosition = stageInstance.podium.firstPosition.position;
        }
        else if (position == 2)
        {
            finshPosition = stageInstance.podium.secondPosition.position;
        }
        else if (position == 3)
        {
            finshPosition = stageInstance.podium.thirdPosition.position;
        }
        else
        {
            finshPosition = stageInstance.podium.fourthPosition.position;
        }

        podiumPosition = finshPosition;

        // At the finish, the name label and the clickable player button become visible.
        ShowDisplayName(true);
        EnableCharacterButton(true);
        
    }

    /// <summary>
    /// The label is optional. The login name is stored even when there is no label.
    /// </summary>
    [RPC]
    public void SetDisplayAndLoginName(string iDisplayName, string iLoginName)
    {
        if (displayName != null)
        {
            displayName.Text = iDisplayName;
        }

        loginName = iLoginName;
    }

    /// <summary>
    /// Does nothing when no label is assigned.
    /// </summary>
    [RPC]
    public void ShowDisplayName(bool show)
    {
        if (displayName == null)
        {
            return;
        }
        displayName.gameObject.SetActive(show);
    }

    /// <summary>
    /// Does nothing when no button object is assigned.
    /// </summary>
    [RPC]
    public void EnableCharacterButton(bool show)
    {
        if (CharacterButtonGO == null)
        {
            return;
        }
        CharacterButtonGO.SetActive(show);
    }

    /// <summary>
    /// Opens the info dialog for this character's login. A missing name, or one of two characters
    /// or fewer, is ignored.
    /// </summary>
    public void CharacterButtonPressed(tk2dButton sender)
    {
        if (loginName != null && loginName.Length > 2)
        {
            LeagueAndFriendsModel.instance.OpenPlayerInfoDialog(loginName, false);
        }
    }

    [RPC]
    public void StartHoldingItem()
    {
    }

    /// <summary>
    /// Parents the board to the sprite helper one unit above the character and raises every
    /// accessory half a unit. During mounted respawning, the accessories are first reset to their
    /// initial spots. When mounted, the mount rises one unit and the board sits 0.01 further along
    /// z than the mount.
    /// </summary>
    public void GetOnHoverBoard(GameObject hoverBoardGO)
    {
        this.hoverBoardGO = hoverBoardGO;
        hoverBoardGO.transform.position = transform.position + Vector3.up;
        hoverBoardGO.transform.parent = characterSpriteAnimationHelper.transform;

        SetAnimationToHoverBoard();

        isOnHoverBoard = true;

        foreach (CharacterAccessorySpriteHelper accessorySprite in gameObject.GetComponentsInChildren<CharacterAccessorySpriteHelper>())
        {
            if (characterStateOPS.characterState == CharacterState.mountedRespawning)
            {
                accessorySprite.SetLocalPositionToIntitial();
            }
            accessorySprite.transform.localPosition += Vector3.up * 0.5f;
        }

        if (characterStateOPS.IsCharacterMounted())
        {
            myMountSprite.transform.localPosition += Vector3.up;
            hoverBoardGO.transform.position = new Vector3(hoverBoardGO.transform.position.x, hoverBoardGO.transform.position.y, myMountSprite.transform.position.z + 0.01f);
        }

    }

    /// <summary>
    /// Undoes the half-unit accessory raise, and the one-unit mount raise when mounted, that
    /// GetOnHoverBoard applied.
    /// </summary>
    public void GetOffHoverBoard()
    {
        isOnHoverBoard = false;

        foreach (CharacterAccessorySpriteHelper accessorySprite in gameObject.GetComponentsInChildren<CharacterAccessorySpriteHelper>())
        {
            accessorySprite.transform.localPosition -= Vector3.up * 0.5f;
        }

        if (characterStateOPS.IsCharacterMounted())
        {
            myMountSprite.transform.localPosition -= Vector3.up;
        }
    }

    /// <summary>
    /// The tie duration restarts on every call, but the yarn sprite and the first animation are set
    /// up only when no sprite exists yet. Yarn reuses a sprite from YarnWeaponScript, while
    /// MummyYarn and OstrichYarn load their own prefabs.
    /// </summary>
    [RPC]
    public void GetTiedUp(ItemID itemID, float time)
    {
        isTiedUp = true;

        if (tiedUpSpriteGO == null)
        {
            if (itemID == ItemID.Yarn)
            {
                tiedUpSpriteGO = YarnWeaponScript.GetTiedUpItemSprite();
            }
            else if (itemID == ItemID.MummyYarn)
            {
                GameObject tiedUpGO = Resources.Load("Prefabs/MummyYarnPrefab") as GameObject;
                tiedUpSpriteGO = Instantiate(tiedUpGO) as GameObject;
            }
            else if (itemID == ItemID.OstrichYarn)
            {
                GameObject tiedUpGO = Resources.Load("Prefabs/OstrichYarnPrefab") as GameObject;
                tiedUpSpriteGO = Instantiate(tiedUpGO) as GameObject;
            }

            tiedUpSpriteGO.transform.parent = characterSpriteAnimationHelper.transform;

            if (characterStateOPS.characterController.isGrounded)
            {
                SetAnimationToTiedUpRun();
            }
            else
            {
                SetAnimationToTiedUpJump();
            }
        }

        untieTimer = time;
    }

    /// <summary>
    /// Works like GetTiedUp but sets the slither flag. Only MummyYarn builds a sprite here, and a
    /// sprite left over from a tie-up is reused.
    /// </summary>
    [RPC]
    public void GetSlither(ItemID itemID, float time)
    {
        isSlither = true;

        if (tiedUpSpriteGO == null)
        {
            if (itemID == ItemID.MummyYarn)
            {
                GameObject tiedUpGO = Resources.Load("Prefabs/MummyYarnPrefab") as GameObject;
                tiedUpSpriteGO = Instantiate(tiedUpGO) as GameObject;
            }

            tiedUpSpriteGO.transform.parent = characterSpriteAnimationHelper.transform;

            if (characterStateOPS.characterController.isGrounded)
            {
                SetAnimationToSlitherRun();
            }
            else
            {
                SetAnimationToSlitherJump();
            }
        }

        untieTimer = time;
    }

    /// <summary>
    /// Returns early when neither state is active. Otherwise it clears both flags and destroys the
    /// yarn sprite. Once Unity has destroyed that sprite, the field compares equal to null, so the
    /// next tie builds a new one.
    /// </summary>
    public void UntieNow()
    {
        if (!isTiedUp && !isSlither)
        {
            return;
        }

        isTiedUp = false;
        isSlither = false;

        if (tiedUpSpriteGO != null)
        {
            Destroy(tiedUpSpriteGO);
        }
    }

    /// <summary>
    /// Dog form first ends any tie or slither, then starts the timer that Update counts down.
    /// </summary>
    [RPC]
    public void GetTransformedToDogRun(ItemID itemID, float time)
    {
        isTransformedToDogRun = true;

        if (isTiedUp || isSlither)
        {
            UntieNow();
        }

        if (characterStateOPS.characterController.isGrounded)
        {
            SetAnimationToDogRun();
        }
        else
        {
            // currently the dog doesn't animate differently in the air so this is kind of pointless
            SetAnimationToDogRun();
        }

        transformedToDogTimer = time;
    }

    /// <summary>
    /// Only clears the flag. Update's other branches then choose the next animation.
    /// </summary>
    public void UndoDogTransformation()
    {
        if (!isTransformedToDogRun)
        {
            return;
        }

        isTransformedToDogRun = false;

    }

    /// <summary>
    /// Marks goo walking, which Update keeps until the character reaches maximum grounded speed.
    /// The animation and the diagonal choice are set only when the character is grounded now.
    /// </summary>
    [RPC]
    public void DoGooWalk(bool isDiagonal)
    {
        isWalkingOnGoo = true;

        if (characterStateOPS.characterController.isGrounded)
        {
            if (isDiagonal)
            {
                SetAnimationToGooWalkDiagonal();
                isWalkingOnGooDiagonal = true;
            }
            else
            {
                SetAnimationToGooWalk();
                isWalkingOnGooDiagonal = false;
            }
        }
    }

    /// <summary>
    /// Moves every accessory sprite 10 units toward negative z and plays the screen-crash
    /// animation. CrashIntoScreenReset adds the 10 back, so the two calls must come in pairs.
    /// </summary>
    public void CrashIntoScreen()
    {
        CharacterAccessorySpriteHelper[] accessories = GetComponentsInChildren<CharacterAccessorySpriteHelper>();
        foreach (CharacterAccessorySpriteHelper accessorySprite in accessories)
        {
            accessorySprite.transform.position -= Vector3.forward * 10f;
        }

        characterSpriteAnimationHelper.SetAnimationToScreenCrash();
    }

    /// <summary>
    /// Hiding through SetCharacterInvisible sets spriteInvisible, so the next Update outside
    /// respawning brings the character back with the blink.
    /// </summary>
    public void CrashIntoScreenReset()
    {

        CharacterAccessorySpriteHelper[] accessories = GetComponentsInChildren<CharacterAccessorySpriteHelper>();
        foreach (CharacterAccessorySpriteHelper accessorySprite in accessories)
        {
            accessorySprite.transform.position += Vector3.forward * 10f;
        }

        SetCharacterInvisible();
    }

    /// <summary>
    /// Follows the same pattern as the screen crash, but moves 5 units toward positive z and plays
    /// the launch-back animation. LaunchOffScreenReset reverses the move and hides the character.
    /// </summary>
    public void LaunchOffScreen()
    {
        CharacterAccessorySpriteHelper[] accessories = GetComponentsInChildren<CharacterAccessorySpriteHelper>();
        foreach (CharacterAccessorySpriteHelper accessorySprite in accessories)
        {
            accessorySprite.transform.position += Vector3.forward * 5f;
        }

        characterSpriteAnimationHelper.SetAnimationToLaunchBack();
    }

    public void LaunchOffScreenReset()
    {

        CharacterAccessorySpriteHelper[] accessories = GetComponentsInChildren<CharacterAccessorySpriteHelper>();
        foreach (CharacterAccessorySpriteHelper accessorySprite in accessories)
        {
            accessorySprite.transform.position -= Vector3.forward * 5f;
        }

        SetCharacterInvisible();
    }

    /// <summary>
    /// Turns the character into a pooled ragdoll for the given reaction. It hides the sprites,
    /// detaches the particles, spins the HUD avatar, plays the death sound and applies the
    /// reaction's motion. NoRagDoll, and calls during the cooldown, do nothing.
    /// </summary>
    public void CreateRagdoll(ReactionID reactionID)
    {
        if (reactionID == ReactionID.NoRagDoll)
        {
            return;
        }

        if (ragdollCooldownTimer > 0f)
        {
            // a ragdoll was created less than the cooldown ago
            // this is to just prevent when a character dies and touches something 
            // that dies the ragdoll 1/60 later.
            return;
        }

        // The cooldown starts before the ragdoll is fetched, so even a failed fetch blocks another
        // attempt for ragdollCooldown seconds.
        ragdollCooldownTimer = ragdollCooldown;

        // Particles are detached before the sprites are hidden, so their trails stay at the spot
        // where the character died.
        StopPSEffects();
        SetCharacterInvisible();

        MenuHandler.instance.raceHud.positionIndicatorScript.MakeAvatarSpin(this.gameObject);

        SoundManager.instance.PlaySound(SoundEnum.PlayerDeathSound, gameObject, 0.7f);
        
        // The ragdoll keeps this character's x and y but takes the ragdoll z inside this
        // character's band.
        Vector3 pos = transform.position;
        //Set the z to to wizardEffect Z                   
        pos.z = zOrder * GHConst.OFFSET_BETWEEN_CHARACTERS_Z + GHConst.CHARACTERS_BASE_RAGDOLL_Z;

        GameObject ragdoll;

        // do not fade the ragdoll for burn reactions
        if (reactionID == ReactionID.Burned)
        {
            ragdoll = GetRagdoll(false);
        }
        else
        {
            // Other reactions fade the ragdoll for bots and for objects without a
            // CharacterDirectorO. A human player's ragdoll stays opaque and is faded later by
            // FadeLatestRagdoll.
            ragdoll =
                GetRagdoll(gameObject.GetComponent<CharacterDirectorO>() == null ||
                gameObject.GetComponent<CharacterDirectorO>().isBotFlag);
        }

        if (ragdoll == null)
        {
            Debug.LogError("Failed to get ragdoll");
            return;
        }

        ragdoll.transform.position = pos;

        CharacterRagdoll ragdollScript = ragdoll.GetComponent<CharacterRagdoll>();

        // testReaction, and any reaction not listed here, leave the ragdoll to fall with no extra
        // motion.
        if (reactionID == ReactionID.testReaction)
        {
            // just ragdoll
        }
        else if (reactionID == ReactionID.StabbedInBack)
        {
            DoStabbedInBackReaction(ragdollScript);
        }
        else if (reactionID == ReactionID.ExplodeRagdoll)
        {
            DoExplodeRagdollReaction(ragdollScript);
        }
        else if (reactionID == ReactionID.ExplodeRagdollInheritVelocity)
        {
            DoExplodeRagdollInheritVelocityReaction(ragdollScript);
        }
        else if (reactionID == ReactionID.Burned)
        {
            DoBurnedReaction(ragdollScript);
        }
        else if (reactionID == ReactionID.FallDown)
        {
            DoFallDownReaction(ragdollScript);
        }
        else if (reactionID == ReactionID.PunchedAway)
        {
            DoPunchedAwayReaction(ragdollScript);
        }
        else if (reactionID == ReactionID.PunchedAwayHard)
        {
            DoPunchedAwayHardReaction(ragdollScript);
        }
        else if (reactionID == ReactionID.Repelled)
        {
            DoRepelledReaction(ragdollScript);
        }
        else if (reactionID == ReactionID.Tripped)
        {
            DoTrippedReaction(ragdollScript);
        }
        else if (reactionID == ReactionID.TrippedUp)
        {
            DoTrippedUpReaction(ragdollScript);
        }
        

        // Only a character with a CharacterDirectorO that is not a bot has the camera follow its
        // ragdoll head. Only that head is kept for the soul and the later fade.
        if (ragdoll != null && gameObject.GetComponent<CharacterDirectorO>() != null && !gameObject.GetComponent<CharacterDirectorO>().isBotFlag)
        {
            Camera.main.GetComponent<CameraScript>().SetCameraToFollowRagdoll(ragdoll.GetComponent<CharacterRagdoll>().head);
            lastestRagdollHead = ragdoll.GetComponent<CharacterRagdoll>().head;
        }

    }

    /// <summary>
    /// Blows the ragdoll apart with force 1000, using the cartoon blood particle prefab.
    /// </summary>
    private void DoExplodeRagdollReaction(CharacterRagdoll iRagdoll)
    {
        GameObject smokeTrailPSPrefab = cartoonDirectionalBloodPSPrefab;
        iRagdoll.ExplodeRagdoll(smokeTrailPSPrefab, 1000f);
    }

    /// <summary>
    /// The same explosion, but it also passes the character's velocity from the last frame.
    /// </summary>
    private void DoExplodeRagdollInheritVelocityReaction(CharacterRagdoll iRagdoll)
    {
        GameObject smokeTrailPSPrefab = cartoonDirectionalBloodPSPrefab;
        iRagdoll.ExplodeRagdollWithVelocity(smokeTrailPSPrefab, 1000f, velocityLastFrame);
    }

    /// <summary>
    /// Sticks a pending object to the head, one unit to its left and 0.002 further along z, and
    /// clears it so it is used only once. The ragdoll is then slammed down with the character's
    /// current velocity.
    /// </summary>
    private void DoStabbedInBackReaction(CharacterRagdoll iRagdoll)
    {
        CharacterRagdoll ragdollScript = iRagdoll.GetComponent<CharacterRagdoll>();

        if (attachToRagdollGO != null)
        {
            ragdollScript.AttachGOToHead(attachToRagdollGO);

            Vector3 pos = ragdollScript.head.transform.position;
            pos.x = ragdollScript.head.transform.position.x - 1.0f;
            pos.z = ragdollScript.head.transform.position.z + 0.002f;

            attachToRagdollGO.transform.position = pos;
            attachToRagdollGO = null;
        }

        ragdollScript.SlamIntoGround(characterStateOPS.GetVelocity());
    }

    /// <summary>
    /// Tints every sprite of the ragdoll one fixed dark colour, attaches a new smoke particle
    /// instance at the body, then slams the ragdoll into the ground. Burned ragdolls were fetched
    /// without fading.
    /// </summary>
    private void DoBurnedReaction(CharacterRagdoll iRagdoll)
    {
        tk2dSprite[] allSprites = iRagdoll.gameObject.GetComponentsInChildren<tk2dSprite>();
        foreach (tk2dSprite sprite in allSprites)
        {
            sprite.color = new Color(0.23529412f, 0.15686275f, 0.019607844f);
        }

        GameObject smokeTrailPSPrefab = (GameObject)Instantiate(burntRagdollSmokePSPrefb,
            iRagdoll.body.transform.position, iRagdoll.body.transform.rotation);
        iRagdoll.AttachPSToBody(smokeTrailPSPrefab);

        iRagdoll.SlamIntoGround(characterStateOPS.GetVelocity());
    }

    private void DoFallDownReaction(CharacterRagdoll iRagdoll)
    {
        iRagdoll.FlipInAir(characterStateOPS.GetVelocity());
    }

    private void DoPunchedAwayReaction(CharacterRagdoll iRagdoll)
    {
        iRagdoll.PunchedAway();
    }

    private void DoPunchedAwayHardReaction(CharacterRagdoll iRagdoll)
    {
        iRagdoll.PunchedAwayHard();
    }

    /// <summary>
    /// Bounces the ragdoll back at half its horizontal speed, with a fixed upward speed of 10. The
    /// first Hazard-tagged collider within radius 1 sets the direction: if it lies left of the
    /// character, the x sign flips again. An x of 8 becomes -4, or +4 with the hazard on the left.
    /// </summary>
    private void DoRepelledReaction(CharacterRagdoll iRagdoll)
    {
        Vector2 characterVelocity = characterStateOPS.GetVelocity();

        characterVelocity.x *= -0.5f;
        characterVelocity.y = 10f;


        // Check for spinners
        Collider[] colliders = Physics.OverlapSphere(characterStateOPS.transform.position, 1.0f);
        int i = 0;
        while (i < colliders.Length)
        {
            GameObject hitObject = colliders[i].gameObject;

            if (hitObject.tag == "Hazard")
            {
                if (hitObject.transform.position.x < characterStateOPS.transform.position.x)
                {
                    characterVelocity.x *= -1f;
                }

                break;
            }

            ++i;
        }

        iRagdoll.Repelled(characterVelocity);
    }

    /// <summary>
    /// Keeps the horizontal speed and replaces the vertical speed with a small lift of 0.3.
    /// </summary>
    private void DoTrippedReaction(CharacterRagdoll iRagdoll)
    {
        Vector2 force = characterStateOPS.GetVelocity();
        force.y = 0.3f;
        iRagdoll.ApplyDirectionalVelocity(force);
    }

    /// <summary>
    /// Keeps the horizontal speed and sets the vertical speed to 0.6 before TrippedUp.
    /// </summary>
    private void DoTrippedUpReaction(CharacterRagdoll iRagdoll)
    {
        Vector2 characterVelocity = characterStateOPS.GetVelocity();

        characterVelocity.y = 0.6f;

        iRagdoll.TrippedUp(characterVelocity);
    }

    /// <summary>
    /// Builds a new queue of three prewarmed, hidden ragdolls. Each one is registered with
    /// ClientLogic and set to come back through ReturnRagdollDelegateHandler when it goes
    /// offscreen. The accessory prefabs are those loaded in LoadCharacterLook.
    /// </summary>
    protected void InitializeRagdollPool(GameObject ragdollPrefab, 
        GameObject ragdollHeadAccessoryPrefab,
        GameObject ragdollFaceAccessoryPrefab,
        GameObject ragdollClothesAccessoryPrefab)
    {
        ragdollPool = new Queue<GameObject>();

        for(int i = 0; i < 3;++i) {
            GameObject ragdoll = Instantiate(ragdollPrefab,
                Vector3.one * -999f,
                Quaternion.identity) as GameObject;

            ClientLogic.instance.RegisterRagDoll(ragdoll);

            ragdoll.GetComponent<CharacterRagdoll>()
                .InitializeRagdoll(this.ragdollHeadAccessoryPrefab,
                    this.ragdollFaceAccessoryPrefab,
                    ragdollClothesAccessoryPrefab);

            ragdoll.GetComponent<CharacterRagdoll>()
                .ragdollOffscreenDelegate +=
                ReturnRagdollDelegateHandler;

            ragdollPool.Enqueue(ragdoll);
            ragdoll.SetActive(false);
        }
    }

    /// <summary>
    /// Reuses a pooled ragdoll, or builds and registers a new one that also returns to the pool, so
    /// the pool grows under load. When fade is true, FadeRagdoll is called with 0.85.
    /// </summary>
    protected GameObject GetRagdoll(bool fade)
    {
        GameObject ragdoll;
        if (ragdollPool.Count > 0)
        {
            ragdoll = ragdollPool.Dequeue();
            ragdoll.SetActive(true);
        }
        else
        {
            ragdoll = Instantiate(ragdollPrefab,
                Vector3.one * -999f,
                Quaternion.identity) as GameObject;

            ClientLogic.instance.RegisterRagDoll(ragdoll);

            ragdoll.GetComponent<CharacterRagdoll>()
                .InitializeRagdoll(ragdollHeadAccessoryPrefab,
                    ragdollFaceAccessoryPrefab,
                    ragdollClothesAccessoryPrefab);

            ragdoll.GetComponent<CharacterRagdoll>()
                .ragdollOffscreenDelegate +=
                ReturnRagdollDelegateHandler;
        }

        if (fade)
        {
            ragdoll.GetComponent<CharacterRagdoll>().FadeRagdoll(0.85f);
        }

        return ragdoll;
    }

    /// <summary>
    /// Resets the body parts, parks the ragdoll at (-999, -999, -999), calls its ReEnqueueHelper,
    /// queues it and hides it, ready for GetRagdoll.
    /// </summary>
    protected void ReturnRagdollDelegateHandler(GameObject ragdoll)
    {
        CharacterRagdoll ragdollScript = ragdoll.GetComponent<CharacterRagdoll>();

        // have the body parts go back to their original location
        ragdollScript.ResetBodyPartPositions();

        //put ragdoll out of view
        ragdoll.transform.position = Vector3.one * -999f;

        ragdollScript.ReEnqueueHelper();
        ragdollPool.Enqueue(ragdoll);
        ragdoll.SetActive(false);
    }

    /// <summary>
    /// Returns true only for the nine IDs listed.
    /// </summary>
    protected bool DoesReactionMakeRagdoll(ReactionID reactionID)
    {
        // most of these just for testing purposes
        if (reactionID == ReactionID.ExplodeRagdoll ||
            reactionID == ReactionID.ExplodeRagdollInheritVelocity ||
            reactionID == ReactionID.StabbedInBack ||
            reactionID == ReactionID.Burned ||
            reactionID == ReactionID.testReaction ||
            reactionID == ReactionID.Repelled ||
            reactionID == ReactionID.Tripped ||
            reactionID == ReactionID.FallDown ||
            reactionID == ReactionID.PunchedAway)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stores an object for the next stabbed-in-back reaction. A later call made before that
    /// reaction replaces it.
    /// </summary>
    public void AttachGOToRagdoll(GameObject attachGO)
    {
        attachToRagdollGO = attachGO;
    }

    /// <summary>
    /// Builds a separate mini-map head from the stored look. It is a new object with its own LWF
    /// sprite helper, holding the head sprite and any head and face accessories at this character's
    /// z band. The caller owns the returned object.
    /// </summary>
    public GameObject CreateHeadAvatar()
    {
        Vector3 pos = Vector3.zero;
        //Set the z to to wizardEffect Z                   
        pos.z = zOrder * GHConst.OFFSET_BETWEEN_CHARACTERS_Z;

        // Create parent game object
        GameObject parent = new GameObject("MiniMapHead", typeof(CharacterSpriteAnimationHelperLWF));

        Vector3 spritePos = pos + new Vector3(0.0f, 0.0f, GHConst.CHARACTERS_BASE_CHARACTER_HEAD_Z);
        GameObject headSprite = (parent.GetComponent<CharacterSpriteAnimationHelper>()).
                LoadCharacterHeadSprite(characterLookInfo.baseCharacterID, spritePos, Quaternion.identity);
        (parent.GetComponent<CharacterSpriteAnimationHelper>()).InitializeCharacterHeadSprite(headSprite);
        headSprite.transform.parent = parent.transform;

        if (characterLookInfo.headAccessoryID != HeadAccessoryID.none)
        {
            spritePos = pos + new Vector3(0.0f, 0.0f, GHConst.CHARACTERS_HEAD_ACCESSORY_Z);
            GameObject headAccessorySprite = (parent.GetComponent<CharacterSpriteAnimationHelper>()).
                LoadCharacterHeadAccessorySprite(characterLookInfo.headAccessoryID, spritePos, Quaternion.identity);
            (parent.GetComponent<CharacterSpriteAnimationHelper>()).InitializeCharacterHeadAccessorySprite(headAccessorySprite);
            headAccessorySprite.transform.parent = parent.transform;
        }

        if (characterLookInfo.faceAccessoryId != FaceAccessoryID.none)
        {
            spritePos = pos + new Vector3(0.0f, 0.0f, GHConst.CHARACTERS_FACE_ACCESSORY_Z);
            GameObject faceAccessorySprite = (parent.GetComponent<CharacterSpriteAnimationHelper>()).
                LoadCharacterFaceAccessorySprite(characterLookInfo.faceAccessoryId, spritePos, Quaternion.identity);
            (parent.GetComponent<CharacterSpriteAnimationHelper>()).InitializeCharacterFaceAccessorySprite(faceAccessorySprite);
            faceAccessorySprite.transform.parent = parent.transform;
        }

        return parent;
    }

    /// <summary>
    /// Halfway through the respawn, the human player's ragdoll is faded with 0.5.
    /// </summary>
    public void CharacterRespawnHalfwayDone(float timeLeft)
    {
        FadeLatestRagdoll(0.5f);
    }

    /// <summary>
    /// Moves the shared soul to the latest ragdoll head and starts it for this character. With no
    /// recorded head, nothing happens. Because the soul is shared, a later call from another
    /// character retargets it.
    /// </summary>
    public void CreateSoul(float timeLeft)
    {
        if (lastestRagdollHead == null)
        {
            return;
        }

        soul.SetActive(true);
        soul.transform.position = lastestRagdollHead.transform.position;

        soul.GetComponent<CharacterSoulScript>().
            Initialize(gameObject, timeLeft);
    }

    /// <summary>
    /// Bots and objects without a CharacterDirectorO are skipped, since their ragdolls were faded
    /// when fetched. The ragdoll component sits on the parent of the head.
    /// </summary>
    protected void FadeLatestRagdoll(float time)
    {
        if (GetComponent<CharacterDirectorO>() == null || GetComponent<CharacterDirectorO>().isBotFlag)
        {
            return;
        }

        if (lastestRagdollHead != null && lastestRagdollHead.transform.parent.gameObject != null)
        {
            lastestRagdollHead.transform.parent.gameObject.GetComponent<CharacterRagdoll>().FadeRagdoll(time);
        }
    }

    /// <summary>
    /// Creates the holder once, then on every call re-parents it to the sprite helper at its
    /// origin, which undoes the detach done by StopPSEffects. It then re-enables the trail.
    /// </summary>
    protected void StartPSEffects()
    {
        if (AttachPSToThisGO == null)
        {
            AttachPSToThisGO = new GameObject("AttachPSToThisGO");
        }

        AttachPSToThisGO.transform.parent = characterSpriteAnimationHelper.gameObject.transform;
        AttachPSToThisGO.transform.localPosition = Vector3.zero;

        if (trailScript != null)
        {
            trailScript.EnablePS();
        }

    }

    /// <summary>
    /// Detaches the holder so particles and trails already emitted stay in the world, then stops
    /// new emission and the trail fades and disables the trail. Does nothing when no holder exists.
    /// </summary>
    protected void StopPSEffects()
    {
        if (AttachPSToThisGO == null)
        {
            return;
        }

        AttachPSToThisGO.transform.parent = null;

        ParticleSystem[] particleSystems = AttachPSToThisGO.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            particleSystem.enableEmission = false;
        }

        TrailRendererFadeScript[] trailrendererFadeScripts = AttachPSToThisGO.GetComponentsInChildren<TrailRendererFadeScript>();
        foreach (TrailRendererFadeScript trailRenderFadeScript in trailrendererFadeScripts)
        {
            trailRenderFadeScript.Stop();
        }

        if (trailScript != null)
        {
            trailScript.DisablePS();
        }

    }

    /// <summary>
    /// Moves the mount onto the character while keeping the mount's own z, parents it, stops any
    /// go-away animation and raises the accessories by the saddle offset. Storing that offset in
    /// saddleOffsetLastFrame makes Update's first mounted delta zero.
    /// </summary>
    [RPC]
	public void CharacterAnimationGetOnMount()
	{
		Vector3 pos = characterSpriteAnimationHelper.transform.position;
		//Set the z to to wizardEffect Z                   
		pos.z = myMountSprite.transform.position.z;

		myMountSprite.transform.position = pos;

		//Make mount game object is a child of characters game object
        myMountSprite.GetComponent<MountScript>().
            ParentToCharacter(gameObject, characterSpriteAnimationHelper.gameObject);

		//Stop the go away animation
        myMountSprite.GetComponent<MountScript>().StopGoAwayAnimation();

        // offset the saddle of the mounts animation because the characters saddle
        // is higher up otherwise it would look like such a bad match
        Vector3 saddleOffset = myMountSprite.GetComponent<MountScript>().saddlePosition.localPosition;
        saddleOffset.z = 0f;

        CharacterAccessorySpriteHelper[] accessories = GetComponentsInChildren<CharacterAccessorySpriteHelper>();
        foreach (CharacterAccessorySpriteHelper accessorySprite in accessories)
        {
            accessorySprite.SetLocalPosition(accessorySprite.gameObject.transform.localPosition + saddleOffset);
        }

        saddleOffsetLastFrame = saddleOffset;

        // if we are on a hoverboard update it position too
        if (isOnHoverBoard)
        {
            // On a hoverboard, the mount rises one unit and the board is placed one unit above the
            // character, 0.01 further along z than the mount.
            myMountSprite.transform.localPosition += Vector3.up;
            hoverBoardGO.transform.position = transform.position + Vector3.up;
            hoverBoardGO.transform.position = new Vector3(hoverBoardGO.transform.position.x, hoverBoardGO.transform.position.y, myMountSprite.transform.position.z + 0.01f);

        }
	}
    
    /// <summary>
    /// Spawns the mount's disappearance effect at its current spot first, because the mount is then
    /// unparented and moved 5000 units to the left. The accessories return to their initial spots,
    /// plus half a unit on a hoverboard. Otherwise SetLocalPositionToIntitial is given 0.25.
    /// </summary>
    [RPC]
    public void CharacterAnimationGetOffMount()
    {
        // first we check if it has a disappearance PS
        // we need to instantiate it before we do anything else
        GameObject PSPrefab = myMountSprite.GetComponent<MountScript>().mountDestroyPSPrefab;

        if (PSPrefab != null)
        {
            SoundManager.instance.PlaySound(SoundEnum.MountDisappearSound, gameObject);
            Instantiate(PSPrefab, myMountSprite.transform.position, myMountSprite.transform.rotation);
        }

        //Unparent the mount sprite
        myMountSprite.transform.parent = null;

        //Move the sprite out of the way
        myMountSprite.transform.position += Vector3.right * -5000.0f;

        //Stop the go away animation
        myMountSprite.GetComponent<MountScript>().StopGoAwayAnimation();


        if (isOnHoverBoard)
        {
            foreach (CharacterAccessorySpriteHelper accessorySprite in gameObject.GetComponentsInChildren<CharacterAccessorySpriteHelper>())
            {
                accessorySprite.SetLocalPositionToIntitial();
                accessorySprite.transform.localPosition += Vector3.up * 0.5f;
            }

            hoverBoardGO.transform.position = transform.position + Vector3.up * 0.5f;
        }
        else
        {
            foreach (CharacterAccessorySpriteHelper accessorySprite in GetComponentsInChildren<CharacterAccessorySpriteHelper>())
            {
                accessorySprite.SetLocalPositionToIntitial(0.25f);
            }
        }
    }

    /// <summary>
    /// This mount call and the next three go straight to the LWF mount script set in
    /// LoadCharacterLook.
    /// </summary>
    [RPC]
    public void CharacterAnimationMountGoAwaySoon()
    {
        myMountScriptLWF.PlayGoAwayAniamtion();
    }

    public void MountStartAttackAnimation()
    {
        myMountScriptLWF.PlayAttack();
    }

    public void MountStartAttackAnimationOnce()
    {
        myMountScriptLWF.PlayAttackOnce();
    }

    public void MountStopAttackAnimation()
    {
        myMountScriptLWF.StopAttack();
    }

    /// <summary>
    /// Rebuilds the whole look: it destroys the old sprites and loads the body, head and optional
    /// accessory sprites into this character's z band, then the optional trail, the ragdoll prefabs
    /// and pool, and the mount. Resource paths come from enum names: a head accessory becomes
    /// PrefabsRagdolls/AccessoriesHead/ followed by its name and Ragdoll.
    /// </summary>
    [RPC]
    public void LoadCharacterLook(BaseCharacterID baseCharacterID,
                                  ClothID clothID,
                                  HeadAccessoryID headAccessoryID,
                                  FaceAccessoryID faceAccessoryId,
                                  TrailID trailID,
                                  BalloonAccessoryID balloonAccessoryID,
                                  MountID mountID)
    {
        // zOrder has to be set first, because every z below is derived from it.
        zOrder = ClientLogic.instance.GetCharacterZOrder(this.gameObject);

        Vector3 pos = this.transform.position;
        pos.z = zOrder * GHConst.OFFSET_BETWEEN_CHARACTERS_Z;

        characterLookInfo = new CharacterLookInfo( baseCharacterID,
                                                    clothID,
                                                    headAccessoryID,
                                                    faceAccessoryId,
                                                    trailID,
                                                    balloonAccessoryID,
                                                    mountID);

        characterSpriteAnimationHelper.DestroySpriteGameObject();

        // Each part's z is the band base plus a per-part constant. With a zOrder of 2, the body
        // sits at 2 * OFFSET_BETWEEN_CHARACTERS_Z + CHARACTERS_BASE_CHARACTER_Z.
        Vector3 accessoryPosition = pos + new Vector3(0.0f, 0.0f, GHConst.CHARACTERS_BASE_CHARACTER_Z);

        animationBodySpriteGO = characterSpriteAnimationHelper.
            LoadCharacterBodySprite(baseCharacterID, clothID, accessoryPosition, transform.rotation);
        animationBodySpriteGO.transform.parent = characterSpriteAnimationHelper.gameObject.transform;
        characterSpriteAnimationHelper.InitializeCharacterBodySprite(animationBodySpriteGO);

        accessoryPosition = pos + new Vector3(0.0f, 0.0f, GHConst.CHARACTERS_BASE_CHARACTER_HEAD_Z);
        animationHeadSpriteGO = characterSpriteAnimationHelper.
            LoadCharacterHeadSprite(baseCharacterID, accessoryPosition, transform.rotation);
        animationHeadSpriteGO.transform.parent = characterSpriteAnimationHelper.gameObject.transform;
        characterSpriteAnimationHelper.InitializeCharacterHeadSprite(animationHeadSpriteGO);

        if (headAccessoryID != HeadAccessoryID.none)
        {
            accessoryPosition = pos + new Vector3(0.0f, 0.0f, GHConst.CHARACTERS_HEAD_ACCESSORY_Z);
            animationHeadAccessorySpriteGO = characterSpriteAnimationHelper.
                LoadCharacterHeadAccessorySprite(headAccessoryID, accessoryPosition, transform.rotation);
            animationHeadAccessorySpriteGO.transform.parent = characterSpriteAnimationHelper.gameObject.transform;
            characterSpriteAnimationHelper.InitializeCharacterHeadAccessorySprite(animationHeadAccessorySpriteGO);
        }

        if (faceAccessoryId != FaceAccessoryID.none)
        {
            accessoryPosition = pos + new Vector3(0.0f, 0.0f, GHConst.CHARACTERS_FACE_ACCESSORY_Z);
            animationFaceAccessorySpriteGO = characterSpriteAnimationHelper.
                LoadCharacterFaceAccessorySprite(faceAccessoryId, accessoryPosition, transform.rotation);
            animationFaceAccessorySpriteGO.transform.parent = characterSpriteAnimationHelper.gameObject.transform;
            characterSpriteAnimationHelper.InitializeCharacterFaceAccessorySprite(animationFaceAccessorySpriteGO);
        }

        // A trail whose prefab is missing is skipped without an error. The trail uses the fixed
        // CHARACTERS_TRAIL_Z rather than the character's band.
        if (trailID != TrailID.none)
        {
            GameObject trailEffect = null;
            trailEffect = Resources.Load("Prefabs/TrailPS" + trailID) as GameObject;

            Vector3 trailPos = pos;
            trailPos.z = GHConst.CHARACTERS_TRAIL_Z;

            if (trailEffect != null)
            {
                trailEffect = Instantiate(trailEffect, trailPos, Quaternion.identity) as GameObject;
            }

            if (trailEffect != null)
            {
                trailEffect.transform.parent = characterSpriteAnimationHelper.gameObject.transform;

                trailScript = trailEffect.GetComponent<TrailPSScript>();
                if (trailScript != null)
                {
                    trailScript.Initialize(characterStateOPS.characterController);
                }
            }
        }

        fastForwardTrailPSPrefab = Resources.Load("Prefabs/BoostPS1") as GameObject;

        string baseString = baseCharacterID.ToString();

        // Ragdoll prefabs are named after the enum values. Accessory ragdoll prefabs are loaded
        // only for IDs other than none.
        ragdollPrefab =
            Resources.Load("PrefabsRagdolls/Characters/" + baseString + "Ragdoll") as GameObject;

        if (faceAccessoryId != FaceAccessoryID.none)
        {
            ragdollFaceAccessoryPrefab =
                       Resources.Load("PrefabsRagdolls/AccessoriesFace/" + faceAccessoryId + "Ragdoll") as
                           GameObject;
        }

        if (headAccessoryID != HeadAccessoryID.none)
        {
            ragdollHeadAccessoryPrefab =
                Resources.Load("PrefabsRagdolls/AccessoriesHead/" + headAccessoryID + "Ragdoll") as
                    GameObject;
        }

        if (clothID != ClothID.none)
        {
            ragdollClothesAccessoryPrefab =
                Resources.Load("PrefabsRagdolls/AccessoriesClothes/" + clothID + "Ragdoll") as GameObject;
                
        }

        // Each call builds a new pool from the prefabs just loaded.
        InitializeRagdollPool(ragdollPrefab, ragdollHeadAccessoryPrefab, ragdollFaceAccessoryPrefab, ragdollClothesAccessoryPrefab);

        // Find the right mount
        GameObject mountSpritePrefab = Resources.Load("PrefabsMountAnimationSprites/" + mountID.ToString() + "AnimatedSprite") as GameObject;

        // The mount prefab decides whether it is drawn in front of or behind the character. The
        // instance starts parked off-screen, with x and y at -999.
        bool frontOfCharacter = mountSpritePrefab.GetComponent<MountScript>().mountInFrontOfCharacter;

        Vector3 mountPos = Vector3.one * -999f;
        if (frontOfCharacter)
        {
            mountPos.z = zOrder * GHConst.OFFSET_BETWEEN_CHARACTERS_Z + GHConst.CHARACTERS_MOUNT_FRONT_Z;
        }
        else
        {
            mountPos.z = zOrder * GHConst.OFFSET_BETWEEN_CHARACTERS_Z + GHConst.CHARACTERS_MOUNT_BEHIND_Z;
        }

        myMountSprite = GameObject.Instantiate(mountSpritePrefab , mountPos, Quaternion.identity) as GameObject;
        myMountScriptLWF = myMountSprite.GetComponent<MountScriptLWF>();        

        // The mount's minimum and maximum run heights are passed to the sprite helper.
        characterSpriteAnimationHelper.SetMountMinMaxHeight(
            myMountSprite.GetComponent<MountScript>().minRunHeight,
            myMountSprite.GetComponent<MountScript>().maxRunHeight);

        // The director, when there is one, is told the base character.
        CharacterDirectorO deir = gameObject.GetComponent<CharacterDirectorO>();
        if (deir != null)
        {
            deir.SetBaseCharacterID(characterLookInfo.baseCharacterID);
        }

    }

    /// <summary>
    /// Hides the sprites without setting spriteInvisible, so unlike SetCharacterInvisible it does
    /// not start the blink. RevealCharacter is its counterpart.
    /// </summary>
    public void HideCharacter()
    {
        foreach (CharacterAccessorySpriteHelper sprite in GetComponentsInChildren<CharacterAccessorySpriteHelper>())
        {
            sprite.SetSpriteInvisible();
        }
    }

    public void RevealCharacter()
    {
        foreach (CharacterAccessorySpriteHelper sprite in GetComponentsInChildren<CharacterAccessorySpriteHelper>())
        {
            sprite.SetSpriteVisible();
        }
    }

    /// <summary>
    /// Also stops any blink and sets spriteInvisible, which Update turns into the blink on the
    /// first frame outside respawning.
    /// </summary>
    protected void SetCharacterInvisible()
    {
        foreach (CharacterAccessorySpriteHelper sprite in GetComponentsInChildren<CharacterAccessorySpriteHelper>())
        {
            sprite.SetSpriteInvisible();
        }
        spriteInvisible = true;
        doInvincibilityAnimation = false;
    }

    protected void SetCharacterVisible()
    {
        foreach (CharacterAccessorySpriteHelper sprite in GetComponentsInChildren<CharacterAccessorySpriteHelper>())
        {
            sprite.SetSpriteVisible();
        }
        spriteInvisible = false;
        doInvincibilityAnimation = false;
    }

    /// <summary>
    /// Applies one opacity to every accessory sprite found under this object at the time of the
    /// call.
    /// </summary>
    protected void SetCharacterOpacity(float opacity)
    {

        foreach (CharacterAccessorySpriteHelper sprite in GetComponentsInChildren<CharacterAccessorySpriteHelper>())
        {
            sprite.SetOpacity(opacity);
        }
    }

    /// <summary>
    /// Each SetAnimationTo wrapper below forwards to the sprite helper, adding nothing, except the
    /// superdash one.
    /// </summary>
    protected void SetAnimationToCrestJump()
    {
        characterSpriteAnimationHelper.SetAnimationToCrestJump();
    }

    protected void SetAnimationToEndJump()
    {
        characterSpriteAnimationHelper.SetAnimationToEndJump();
    }

    protected void SetAnimationToSoftEndJump()
    {
        characterSpriteAnimationHelper.SetAnimationToSoftEndJump();
    }

    protected void SetAnimationToMounted(float saddleHeight)
    {
        characterSpriteAnimationHelper.SetAnimationToMounted(saddleHeight);
    }

    protected void SetAnimationToRun()
    {
        characterSpriteAnimationHelper.SetAnimationToRun();
    }

    protected void SetAnimationToRun(int iRunType)
    {
        characterSpriteAnimationHelper.SetAnimationToRun(iRunType);
    }

    protected void SetAnimationToStartDoubleJump()
    {
        characterSpriteAnimationHelper.SetAnimationToStartDoubleJump();
    }

    protected void SetAnimationToStartJump()
    {
        characterSpriteAnimationHelper.SetAnimationToStartJump();
    }

    protected void SetAnimationToIdle()
    {
        characterSpriteAnimationHelper.SetAnimationToIdle();
    }

    protected void SetAnimationToFallJump()
    {
        characterSpriteAnimationHelper.SetAnimationToFallJump();
    }

    protected void SetAnimationToFartAttack()
    {
        characterSpriteAnimationHelper.SetAnimationToFartAttack();
    }

    protected void SetAnimationToItemRun()
    {
        characterSpriteAnimationHelper.SetAnimationToItemRun();
    }

    protected void SetAnimationToItemCrestJump()
    {
        characterSpriteAnimationHelper.SetAnimationToItemCrestJump();
    }

    protected void SetAnimationToHoverBoard()
    {
        characterSpriteAnimationHelper.SetAnimationToHoverBoard();
    }

    protected void SetAnimationToTiedUpRun()
    {
        characterSpriteAnimationHelper.SetAniamtionToTiedRun();
    }

    protected void SetAnimationToTiedUpJump()
    {
        characterSpriteAnimationHelper.SetAnimationToTiedJump();
    }
    
    protected void SetAnimationToSlitherRun()
    {
        characterSpriteAnimationHelper.SetAnimationToSlitherRun();
    }

    protected void SetAnimationToSlitherJump()
    {
        characterSpriteAnimationHelper.SetAnimationToSlitherJump();
    }

    protected void SetAnimationToDogRun()
    {
        characterSpriteAnimationHelper.SetAniamtionToDogRun();
    }

    protected void SetAnimationToDogJump()
    {
        characterSpriteAnimationHelper.SetAnimationToDogJump();
    }

    protected void SetAnimationToCast()
    {
        characterSpriteAnimationHelper.SetAnimationToCast();
    }

    protected void SetAnimationToGooWalk()
    {
        characterSpriteAnimationHelper.SetAnimationToGooWalk();
    }

    protected void SetAnimationToGooWalkDiagonal()
    {
        characterSpriteAnimationHelper.SetAnimationToGooWalkDiagonal();
    }

    protected void SetAnimationToCrushed()
    {
        characterSpriteAnimationHelper.SetAnimationToCrushed();
    }

    protected void SetAnimationToHeadTap(int iType)
    {
        characterSpriteAnimationHelper.SetAnimationToHeadTap(iType);
    }

    protected void SetAnimationToHeadTapAnim(int iType)
    {
        characterSpriteAnimationHelper.SetAnimationToHeadTapAnim(iType);
    }

    protected void SetAnimationToBodyTap(int iType)
    {
        characterSpriteAnimationHelper.SetAnimationToBodyTap(iType);
    }

    protected void SetAnimationToBodyTapAnim(int iType)
    {
        characterSpriteAnimationHelper.SetAnimationToBodyTapAnim(iType);
    }

    /// <summary>
    /// Tells the helper only once per dash. Update resets the latch after the dash ends.
    /// </summary>
    protected void SetAnimationToSuperdash()
    {
        if (superDashSet == false)
        {
            characterSpriteAnimationHelper.SetAnimationToSuperDash();
            superDashSet = true;
        }
    }

    /// <summary>
    /// Adds percentageMinimumRunAnimationFPS as the helper's third argument.
    /// </summary>
    protected void UpdateRunSpeed(float currentSpeed, float topSpeed)
    {
        characterSpriteAnimationHelper.UpdateRunSpeed(currentSpeed, topSpeed, percentageMinimumRunAnimationFPS);
    }

}

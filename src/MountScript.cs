/*
 * Drives a mount sprite that rides with a character. Nothing runs until ParentToCharacter attaches
 * the mount and fetches the character's state and animation components, because Update returns
 * early while either is null. Each frame, Update optionally fades opacity up and down for the
 * go-away effect. It then compares this frame's grounded flag and velocity with the stored values
 * from last frame to call a jump, crest, double-jump, landing or run hook. The hooks here are
 * empty, and subclasses implement them.
 */
using UnityEngine;

public class MountScript : MonoBehaviour
{
    public Transform saddlePosition;    //The position where the character will be.
    public GameObject mountDestroyPSPrefab;
    public bool mountInFrontOfCharacter = false;
    public MountID mountID = MountID.none;

    public float maxRunHeight { get; protected set; }    //How high the mount sprite goes when it's running
    public float minRunHeight { get; protected set; }    //How low the mount sprite goes when it's running

    protected CharacterStateOPS characterStateOPS;
    protected CharacterAnimationOP characterAnimationOP;
    /// <summary>
    /// Last frame's values, used to detect edges such as leaving the ground or landing.
    /// </summary>
    protected Vector2 velocityLastFrame = Vector2.zero;
    protected bool groundedLastFrame = false;
    /// <summary>
    /// The lowest opacity the go-away fade reaches before it rises again.
    /// </summary>
    public float goAwayAnimationFadeValue = 0.7f;
    /// <summary>
    /// Opacity change per second. At 0.05, fading from 1 down to 0.7 takes 6 seconds, and coming
    /// back up takes another 6.
    /// </summary>
    public float goAwayAnimationFadeRate = 0.05f;
    protected bool doGoAwayAnimation = false;
    protected bool fadingDown = true;
    protected float currentOpacity = 1f;
    /// <summary>
    /// Set by the first double jump in the air and cleared on landing, so the double-jump hook
    /// fires once per airtime.
    /// </summary>
    protected bool hasDoubleJumped = false;
    protected bool hasPlayedAttack = false;

    protected virtual void Start()
    {
    }

    public virtual void ParentToCharacter(GameObject characterGO, GameObject characterSpriteGO)
    {
        // The mount becomes a child of the character's sprite object and moves with it.
        transform.parent = characterSpriteGO.transform;
        characterStateOPS = characterGO.GetComponent<CharacterStateOPS>();
        characterAnimationOP = characterGO.GetComponent<CharacterAnimationOP>();
    }

    protected virtual void Update()
    {


		// Skips everything, including the fade, until ParentToCharacter has run.
		if(characterStateOPS == null || characterAnimationOP == null)
			return;
		
        //Fade Opcacity Calc
        if (doGoAwayAnimation)
        {
            // Opacity ping-pongs between goAwayAnimationFadeValue and 1, with each bound clamped
            // exactly before the direction flips.
            if (fadingDown)
            {
                currentOpacity -= goAwayAnimationFadeRate * Time.deltaTime;
                if(currentOpacity <= goAwayAnimationFadeValue)
                {
                       fadingDown = false;
                       currentOpacity = goAwayAnimationFadeValue;
                }
                SetOpacity(currentOpacity);
            }
            else 
            {
                currentOpacity += goAwayAnimationFadeRate * Time.deltaTime;
                if (currentOpacity >= 1f)
                {
					fadingDown = true;
                    currentOpacity = 1f;
                }
                SetOpacity(currentOpacity);
            }
       }

        Vector2 velocity = characterStateOPS.GetVelocity();
        bool grounded = characterStateOPS.characterController.isGrounded;
        // On the frame the character leaves the ground, rising means a jump. Otherwise it walked
        // off an edge and goes straight to the crest hook.
        if (!grounded && groundedLastFrame)
        {
            if (velocity.y > 0)
            {
                PlayStartJump();
                SoundManager.instance.PlaySound(SoundEnum.MountJumpSound, gameObject);
            }
            else
            {
                PlayCrestJump();
            }
        }
        else if (!grounded && !groundedLastFrame)
        {
            // A rise in upward speed while already airborne is taken as a second jump impulse.
            if ((velocity.y > velocityLastFrame.y) && !hasDoubleJumped)
            {
                PlayStartDoubleJump();
                hasDoubleJumped = true;
                SoundManager.instance.PlaySound(SoundEnum.MountDoubleJumpSound, gameObject);
            }
            else if ((velocityLastFrame.y >= 1f && velocity.y < 1f) && !hasDoubleJumped)
            {
                PlayCrestJump();
            }
        }
        else if (!groundedLastFrame && grounded)
        {
            // Landing clears the double-jump flag for the next airtime.
            PlayEndJump();
            hasDoubleJumped = false;
            SoundManager.instance.PlaySound(SoundEnum.MountLandSound, gameObject);
        }
        else if (velocity.x > 0f && grounded)
        {
            PlayRun();
        }

        // Must stay after the comparisons above, which need last frame's values.
        velocityLastFrame = velocity;
        groundedLastFrame = grounded;
    }

    public virtual void PlayAnimationOnce(MountScriptLWF.MountAnimations animation, bool isAttack)
    {

    }
    public virtual void PlayAnimationLooped(MountScriptLWF.MountAnimations animation, bool isAttack)
    {

    }
    protected virtual void PlayStartJump()
    {

    }
    protected virtual void PlayCrestJump()
    {

    }
    protected virtual void PlayStartDoubleJump()
    {

    }
    protected virtual void PlayEndJump()
    {

    }
    protected virtual void SetOpacity(float opacity)
    {

    }
    protected virtual void PlayRun()
    {

    }
    public virtual void PlayAttack()
    {

    }
    public virtual void PlayAttackOnce()
    {
    }
    public virtual void StopAttack()
    {

    }
    /// <summary>
    /// Only sets the flag. The fade itself runs in Update.
    /// </summary>
    public void PlayGoAwayAniamtion()
    {
        doGoAwayAnimation = true;
    }
    /// <summary>
    /// The base leaves opacity wherever the fade stopped. Subclasses may restore it.
    /// </summary>
    public virtual void StopGoAwayAnimation()
    {
        doGoAwayAnimation = false;
    }
}

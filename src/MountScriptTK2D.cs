/*
 * Drives mount animation through a tk2dAnimatedSprite found on this object or its children. Start
 * resolves the clip ids by name. DefaultClipId serves as the current-clip state that lets some
 * hooks skip restarting a clip that is already playing. Landing subscribes a completion handler
 * that switches to Run once the EndJump clip finishes.
 */
using UnityEngine;

public class MountScriptTK2D : MountScript
{
    protected tk2dAnimatedSprite mountAnimationSprite;
    public int currentClipID { get; private set; }
    protected int runClipID;
    protected int startJumpClipID;
    protected int crestJumpClipID;
    protected int endJumpClipID;
    protected int mountedClipID;
    protected int startDoubleJumpClipID;

    protected override void Start()
    {
        base.Start();

        // The search includes this object itself as well as its children.
        mountAnimationSprite = this.gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
        if (mountAnimationSprite == null)
        {
            // Only logs. When the sprite is missing, the next line then throws a
            // NullReferenceException.
            Debug.LogError("Character Animation can not find tk2dAnimatedSprite");
        }

        currentClipID = mountAnimationSprite.DefaultClipId;

        // The clips must use exactly these names.
        runClipID = mountAnimationSprite.GetClipIdByName("Run");
        startJumpClipID = mountAnimationSprite.GetClipIdByName("StartJump");
        crestJumpClipID = mountAnimationSprite.GetClipIdByName("CrestJump");
        endJumpClipID = mountAnimationSprite.GetClipIdByName("EndJump");
        startDoubleJumpClipID = mountAnimationSprite.GetClipIdByName("StartDoubleJump");
    }

    protected override void SetOpacity(float opacity)
    {
        // Requires a CharacterAccessorySpriteHelper on the same object.
        GetComponent<CharacterAccessorySpriteHelper>().SetOpacity(opacity);
    }

    protected override void PlayStartJump()
    {
        // Unlike the crest and landing hooks, this restarts the clip on every call.
        mountAnimationSprite.DefaultClipId = startJumpClipID;
        mountAnimationSprite.Play();
    }
    protected override void PlayCrestJump()
    {
        if (mountAnimationSprite.DefaultClipId != crestJumpClipID)
        {
            mountAnimationSprite.DefaultClipId = crestJumpClipID;
            mountAnimationSprite.Play();
        }
    }
    protected override void PlayStartDoubleJump()
    {
        mountAnimationSprite.DefaultClipId = startDoubleJumpClipID;
        mountAnimationSprite.Play();
    }
    protected override void PlayEndJump()
    {
        if (mountAnimationSprite.DefaultClipId != endJumpClipID)
        {
            mountAnimationSprite.DefaultClipId = endJumpClipID;
            mountAnimationSprite.Play();
            // Removing before adding keeps at most one subscription, even if this runs again.
            mountAnimationSprite.animationCompleteDelegate -= SetToRunningAfterLanding;
            mountAnimationSprite.animationCompleteDelegate += SetToRunningAfterLanding;
        }
    }
    protected override void PlayRun()
    {
        // Run never interrupts EndJump, and leaves it for the completion handler to replace.
        if (mountAnimationSprite.DefaultClipId != runClipID && mountAnimationSprite.DefaultClipId != endJumpClipID)
        {
            mountAnimationSprite.DefaultClipId = runClipID;
            mountAnimationSprite.Play();
        }
    }

    public void SetToRunningAfterLanding(tk2dAnimatedSprite sprite, int clip)
    {
        // Removes itself before checking, so when a clip other than EndJump completes, the handler
        // ends without switching to Run.
        mountAnimationSprite.animationCompleteDelegate -= SetToRunningAfterLanding;
        if (clip != endJumpClipID)
        {
            return;
        }
        mountAnimationSprite.DefaultClipId = runClipID;
        mountAnimationSprite.Play();
    }
}

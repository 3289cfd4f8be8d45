/*
 * On the server, a coroutine repeats a boost cycle for as long as the object is active. Each cycle
 * broadcasts DoBoost with a random length, waits that long, broadcasts StopBoost, then pauses
 * briefly. On every peer, DoBoost and StopBoost add a speed modifier, turn the particles and sound
 * on or off, and play a one-shot mount animation. A completion handler then swaps that animation
 * for a looped one. On destroy, the particle systems are detached so they can finish, and a
 * deceleration modifier is applied.
 */
using UnityEngine;
using System.Collections;

public class BeeMountScript : GenericMountScript {

    public ParticleSystem boostPS;
    public ParticleSystem boostHeadPS;
    public AudioSource boostSound;
    protected float deceleration = -4f;

    protected override void Start()
    {
        destroyTimer = MountTotalDuration;

        if(uLink.Network.isClient && creationSound != null)
        {
            SoundManager.instance.PlaySound(creationSound, gameObject);
        }

        // Only the server runs the cycle, and clients follow it through the RPCs. Each boost
        // length is picked once and then broadcast, so every peer uses the same value.
        if (uLink.Network.isServer)
            StartCoroutine(RepeatedBoost());
    }

    IEnumerator RepeatedBoost()
    {
        while (gameObject.activeSelf)
        {
            // The boost lasts between half and one and a half times MountAttackDuration. For
            // example, a duration of 2 gives a boost of 1 to 3 seconds.
            float boostTime = MountAttackDuration * Random.Range(.5f, 1.5f);
            this.uLinkNetworkView().RPC("DoBoost", uLink.RPCMode.All, boostTime);

            yield return new WaitForSeconds(boostTime);

            this.uLinkNetworkView().RPC("StopBoost", uLink.RPCMode.All);

            // After each boost there is a gap of 0.3 to 0.5 seconds before the next one.
            yield return new WaitForSeconds(Random.Range(0.3f, 0.5f));
        }
    }

    [RPC]
    public void DoBoost(float boostTime)
    {
        // The last argument is the boostTime the server waits before sending StopBoost.
        ownerStateOPS.AddSpeedModifier(ModifierType.Mount, MountBoostAmount, 1000f, boostTime);
        if (ownerAnimationOP != null)
        {
            // The handler is subscribed before the one-shot Special1 starts. When Special1
            // completes, the handler switches to looped Special2 and unsubscribes itself, so it
            // fires only once.
            ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate += SetToBoostedRunAnimation;
            ownerAnimationOP.myMountScriptLWF.PlayAnimationOnce(MountScriptLWF.MountAnimations.Special1, true);
        }

        if (boostPS != null)
            boostPS.enableEmission = true;


        if (boostHeadPS != null)
            boostHeadPS.enableEmission = true;

        // Sound starts only when all sound isn't muted, but StopBoost stops it regardless.
        if (boostSound != null && !SoundManager.instance.IsAllSoundMuted())
        {
            boostSound.Play();
        }
    }

    [RPC]
    public void StopBoost()
    {
        // The same negative modifier that OnDestroy applies, given 0.2 as its last argument.
        ownerStateOPS.AddSpeedModifier(ModifierType.Mount, deceleration, -1000f, 0.2f);

        if (ownerAnimationOP != null)
        {
            // Special3 plays once, then SetToRunAnimation loops Run and removes itself.
            ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate += SetToRunAnimation;
            ownerAnimationOP.myMountScriptLWF.PlayAnimationOnce(MountScriptLWF.MountAnimations.Special3, true);
        }
        if(boostPS != null)
            boostPS.enableEmission = false;

        if(boostHeadPS != null)
            boostHeadPS.enableEmission = false;

        if(boostSound != null)
            boostSound.Stop();

    }

    protected void SetToBoostedRunAnimation(int startFrame, int endFrame)
    {
        if (ownerAnimationOP != null)
        {
            ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate -= SetToBoostedRunAnimation;
            ownerAnimationOP.myMountScriptLWF.PlayAnimationLooped(MountScriptLWF.MountAnimations.Special2, true);
        }
    }
    protected void SetToRunAnimation(int startFrame, int endFrame)
    {
        if (ownerAnimationOP != null)
        {
            ownerAnimationOP.myMountScriptLWF.lwfSprite.animationCompleteDelegate -= SetToRunAnimation;
            ownerAnimationOP.myMountScriptLWF.PlayAnimationLooped(MountScriptLWF.MountAnimations.Run, false);
        }
    }

    public override void DestroyThisWeapon()
    {
        // StopPS goes only to other peers, and is sent before the base destroy runs.
        this.uLinkNetworkView().RPC("StopPS", uLink.RPCMode.Others);
        base.DestroyThisWeapon();
    }

    [RPC]
    public void StopPS()
    {
         if(boostPS != null)
         {
            // Unparenting keeps the particle system alive when the mount is destroyed. Emission
            // stops, and DestroyThisTimed removes the object after 2 seconds so the particles
            // already emitted can fade out.
            boostPS.transform.parent = null;
            boostPS.enableEmission = false;
            boostPS.gameObject.AddComponent<DestroyThisTimed>().DestroyTime = 2f;
         }

        if(boostHeadPS != null)
        {
            boostHeadPS.transform.parent = null;
            boostHeadPS.enableEmission = false;
            boostHeadPS.gameObject.AddComponent<DestroyThisTimed>().DestroyTime = 2f;
        }
    }

    public override void OnDestroy()
    {
        // Destroying the mount applies the same deceleration as StopBoost, even if a boost is
        // still running.
        ownerStateOPS.AddSpeedModifier(ModifierType.Mount, deceleration, -1000f, 0.2f);
        base.OnDestroy();
    }
}

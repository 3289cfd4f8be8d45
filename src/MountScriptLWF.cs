/*
 * Loads per-mount LWF frame data from text resources into static tables keyed by MountID.
 * LoadAllAnimationInfos has to run before any instance's Awake, which reads those tables. Each
 * instance picks up its mount's clip ranges, sprite offset, per-frame saddle positions and run
 * heights. Each frame it moves the saddle to match the sprite's frame. The MountScript hooks
 * become LWF clips played by start frame and count. currentAnimation tracks what is playing: while
 * it is Attack, the movement hooks do nothing, and one-shot clips chain into looped ones through
 * self-removing completion handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MountScriptLWF : MountScript
{
    /// <summary>
    /// The flags file refers to these by name, and those names are resolved through GetEnum.
    /// </summary>
    public enum MountAnimations {none = -1, CrestJump = 1, EndJump = 2, FallJump = 3, Run = 5, SoftEndJump = 6, StartDoubleJump = 7, StartJump = 8, Attack = 9, Special1 = 10, Special2 = 11, Special3 = 12, Special4 = 13};
    public LWFPlayerAnimatedSprite lwfSprite;

    /// <summary>
    /// The frame range of one clip. A lookup that misses gives the default, with startFrame and
    /// frameCount both 0.
    /// </summary>
    public struct LWFAnimationInfo
    {
        public MountAnimations animation;
        public int startFrame;
        public int frameCount;
        public LWFAnimationInfo(MountAnimations ani, int strt, int cnt) {animation = ani; startFrame = strt; frameCount = cnt;}
    }

    protected float animationTick = 0f;
    /// <summary>
    /// Taken from allLWFSpriteOffsets in Awake and applied as the local position in
    /// ParentToCharacter.
    /// </summary>
    public Vector3 lwfSpriteOffset = Vector3.zero;

    /// <summary>
    /// Points at the shared static dictionary for this mount, so it is not a per-instance copy.
    /// </summary>
    protected Dictionary<MountAnimations, LWFAnimationInfo> animations;
    /// <summary>
    /// Saddle position for each sprite frame number, already scaled to world units.
    /// </summary>
    public Dictionary<int, Vector2> saddlePositions;

    protected MountAnimations currentAnimation = MountAnimations.none;

    public static Dictionary<MountID, Dictionary<MountAnimations, LWFAnimationInfo>> allMountAnimations;
    public static Dictionary<MountID, Vector3> allLWFSpriteOffsets;
    public static Dictionary<MountID, Dictionary<int, Vector2>> allSaddlePositions;
    public static Dictionary<MountID, float> allMinHeights;
    public static Dictionary<MountID, float> allMaxHeights;

    public static void LoadAllAnimationInfos()
    {
        // Includes MountID.none, for which both loaders return null.
        MountID[] mounts = (MountID[])System.Enum.GetValues(typeof(MountID));

        // New tables replace the old ones, so calling this again reloads everything from the
        // resources.
        allMountAnimations = new Dictionary<MountID, Dictionary<MountAnimations, LWFAnimationInfo>>();
        allLWFSpriteOffsets = new Dictionary<MountID, Vector3>();
        allSaddlePositions = new Dictionary<MountID, Dictionary<int, Vector2>>();
        allMaxHeights = new Dictionary<MountID, float>();
        allMinHeights = new Dictionary<MountID, float>();


        foreach(MountID mount in mounts)
        {
            // A null result from a missing file is still stored under that key. Loading the
            // animations also fills allLWFSpriteOffsets as a side effect.
            if(allMountAnimations.ContainsKey(mount) == false)
                allMountAnimations.Add(mount, LoadAnimationInfoDictionary(mount, allLWFSpriteOffsets));
            if (allSaddlePositions.ContainsKey(mount) == false)
                allSaddlePositions.Add(mount, LoadSaddleInfoDictionary(mount, allMaxHeights, allMinHeights));
        }
    }

    protected static Dictionary<MountAnimations, LWFAnimationInfo> LoadAnimationInfoDictionary(MountID mountID, 
                                                                                               Dictionary<MountID, Vector3> allLWFSpriteOffsets)
    {
        if (mountID == MountID.none)
            return null;

        Dictionary<MountAnimations, LWFAnimationInfo> toReturn = new Dictionary<MountAnimations, LWFAnimationInfo>();


        // Resources path of the form LWFSprites/Mounts/<id>/<id>LWF_flags.
        string charPath = "LWFSprites/Mounts/" + mountID + "/" + mountID + "LWF_flags";
        TextAsset xmlSource = (TextAsset)Resources.Load(charPath, typeof(TextAsset));
        if (xmlSource == null)
        {
            Debug.LogWarning("Can't load Mount Animation Flag File <" + mountID + ">.");
            return null;
        }

        string allDataString = xmlSource.text;
        string[] rows = allDataString.Split('\n');

        // The first two rows hold the sprite X and Y offsets in their second column. A file with
        // fewer than two rows throws here.
        string[] firstTwo = GHTool.ParseRow(rows[0]);
        string[] secondTwo = GHTool.ParseRow(rows[1]);
        double xdub = System.Convert.ToDouble(firstTwo[1]);
        double ydub = System.Convert.ToDouble(secondTwo[1]);
        float spriteOffsetX = (float)xdub;
        float spriteOffsetY = (float)ydub;
        // X is halved and negated, and Y is left as is, then both are scaled by 1/32. For example,
        // file values 64 and 16 give an offset of (-1, 0.5, 0).
        spriteOffsetX /= -2f;
        float LWFAdjuster = 1f / 32f;
        Vector3 offset = new Vector3(spriteOffsetX, spriteOffsetY, 0f) * LWFAdjuster;
        // Add throws on a repeated key. The tables are rebuilt on each load, so each mount is
        // added once.
        allLWFSpriteOffsets.Add(mountID, offset);

        //convert the rows to dictionary strings
        for (int j = 2; j < rows.Length; j++)
        {
            string row = rows[j];
            if (row.Trim() == string.Empty)
                continue;
            string[] valuesInRow = GHTool.ParseRow(row);

            string animationString = valuesInRow[0].Trim();
            // Names that aren't MountAnimations members are logged and skipped.
            object convertedObj = GetEnum(typeof(MountAnimations), animationString);
            if (convertedObj == null)
            {
                Debug.LogWarning(animationString + " is not found in MountAnimations");
                continue;
            }
            MountAnimations animation = (MountAnimations)(int)convertedObj;
            int startFrame = System.Convert.ToInt32(valuesInRow[1]);
            int frameCount = System.Convert.ToInt32(valuesInRow[2]);
            LWFAnimationInfo animationInfo = new LWFAnimationInfo(animation, startFrame, frameCount);

            // If a name appears twice, the first row wins.
            if(toReturn.ContainsKey(animation) == false)
                toReturn.Add(animation, animationInfo);
        }

        return toReturn;
    }

    protected static Dictionary<int, Vector2> LoadSaddleInfoDictionary(MountID mountID, 
                                                                       Dictionary<MountID, float> allMaxHeights,
                                                                       Dictionary<MountID, float> allMinHeights)
    {
        if (mountID == MountID.none)
            return null;

        // The rider flags file has no header. Each row is a frame number followed by the saddle X
        // and Y.
        string charPath = "LWFSprites/Mounts/" + mountID + "/" + mountID + "_riderFlags";
        TextAsset xmlSource = (TextAsset)Resources.Load(charPath, typeof(TextAsset));
        if (xmlSource == null)
        {
            Debug.LogWarning("Can't load Mount Tracking Flag File <" + mountID + ">.");
            return null;
        }

        string allDataString = xmlSource.text;
        string[] rows = allDataString.Split('\n');
        float adjuster = 1f / 32f;
        // Seeds for the min/max scan. If no row is read, the stored minimum stays float.MaxValue
        // and the maximum stays float.MinValue.
        float lowestPoint = float.MaxValue;
        float highestPoint = float.MinValue;

        Dictionary<int, Vector2> allPositions = new Dictionary<int, Vector2>();

        //convert the rows to dictionary strings
        for (int j = 0; j < rows.Length; j++)
        {
            string row = rows[j];
            if (row.Trim() == string.Empty)
                continue;
            string[] valuesInRow = GHTool.ParseRow(row);

            int frameNo = System.Convert.ToInt32(valuesInRow[0]);
            double xdub = System.Convert.ToDouble(valuesInRow[1]);
            double ydub = System.Convert.ToDouble(valuesInRow[2]);
            Vector2 position = new Vector2((float)xdub, (float)ydub);
            // Scaled by 1/32 like the sprite offset, so (32, 64) becomes (1, 2).
            position *= adjuster;
            if (j == 0)
            {
                lowestPoint = position.y;
                highestPoint = position.y;
            }

            // For a repeated frame number, the first position is kept and later ones are ignored,
            // including for the height range.
            if(allPositions.ContainsKey(frameNo) == false)
            {
                allPositions.Add(frameNo, position);
                if(position.y > highestPoint)
                {
                    highestPoint = position.y;
                }
                if(position.y < lowestPoint)
                {
                    lowestPoint = position.y;
                }
            }
        }

        // Scaled y extremes across all frames, later read as minRunHeight and maxRunHeight.
        allMinHeights.Add(mountID, lowestPoint);
        allMaxHeights.Add(mountID, highestPoint);


        return allPositions;
    }

    /// <summary>
    /// Only exact, case-sensitive member names pass IsDefined. A numeric string such as "9" returns
    /// null.
    /// </summary>
    public static object GetEnum(Type enumType, String value1)
    {
        // Checks for valid enum name in the given enum type
        if(Enum.IsDefined(enumType, value1))
        {
            // parse argument string into the enum type and return it
           return Enum.Parse(enumType, value1);
        }
        return null;
    }

    /// <summary>
    /// A missing clip gives a zeroed info struct instead of an error. A null animations dictionary
    /// throws.
    /// </summary>
    protected LWFAnimationInfo GetLWFAnimationInfo(MountAnimations anim)
    {
        LWFAnimationInfo toReturn;
        animations.TryGetValue(anim, out toReturn);
        return toReturn;
    }

    /// <summary>
    /// The static tables must already be loaded. TryGetValue misses leave null dictionaries, a zero
    /// offset and zero heights.
    /// </summary>
    protected void SetThisAnimationInfo()
    {
        allMountAnimations.TryGetValue(mountID, out animations);
        allLWFSpriteOffsets.TryGetValue(mountID, out lwfSpriteOffset);
        allSaddlePositions.TryGetValue(mountID, out saddlePositions);

        float toReturn;
        allMaxHeights.TryGetValue(mountID, out toReturn);
        maxRunHeight = toReturn;
        allMinHeights.TryGetValue(mountID, out toReturn);
        minRunHeight = toReturn;
    }

    /// <summary>
    /// Places the saddle at frame 1's position, keeping its own z. If frame 1 is absent, the saddle
    /// goes to (0, 0).
    /// </summary>
    protected void Awake()
    {
        SetThisAnimationInfo();
        Vector2 startingPosition = Vector2.zero;
        saddlePositions.TryGetValue(1, out startingPosition);
        Vector3 roundedStartPos = new Vector3(startingPosition.x, startingPosition.y, saddlePosition.localPosition.z);

        saddlePosition.localPosition = roundedStartPos;
    }

    /// <summary>
    /// After parenting, the mount sits at the offset from the flags file in the sprite's local
    /// space, keeping its own z.
    /// </summary>
    public override void ParentToCharacter(GameObject characterGO, GameObject characterSpriteGO)
    {
        base.ParentToCharacter(characterGO, characterSpriteGO);
        Vector3 position = lwfSpriteOffset;
        position.z = transform.localPosition.z;
        transform.localPosition = position;
    }


    /// <summary>
    /// If the sprite isn't ready yet, the attack is deferred to a coroutine.
    /// </summary>
    public void TryPlayAttack()
    {
        hasPlayedAttack = false;
        if(lwfSprite.IsInitialized() == false)
        {
            StartCoroutine(PlayAttackAfterStart());
        }
        else
        {
            PlayAttack();
        }
    }
    protected IEnumerator PlayAttackAfterStart()
    {
        // Checks only once. After a single 0.1 second wait, PlayAttack runs whether or not the
        // sprite is initialized.
        if(lwfSprite.IsInitialized() == false)
        {
            yield return new WaitForSeconds(.1f);
        }
        PlayAttack();
    }

    protected override void SetOpacity(float opacity)
    {
        if (lwfSprite == null)
            return;

        // Reading .material gives this renderer its own material instance, so only the alpha of
        // this sprite changes.
        Color spriteColor = lwfSprite.GetComponent<MeshRenderer>().material.color;
        spriteColor.a = opacity;

        lwfSprite.GetComponent<MeshRenderer>().material.color = spriteColor;
    }

    public override void StopGoAwayAnimation()
    {
        base.StopGoAwayAnimation();
        // Restores full opacity when the go-away fade stops partway.
        SetOpacity(1f);
    }

    protected override void Update()
    {
        // While unparented, neither the saddle tracking nor the base jump logic runs.
        if (transform.parent == null)
            return;

        // The saddle follows the sprite's current frame. Frames with no entry leave it where it
        // was.
        int frameNo = lwfSprite.frameNo;
        if(saddlePositions.ContainsKey(frameNo) == true)
        {
            Vector2 newPosition  = Vector2.zero;
            saddlePositions.TryGetValue(frameNo, out newPosition);
            Vector3 roundedStartPos = new Vector3(newPosition.x, newPosition.y, saddlePosition.localPosition.z);

            saddlePosition.localPosition = roundedStartPos;
        }

        base.Update();
    }

    public void SetToFallingAfterCrest(int startFrame, int endFrame)
    {
        // Removes itself first so it fires once. It moves to FallJump only if the crest is still
        // the current animation, which means nothing replaced it meanwhile.
        lwfSprite.animationCompleteDelegate -= SetToFallingAfterCrest;
        if (currentAnimation != MountAnimations.CrestJump)
            return;
        if (currentAnimation == MountAnimations.Attack)
            return;

        currentAnimation = MountAnimations.FallJump;
        PlayClipLooped(MountAnimations.FallJump);
    }

    public void SetToFallingAfterDoubleJump(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToFallingAfterDoubleJump;
        if (currentAnimation != MountAnimations.StartDoubleJump)
            return;
        if (currentAnimation == MountAnimations.Attack)
            return;

        currentAnimation = MountAnimations.FallJump;
        PlayClipLooped(MountAnimations.FallJump);
    }

    /// <summary>
    /// Either landing clip leads into looped Run, and any other current animation leaves things
    /// unchanged.
    /// </summary>
    public void SetToRunningAfterLanding(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToRunningAfterLanding;
        if (currentAnimation != MountAnimations.EndJump && currentAnimation != MountAnimations.SoftEndJump)
            return;
        if (currentAnimation == MountAnimations.Attack)
            return;

        currentAnimation = MountAnimations.Run;
        PlayClipLooped(MountAnimations.Run);
    }
    /// <summary>
    /// Switches unconditionally, so this also clears the Attack state set by PlayAttackOnce.
    /// </summary>
    public void SetToRunningAfterCurrentAnimation(int startFrame, int endFrame)
    {
        lwfSprite.animationCompleteDelegate -= SetToRunningAfterCurrentAnimation;
        currentAnimation = MountAnimations.Run;
        PlayClipLooped(MountAnimations.Run);
    }

    public override void PlayAnimationOnce(MountScriptLWF.MountAnimations animation, bool isAttack)
    {
        // With isAttack, the state becomes Attack while the given clip plays, and the movement
        // hooks stay blocked until StopAttack or a completion handler changes it.
        currentAnimation = isAttack ? MountAnimations.Attack : animation;
        PlayClipOnce(animation);
    }
    public override void PlayAnimationLooped(MountScriptLWF.MountAnimations animation, bool isAttack)
    {
        // A state of Attack rarely equals the requested clip, so repeated calls with isAttack
        // restart the loop each time.
        if (currentAnimation == animation)
            return;
        currentAnimation = isAttack ? MountAnimations.Attack : animation;
        PlayClipLooped(animation);
    }

    protected override void PlayStartJump()
    {
        if (currentAnimation == MountAnimations.Attack)
            return;

        currentAnimation = MountAnimations.StartJump;
        // No completion handler is set here. The crest comes from the velocity check in
        // MountScript.Update.
        PlayClipOnce(MountAnimations.StartJump);
    }
    protected override void PlayCrestJump()
    {
        // The guard prevents restarting the crest and stacking extra subscriptions of
        // SetToFallingAfterCrest.
        if (currentAnimation == MountAnimations.CrestJump ||
            currentAnimation == MountAnimations.Attack)
            return;

        currentAnimation = MountAnimations.CrestJump;
        PlayClipOnce(MountAnimations.CrestJump);
        lwfSprite.animationCompleteDelegate += SetToFallingAfterCrest;
    }
    protected override void PlayStartDoubleJump()
    {
        if (currentAnimation == MountAnimations.Attack ||
            currentAnimation == MountAnimations.StartDoubleJump)
            return;

        currentAnimation = MountAnimations.StartDoubleJump;
        PlayClipOnce(MountAnimations.StartDoubleJump);
        lwfSprite.animationCompleteDelegate += SetToFallingAfterDoubleJump;
    }
    protected override void PlayEndJump()
    {
        if (currentAnimation == MountAnimations.EndJump ||
            currentAnimation == MountAnimations.Attack)
            return;

        currentAnimation = MountAnimations.EndJump;
        PlayClipOnce(MountAnimations.EndJump);
        lwfSprite.animationCompleteDelegate += SetToRunningAfterLanding;
    }
    protected override void PlayRun()
    {
        // Run waits while a landing clip plays, because SetToRunningAfterLanding switches to it
        // when the clip completes.
        if (currentAnimation == MountAnimations.Run ||
            currentAnimation == MountAnimations.EndJump ||
            currentAnimation == MountAnimations.SoftEndJump ||
            currentAnimation == MountAnimations.Attack)
            return;

        currentAnimation = MountAnimations.Run;
        PlayClipLooped(MountAnimations.Run);
    }
    public override void PlayAttack()
    {
        if (currentAnimation == MountAnimations.Attack)
            return;

        currentAnimation = MountAnimations.Attack;
        // The looped attack lasts until StopAttack releases the state.
        PlayClipLooped(MountAnimations.Attack);
    }
    public override void PlayAttackOnce()
    {
        if (currentAnimation == MountAnimations.Attack)
            return;

        // When the one-shot attack completes, the handler returns the mount to looped Run.
        lwfSprite.animationCompleteDelegate += SetToRunningAfterCurrentAnimation;

        currentAnimation = MountAnimations.Attack;
        PlayClipOnce(MountAnimations.Attack);
    }

    public override void StopAttack()
    {
        // Setting none, rather than Run, lets the next hook call start its clip, since no guard
        // matches none.
        if (currentAnimation == MountAnimations.Attack)
            currentAnimation = MountAnimations.none;
    }

    protected void PlayClipOnce(MountAnimations anim)
    {
        LWFAnimationInfo animInfo = GetLWFAnimationInfo(anim);
        // A clip missing from the flags file is played as start 0 with a count of 0.
        lwfSprite.PlayClipOnce(animInfo.startFrame, animInfo.frameCount);
    }
    protected void PlayClipLooped(MountAnimations anim)
    {
        LWFAnimationInfo animInfo = GetLWFAnimationInfo(anim);
        lwfSprite.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
    }
}

/*
 * Drives a tk2d animated sprite through a character's run, jump, landing, mount and idle clips. It
 * looks up each clip ID by name once, then switches clips by setting DefaultClipId and calling
 * Play. InitializeCharacterBodySprite must run on the sprite from LoadCharacterBodySprite before
 * any SetAnimationTo call, because the IDs and the base run rate are captured there. Timed
 * hand-offs use animationCompleteDelegate: the crest and double-jump clips lead to falling, and
 * the landing clips lead to running. Each handler removes itself and acts only if its clip is
 * still the default.
 */
using UnityEngine;

public class CharacterSpriteAnimationHelperTK2D : CharacterSpriteAnimationHelper {
	public tk2dAnimatedSprite characterAnimationSprite;

	protected int runClipID;
	protected int startJumpClipID;
	protected int crestJumpClipID;
	protected int endJumpClipID;
	protected int softEndJumpClipID;
	protected int mountedClipID;
	protected int startDoubleJumpClipID;
	protected int idleClipID;
	protected int fallJumpID;

	/// <summary>
	/// The run clip's authored frame rate, which UpdateRunSpeed treats as the rate at top speed.
	/// </summary>
	protected float runClipFPS;

	protected override void Awake(){
		base.Awake();
		// This child sprite is replaced when InitializeCharacterBodySprite is given a new sprite
		// object.
		characterAnimationSprite = this.gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
		if(characterAnimationSprite == null){
			Debug.LogError("Character Animation can not find tk2dAnimatedSprite");
		}
	}

	/// <summary>
	/// Destroys the sprite's own GameObject, not the one holding this helper.
	/// </summary>
	public override void DestroySpriteGameObject(){
		if(characterAnimationSprite != null){
			Debug.Log("Name: " + characterAnimationSprite.gameObject.name);
			Object.Destroy(characterAnimationSprite.gameObject);
		}
	}

	public override void InitializeCharacterBodySprite(GameObject newCharacterSprite){
		characterAnimationSprite = newCharacterSprite.GetComponent<tk2dAnimatedSprite>();

		runClipID = characterAnimationSprite.GetClipIdByName("Run");
		// Run is played first so that CurrentClip is the run clip when its fps is read below; idle
		// then becomes the default.
		characterAnimationSprite.DefaultClipId = runClipID;
		characterAnimationSprite.Play();

		runClipFPS = characterAnimationSprite.CurrentClip.fps;
		Debug.Log("Clip fps init as : " + runClipFPS);

		startJumpClipID = characterAnimationSprite.GetClipIdByName("StartJump");
		crestJumpClipID = characterAnimationSprite.GetClipIdByName("CrestJump");
		endJumpClipID = characterAnimationSprite.GetClipIdByName("EndJump");
		softEndJumpClipID = characterAnimationSprite.GetClipIdByName("SoftEndJump");
		mountedClipID = characterAnimationSprite.GetClipIdByName("Mounted");
		startDoubleJumpClipID = characterAnimationSprite.GetClipIdByName("StartDoubleJump");
		idleClipID = characterAnimationSprite.GetClipIdByName("Idle");

		fallJumpID = characterAnimationSprite.GetClipIdByName("FallJump");
		characterAnimationSprite.DefaultClipId = idleClipID;
		characterAnimationSprite.Play();
	}	

	public override void UpdateRunSpeed(float currentSpeed, float topSpeed, float minimumRunPercentage){
		if(characterAnimationSprite.DefaultClipId == runClipID){
			// Example: currentSpeed 5, topSpeed 10 and runClipFPS 20 give 10 fps; with
			// minimumRunPercentage 0.6 the floor is 12, so 12 is used. This runs only while run is
			// the default clip.
			float runFPS = (currentSpeed / topSpeed) * runClipFPS;
			if(runFPS < runClipFPS * minimumRunPercentage){
				runFPS = runClipFPS * minimumRunPercentage;
			}
			characterAnimationSprite.ClipFps = runFPS;
		}
	}

	public override GameObject LoadCharacterBodySprite(BaseCharacterID baseCharacterID, ClothID clothID,
		Vector3 instantiationPosition, Quaternion instantiationRotation){
		string resourceName = baseCharacterID.ToString();
		// The path comes from the enum name, so a value named Foo loads
		// "PrefabsCharacterAnimationSprites/FooAnimatedSprite"; clothID plays no part.
		GameObject loadedResource = Resources.Load("PrefabsCharacterAnimationSprites/" + resourceName + "AnimatedSprite") as GameObject;
		return Instantiate(loadedResource, instantiationPosition, instantiationRotation) as GameObject;
	}

	public void SetToFallingAfterCrest(tk2dAnimatedSprite sprite, int clip){
		// Removing itself first makes each subscription fire once, and the check skips the switch
		// if another clip took over before the crest ended.
		characterAnimationSprite.animationCompleteDelegate -= SetToFallingAfterCrest;
		if(characterAnimationSprite.DefaultClipId == crestJumpClipID){
			characterAnimationSprite.DefaultClipId = fallJumpID;
			characterAnimationSprite.Play();
		}
	}

	public void SetToFallingAfterDoubleJump(tk2dAnimatedSprite sprite, int clip){
		characterAnimationSprite.animationCompleteDelegate -= SetToFallingAfterDoubleJump;
		if(characterAnimationSprite.DefaultClipId == startDoubleJumpClipID){
			characterAnimationSprite.DefaultClipId = fallJumpID;
			characterAnimationSprite.Play();
		}
	}

	public void SetToRunningAfterLanding(tk2dAnimatedSprite sprite, int clip){
		characterAnimationSprite.animationCompleteDelegate -= SetToRunningAfterLanding;
		if(characterAnimationSprite.DefaultClipId == softEndJumpClipID ||
			characterAnimationSprite.DefaultClipId == endJumpClipID){
			characterAnimationSprite.DefaultClipId = runClipID;
			characterAnimationSprite.Play();
		}
	}

	public override void SetAnimationToRun(){
		// Landing clips are left alone so they can finish, after which SetToRunningAfterLanding
		// switches to run.
		if(characterAnimationSprite.DefaultClipId != runClipID &&
			characterAnimationSprite.DefaultClipId != endJumpClipID && 
			characterAnimationSprite.DefaultClipId != softEndJumpClipID){
			characterAnimationSprite.DefaultClipId = runClipID;
			characterAnimationSprite.Play();
		}
	}

	public override void SetAnimationToStartJump(){
		characterAnimationSprite.DefaultClipId = startJumpClipID;
		characterAnimationSprite.Play();
	}
	public override void SetAnimationToCrestJump(){
		// The guard keeps repeated calls from restarting the clip or adding extra completion
		// subscriptions.
		if(characterAnimationSprite.DefaultClipId != crestJumpClipID){
			characterAnimationSprite.DefaultClipId = crestJumpClipID;
			characterAnimationSprite.Play();
			characterAnimationSprite.animationCompleteDelegate += SetToFallingAfterCrest;
		}
	}
	public override void SetAnimationToFallJump(){
		if(characterAnimationSprite.DefaultClipId != fallJumpID){
			characterAnimationSprite.DefaultClipId = fallJumpID;
			characterAnimationSprite.Play();
		}
	}

	public override void SetAnimationToEndJump(){
		if(characterAnimationSprite.DefaultClipId != endJumpClipID){
			characterAnimationSprite.DefaultClipId = endJumpClipID;
			characterAnimationSprite.Play();
			characterAnimationSprite.animationCompleteDelegate += SetToRunningAfterLanding;
		}
	}

	public override void SetAnimationToSoftEndJump(){
		if(characterAnimationSprite.DefaultClipId != softEndJumpClipID){
			characterAnimationSprite.DefaultClipId = softEndJumpClipID;
			characterAnimationSprite.Play();
			characterAnimationSprite.animationCompleteDelegate += SetToRunningAfterLanding;
		}
	}
	/// <summary>
	/// saddleHeight is not used by this sprite version.
	/// </summary>
	public override void SetAnimationToMounted(float saddleHeight){
			if(characterAnimationSprite.DefaultClipId != mountedClipID){
			characterAnimationSprite.DefaultClipId = mountedClipID;
			characterAnimationSprite.Play();
		}
	}

	/// <summary>
	/// There is no same-clip guard here, so each call restarts the clip and adds another
	/// subscription.
	/// </summary>
	public override void SetAnimationToStartDoubleJump(){
		characterAnimationSprite.DefaultClipId = startDoubleJumpClipID;
		characterAnimationSprite.Play();
		characterAnimationSprite.animationCompleteDelegate += SetToFallingAfterDoubleJump;
	}

	public override void SetAnimationToIdle(){
		characterAnimationSprite.DefaultClipId = idleClipID;
		characterAnimationSprite.Play();
	}
}

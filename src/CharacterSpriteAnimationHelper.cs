/*
 * Defines the full set of load and animation calls a character sprite helper answers. Each is a
 * virtual no-op or returns a fixed default here, so a subclass overrides only what it supports and
 * every other call silently does nothing. The class also holds a mount height range for subclasses
 * and a public completion delegate.
 */
using UnityEngine;

/// <summary>
/// Base of the character sprite helpers (LWF, and the older TK2D): loads the character's layers and
/// plays its animations. Every member is a no-op here, for what a helper doesn't override.
/// </summary>
public class CharacterSpriteAnimationHelper : MonoBehaviour
{
	/// <summary>
	/// Takes no arguments, so a listener learns only that some animation finished, not which one.
	/// </summary>
	public delegate void AnimationCompleteDelegate();
	
	// Called whenever a body animation completes.
	public AnimationCompleteDelegate animationCompleteDelegate;
	
	// The mount's lowest and highest sprite height while running.
	protected float mountMinHeight;
	/// <summary>
	/// Written only by SetMountMinMaxHeight; nothing in this base class reads them.
	/// </summary>
	protected float mountMaxHeight;
	
	/// <summary>
	/// Virtual and empty, so an override may call base.Awake() without effect.
	/// </summary>
	protected virtual void Awake()
	{
	}
	
	/// <summary>
	/// Stores the pair as given, without checking that minHeight is at most maxHeight.
	/// </summary>
	public void SetMountMinMaxHeight(float minHeight, float maxHeight)
	{
		mountMinHeight = minHeight;
		mountMaxHeight = maxHeight;
	}
	
	/// <summary>
	/// A helper that doesn't override this counts as loaded at once.
	/// </summary>
	public virtual bool IsLoaded()
	{
		return true;
	}
	
	/// <summary>
	/// Returns the zero vector for helpers that don't override this.
	/// </summary>
	public virtual Vector3 GetHeldItemLocalPosition()
	{
		return Vector3.zero;
	}
	
	public virtual void DestroySpriteGameObject() { }
	
	#region Loading
	/// <summary>
	/// Each layer (body, head, head accessory, face accessory) has the same four calls: a Load by
	/// ID, a Load that takes a prefab, a Prefab lookup by ID and an Initialize step. Every Load
	/// returns null here, so callers must cope with a null GameObject.
	/// </summary>
	public virtual GameObject LoadCharacterBodySprite(BaseCharacterID baseCharacterID, ClothID clothID, Vector3 instantiationPosition, Quaternion instantiationRotation) { return null; }
	public virtual GameObject LoadCharacterBodySprite(GameObject animationSpritePrefab, BaseCharacterID baseCharacterID, ClothID clothID, Vector3 instantiationPosition, Quaternion instantiationRotation) { return null; }
	/// <summary>
	/// Returns null here, so a helper that doesn't override this has no prefab to hand to the
	/// prefab overloads.
	/// </summary>
	public virtual GameObject LoadCharacterBodySpritePrefab(BaseCharacterID baseCharacterID) { return null; }
	/// <summary>
	/// Empty here, so a sprite passed in is left as it was.
	/// </summary>
	public virtual void InitializeCharacterBodySprite(GameObject newCharacterSprite) { }
	public virtual GameObject LoadCharacterHeadSprite(BaseCharacterID baseCharacterID, Vector3 instantiationPosition, Quaternion instantiationRotation) { return null; }
	public virtual GameObject LoadCharacterHeadSprite(GameObject animationSpritePrefab, BaseCharacterID baseCharacterID, Vector3 instantiationPosition, Quaternion instantiationRotation) { return null; }
	public virtual GameObject LoadCharacterHeadSpritePrefab(BaseCharacterID baseCharacterID) { return null; }
	public virtual void InitializeCharacterHeadSprite(GameObject newCharacterSprite) { }
	public virtual GameObject LoadCharacterHeadAccessorySprite(HeadAccessoryID headAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation) { return null; }
	public virtual GameObject LoadCharacterHeadAccessorySprite(GameObject animationSpritePrefab, HeadAccessoryID headAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation) { return null; }
	public virtual GameObject LoadCharacterHeadAccessorySpritePrefab(HeadAccessoryID headAccessoryID) { return null; }
	public virtual void InitializeCharacterHeadAccessorySprite(GameObject newCharacterSprite) { }
	public virtual GameObject LoadCharacterFaceAccessorySprite(FaceAccessoryID faceAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation) { return null; }
	public virtual GameObject LoadCharacterFaceAccessorySprite(GameObject animationSpritePrefab, FaceAccessoryID faceAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation) { return null; }
	public virtual GameObject LoadCharacterFaceAccessorySpritePrefab(FaceAccessoryID faceAccessoryID) { return null; }
	public virtual void InitializeCharacterFaceAccessorySprite(GameObject newCharacterSprite) { }
	#endregion
	
	#region Animations
	/// <summary>
	/// Takes the current speed, the top speed and a minimum run fraction; the base ignores all
	/// three.
	/// </summary>
	public virtual void UpdateRunSpeed(float currentSpeed, float topSpeed, float minimumRunPercentage) { }
	public virtual void SetAnimationToRun() { }
	/// <summary>
	/// The base ignores iRunType, just as it ignores the plain overload.
	/// </summary>
	public virtual void SetAnimationToRun(int iRunType) { }
	public virtual void SetAnimationToSuperDash() { }
	public virtual void SetAnimationToStartJump() { }
	public virtual void SetAnimationToCrestJump() { }
	public virtual void SetAnimationToFallJump() { }
	public virtual void SetAnimationToFartAttack() { }
	public virtual void SetAnimationToEndJump() { }
	public virtual void SetAnimationToSoftEndJump() { }
	/// <summary>
	/// Takes a saddle height, which is ignored here like the stored mount range.
	/// </summary>
	public virtual void SetAnimationToMounted(float saddleHeight) { }
	public virtual void SetAnimationToStartDoubleJump() { }
	public virtual void SetAnimationToIdle() { }
	/// <summary>
	/// There is one loop call per finishing place, first through fourth.
	/// </summary>
	public virtual void SetAnimationToFirstPlaceLoop() { }
	public virtual void SetAnimationToSecondPlaceLoop() { }
	public virtual void SetAnimationToThirdPlaceLoop() { }
	public virtual void SetAnimationToFourthPlaceLoop() { }
	public virtual void SetAnimationToItemRun() { }
	public virtual void SetAnimationToItemCrestJump() { }
	public virtual void SetAnimationToCast() { }
	public virtual void SetAnimationToStanding() { }
	public virtual void SetAnimationToExpressionDeath() { }
	public virtual void SetAnimationToExpressionItem() { }
	public virtual void SetAnimationToExpressionMount() { }
	public virtual void SetAnimationToExpressionNormal() { }
	public virtual void SetAnimationToHoverBoard() { }
	public virtual void SetAniamtionToTiedRun() { }
	public virtual void SetAnimationToTiedJump() { }
	public virtual void SetAnimationToSlitherRun() { }
	public virtual void SetAnimationToSlitherJump() { }
	public virtual void SetAniamtionToDogRun() { }
	public virtual void SetAnimationToDogJump() { }
	public virtual void SetAnimationToGooWalk() { }
	public virtual void SetAnimationToGooWalkDiagonal() { }
	public virtual void SetAnimationToCrushed() { }
	/// <summary>
	/// The tap calls take an int type that the base ignores. The Anim variants are separate no-ops.
	/// </summary>
	public virtual void SetAnimationToHeadTap(int iType) { }
	public virtual void SetAnimationToHeadTapAnim(int iType) { }
	public virtual void SetAnimationToBodyTap(int iType) { }
	public virtual void SetAnimationToBodyTapAnim(int iType) { }
	public virtual void SetAnimationToElectrocuted() { }
	public virtual void SetAnimationToOuchFoot() { }
	public virtual void SetAnimationToTripForward() { }
	public virtual void SetAnimationToTripBackward() { }
	public virtual void SetAnimationToScreenCrash() { }
	public virtual void SetAnimationToLaunchBack() { }
	#endregion
}

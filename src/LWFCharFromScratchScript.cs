/*
 * Builds a menu preview character from scratch and dresses it in a random look. On Start, unless
 * already initialized, it adds a fresh CharacterSpriteAnimationHelperLWF and loads default sprite
 * prefabs through it once. It then rebuilds the character's child sprites for body, head, head
 * accessory and face accessory, puts the whole hierarchy on the Hud layer and hides both
 * accessories. A coroutine then waits a frame, makes a random 30-letter seed and applies a bot
 * look from CustomizationModel. The public setters swap single parts or a whole look, but only
 * once characterInitialized is true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class LWFCharFromScratchScript : MonoBehaviour {
	
	public GameObject character;
	/// <summary>
	/// Set true at the end of InitializeMenuCharacter. Until then, the public customization setters
	/// only log a warning.
	/// </summary>
	public bool characterInitialized = false;
	
	/// <summary>
	/// Guards LoadCharacterLWFs, so the helper component is replaced and the prefabs are loaded
	/// only once.
	/// </summary>
	protected bool loadedPrefabs = false;
	
	/// <summary>
	/// Shown local positions of the accessory sprites, captured in InitializeMenuCharacter. Hiding
	/// an accessory keeps x and y but moves it to z 100.
	/// </summary>
	public Vector3 faceAccessoryPosition;
	public Vector3 headAccessoryPosition;
	public Vector3 characterPosition;
	
	protected GameObject animationFaceAccessorySpritePrefab;
	protected GameObject animationHeadAccessorySpritePrefab;
	protected GameObject animationClothesSpritePrefab;
	protected GameObject animationHeadSpritePrefab;
	protected GameObject animationBodySpritePrefab;
	
	public GameObject animationFaceAccessorySpriteGO;
	public GameObject animationHeadAccessorySpriteGO;
	public GameObject animationClothesSpriteGO;
	public GameObject animationHeadSpriteGO;
	public GameObject animationBodySpriteGO;
	public GameObject trailPSGO;
	
	
	void Start()
	{
		if(!characterInitialized) 
		{
			LoadCharacterLWFs();
			InitializeMenuCharacter();
		}
		// Runs in either case, so a preset characterInitialized skips the rebuild but still gets a
		// random look.
		StartCoroutine(LoadRandomLookSoon());
	}

	/// <summary>
	/// Returns size random uppercase letters. For Random.value 0.5, 26*0.5+65 floors to 78, which
	/// is 'N'; values just under 1 give 90, 'Z'.
	/// </summary>
	private string RandomString(int size)
	{
		StringBuilder builder = new StringBuilder();
		char ch;
		for (int i = 0; i < size; i++)
		{
			ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * UnityEngine.Random.value + 65)));
			builder.Append(ch);
		}
		return builder.ToString();		
	}
	
	IEnumerator LoadRandomLookSoon()
	{
		// Waiting zero seconds defers the look to a later frame, after Start has returned.
		yield return new WaitForSeconds(0);
		
		// The random string only seeds the bot look lookup. The second argument is 0, 1 or 2,
		// because the int overload of Random.Range excludes its upper bound.
		string soemthang = RandomString(30);
		CharacterLookInfo randomLookInfo = CustomizationModel.GetBotCharacterLookInfo(soemthang, UnityEngine.Random.Range(0, 3));
		InitializeCharacter(randomLookInfo);
	}
	
	/////////////////////////////////////////////////
	// Initialization
	/////////////////////////////////////////////////
	
	private void InitializeCharacter(CharacterLookInfo characterLookInfo)
	{
		// Applies the four body and accessory parts but not the trail, and skips the
		// characterInitialized check that the public setters make.
		SetBaseCharacter(characterLookInfo.baseCharacterID);
		SetClothes(characterLookInfo.clothID);
		SetFaceAccessory(characterLookInfo.faceAccessoryId);
		SetHeadAccessory(characterLookInfo.headAccessoryID);
		
		// Re-applies the stored position after the parts are replaced.
		character.transform.localPosition = characterPosition;
	}

	/////////////////////////////////////////////////
	// Update loop
	/////////////////////////////////////////////////
	
	void Update () 
	{	
	}
	
	/////////////////////////////////////////////////
	// Character Management
	/////////////////////////////////////////////////
	
	private void LoadCharacterLWFs()
	{
		if(loadedPrefabs) return;
		
		// The old helper is removed with DestroyImmediate rather than Destroy. A deferred Destroy
		// would leave it in place, so the GetComponent calls elsewhere could still find it instead
		// of the new one.
		if(character.GetComponent<CharacterSpriteAnimationHelperLWF>() != null)
		{
			DestroyImmediate(character.GetComponent<CharacterSpriteAnimationHelperLWF>());
		}
		CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelper = 
			(CharacterSpriteAnimationHelperLWF)character.AddComponent(
			typeof(CharacterSpriteAnimationHelperLWF));
		// Prefabs are loaded for fixed default parts (Dust, Beak, BeeCap). Actual looks are
		// swapped in later through the helper's Replace calls.
		animationBodySpritePrefab = characterSpriteAnimationHelper.LoadCharacterBodySpritePrefab(BaseCharacterID.Dust);
		animationHeadSpritePrefab = characterSpriteAnimationHelper.LoadCharacterHeadSpritePrefab(BaseCharacterID.Dust);
		animationFaceAccessorySpritePrefab = characterSpriteAnimationHelper.LoadCharacterFaceAccessorySpritePrefab(FaceAccessoryID.Beak);
		animationHeadAccessorySpritePrefab = characterSpriteAnimationHelper.LoadCharacterHeadAccessorySpritePrefab(HeadAccessoryID.BeeCap);
		loadedPrefabs = true;
	}
	
	private void SetBaseCharacter(BaseCharacterID baseCharacterID)
	{
		character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterBase(baseCharacterID);
	}
	
	private void SetClothes(ClothID clothID)
	{
		character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterClothes(clothID);
	}
	
	private void SetFaceAccessory(FaceAccessoryID faceAccessoryID)
	{
		// Hiding pushes the sprite to local z 100 instead of deactivating it. No Replace call is
		// made, so the previously assigned accessory stays on the sprite.
		if (faceAccessoryID == FaceAccessoryID.none)
		{
			animationFaceAccessorySpriteGO.transform.localPosition = new Vector3(faceAccessoryPosition.x,faceAccessoryPosition.y, 100f);
		}
		else
		{
			animationFaceAccessorySpriteGO.transform.localPosition = faceAccessoryPosition;
			character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterFaceAccessory(faceAccessoryID);
		}
	}
	
	private void SetHeadAccessory(HeadAccessoryID headAccessoryID)
	{
		if (headAccessoryID == HeadAccessoryID.none)
		{
			animationHeadAccessorySpriteGO.transform.localPosition = new Vector3(headAccessoryPosition.x,headAccessoryPosition.y, 100f);
		}
		else
		{
			animationHeadAccessorySpriteGO.transform.localPosition = headAccessoryPosition;
			character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterHeadAccessory(headAccessoryID);
		}
	}
	
	private void SetTrail(TrailID trailID)
	{
		// Any previous trail instance is destroyed first, so choosing none just removes it.
		if( trailPSGO != null )
			Destroy( trailPSGO );
		if( trailID == TrailID.none )
			return;
		
		// The path is built from the enum member's name, e.g. a member named X loads
		// Prefabs/TrailPSXShop. If no prefab loads, trailPSGO stays null and no trail is shown.
		trailPSGO = Resources.Load("Prefabs/TrailPS" + trailID + "Shop") as GameObject;
		if( trailPSGO != null )
		{
			// The prefab reference is replaced by its instance, so trailPSGO is either null or an
			// instantiated copy, and the Destroy above only hits copies.
			trailPSGO = Instantiate( trailPSGO, Vector3.zero, Quaternion.identity ) as GameObject;
			trailPSGO.transform.parent = character.transform;
			// Parented under the character at a fixed offset and put on the Hud layer like the
			// rest of the character.
			trailPSGO.transform.localPosition = new Vector3(2.0f, -2.5f, 2.75f);
			trailPSGO.layer = LayerMask.NameToLayer("Hud");
		}
	}
	
	/////////////////////////////////////////////////
	// UI callbacks
	/////////////////////////////////////////////////
	
	public void SetCustomizationByCharacterLookInfo(CharacterLookInfo iCharacterLookInfo)
	{
		if(characterInitialized)
		{
			SetBaseCharacter(iCharacterLookInfo.baseCharacterID);
			SetClothes(iCharacterLookInfo.clothID);
			SetFaceAccessory(iCharacterLookInfo.faceAccessoryId);
			SetHeadAccessory(iCharacterLookInfo.headAccessoryID);
			SetTrail(iCharacterLookInfo.trailID);
		}
		else
		{
			Debug.LogWarning("Character Panel not initializaed yet");
		}
	}
	
	public void SetCustomizationByID(int iCustomizationID)
	{
		if(characterInitialized)
		{
			
			// CustomizationModel splits the combined ID into a category and an ID within it, which
			// is cast to that category's enum. A category not listed below is ignored.
			CustomizationType customizationType = CustomizationModel.GetCustomizationType(iCustomizationID);
			if(customizationType == CustomizationType.BaseCharacter)
			{
				SetBaseCharacter((BaseCharacterID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
			}
			else if(customizationType == CustomizationType.Clothes)
			{
				SetClothes((ClothID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
			}
			else if(customizationType == CustomizationType.FaceAccessory)
			{
				SetFaceAccessory((FaceAccessoryID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
			}
			else if(customizationType == CustomizationType.HeadAccessory)
			{
				SetHeadAccessory((HeadAccessoryID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
			}
			else if (customizationType == CustomizationType.Mount)
			{
				// do nothing. Mounts are out
			}
			else if(customizationType == CustomizationType.Trail)
			{
				SetTrail((TrailID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
			}
		}
		else
		{
			Debug.LogWarning("Character Panel not initializaed yet");
		}
	}
	
	
	/////////////////////////////////////////////////
	// setups
	/////////////////////////////////////////////////
	
	protected void InitializeMenuCharacter()
	{
		// Load the prefabs
		if(!loadedPrefabs)
		{
			// Start already loads the prefabs, so this branch only matters when this method is
			// reached with loadedPrefabs still false.
			LoadCharacterLWFs();
		}
		
		// Delete any children of the character
		for(int i = this.character.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(this.character.transform.GetChild(i).gameObject);
		}
		
		character.transform.localPosition = characterPosition;
		
		// Create the sprite gameobject it for use
		CharacterSpriteAnimationHelper characterSpriteAnimationHelper = 
			(CharacterSpriteAnimationHelperLWF)character.GetComponent<CharacterSpriteAnimationHelperLWF>();
		if(characterSpriteAnimationHelper == null)
		{
			Debug.LogError("null sprite aniamtion helper");
			return;
		}
		
		// Sprites are placed at world offsets from the character along z only: body 0.089, head
		// 0.085, face accessory 0.040 and head accessory 0.
		Vector3 provisionalGameObjectPosition = this.character.transform.position;
		// Clears the sprite object the helper held before the new ones are created.
		characterSpriteAnimationHelper.DestroySpriteGameObject();
		
		// Create body sprite
		Vector3 spriteGameObjectPosition = provisionalGameObjectPosition + new Vector3(0.0f, 0.0f, 0.089f);
		animationBodySpriteGO = 
			characterSpriteAnimationHelper.LoadCharacterBodySprite
				(animationBodySpritePrefab, 
					BaseCharacterID.Dust, 
					ClothID.DustBase,
					spriteGameObjectPosition,
					this.transform.rotation);
		animationBodySpriteGO.transform.parent = character.transform;
		characterSpriteAnimationHelper.InitializeCharacterBodySprite(animationBodySpriteGO);
		
		// Create head
		spriteGameObjectPosition = provisionalGameObjectPosition + new Vector3(0.0f, 0.0f, 0.085f);
		animationHeadSpriteGO = 
			characterSpriteAnimationHelper.LoadCharacterHeadSprite
				( this.animationHeadSpritePrefab,
					BaseCharacterID.Dust,
					spriteGameObjectPosition,
					this.transform.rotation);
		animationHeadSpriteGO.transform.parent = character.transform;
		characterSpriteAnimationHelper.InitializeCharacterHeadSprite( animationHeadSpriteGO );
		
		// Create head accessory
		spriteGameObjectPosition = provisionalGameObjectPosition + new Vector3(0.0f, 0f, 0.0f);
		animationHeadAccessorySpriteGO =
			characterSpriteAnimationHelper.LoadCharacterHeadAccessorySprite
				( this.animationHeadAccessorySpritePrefab,
					HeadAccessoryID.BeeCap,
					spriteGameObjectPosition,
					this.transform.rotation);
		animationHeadAccessorySpriteGO.transform.parent = character.transform;
		// Saved as the head accessory's shown position, which SetHeadAccessory uses later.
		headAccessoryPosition = animationHeadAccessorySpriteGO.transform.localPosition;
		characterSpriteAnimationHelper.InitializeCharacterHeadAccessorySprite
			( animationHeadAccessorySpriteGO );
		
		// Create face accessory
		spriteGameObjectPosition = provisionalGameObjectPosition + new Vector3(0.0f, 0.0f, 0.040f);
		animationFaceAccessorySpriteGO =
			characterSpriteAnimationHelper.LoadCharacterFaceAccessorySprite
				(this.animationFaceAccessorySpritePrefab,
					FaceAccessoryID.Mustache,
					spriteGameObjectPosition,
					this.transform.rotation);
		animationFaceAccessorySpriteGO.transform.parent = character.transform;
		// Same for the face accessory, which SetFaceAccessory uses later.
		faceAccessoryPosition = animationFaceAccessorySpriteGO.transform.localPosition;
		characterSpriteAnimationHelper.InitializeCharacterFaceAccessorySprite
			(animationFaceAccessorySpriteGO);

		// GetComponentsInChildren includes the character's own transform, so the character and
		// every descendant go to the Hud layer.
		foreach(Transform child in character.GetComponentsInChildren<Transform>())
		{
			child.gameObject.layer = LayerMask.NameToLayer("Hud");
		}
		// Both accessories start hidden at z 100 until a look sets them.
		SetFaceAccessory(FaceAccessoryID.none);
		SetHeadAccessory(HeadAccessoryID.none);

		characterSpriteAnimationHelper.GetComponent<CharacterSpriteAnimationHelperLWF>().HideThenSetToStandOnStart();
		characterInitialized = true;
	}
}

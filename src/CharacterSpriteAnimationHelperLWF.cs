/*
 * Drives a layered character built from up to five LWF animated sprites: body, head, clothes, head
 * accessory and face accessory. A static loader parses two text resources. One becomes a shared
 * table of clip frame ranges keyed by animation and sub-type, and the other a per-frame table of
 * held-item positions. Loading follows Load…Sprite, then Initialize…Sprite for each layer.
 * Initializing the body then composites the clothing sheet onto the body sheet one frame later,
 * optionally caching the result as a PNG in persistent data. Animation changes go through
 * SetAnimationTo methods that check currentAnimation, and one-shot clips chain onward by adding a
 * handler to the body sprite's completion delegate, which the handler removes when it fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Every clip change ends in PlayClipOnce, PlayClipLooped or SetAnimationToRun(int), which send the
/// same frame range to each assigned layer so all layers stay on matching frames;
/// LoadAllAnimationInfo must have run before any instance plays a clip, because the frame table is
/// static and filled only there.
/// </summary>
public class CharacterSpriteAnimationHelperLWF : CharacterSpriteAnimationHelper
{
	/// <summary>
	/// Holds the body sprite's default tick as last read by UpdateRunSpeed while running; it is the
	/// base that the run-speed scaling multiplies.
	/// </summary>
	protected float animationTick;

	/// <summary>
	/// Added to the instantiation position of every layer this helper spawns; Awake overwrites the
	/// inspector value with the static offset.
	/// </summary>
	public Vector3 lwfSpriteOffset = Vector3.zero;
	/// <summary>
	/// Computed by LoadAllAnimationInfo from the first two lines of the animation flag file, in
	/// world units (pixels times 1/32).
	/// </summary>
	public static Vector3 staticLWFSpriteOffset = Vector3.zero;

	/// <summary>
	/// The body layer is the only one whose completion delegate drives state transitions, and the
	/// only one whose current frame selects the held-item position.
	/// </summary>
	public LWFPlayerAnimatedSprite lwfSprite;
	public LWFPlayerAnimatedSprite lwfSpriteHead;
	public LWFPlayerAnimatedSprite lwfSpriteClothes;
	public LWFPlayerAnimatedSprite lwfSpriteHeadAccessory;
	public LWFPlayerAnimatedSprite lwfSpriteFaceAccessory;
	/// <summary>
	/// State that the SetAnimationTo methods check to ignore repeated or conflicting requests;
	/// completion handlers compare it against the state that scheduled them.
	/// </summary>
	protected CharacterAnimations currentAnimation;

	/// <summary>
	/// Recorded when the body sprite is loaded and reused by the delayed clothing pass,
	/// ReplaceCharacterClothes and the run sub-type lookup in GetAnimationType.
	/// </summary>
	protected BaseCharacterID myBaseCharacterID;
	protected ClothID myClothID;

	protected Queue<int> mountFrames;

	/// <summary>
	/// Held-item position used when the body's current frame has no row in itemPositions; set from
	/// the first track flag line.
	/// </summary>
	protected static Vector3 defaultItemPosition = Vector3.zero;
	/// <summary>
	/// Maps a body frame number to a held-item position in world units, keeping the first row seen
	/// for each frame.
	/// </summary>
	public static Dictionary<int, Vector2> itemPositions;

	/// <summary>
	/// Set only by ScreenCrash and LaunchBack, and read and cleared by
	/// SetAnimationToRunningAfterCurrentAnimation to decide which reset to call on
	/// CharacterAnimationOP.
	/// </summary>
	protected CharacterAnimations lastSpecialAnimation;

	/// <summary>
	/// Shared by all instances; the key pairs an animation with a sub-type, where -1 stands for a
	/// row with no numeric suffix.
	/// </summary>
	protected static Dictionary<LWFAnimationInfoKey, LWFAnimationInfo> animations;

	/// <summary>
	/// When true, a freshly built body-and-clothes composite is written to the cache even if the
	/// cloth's customization state is not Purchased.
	/// </summary>
	private bool cacheAlways;

	/// <summary>
	/// Gates both reading an existing cached composite and writing a new one in
	/// ReplaceCharacterBaseOrClothes.
	/// </summary>
	private bool useCaching = true;

	/// <summary>
	/// Rebuilds both static tables from scratch on each call, discarding any earlier content. It
	/// must run before any instance's Awake for the sprite offset to be non-zero.
	/// </summary>
	public static void LoadAllAnimationInfo()
	{
		animations = new Dictionary<LWFAnimationInfoKey, LWFAnimationInfo>();

		TextAsset asset = Resources.Load("Documents/AnimationFlags", typeof(TextAsset)) as TextAsset;
		if(asset == null)
		{
			Debug.LogError("Can't load Animation Flag File");
		}
		string text = asset.text;

		// The first two lines are header rows for the sprite offset and are read without a blank
		// check; the row loops below skip lines that are empty or whitespace only.
		string[] lines = text.Split('\n');

		// Parse the lwf animations positions
		string[] offsetXRow = GHTool.ParseRow(lines[0]);
		string[] offsetYRow = GHTool.ParseRow(lines[1]);

		// Only column 1 of each header row is read; column 0 is ignored.
		float offsetX = (float)System.Convert.ToDouble(offsetXRow[1]);
		float offsetY = (float)System.Convert.ToDouble(offsetYRow[1]);
		// X is halved and negated before scaling. For example, header values 64 and 32 give (-32,
		// 32) pixels, which times 1/32 is an offset of (-1, 1, 0).
		offsetX *= -0.5f;

		float pointsPerPixel = 1f/32f; //0.03125
		Vector3 offset = new Vector3(offsetX, offsetY, 0f) * pointsPerPixel;
		staticLWFSpriteOffset = offset;

		// Clip rows start after the two header rows.
		for(int r = 2; r < lines.Length; r++)
		{
			string rowText = lines[r];
			if(rowText.Trim() == string.Empty)
			{
				continue;
			}
			string[] row = GHTool.ParseRow(rowText);

			// parse the key
			string animName = row[0].Trim();
			// A name such as "Run_3" splits at its first underscore into animation "Run" and
			// sub-type 3; the text after the underscore must parse as an integer or Convert
			// throws. A name with no underscore keeps sub-type -1.
			int animSubType = -1;
			if(animName.Contains("_"))
			{
				int splitIndex = animName.IndexOf('_');
				string scoreString = animName.Substring(splitIndex + 1);
				animSubType = System.Convert.ToInt32(scoreString);
				animName = animName.Substring(0, splitIndex);
			}
			// The name must match a CharacterAnimations member exactly, including case; unmatched
			// rows log a warning and are skipped rather than stopping the load.
			object animationEnumObject = GetEnum(typeof(CharacterAnimations), animName);
			if(animationEnumObject == null)
			{
				Debug.LogWarning(animName + " is not found in CharacterAnimations");
				continue;
			}
			CharacterAnimations anim = (CharacterAnimations)animationEnumObject;

			// Column 1 is the first frame of the clip and column 2 its length in frames.
			int startFrame = System.Convert.ToInt32(row[1]);
			int frameCount = System.Convert.ToInt32(row[2]);
			LWFAnimationInfo info = new LWFAnimationInfo(anim, startFrame, frameCount);

			LWFAnimationInfoKey key = new LWFAnimationInfoKey(anim, animSubType);
			// When two rows produce the same animation and sub-type, the first one wins and later
			// duplicates are silently dropped.
			if(animations.ContainsKey(key) == false)
			{
				animations.Add(key, info);
			}
		} 

		string filePath = "Documents/TrackFlags";
		asset = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
		if(asset == null)
		{
			Debug.LogError("Can't load Animation Flag File");
		}
		text = asset.text;

		lines = text.Split('\n');

		itemPositions = new Dictionary<int, Vector2>();

		for(int r = 0; r < lines.Length; r++)
		{
			string rowText = lines[r];
			if(rowText.Trim() == string.Empty)
			{
				continue;
			}
			string[] row = GHTool.ParseRow(rowText);
			// Columns are frame number, x and y in pixels; the position is scaled by the same 1/32
			// as the sprite offset, so (16, 8) becomes (0.5, 0.25).
			int frame = System.Convert.ToInt32(row[0]);
			float x = (float)System.Convert.ToDouble(row[1]);
			float y = (float)System.Convert.ToDouble(row[2]);
			Vector2 objectPosition = new Vector2(x, y);
			objectPosition *= pointsPerPixel;

			// A repeated frame number keeps its first position.
			if(itemPositions.ContainsKey(frame) == false)
			{
				itemPositions.Add(frame, objectPosition);
			}

			if(r == 0)
			{
				defaultItemPosition = new Vector3(objectPosition.x, objectPosition.y, 0f);
			}
		}
	}

	/// <summary>
	/// Looks up the row written without a numeric suffix.
	/// </summary>
	protected LWFAnimationInfo GetLWFAnimationInfo(CharacterAnimations anim)
	{
		return GetLWFAnimationInfo(anim, -1);
	}

	/// <summary>
	/// A missing key leaves the out value at its default, so callers receive start frame 0 and
	/// frame count 0 and play that range rather than failing.
	/// </summary>
	protected LWFAnimationInfo GetLWFAnimationInfo(CharacterAnimations anim, int animType)
	{
		LWFAnimationInfo animationInfo;
		LWFAnimationInfoKey key = new LWFAnimationInfoKey(anim, animType);
		animations.TryGetValue(key, out animationInfo); 
		return animationInfo;
	}

	/// <summary>
	/// Returns the boxed enum value when the string is a defined member name, otherwise null, so
	/// callers can skip unknown names without catching exceptions.
	/// </summary>
	public static object GetEnum(System.Type enumType, string value1)
	{
		if(System.Enum.IsDefined(enumType, value1))
		{
			return System.Enum.Parse(enumType, value1);
		}
		return null;
	}

	/// <summary>
	/// Uses the body layer's current frame as the key; for example, frame 12 with a row of (16, 8)
	/// pixels returns (0.5, 0.25, 0), and a frame with no row falls back to the default position.
	/// </summary>
	public override Vector3 GetHeldItemLocalPosition()
	{
		if(itemPositions.ContainsKey(lwfSprite.currentFrame))
		{
			Vector2 position;
			itemPositions.TryGetValue(lwfSprite.currentFrame, out position);
			return new Vector3(position.x, position.y, 0f);
		}
		return defaultItemPosition;
	}

	/// <summary>
	/// Copies the static offset into the instance so later Load…Sprite calls shift their spawn
	/// positions by it.
	/// </summary>
	protected override void Awake ()
	{
		lwfSpriteOffset = staticLWFSpriteOffset;
	}

	/// <summary>
	/// Starts in Ready, whose looped clip begins on a random frame. It then forwards every clip
	/// completion on the body layer to the base class's parameterless animationCompleteDelegate.
	/// </summary>
	protected virtual void Start()
	{
		currentAnimation = CharacterAnimations.Ready;
		PlayClipLooped(CharacterAnimations.Ready);
		if(lwfSprite != null)
		{
			lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(CallBaseDelegate);
		}
	}
	
	/// <summary>
	/// The frame arguments are dropped; subscribers to the base delegate learn only that a body
	/// clip finished.
	/// </summary>
	public void CallBaseDelegate(int startFrame, int endFrame)
	{
		if(animationCompleteDelegate != null)
		{
			animationCompleteDelegate();
		}
	}
	
	/// <summary>
	/// Destroys each assigned layer's GameObject, but the fields themselves are left as they are.
	/// </summary>
	public override void DestroySpriteGameObject()
	{
		if(lwfSprite != null)
		{
			Destroy(lwfSprite.gameObject);
		}
		if(lwfSpriteHead != null)
		{
			Destroy(lwfSpriteHead.gameObject);
		}
		if(lwfSpriteClothes != null)
		{
			Destroy(lwfSpriteClothes.gameObject);
		}
		if(lwfSpriteHeadAccessory != null)
		{
			Destroy(lwfSpriteHeadAccessory.gameObject);
		}
		if(lwfSpriteFaceAccessory != null)
		{
			Destroy(lwfSpriteFaceAccessory.gameObject);
		}
	}
	
	/// <summary>
	/// Resolves the prefab from Resources by base character, then delegates to the overload that
	/// instantiates it.
	/// </summary>
	public override GameObject LoadCharacterBodySprite(BaseCharacterID baseCharacterID, ClothID clothID, Vector3 instantiationPosition, Quaternion instantiationRotation)
	{
		GameObject animationSpritePrefab = this.LoadCharacterBodySpritePrefab(baseCharacterID);
		return LoadCharacterBodySprite(animationSpritePrefab, baseCharacterID, clothID, instantiationPosition, instantiationRotation);
	}
	
	/// <summary>
	/// Stores both IDs before instantiating, because InitializeCharacterBodySprite and the delayed
	/// clothing pass read them afterward; call this before InitializeCharacterBodySprite.
	/// </summary>
	public override GameObject LoadCharacterBodySprite(GameObject animationSpritePrefab, BaseCharacterID baseCharacterID, ClothID clothID, Vector3 instantiationPosition, Quaternion instantiationRotation)
	{
		myBaseCharacterID = baseCharacterID;
		
		instantiationPosition += lwfSpriteOffset;
		GameObject newCharacterSprite = Instantiate(animationSpritePrefab, instantiationPosition, instantiationRotation) as GameObject;
		myClothID = clothID;

		return newCharacterSprite;
	}
	
	/// <summary>
	/// The base character's enum name forms the folder under PrefabsCharacterAnimationLWFSprites.
	/// </summary>
	public override GameObject LoadCharacterBodySpritePrefab(BaseCharacterID baseCharacterID)
	{
		GameObject animationSpritePrefab = Resources.Load("PrefabsCharacterAnimationLWFSprites/" + baseCharacterID + "/BodyAnimatedLWFSprite") as GameObject;
		return animationSpritePrefab;
	}
	
	/// <summary>
	/// The clothing composite is not applied here but one frame later by the coroutine, which also
	/// sets the head texture, so the head layer must be initialized before that frame ends.
	/// </summary>
	public override void InitializeCharacterBodySprite(GameObject newCharacterSprite)
	{
		lwfSprite = newCharacterSprite.GetComponent<LWFPlayerAnimatedSprite>();
		StartCoroutine(SetClothesSoon(myBaseCharacterID, myClothID));
	}

	/// <summary>
	/// Resumes on the next frame and then builds the body-and-clothes texture.
	/// </summary>
	protected IEnumerator SetClothesSoon(BaseCharacterID baseCharacterID, ClothID clothID)
	{
		//wait until next frame because clothes rely on lwfsprite being init'ed
		yield return null;

		// Reads the IDs held in the fields when it resumes, so a change made to them during the
		// waiting frame is what gets applied.
		ReplaceCharacterBaseOrClothes(myBaseCharacterID, myClothID);
	}
	
	public override GameObject LoadCharacterHeadSprite(BaseCharacterID baseCharacterID, Vector3 instantiationPosition, Quaternion instantiationRotation)
	{
		GameObject animationSpritePrefab = this.LoadCharacterHeadSpritePrefab(baseCharacterID);
		return LoadCharacterHeadSprite(animationSpritePrefab, baseCharacterID, instantiationPosition, instantiationRotation);
	}
	
	public override GameObject LoadCharacterHeadSprite(GameObject animationSpritePrefab, BaseCharacterID baseCharacterID, Vector3 instantiationPosition, Quaternion instantiationRotation)
	{
		instantiationPosition += lwfSpriteOffset;
		GameObject newCharacterSprite = Instantiate(animationSpritePrefab, instantiationPosition, instantiationRotation) as GameObject;
		return newCharacterSprite;
	}
	
	public override GameObject LoadCharacterHeadSpritePrefab(BaseCharacterID baseCharacterID)
	{
		GameObject animationSpritePrefab = Resources.Load("PrefabsCharacterAnimationLWFSprites/" + baseCharacterID + "/HeadAnimatedLWFSprite") as GameObject;
		return animationSpritePrefab;
	}
	
	public override void InitializeCharacterHeadSprite(GameObject newCharacterSprite)
	{
		lwfSpriteHead = newCharacterSprite.GetComponent<LWFPlayerAnimatedSprite>();
	}

	/// <summary>
	/// Puts the plain body and head sheets of the new base character on the body and head
	/// materials, without compositing any clothing.
	/// </summary>
	public void ReplaceCharacterBase(BaseCharacterID baseCharacterID)
	{
		myBaseCharacterID = baseCharacterID;
		lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID + "/bodyLWF_sheet", typeof(Texture)) as Texture);
		lwfSpriteHead.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID + "/headLWF_sheet", typeof(Texture)) as Texture);

		//make sure to reset the run to avoid null exception whe runner crashes 
		//because Run animation does not exist
		if(currentAnimation == CharacterAnimations.Run)
		{
			PlayClipLooped(CharacterAnimations.Run);
		}
	}
	
	/// <summary>
	/// Body texture comes either from a cached PNG for this base and cloth pair, or from
	/// compositing the cloth sheet over the base body sheet; the head always gets the plain head
	/// sheet of the base character.
	/// </summary>
	public void ReplaceCharacterBaseOrClothes(BaseCharacterID baseCharacterID, ClothID clothID)
	{
		myBaseCharacterID = baseCharacterID;
		myClothID = clothID;

		// The cache file name is the base character enum name followed directly by the cloth enum
		// name and "_bodyClothTex", inside Application.persistentDataPath.
		if(useCaching && File.Exists(Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex"))
		{
			byte[] filebytes = File.ReadAllBytes(Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex");
			// The 256x256 size is only a starting size; LoadImage resizes the texture to the
			// dimensions stored in the PNG.
			Texture2D t = new Texture2D(256, 256, TextureFormat.ARGB32, false);
			t.LoadImage(filebytes);
			// Point filtering samples texels without blending neighbours; the composite branch
			// applies the same settings, so cached and composited textures look the same.
			t.filterMode = FilterMode.Point;
			t.anisoLevel = 1;
			t.Apply();
			lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", t);
			lwfSpriteHead.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID + "/headLWF_sheet", typeof(Texture)) as Texture);
		}
		else
		{
			Texture2D t1 = Resources.Load("LWFSprites/Characters/" + baseCharacterID + "/bodyLWF_sheet", typeof(Texture2D)) as Texture2D;
			Texture2D bodyCloth = Resources.Load("LWFSprites/AccessoriesClothes/" + clothID + "/bodyLWF_sheet", typeof(Texture2D)) as Texture2D;
			// Pixels are paired by index, so the base body sheet and the cloth sheet must both be
			// readable and hold the same number of pixels.
			Color[] pixelData = t1.GetPixels();
			Color[] clothesPixelData = bodyCloth.GetPixels();
			for(int i = 0; i < pixelData.Length; i ++)
			{
				// Cloth alpha 0 keeps the body pixel, and alpha 1 or more replaces it. Partial
				// alpha over an opaque body pixel blends the colour by cloth alpha and keeps the
				// larger alpha, so body (1,0,0,1) under cloth (0,0,1,0.25) becomes
				// (0.75,0,0.25,1).
				float clotheAlpha = clothesPixelData[i].a;
				if(clotheAlpha == 0)
					continue;
				else if(clotheAlpha >= 1)
					pixelData[i] = clothesPixelData[i];
				else
				{
					float pixelDataAlpha = pixelData[i].a;
					//there is no visual change due to the alpha
					if(clotheAlpha < 1 && pixelDataAlpha < 1)
					{
						pixelData[i] = clothesPixelData[i];
					}
					else
					{
						pixelData[i] = new Color((1 - clotheAlpha) * pixelData[i].r +
						                         clotheAlpha * clothesPixelData[i].r,
						                         (1 - clotheAlpha) * pixelData[i].g +
						                         clotheAlpha * clothesPixelData[i].g,
						                         (1 - clotheAlpha) * pixelData[i].b +
						                         clotheAlpha * clothesPixelData[i].b,
						                         pixelDataAlpha > clotheAlpha ? pixelDataAlpha : clotheAlpha);
					}
				}
			}
			
			// The result copies the base sheet's size and format so it can replace that sheet on
			// the body material.
			Texture2D t = new Texture2D(t1.width, t1.height, t1.format, false);
			t.SetPixels(pixelData);
			t.filterMode = FilterMode.Point;
			t.anisoLevel = 1;
			t.Apply();
			lwfSprite.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", t);
			lwfSpriteHead.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/Characters/" + baseCharacterID + "/headLWF_sheet", typeof(Texture)) as Texture);

			// Caching runs after the composite is on the body material, because
			// CacheCharacterBodyClothesTexture encodes whatever texture that material currently
			// holds.
			if(useCaching)
			{
				// Only combinations whose cloth the player has purchased are cached, unless
				// cacheAlways is set.
				int customizationID = CustomizationModel.GetCustomizationID(clothID);
				CustomizationState customizationState = GameModel.instance.customizationModel.GetCustomizationState(customizationID);
				if(customizationState == CustomizationState.Purchased || cacheAlways)
				{
					CacheCharacterBodyClothesTexture(baseCharacterID, clothID);
				}
			}
		}

		//make sure to reset the run to avoid null exception whe runner crashes 
		//because Run animation does not exist
		if(currentAnimation == CharacterAnimations.Run)
		{
			PlayClipLooped(CharacterAnimations.Run);
		}
	}
	
	/// <summary>
	/// Writes the body layer's current texture to the cache under the stored base and cloth IDs.
	/// </summary>
	public void ExportCharacterBodyClothes ()
	{
		CacheCharacterBodyClothesTexture(myBaseCharacterID, myClothID);
	}
	
	/// <summary>
	/// Encodes the body material's current main texture as PNG and writes it under the base and
	/// cloth file name.
	/// </summary>
	protected void CacheCharacterBodyClothesTexture(BaseCharacterID baseCharacterID, ClothID clothID)
	{
		// An existing file is never overwritten, so a stale composite stays until
		// ClearTextureCache deletes it.
		if(File.Exists (Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex"))
			return;

		// The main texture must be a readable Texture2D for EncodeToPNG; textures built at runtime
		// by SetPixels meet that.
		Texture2D t = lwfSprite.GetComponent<MeshRenderer>().material.GetTexture("_MainTex") as Texture2D;
		
		byte[] bytes = t.EncodeToPNG();
		FileStream fs = File.Open(Application.persistentDataPath + "/" + baseCharacterID.ToString() + clothID.ToString() + "_bodyClothTex", FileMode.Create);
		var binary = new BinaryWriter(fs);
		binary.Write(bytes);
		fs.Close();
	}
	
	/// <summary>
	/// Checks every pairing of ClothID and BaseCharacterID values and deletes any cached composite
	/// found, so its cost is the product of the two enum sizes in file checks.
	/// </summary>
	public static void ClearTextureCache()
	{
		foreach(ClothID clothID in System.Enum.GetValues(typeof(ClothID)))
		{
			foreach(BaseCharacterID characterID in System.Enum.GetValues(typeof(BaseCharacterID)))
			{
				if(File.Exists(Application.persistentDataPath + "/" + characterID.ToString() + clothID.ToString() + "_bodyClothTex"))
				{
					File.Delete(Application.persistentDataPath + "/" + characterID.ToString() + clothID.ToString() + "_bodyClothTex");
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps the stored base character and rebuilds the body texture with the new cloth.
	/// </summary>
	public void ReplaceCharacterClothes(ClothID clothID)
	{
		ReplaceCharacterBaseOrClothes(myBaseCharacterID, clothID);
	}
	
	public override GameObject LoadCharacterHeadAccessorySprite(HeadAccessoryID headAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation)
	{
		GameObject animationSpritePrefab = this.LoadCharacterHeadAccessorySpritePrefab(headAccessoryID);
		return LoadCharacterHeadAccessorySprite(animationSpritePrefab, headAccessoryID, instantiationPosition, instantiationRotation);
	}
	
	/// <summary>
	/// Same spawn pattern as the body and head: the prefab is shifted by lwfSpriteOffset so the
	/// layer lines up with the others.
	/// </summary>
	public override GameObject LoadCharacterHeadAccessorySprite(GameObject animationSpritePrefab, HeadAccessoryID headAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation)
	{
		instantiationPosition += lwfSpriteOffset;
		GameObject newCharacterSprite = Instantiate(animationSpritePrefab, instantiationPosition, instantiationRotation) as GameObject;
		return newCharacterSprite;
	}
	
	/// <summary>
	/// Unlike body and head, accessory prefabs sit directly under their folder, named by the
	/// accessory enum plus "AnimatedLWFSprite".
	/// </summary>
	public override GameObject LoadCharacterHeadAccessorySpritePrefab(HeadAccessoryID headAccessoryID)
	{
		GameObject animationSpritePrefab = Resources.Load("PrefabsHeadAccessory/" + headAccessoryID.ToString() + "AnimatedLWFSprite") as GameObject;
		return animationSpritePrefab;
	}
	
	public override void InitializeCharacterHeadAccessorySprite(GameObject newCharacterSprite)
	{
		lwfSpriteHeadAccessory = newCharacterSprite.GetComponent<LWFPlayerAnimatedSprite>();
	}
	
	/// <summary>
	/// Swaps only the texture on the existing head accessory layer; returns null and changes
	/// nothing when no such layer was initialized.
	/// </summary>
	public GameObject ReplaceCharacterHeadAccessory(HeadAccessoryID headAccessoryID)
	{
		if(lwfSpriteHeadAccessory == null)
		{
			return null;
		}
		lwfSpriteHeadAccessory.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/AccessoriesHead/" + headAccessoryID + "/accessoryHeadLWF_sheet", typeof(Texture)) as Texture);
		return lwfSpriteHeadAccessory.gameObject;
	}

	public override GameObject LoadCharacterFaceAccessorySprite(FaceAccessoryID faceAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation)
	{
		GameObject animationSpritePrefab = this.LoadCharacterFaceAccessorySpritePrefab(faceAccessoryID);
		return LoadCharacterFaceAccessorySprite(animationSpritePrefab, faceAccessoryID, instantiationPosition, instantiationRotation);
	}
	
	/// <summary>
	/// Same offset and instantiation as the head accessory layer.
	/// </summary>
	public override GameObject LoadCharacterFaceAccessorySprite(GameObject animationSpritePrefab, FaceAccessoryID faceAccessoryID, Vector3 instantiationPosition, Quaternion instantiationRotation)
	{
		instantiationPosition += lwfSpriteOffset;
		GameObject newCharacterSprite = Instantiate(animationSpritePrefab, instantiationPosition, instantiationRotation) as GameObject;
		return newCharacterSprite;
	}
	
	public override GameObject LoadCharacterFaceAccessorySpritePrefab(FaceAccessoryID faceAccessoryID)
	{
		GameObject animationSpritePrefab = Resources.Load("PrefabsFaceAccessory/" + faceAccessoryID.ToString() + "AnimatedLWFSprite") as GameObject;
		return animationSpritePrefab;
	}
	
	public override void InitializeCharacterFaceAccessorySprite(GameObject newCharacterSprite)
	{
		lwfSpriteFaceAccessory = newCharacterSprite.GetComponent<LWFPlayerAnimatedSprite>();
	}
	
	/// <summary>
	/// Swaps only the texture on the existing face accessory layer; returns null when no such layer
	/// exists.
	/// </summary>
	public GameObject ReplaceCharacterFaceAccessory(FaceAccessoryID faceAccessoryID)
	{
		if(lwfSpriteFaceAccessory == null)
		{
			return null; 
		}
		lwfSpriteFaceAccessory.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Resources.Load("LWFSprites/AccessoriesFace/" + faceAccessoryID + "/accessoryFaceLWF_sheet", typeof(Texture)) as Texture);
		return lwfSpriteFaceAccessory.gameObject;
	}

	public override bool IsLoaded ()
	{
		// Loaded means the body and head exist and have initialized, and any clothes or
		// accessory layer that exists has initialized too.
		if(lwfSprite == null)
		{
			return false;
		}
		if(lwfSprite.IsInitialized() == false)
		{
			return false;
		}

		if(lwfSpriteClothes != null && lwfSpriteClothes.IsInitialized() == false)
		{
			return false;
		}
		
		if(lwfSpriteFaceAccessory != null && lwfSpriteFaceAccessory.IsInitialized() == false)
		{
			return false;
		}

		if(lwfSpriteHead == null)
		{
			return false;
		}
		if(lwfSpriteHead.IsInitialized() == false)
		{
			return false;
		}

		if(lwfSpriteHeadAccessory != null && lwfSpriteHeadAccessory.IsInitialized() == false)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// While running, playback speed follows movement speed; in every other state each assigned
	/// layer returns to its default tick rate.
	/// </summary>
	public override void UpdateRunSpeed (float currentSpeed, float topSpeed, float minimumRunPercentage)
	{
		if(currentAnimation == CharacterAnimations.Run)
		{
			animationTick = lwfSprite.GetDefaultTick();
			// The tick scales with topSpeed over currentSpeed. For example, a default tick of 0.05
			// with top speed 10 and current speed 5 gives 0.1; a current speed of 0 with a
			// positive top speed gives infinity, which the cap below replaces.
			float newTickRate = topSpeed / currentSpeed * animationTick;
			// The cap is default tick divided by minimumRunPercentage, so 0.05 with 0.25 caps at
			// 0.2; a minimumRunPercentage of 0 makes the cap infinite, so nothing is clamped.
			if(newTickRate > animationTick * (1f/minimumRunPercentage))
			{
				newTickRate = animationTick * (1f/minimumRunPercentage);
			}
			lwfSprite.SetTickRate(newTickRate);
			// Body and head are used without null checks in this branch, so both must be assigned
			// whenever the state is Run.
			lwfSpriteHead.SetTickRate(newTickRate);
			if(lwfSpriteClothes != null)
			{
				lwfSpriteClothes.SetTickRate(newTickRate);
			}
			if(lwfSpriteHeadAccessory != null)
			{
				lwfSpriteHeadAccessory.SetTickRate(newTickRate);
			}
			if(lwfSpriteFaceAccessory != null)
			{
				lwfSpriteFaceAccessory.SetTickRate(newTickRate);
			}
		}
		else
		{
			if(lwfSprite != null)
			{
				lwfSprite.SetTickRateToDefault();
			}
			if(lwfSpriteHead != null)
			{
				lwfSpriteHead.SetTickRateToDefault();
			}
			if(lwfSpriteClothes != null)
			{
				lwfSpriteClothes.SetTickRateToDefault();
			}
			if(lwfSpriteHeadAccessory != null)
			{
				lwfSpriteHeadAccessory.SetTickRateToDefault();
			}
			if(lwfSpriteFaceAccessory != null)
			{
				lwfSpriteFaceAccessory.SetTickRateToDefault();
			}
		}
	}

	/// <summary>
	/// Each completion handler follows the same pattern: it first removes itself so it fires once
	/// per subscription, then acts only if the state is still the one that scheduled it, since
	/// another transition may have happened before the body clip ended.
	/// </summary>
	public void SetToFallingAfterCrest(int startFrame, int endFrame)
	{
		// Removing a newly built delegate works because delegates with the same method and target
		// compare equal.
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToFallingAfterCrest);
		if(currentAnimation != CharacterAnimations.CrestJump)
		{
			return;
		}

		currentAnimation = CharacterAnimations.FallJump;
		PlayClipLooped(CharacterAnimations.FallJump);
	}
	
	public void SetToFallingAfterDoubleJump(int startFrame, int endFrame)
	{
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToFallingAfterDoubleJump);
		if(currentAnimation != CharacterAnimations.StartDoubleJump)
		{
			return;
		}

		currentAnimation = CharacterAnimations.FallJump;
		PlayClipLooped(CharacterAnimations.FallJump);
	}
	
	public void SetToRunningAfterLanding(int startFrame, int endFrame)
	{
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToRunningAfterLanding);
		if(currentAnimation != CharacterAnimations.EndJump && currentAnimation != CharacterAnimations.SoftEndJump)
		{
			return;
		}

		currentAnimation = CharacterAnimations.Run;
		PlayClipLooped(CharacterAnimations.Run);
	}

	public void SetToRunningAfterRunStart(int startFrame, int endFrame)
	{
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToRunningAfterRunStart);
		if(currentAnimation != CharacterAnimations.RunStart)
		{
			return;
		}
		
		currentAnimation = CharacterAnimations.Run;
		PlayClipLooped(CharacterAnimations.Run);
	}

	/// <summary>
	/// Clears the state to none without playing a clip, which lets the next SetAnimationToRun call
	/// (blocked while in Cast) start the Run loop.
	/// </summary>
	public void SetToRunningAfterCast(int startFrame, int endFrame)
	{
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToRunningAfterCast);
		if(currentAnimation != CharacterAnimations.Cast)
		{
			return;
		}

		currentAnimation = CharacterAnimations.none;
	}

	/// <summary>
	/// The place handlers switch from the intro clip to the looping clip without checking the
	/// state.
	/// </summary>
	public void SetToFirstPlaceLoop(int startFrame, int endFrame)
	{
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToFirstPlaceLoop);
		PlayClipLooped(CharacterAnimations.FirstPlaceLoop);
	}
	
	public void SetToSecondPlaceLoop(int startFrame, int endFrame)
	{
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToSecondPlaceLoop);
		PlayClipLooped(CharacterAnimations.SecondPlaceLoop);
	}
	
	public void SetToThirdPlaceLoop(int startFrame, int endFrame)
	{
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToThirdPlaceLoop);
		PlayClipLooped(CharacterAnimations.ThirdPlaceLoop);
	}
	
	public void SetToFourthPlaceLoop(int startFrame, int endFrame)
	{
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToFourthPlaceLoop);
		PlayClipLooped(CharacterAnimations.FourthPlaceLoop);
	}

	/// <summary>
	/// Waits for the body layer to initialize before asking to run; lwfSprite must already be
	/// assigned when this is called.
	/// </summary>
	public void SetToRunOnStart()
	{
		StartCoroutine(SetRunningAfterInitialized());
	}

	/// <summary>
	/// Polls every 0.2 seconds, then waits one more 0.2 seconds before switching, so the run
	/// request lands on a sprite that has finished setting up.
	/// </summary>
	protected IEnumerator SetRunningAfterInitialized()
	{
		while(lwfSprite.IsInitialized() == false)
		{
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(0.2f);
		SetAnimationToRun();
	}

	/// <summary>
	/// Hides the character off screen until it stands, then moves it to the given local position.
	/// </summary>
	public void HideThenSetToStandOnStart(Vector3 originalLocalPos)
	{
		StartCoroutine(SetStandingAfterInitialized(originalLocalPos, true));
	}

	public void SetToStandOnStart()
	{
		StartCoroutine(SetStandingAfterInitialized(Vector3.zero, false));
	}

	/// <summary>
	/// Captures the current local position before hiding, so the character returns to where it was.
	/// </summary>
	public void HideThenSetToStandOnStart()
	{
		StartCoroutine(SetStandingAfterInitialized(this.gameObject.transform.localPosition, true));
	}

	/// <summary>
	/// When hiding, the character sits at GHConst.POS_OFF_SCREEN from before the body is ready
	/// until 0.1 seconds after the standing clip starts.
	/// </summary>
	protected IEnumerator SetStandingAfterInitialized(Vector3 originalLocalPos, bool hide)
	{
		if(hide)
		{
			transform.localPosition = GHConst.POS_OFF_SCREEN;
		}
		while(lwfSprite.IsInitialized() == false)
		{
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(0.1f);
		SetAnimationToStanding();
		yield return new WaitForSeconds(0.1f);

		if(hide)
		{
			transform.localPosition = originalLocalPos;
		}
	}

	/// <summary>
	/// Forces the Run loop from any state, restarting the clip and bypassing the checks in
	/// SetAnimationToRun.
	/// </summary>
	public void ResetRun()
	{
		currentAnimation = CharacterAnimations.Run;
		PlayClipLooped(CharacterAnimations.Run);
	}

	/// <summary>
	/// From Ready, the RunStart clip plays once and its completion handler moves to Run. Running,
	/// landing, starting and casting states are left to their own handlers, and any other state
	/// switches to the Run loop at once.
	/// </summary>
	public override void SetAnimationToRun()
	{
		if(currentAnimation == CharacterAnimations.Ready)
		{
			currentAnimation = CharacterAnimations.RunStart;
			PlayClipOnce(CharacterAnimations.RunStart);
			lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToRunningAfterRunStart);
		}

		// After the Ready branch the state is RunStart, so this check returns and the Run loop is
		// not started over the RunStart clip.
		if(currentAnimation == CharacterAnimations.Run
			|| currentAnimation == CharacterAnimations.EndJump
			|| currentAnimation == CharacterAnimations.SoftEndJump
			|| currentAnimation == CharacterAnimations.Ready
			|| currentAnimation == CharacterAnimations.RunStart
			|| currentAnimation == CharacterAnimations.Cast)
		{
			return;
		}
		
		currentAnimation = CharacterAnimations.Run;
		PlayClipLooped(CharacterAnimations.Run);
	}
	
	/// <summary>
	/// Plays the Run clip for an explicit sub-type on every assigned layer without touching
	/// currentAnimation; a sub-type absent from the table plays start frame 0 with frame count 0.
	/// </summary>
	public override void SetAnimationToRun(int iRunType)
	{
		LWFAnimationInfo animInfo = GetLWFAnimationInfo(CharacterAnimations.Run, iRunType);
		if(lwfSprite != null)
		{
			lwfSprite.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteClothes != null)
		{
			lwfSpriteClothes.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteHead != null)
		{
			lwfSpriteHead.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteHeadAccessory != null)
		{
			lwfSpriteHeadAccessory.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteFaceAccessory != null)
		{
			lwfSpriteFaceAccessory.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
	}

	/// <summary>
	/// Picks Run sub-type 9 or 13 with equal chance and records SuperDash as the state, so Run-only
	/// checks elsewhere treat the character as not running.
	/// </summary>
	public override void SetAnimationToSuperDash()
	{
		LWFAnimationInfo animInfo = GetLWFAnimationInfo(CharacterAnimations.Run, Random.value < 0.5f ? 9 : 13);
		currentAnimation = CharacterAnimations.SuperDash;
		if(lwfSprite != null)
		{
			lwfSprite.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteClothes != null)
		{
			lwfSpriteClothes.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteHead != null)
		{
			lwfSpriteHead.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteHeadAccessory != null)
		{
			lwfSpriteHeadAccessory.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteFaceAccessory != null)
		{
			lwfSpriteFaceAccessory.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
	}

	/// <summary>
	/// Ignored while casting, tied or slithering; other states, including a jump already under way,
	/// restart the StartJump clip.
	/// </summary>
	public override void SetAnimationToStartJump()
	{
		if(currentAnimation == CharacterAnimations.Cast)
		{
			return;
		}

		if(currentAnimation == CharacterAnimations.TiedRun)
		{
			return;
		}

		if(currentAnimation == CharacterAnimations.Slither)
		{
			return;
		}

		currentAnimation = CharacterAnimations.StartJump;
		PlayClipOnce(CharacterAnimations.StartJump);
	}
	
	/// <summary>
	/// Besides casting and slithering, both tied and dog runs block the crest; the FallJump loop
	/// follows through the completion handler.
	/// </summary>
	public override void SetAnimationToCrestJump()
	{
		if(currentAnimation == CharacterAnimations.CrestJump || currentAnimation == CharacterAnimations.Cast)
		{
			return;
		}

		if(currentAnimation == CharacterAnimations.TiedRun || currentAnimation == CharacterAnimations.DogRun)
		{
			return;
		}

		if(currentAnimation == CharacterAnimations.Slither)
		{
			return;
		}

		currentAnimation = CharacterAnimations.CrestJump;
		PlayClipOnce(CharacterAnimations.CrestJump);
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToFallingAfterCrest);
	}
	
	/// <summary>
	/// Not allowed before the run has begun (Ready or RunStart), so a character waiting at the
	/// start does not switch to the fall pose.
	/// </summary>
	public override void SetAnimationToFallJump()
	{
		if(currentAnimation == CharacterAnimations.FallJump)
		{
			return;
		}

		if(currentAnimation == CharacterAnimations.Cast)
		{
			return;
		}

		if(currentAnimation == CharacterAnimations.Ready
			|| currentAnimation == CharacterAnimations.RunStart)
		{
			return;
		}

		currentAnimation = CharacterAnimations.FallJump;
		PlayClipLooped(CharacterAnimations.FallJump);
	}

	public override void SetAnimationToFartAttack()
	{
		currentAnimation = CharacterAnimations.FartAttack;
		PlayClipLooped(CharacterAnimations.FartAttack);
	}
	
	/// <summary>
	/// The landing clip plays once and SetToRunningAfterLanding returns to the Run loop when it
	/// finishes.
	/// </summary>
	public override void SetAnimationToEndJump()
	{
		if(currentAnimation == CharacterAnimations.EndJump)
		{
			return;
		}

		if(currentAnimation == CharacterAnimations.Ready
			|| currentAnimation == CharacterAnimations.RunStart)
		{
			return;
		}

		if(currentAnimation == CharacterAnimations.Cast)
		{
			return;
		}

		currentAnimation = CharacterAnimations.EndJump;
		PlayClipOnce(CharacterAnimations.EndJump);
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToRunningAfterLanding);
	}
	
	/// <summary>
	/// Shares the landing handler with EndJump, which accepts either landing state before switching
	/// to Run.
	/// </summary>
	public override void SetAnimationToSoftEndJump()
	{
		if(currentAnimation == CharacterAnimations.SoftEndJump)
		{
			return;
		}
		
		if(currentAnimation == CharacterAnimations.Cast)
		{
			return;
		}

		if(currentAnimation == CharacterAnimations.Ready
			|| currentAnimation == CharacterAnimations.RunStart)
		{
			return;
		}

		currentAnimation = CharacterAnimations.SoftEndJump;
		PlayClipOnce(CharacterAnimations.SoftEndJump);
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToRunningAfterLanding);
	}
	
	/// <summary>
	/// Uses the Mounted row without a sub-type and passes 0 instead of the row's frame count to
	/// every layer.
	/// </summary>
	public override void SetAnimationToMounted(float saddleHeight)
	{
		if(currentAnimation == CharacterAnimations.Cast)
		{
			return;
		}

		currentAnimation = CharacterAnimations.Mounted;
		LWFAnimationInfo animInfo = GetLWFAnimationInfo(CharacterAnimations.Mounted);
		lwfSprite.PlayClipOnce(animInfo.startFrame, 0);
		if(lwfSpriteClothes != null)
		{
			lwfSpriteClothes.PlayClipOnce(animInfo.startFrame, 0);
		}
		if(lwfSpriteHead != null)
		{
			lwfSpriteHead.PlayClipOnce(animInfo.startFrame, 0);
		}
		if(lwfSpriteHeadAccessory != null)
		{
			lwfSpriteHeadAccessory.PlayClipOnce(animInfo.startFrame, 0);
		}
		if(lwfSpriteFaceAccessory != null)
		{
			lwfSpriteFaceAccessory.PlayClipOnce(animInfo.startFrame, 0);
		}
	}
	
	/// <summary>
	/// Has no repeat check, so each call restarts the clip and adds another completion handler.
	/// </summary>
	public override void SetAnimationToStartDoubleJump()
	{
		if(currentAnimation == CharacterAnimations.Cast)
		{
			return;
		}

		currentAnimation = CharacterAnimations.StartDoubleJump;
		PlayClipOnce(CharacterAnimations.StartDoubleJump);
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToFallingAfterDoubleJump);
	}
	
	public override void SetAnimationToIdle()
	{
	}
	
	/// <summary>
	/// The state is set to the loop while the intro clip plays; the repeat check therefore also
	/// ignores calls made during the intro, and the handler starts the loop when the intro ends.
	/// </summary>
	public override void SetAnimationToFirstPlaceLoop()
	{
		if(currentAnimation == CharacterAnimations.FirstPlaceLoop)
		{
			return;
		}

		currentAnimation = CharacterAnimations.FirstPlaceLoop;
		PlayClipOnce(CharacterAnimations.FirstPlaceLoopStart);
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToFirstPlaceLoop);
	}

	public override void SetAnimationToSecondPlaceLoop()
	{
		if(currentAnimation == CharacterAnimations.SecondPlaceLoop)
		{
			return;
		}
		
		currentAnimation = CharacterAnimations.SecondPlaceLoop;
		PlayClipOnce(CharacterAnimations.SecondPlaceLoopStart);
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToSecondPlaceLoop);
	}

	public override void SetAnimationToThirdPlaceLoop()
	{
		if(currentAnimation == CharacterAnimations.ThirdPlaceLoop)
		{
			return;
		}
		
		currentAnimation = CharacterAnimations.ThirdPlaceLoop;
		PlayClipOnce(CharacterAnimations.ThirdPlaceLoopStart);
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToThirdPlaceLoop);
	}

	public override void SetAnimationToFourthPlaceLoop()
	{
		if(currentAnimation == CharacterAnimations.FourthPlaceLoop)
		{
			return;
		}
		
		currentAnimation = CharacterAnimations.FourthPlaceLoop;
		PlayClipOnce(CharacterAnimations.FourthPlaceLoopStart);
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToFourthPlaceLoop);
	}

	/// <summary>
	/// Ignores repeat calls so the loop is not restarted.
	/// </summary>
	public override void SetAnimationToItemRun()
	{
		if(currentAnimation == CharacterAnimations.ItemRun)
		{
			return;
		}

		currentAnimation = CharacterAnimations.ItemRun;
		PlayClipLooped(CharacterAnimations.ItemRun);
	}

	/// <summary>
	/// No repeat check; each call restarts the one-shot clip.
	/// </summary>
	public override void SetAnimationToItemCrestJump()
	{
		currentAnimation = CharacterAnimations.ItemCrestJump;
		PlayClipOnce(CharacterAnimations.ItemCrestJump);
	}

	/// <summary>
	/// While the state is Cast, jump, fall, land, mount and run requests are all ignored until
	/// SetToRunningAfterCast clears it.
	/// </summary>
	public override void SetAnimationToCast()
	{
		currentAnimation = CharacterAnimations.Cast;
		PlayClipOnce(CharacterAnimations.Cast);
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetToRunningAfterCast);
	}

	public override void SetAnimationToStanding()
	{
		currentAnimation = CharacterAnimations.Standing;
		PlayClipLooped(CharacterAnimations.Standing);
	}

	public override void SetAnimationToExpressionDeath()
	{
		currentAnimation = CharacterAnimations.ExpressionDeath;
		PlayClipLooped(CharacterAnimations.ExpressionDeath);
	}

	public override void SetAnimationToExpressionItem()
	{
		currentAnimation = CharacterAnimations.ExpressionItem;
		PlayClipLooped(CharacterAnimations.ExpressionItem);
	}

	public override void SetAnimationToExpressionMount()
	{
		currentAnimation = CharacterAnimations.ExpressionMount;
		PlayClipLooped(CharacterAnimations.ExpressionMount);
	}

	public override void SetAnimationToExpressionNormal()
	{
		currentAnimation = CharacterAnimations.ExpressionNormal;
		PlayClipLooped(CharacterAnimations.ExpressionNormal);
	}

	public override void SetAnimationToHoverBoard()
	{
		if(currentAnimation == CharacterAnimations.HoverBoard)
		{
			return;
		}

		currentAnimation = CharacterAnimations.HoverBoard;
		PlayClipLooped(CharacterAnimations.HoverBoard);
	}

	/// <summary>
	/// Ignores repeat calls; while TiedRun, jump and crest requests are also refused.
	/// </summary>
	public override void SetAniamtionToTiedRun()
	{
		if(currentAnimation == CharacterAnimations.TiedRun)
		{
			return;
		}

		currentAnimation = CharacterAnimations.TiedRun;
		PlayClipLooped(CharacterAnimations.TiedRun);
	}

	public override void SetAnimationToTiedJump()
	{
		currentAnimation = CharacterAnimations.TiedJump;
		PlayClipOnce(CharacterAnimations.TiedJump);
	}

	public override void SetAnimationToSlitherRun()
	{
		if(currentAnimation == CharacterAnimations.Slither)
		{
			return;
		}

		currentAnimation = CharacterAnimations.Slither;
		PlayClipLooped(CharacterAnimations.Slither);
	}

	/// <summary>
	/// Behaves exactly like SetAnimationToSlitherRun: it enters the looped Slither state, or does
	/// nothing if already there.
	/// </summary>
	public override void SetAnimationToSlitherJump ()
	{
		if(currentAnimation == CharacterAnimations.Slither)
		{
			return;
		}

		currentAnimation = CharacterAnimations.Slither;
		PlayClipLooped(CharacterAnimations.Slither);
	}

	/// <summary>
	/// Records DogRun but plays Run sub-type 10 through SetAnimationToRun(int), which leaves
	/// currentAnimation as set here.
	/// </summary>
	public override void SetAniamtionToDogRun()
	{
		if(currentAnimation == CharacterAnimations.DogRun)
		{
			return;
		}

		currentAnimation = CharacterAnimations.DogRun;
		SetAnimationToRun(10);
	}

	/// <summary>
	/// No repeat check, so each call restarts the same Run sub-type 10 loop.
	/// </summary>
	public override void SetAnimationToDogJump ()
	{
		currentAnimation = CharacterAnimations.DogRun;
		SetAnimationToRun(10);
	}

	public override void SetAnimationToGooWalk()
	{
		if(currentAnimation == CharacterAnimations.GooWalk)
		{
			return;
		}

		currentAnimation = CharacterAnimations.GooWalk;
		PlayClipLooped(CharacterAnimations.GooWalk);
	}
	
	public override void SetAnimationToGooWalkDiagonal()
	{
		if(currentAnimation == CharacterAnimations.GooWalkDiagonal)
		{
			return;
		}

		currentAnimation = CharacterAnimations.GooWalkDiagonal;
		PlayClipLooped(CharacterAnimations.GooWalkDiagonal);
	}

	public override void SetAnimationToCrushed ()
	{
		currentAnimation = CharacterAnimations.Crushed;
		PlayClipOnce(CharacterAnimations.Crushed);
	}

	/// <summary>
	/// The caller's type selects the sub-type row directly instead of going through
	/// GetAnimationType.
	/// </summary>
	public override void SetAnimationToHeadTap(int iType)
	{
		currentAnimation = CharacterAnimations.HeadTap;
		PlayClipOnce(CharacterAnimations.HeadTap, iType);
	}

	public override void SetAnimationToHeadTapAnim(int iType)
	{
		currentAnimation = CharacterAnimations.HeadTapAnim;
		PlayClipOnce(CharacterAnimations.HeadTapAnim, iType);

		//add sfx!
		if(iType == 1)
		{
			// Type 1 plays its sound after 0.3 seconds and type 2 with no delay; other types are
			// silent.
			PlaySound(SoundEnum.Impact1Sound, 0.3f);
		}
		else if(iType == 2)
		{
			PlaySound(SoundEnum.Dizzy1Sound, 0);
		}
	}

	public override void SetAnimationToBodyTap(int iType)
	{
		currentAnimation = CharacterAnimations.BodyTap;
		PlayClipOnce(CharacterAnimations.BodyTap, iType);
	}

	public override void SetAnimationToBodyTapAnim(int iType)
	{
		currentAnimation = CharacterAnimations.BodyTapAnim;
		PlayClipOnce(CharacterAnimations.BodyTapAnim, iType);

		//add sfx!
		if(iType == 1)
		{
			// Type 1 plays its sound after 0.8 seconds and type 3 after 2.5 seconds; other types
			// are silent.
			PlaySound(SoundEnum.Fart1Sound, 0.8f);
		}
		else if(iType == 3)
		{
			PlaySound(SoundEnum.Puke1Sound, 2.5f);
		}
	}

	/// <summary>
	/// Ignores repeat calls so the loop is not restarted.
	/// </summary>
	public override void SetAnimationToElectrocuted()
	{
		if(currentAnimation == CharacterAnimations.Electrocuted)
		{
			return;
		}

		currentAnimation = CharacterAnimations.Electrocuted;
		PlayClipLooped(CharacterAnimations.Electrocuted);
	}

	public override void SetAnimationToOuchFoot()
	{
		// The handler is added before the clip starts and returns to Run when the body clip
		// completes.
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetAnimationToRunningAfterCurrentAnimation);

		currentAnimation = CharacterAnimations.OuchFoot;
		PlayClipOnce(CharacterAnimations.OuchFoot);
	}

	public override void SetAnimationToTripForward()
	{
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetAnimationToRunningAfterCurrentAnimation);

		currentAnimation = CharacterAnimations.TripForward;
		PlayClipOnce(CharacterAnimations.TripForward);
	}

	public override void SetAnimationToTripBackward()
	{
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetAnimationToRunningAfterCurrentAnimation);

		currentAnimation = CharacterAnimations.TripBackward;
		PlayClipOnce(CharacterAnimations.TripBackward);
	}

	public override void SetAnimationToScreenCrash()
	{
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetAnimationToRunningAfterCurrentAnimation);

		currentAnimation = CharacterAnimations.ScreenCrash;
		// Marks the clip so the completion handler knows to call CrashIntoScreenReset.
		lastSpecialAnimation = CharacterAnimations.ScreenCrash;
		PlayClipOnce(CharacterAnimations.ScreenCrash);
	}

	public override void SetAnimationToLaunchBack()
	{
		lwfSprite.animationCompleteDelegate += new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetAnimationToRunningAfterCurrentAnimation);

		currentAnimation = CharacterAnimations.LaunchBack;
		// Marks the clip so the completion handler knows to call LaunchOffScreenReset.
		lastSpecialAnimation = CharacterAnimations.LaunchBack;
		PlayClipOnce(CharacterAnimations.LaunchBack);
	}
	
	/// <summary>
	/// Clears the special marker before calling the reset, then always ends in the Run loop
	/// whatever clip just finished.
	/// </summary>
	public void SetAnimationToRunningAfterCurrentAnimation(int startFrame, int endFrame)
	{
		lwfSprite.animationCompleteDelegate -= new LWFPlayerAnimatedSprite.LWFAnimationCompleteDelegate(SetAnimationToRunningAfterCurrentAnimation);
		if(lastSpecialAnimation == CharacterAnimations.ScreenCrash)
		{
			lastSpecialAnimation = CharacterAnimations.none;
			// The CharacterAnimationOP component is looked for on this object first, then on its
			// direct parent; if neither has one the reset is skipped but the run still resumes.
			CharacterAnimationOP op = GetComponent<CharacterAnimationOP>();
			if(op == null && transform.parent != null)
			{
				op = transform.parent.GetComponent<CharacterAnimationOP>();
			}
			if(op != null)
			{
				op.CrashIntoScreenReset();
			}
		}
		else if(lastSpecialAnimation == CharacterAnimations.LaunchBack)
		{
			lastSpecialAnimation = CharacterAnimations.none;
			CharacterAnimationOP op = GetComponent<CharacterAnimationOP>();
			if(op == null && transform.parent != null)
			{
				op = transform.parent.GetComponent<CharacterAnimationOP>();
			}
			if(op != null)
			{
				op.LaunchOffScreenReset();
			}
		}

		currentAnimation = CharacterAnimations.Run;
		PlayClipLooped(CharacterAnimations.Run);
	}

	/// <summary>
	/// Sub-type comes from the base character only for Run; every other animation uses the
	/// unsuffixed row.
	/// </summary>
	protected void PlayClipOnce(CharacterAnimations anim)
	{
		int animType = GetAnimationType(myBaseCharacterID, anim);
		PlayClipOnce(anim, animType);
	}

	protected void PlayClipOnce(CharacterAnimations anim, int animType)
	{
		LWFAnimationInfo animInfo = GetLWFAnimationInfo(anim, animType);
		if(lwfSprite != null)
		{
			lwfSprite.PlayClipOnce(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteClothes != null)
		{
			lwfSpriteClothes.PlayClipOnce(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteHead != null)
		{
			lwfSpriteHead.PlayClipOnce(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteHeadAccessory != null)
		{
			lwfSpriteHeadAccessory.PlayClipOnce(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteFaceAccessory != null)
		{
			lwfSpriteFaceAccessory.PlayClipOnce(animInfo.startFrame, animInfo.frameCount);
		}
	}

	/// <summary>
	/// Looped counterpart of PlayClipOnce, resolving the sub-type the same way.
	/// </summary>
	protected void PlayClipLooped(CharacterAnimations anim)
	{
		int animType = GetAnimationType(myBaseCharacterID, anim);
		PlayClipLooped(anim, animType);
	}

	protected void PlayClipLooped(CharacterAnimations anim, int animType)
	{
		LWFAnimationInfo animInfo = GetLWFAnimationInfo(anim, animType);
		if(lwfSprite != null)
		{
			lwfSprite.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteClothes != null)
		{
			lwfSpriteClothes.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteHead != null)
		{
			lwfSpriteHead.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteHeadAccessory != null)
		{
			lwfSpriteHeadAccessory.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}
		if(lwfSpriteFaceAccessory != null)
		{
			lwfSpriteFaceAccessory.PlayLoopedClip(animInfo.startFrame, animInfo.frameCount);
		}

		if(anim == CharacterAnimations.Ready)
		{
			// Random.Range with ints excludes the upper bound, so start 40 with count 8 picks a
			// frame from 40 to 47; every layer gets the same frame so they stay aligned while
			// characters idle out of step with each other.
			int randomFrame = UnityEngine.Random.Range(animInfo.startFrame, animInfo.startFrame+animInfo.frameCount);
			if(lwfSprite != null)
			{
				lwfSprite.SetFrameNo(randomFrame);
			}
			if(lwfSpriteClothes != null)
			{
				lwfSpriteClothes.SetFrameNo(randomFrame);
			}
			if(lwfSpriteHead != null)
			{
				lwfSpriteHead.SetFrameNo(randomFrame);
			}
			if(lwfSpriteHeadAccessory != null)
			{
				lwfSpriteHeadAccessory.SetFrameNo(randomFrame);
			}
			if(lwfSpriteFaceAccessory != null)
			{
				lwfSpriteFaceAccessory.SetFrameNo(randomFrame);
			}
		}
	}

	/// <summary>
	/// Returns the base character's configured run type for Run, and -1 (the unsuffixed row) for
	/// every other animation or when the character has no entry in GameModel.
	/// </summary>
	protected int GetAnimationType(BaseCharacterID baseCharacterID, CharacterAnimations anim)
	{
		CharacterAnimationInfo characterAnimationInfo;
		GameModel.instance.allCharacterAnimationInfo.TryGetValue(baseCharacterID, out characterAnimationInfo);
		if(characterAnimationInfo != null && anim == CharacterAnimations.Run)
		{
			return characterAnimationInfo.runType;
		}
		return -1;
	}

	/// <summary>
	/// Starts the delayed sound as a coroutine on this component, so it waits the given seconds
	/// before playing.
	/// </summary>
	protected void PlaySound(SoundEnum sound, float delay)
	{
		StartCoroutine(PlaySoundEnum(sound, delay));
	}

	private IEnumerator PlaySoundEnum(SoundEnum sound, float delay)
	{
		yield return new WaitForSeconds(delay);
		SoundManager.instance.PlaySound(sound);
	}

	/// <summary>
	/// Frame range for one clip as read from the animation flag file: first frame and number of
	/// frames.
	/// </summary>
	protected struct LWFAnimationInfo
	{
		public CharacterAnimations animation;
		public int startFrame;
		public int frameCount;

		public LWFAnimationInfo (CharacterAnimations ani, int strt, int cnt) {
			animation = ani;
			startFrame = strt;
			frameCount = cnt;
		}
	}

	/// <summary>
	/// Dictionary key pairing an animation with its sub-type; two keys are equal when both fields
	/// match.
	/// </summary>
	protected struct LWFAnimationInfoKey
	{
		public CharacterAnimations animation;
		public int animationType;
		
		public LWFAnimationInfoKey (CharacterAnimations ani, int type) {
			animation = ani;
			animationType = type;
		}
	}

	/// <summary>
	/// Flag file rows are matched by member name through GetEnum, so the numeric values play no
	/// part in parsing the files.
	/// </summary>
	protected enum CharacterAnimations {
		none = -1,
		Idle = 0,
		CrestJump = 1,
		EndJump = 2,
		FallJump = 3,
		Mounted = 4,
		Run = 5,
		SoftEndJump = 6,
		StartDoubleJump = 7,
		StartJump = 8,
		Ready = 9,
		RunStart = 10,
		FourthPlaceLoop = 11,
		SecondPlaceLoop = 12,
		ThirdPlaceLoop = 13,
		FirstPlaceLoop = 14,
		ItemRun = 15,
		ItemCrestJump = 16,
		FourthPlaceLoopStart = 17,
		SecondPlaceLoopStart = 18,
		ThirdPlaceLoopStart = 19,
		FirstPlaceLoopStart = 20,
		VictoryRun = 32,
		Cast = 21,
		Standing = 22,
		ExpressionNormal = 23,
		ExpressionItem = 24,
		ExpressionDeath = 25,
		ExpressionMount = 26,
		TiedRun = 27,
		TiedJump = 28,
		TripBackward = 29,
		TripForward = 30,
		TreadmillRun = 31,
		DogRun = 47,
		GooWalkDiagonal = 35,
		GooWalk = 36,
		FartAttack = 33,
		OuchFoot = 34,
		HoverBoard = 37,
		Sliding = 38,
		GettingShot = 39,
		Exploding = 40,
		LaunchBack = 42,
		Crushed = 43,
		CrashedBlood = 44,
		Electrocuted = 45,
		HeadSaw = 46,
		ScreenCrash = 48,
		HeadTap = 49,
		HeadTapAnim = 50,
		BodyTap = 51,
		BodyTapAnim = 52,
		Slither = 53,
		SuperDash = 54
	}
}

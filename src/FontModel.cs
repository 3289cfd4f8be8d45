/*
 * Picks a font, material and size for each SpriteText label according to the player's language,
 * loading the font assets from Unity's Resources folder on first use. The component stores itself
 * in a static field in Awake, and callers reach it through the instance property. Each public Set
 * method takes the same path: optionally blank the label's text, read the language from GameModel,
 * get a font and material pair through the lazy getters, adjust character size or line spacing for
 * that language, then apply everything only if the font, material and label are all non-null. The
 * getters keep each loaded asset in a field, so a successful load happens once and later calls
 * reuse it.
 */
using UnityEngine;

/// <summary>
/// Callers reach this component through instance, which stays null until its Awake has run, so a
/// caller that runs earlier gets null back.
/// </summary>
public class FontModel : MonoBehaviour 
{	
	/// <summary>
	/// Holds the component set by the most recent Awake; if more than one FontModel wakes, each one
	/// overwrites it and the last one wins.
	/// </summary>
	private static FontModel sharedInstance;

	/// <summary>
	/// Read-only to callers; Awake is the only place in this class that assigns the backing field.
	/// </summary>
	public static FontModel instance
	{
		get
		{
			return sharedInstance;
		}
	}
	
	/// <summary>
	/// The pairs that have a Get method below start out null and are filled by that method on first
	/// use; a font and its material share one resource name and differ only in the type requested.
	/// </summary>
	private TextAsset	calibriFont;
	private Material	calibriMaterial;
	
	private TextAsset	impactFont;
	private Material	impactMaterial;
	
	private TextAsset	myriadFont;
	private Material	myriadMaterial;
	
	private TextAsset	myriadGreyFont;
	private Material	myriadGreyMaterial;
	
	private TextAsset	heiticFont;
	private Material	heiticMaterial;
	
	private TextAsset	koreanFont;
	private Material	koreanMaterial;
	
	private TextAsset	calibriNumberFont;
	private Material	calibriNumberMaterial;
	
	private TextAsset	cooperBlueNumberFont;
	private Material	cooperBlueNumberMaterial;
	
	private TextAsset	cooperNumberFont;
	private Material	cooperNumberMaterial;
	
	private TextAsset	cooperOrangeNumberFont;
	private Material	cooperOrangeNumberMaterial;
	
	private TextAsset	myriadBlackWhiteNumberFont;
	private Material	myriadBlackWhiteNumberMaterial;
	
	private TextAsset	myriadYellowNumberFont;
	private Material	myriadYellowNumberMaterial;
	
	void Awake()
	{
		// Assigning in Awake makes instance available to other components' Start methods, because
		// Unity runs Awake on scene objects before any Start.
		sharedInstance = this;
	}
	
	// CALIBRI
	public TextAsset GetCalibriFont()
	{
		// Unity's overloaded null check also treats a destroyed asset as null, so that case
		// reloads too; if Resources.Load finds nothing, or the "as" cast fails because the asset
		// is not a TextAsset, the field stays null and the next call tries again.
		if (calibriFont == null)
		{
			// The path is the folder prefix from GHConst joined directly to the asset name, so the
			// prefix must end with its own separator for the load to find anything.
			calibriFont = Resources.Load(GHConst.RES_FONT_FULL + "FontCalibriWhite", typeof(TextAsset)) as TextAsset;
		}
		return calibriFont;
	}
	
	public Material GetCalibriMaterial()
	{
		if (calibriMaterial == null)
		{
			// Same resource name as GetCalibriFont; the typeof(Material) argument makes
			// Resources.Load return the material stored under that name rather than the text
			// asset.
			calibriMaterial = Resources.Load(GHConst.RES_FONT_FULL + "FontCalibriWhite", typeof(Material)) as Material;
		}
		return calibriMaterial;
	}
	
	// IMPACT FONT
	public TextAsset GetImpactFont()
	{
		// Same lazy load-and-cache steps as GetCalibriFont, under a different resource name; a
		// failed load is retried on every call.
		if (impactFont == null)
		{
			impactFont = Resources.Load(GHConst.RES_FONT_FULL + "FontImpact", typeof(TextAsset)) as TextAsset;
		}
		return impactFont;
	}
	
	public Material GetImpactMaterial()
	{
		// Same caching as GetCalibriMaterial; this pair is loaded only when something calls these
		// getters.
		if (impactMaterial == null)
		{
			impactMaterial = Resources.Load(GHConst.RES_FONT_FULL + "FontImpact", typeof(Material)) as Material;
		}
		return impactMaterial;
	}
	
	// MYRIAD (WHITE BASE, BLACK OUTLINE)
	public TextAsset GetMyriadFont()
	{
		// Myriad text asset, used as the fallback font for languages outside the Korean and
		// Chinese/Japanese branches in most Set methods below.
		if (myriadFont == null)
		{
			myriadFont = Resources.Load(GHConst.RES_FONT_FULL + "FontMyriadWhite", typeof(TextAsset)) as TextAsset;
		}
		return myriadFont;
	}
	
	public Material GetMyriadMaterial()
	{
		// Paired with GetMyriadFont; the Set methods apply a font only when its material also
		// loaded, so both assets must exist under the same name.
		if (myriadMaterial == null)
		{
			myriadMaterial = Resources.Load(GHConst.RES_FONT_FULL + "FontMyriadWhite", typeof(Material)) as Material;
		}
		return myriadMaterial;
	}
	
	// MYRIAD GREY (WHITE BASE, DARK GREY OUTLINE)
	public TextAsset GetMyriadGreyFont()
	{
		// Loaded under its own resource name with the same lazy caching; nothing else in this
		// class calls this getter.
		if (myriadGreyFont == null)
		{
			myriadGreyFont = Resources.Load(GHConst.RES_FONT_FULL + "FontMyriadGrey", typeof(TextAsset)) as TextAsset;
		}
		return myriadGreyFont;
	}
	
	public Material GetMyriadGreyMaterial()
	{
		// Material for the grey-outline variant, cached the same way as the other materials.
		if (myriadGreyMaterial == null)
		{
			myriadGreyMaterial = Resources.Load(GHConst.RES_FONT_FULL + "FontMyriadGrey", typeof(Material)) as Material;
		}
		return myriadGreyMaterial;
	}
	
	// STHEITI (CHINESE FONT, JAPANESE FONT, WHITE BASE, BLACK OUTLINE)
	public TextAsset GetHeiticFont()
	{
		// The Set methods below choose this pair for ChineseTrad, ChineseSimp and Japanese alike.
		if (heiticFont == null)
		{
			heiticFont = Resources.Load(GHConst.RES_FONT_FULL + "STHeitic", typeof(TextAsset)) as TextAsset;
		}
		return heiticFont;
	}
	
	public Material GetHeiticMaterial()
	{
		// Loaded under the same name as the font, with the type argument choosing the Material.
		if (heiticMaterial == null)
		{
			heiticMaterial = Resources.Load(GHConst.RES_FONT_FULL + "STHeitic", typeof(Material)) as Material;
		}
		return heiticMaterial;
	}
	
	// KOREAN (KOREAN FONT, WHITE BASE, BLACK OUTLINE)
	public TextAsset GetKoreanFont()
	{
		// Every Set method below checks Korean first and chooses this pair for it.
		if (koreanFont == null)
		{
			koreanFont = Resources.Load(GHConst.RES_FONT_FULL + "FontKorean", typeof(TextAsset)) as TextAsset;
		}
		return koreanFont;
	}
	
	public Material GetKoreanMaterial()
	{
		// The material half of the Korean pair, cached the same way as the others.
		if (koreanMaterial == null)
		{
			koreanMaterial = Resources.Load(GHConst.RES_FONT_FULL + "FontKorean", typeof(Material)) as Material;
		}
		return koreanMaterial;
	}
	
	#region Const Setting of Fonts
	
	/// <summary>
	/// Blanks the label only when iClear is true and the label exists, so a null label is ignored
	/// without an exception. Callers run it before they choose a font, so the text is blanked even
	/// when a font later fails to load and nothing else on the label changes.
	/// </summary>
	private void ClearTextHelper(SpriteText iText, bool iClear)
	{
		if (iClear && iText != null)
		{
			iText.Text = string.Empty;
		}
	}

	/// <summary>
	/// Korean gets the Korean pair, ChineseTrad, ChineseSimp and Japanese get the Heitic pair, and
	/// any other language gets the Myriad pair. No size is set, so the label keeps whatever
	/// character size it already had; for example German ends up with the Myriad font at its old
	/// size.
	/// </summary>
	public void SetDefaultMyraidFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		// The language is read on every call, so calling this again after the player changes
		// language applies the matching font.
		Language lLanguage	= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont		= null;
		Material  lMaterial	= null;
		
		// Korean is tested before the Chinese/Japanese group; the two tests do not overlap, so
		// each language lands in exactly one branch.
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		// Font and material are applied together or not at all, so a missing asset leaves the
		// label's previous font in place, though its text is already blank.
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
		}
	}
	
	/// <summary>
	/// Same language branches as SetDefaultMyraidFont, but the fallback for other languages is the
	/// GetCalibriFont and GetCalibriMaterial pair; no size is changed.
	/// </summary>
	public void SetDefaultCalibriFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage	= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont		= null;
		Material  lMaterial	= null;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetCalibriFont();
			lMaterial	= GetCalibriMaterial();
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
		}
	}
	
	/// <summary>
	/// Adds a Russian branch ahead of the fallback: Russian gets the GetCalibriFont pair, while
	/// other languages outside the Korean and Chinese/Japanese branches get the Myriad pair. The
	/// label's size is left unchanged.
	/// </summary>
	public void SetIntroFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage	= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont		= null;
		Material  lMaterial	= null;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else if (lLanguage == Language.Russian)
		{
			lFont		= GetCalibriFont();
			lMaterial	= GetCalibriMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
		}
	}
	
	/// <summary>
	/// The font choice and the size choice are separate if-chains, so one language can be matched
	/// by both. For example, Japanese gets the Heitic pair and size 0.45, Korean gets its own pair
	/// and keeps the 0.65 default, and English keeps 0.65 with Myriad.
	/// </summary>
	public void SetAttributeLevelUpNowFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.65f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		// Within this chain the first matching test wins; French stops at 0.45 and never reaches
		// the later tests.
		if (lLanguage == Language.Japanese || lLanguage == Language.French)
		{
			lCharacterSize	= 0.45f;
		}
		else if (lLanguage == Language.German || lLanguage == Language.Turkish)
		{
			lCharacterSize	= 0.5f;
		}
		else if (lLanguage == Language.Spanish)
		{
			lCharacterSize	= 0.6f;
		}
		else if (lLanguage == Language.Italian)
		{
			lCharacterSize	= 0.57f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			// The size is set after the font and inside the same guard, so a failed asset load
			// also leaves the old size untouched.
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// The size depends on a three-way split: English keeps 1, the CJK languages plus Russian get
	/// 0.75, and any other language gets 0.95. For example, Italian fails the first test and passes
	/// "not English", so it ends up at 0.95.
	/// </summary>
	public void SetPlayerDataPlayButtonFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		// Russian is in the 0.75 group even though its font comes from the Myriad fallback branch
		// above, so the size rule does not follow the font rule.
		if (lLanguage == Language.Japanese || lLanguage == Language.Korean || lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Russian)
		{
			lCharacterSize	= 0.75f;
		}
		else if (lLanguage != Language.English)
		{
			lCharacterSize	= 0.95f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default size 0.8; Japanese, Korean and both Chinese scripts drop to 0.65, and every other
	/// language keeps 0.8 with the Myriad pair.
	/// </summary>
	public void SetPlayerDataLeagueNameFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.8f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese || lLanguage == Language.Korean || lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp)
		{
			lCharacterSize	= 0.65f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Nine languages listed below are reduced from 0.65 to 0.5; any language not listed, such as
	/// English, French or German, keeps 0.65.
	/// </summary>
	public void SetPlayerDataStatsLabelFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.65f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Portugese || lLanguage == Language.Japanese || lLanguage == Language.Korean || lLanguage == Language.Turkish 
			|| lLanguage == Language.Spanish|| lLanguage == Language.Russian || lLanguage == Language.Italian || lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp)
		{
			lCharacterSize	= 0.5f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Passes false to ClearTextHelper, so unlike most setters here it restyles the label without
	/// blanking its current text. Default size 0.4; French, German, Italian, Spanish and Portugese
	/// get 0.3.
	/// </summary>
	public void SetPlayerDataMountStatsLabelFont(SpriteText iText)
	{
		ClearTextHelper(iText, false);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.4f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.French || lLanguage == Language.German || lLanguage == Language.Italian || lLanguage == Language.Spanish || lLanguage == Language.Portugese)
		{
			lCharacterSize	= 0.3f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Also keeps the existing text, passing false to ClearTextHelper. Size 0.5 by default and 0.40
	/// for the listed CJK, Turkish, Italian and Dutch cases.
	/// </summary>
	public void SetPlayerDataPlayerStatsContentLabelFont(SpriteText iText)
	{
		ClearTextHelper(iText, false);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.5f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Japanese || lLanguage == Language.Korean 
			|| lLanguage == Language.Turkish  || lLanguage == Language.Italian || lLanguage == Language.Dutch)
		{
			lCharacterSize	= 0.40f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Uses the GetCalibriFont pair as its fallback and a much smaller base size than the other
	/// setters, 0.07, so the size values here are not interchangeable with the ones elsewhere in
	/// this class. Russian is reduced to 0.06.
	/// </summary>
	public void SetHUDTabFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.07f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetCalibriFont();
			lMaterial	= GetCalibriMaterial();
		}
		
		if (lLanguage == Language.Russian)
		{
			lCharacterSize	= 0.06f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Russian is tested before the broader "not English" case; if the order were swapped, Russian
	/// would get 0.75 instead of 0.65. English keeps 0.8.
	/// </summary>
	public void SetContinueQuitFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.8f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Russian)
		{
			lCharacterSize	= 0.65f;
		}
		else if (lLanguage != Language.English)
		{
			lCharacterSize	= 0.75f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Only Spanish changes the size, from 0.75 to 0.7; all other languages, the CJK ones included,
	/// keep 0.75.
	/// </summary>
	public void SetRaceSummaryTitleFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.75f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Spanish)
		{
			lCharacterSize	= 0.7f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default title size 1.8; the four CJK languages use 1.3, and all others keep 1.8 with the
	/// Myriad pair.
	/// </summary>
	public void SetBankTitleFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.8f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Japanese || lLanguage == Language.Korean)
		{
			lCharacterSize	= 1.3f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Eight languages, the four CJK ones plus German, Italian, Russian and Spanish, go from 1.1 to
	/// 0.9.
	/// </summary>
	public void SetBankFreeCoinFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.1f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.German || lLanguage == Language.Italian || lLanguage == Language.Russian || lLanguage == Language.Spanish
			|| lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Japanese || lLanguage == Language.Korean)
		{
			lCharacterSize	= 0.9f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Only Japanese is reduced, to 0.75; Korean and both Chinese scripts keep 0.9 even though they
	/// share the CJK font branches with Japanese.
	/// </summary>
	public void SetAccountFacebookButtonFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.9f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese)
		{
			lCharacterSize	= 0.75f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Japanese is tested first and gets 0.85; any other non-English language gets 0.75, and
	/// English keeps 0.9.
	/// </summary>
	public void SetAccountPanelDescriptionFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.9f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese)
		{
			lCharacterSize	= 0.85f;
		}
		else if (lLanguage != Language.English)
		{
			lCharacterSize	= 0.75f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default 0.8, with only Japanese reduced to 0.7.
	/// </summary>
	public void SetAccountHaveAccountFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.8f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese)
		{
			lCharacterSize	= 0.7f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// The first group of eleven languages gets 0.75, Dutch and Spanish get 0.6, and English,
	/// Italian and Norwegian fall through all tests and keep 0.9.
	/// </summary>
	public void SetAccountLoginNameFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.9f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese || lLanguage == Language.French|| lLanguage == Language.German 
			|| lLanguage == Language.Korean || lLanguage == Language.Russian || lLanguage == Language.Danish || lLanguage == Language.Swedish 
			|| lLanguage == Language.Turkish || lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Portugese)
		{
			lCharacterSize	= 0.75f;
		}
		else if (lLanguage == Language.Dutch || lLanguage == Language.Spanish)
		{
			lCharacterSize	= 0.6f;
		}
		else if (lLanguage == Language.French)	// french translation can never be too long...
		{
			lCharacterSize	= 0.45f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default 1.2; the four CJK languages plus Spanish and Turkish get 1.0.
	/// </summary>
	public void SetAccountCreateButtonFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.2f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese || lLanguage == Language.Korean || lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Spanish 
			|| lLanguage == Language.Turkish)
		{
			lCharacterSize	= 1.0f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default 1.0; the CJK languages plus German, Spanish and Portugese get 0.8.
	/// </summary>
	public void SetAccountInfoLinkFBFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.0f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese || lLanguage == Language.Korean || lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad 
			|| lLanguage == Language.German || lLanguage == Language.Spanish || lLanguage == Language.Portugese)
		{
			lCharacterSize	= 0.8f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Three size groups are tested in order and the first match wins. Korean is listed only in the
	/// third group, so it gets 0.65; Japanese gets 0.55; and English and Turkish, which appear in
	/// no group, keep 0.9.
	/// </summary>
	public void SetAccountInfoPromoFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.9f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Spanish
			|| lLanguage == Language.French || lLanguage == Language.Danish || lLanguage == Language.Dutch || lLanguage == Language.Norwegian)
		{
			lCharacterSize	= 0.7f;
		}
		else if (lLanguage == Language.Japanese)
		{
			lCharacterSize	= 0.55f;
		}
		else if (lLanguage == Language.Korean || lLanguage == Language.Russian || lLanguage == Language.Italian || lLanguage == Language.Portugese
			|| lLanguage == Language.German || lLanguage == Language.Swedish)
		{
			lCharacterSize	= 0.65f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Three tiers, 0.63, 0.6 and 0.52, checked in order. English and both Chinese scripts appear
	/// in none of them, so they keep the 0.7 default.
	/// </summary>
	public void SetAccountInfoEditButtonFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.7f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Swedish || lLanguage == Language.Turkish)
		{
			lCharacterSize	= 0.63f;
		}
		else if (lLanguage == Language.Italian || lLanguage == Language.Norwegian || lLanguage == Language.Russian || lLanguage == Language.Portugese|| lLanguage == Language.Dutch)
		{
			lCharacterSize	= 0.6f;
		}
		else if (lLanguage == Language.Japanese || lLanguage == Language.Korean || lLanguage == Language.French || lLanguage == Language.German
			|| lLanguage == Language.Spanish)
		{
			lCharacterSize	= 0.52f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default 1.1, and only Japanese is reduced, to 0.95.
	/// </summary>
	public void SetAccountInfoDisplayNameFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.1f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese)
		{
			lCharacterSize	= 0.95f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default 1.7; the four CJK languages get 1.2.
	/// </summary>
	public void SetObjectivePanelTitleFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.7f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Japanese || lLanguage == Language.Korean)
		{
			lCharacterSize	= 1.2f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default 1.0. Eight listed languages get 0.7 and German alone gets 0.6; a language such as
	/// English or French matches neither test and keeps 1.0.
	/// </summary>
	public void SetObjectiveContainerCollectButtonFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.0f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Norwegian || lLanguage == Language.Japanese || lLanguage == Language.Korean || lLanguage == Language.Danish || lLanguage == Language.Dutch
			|| lLanguage == Language.ChineseTrad  || lLanguage == Language.Russian || lLanguage == Language.Swedish)
		{
			lCharacterSize	= 0.7f;
		}
		else if (lLanguage == Language.German)
		{
			lCharacterSize	= 0.6f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default 0.7, with Japanese alone reduced to 0.55.
	/// </summary>
	public void SetDailyObjectiveTabFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.7f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese)
		{
			lCharacterSize	= 0.55f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// English keeps 0.7 and every other language is set to 0.6.
	/// </summary>
	public void SetLobbyTipsFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.7f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage != Language.English)
		{
			lCharacterSize	= 0.6f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Chooses the font only, with the Korean, Heitic or Myriad branches, and sets no size, so the
	/// label keeps its existing character size.
	/// </summary>
	public void SetLobbyLoadingTextFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
		}
	}

	/// <summary>
	/// Chooses the font with the same branches as SetDefaultMyraidFont and then applies character
	/// size 0.6.
	/// </summary>
	public void SetCustomizationBuyFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.6f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage != Language.English && lLanguage != Language.Danish && lLanguage != Language.Norwegian && lLanguage != Language.Swedish 
			&& lLanguage != Language.ChineseSimp && lLanguage != Language.ChineseTrad && lLanguage != Language.Japanese && lLanguage != Language.Korean)
		{
			lCharacterSize	= 0.6f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}

	/// <summary>
	/// The tests run in order: Russian gets 0.75, Dutch and German get 0.7, and the CJK languages
	/// plus Portugese get 0.84. Any other language, English for example, keeps 0.9.
	/// </summary>
	public void SetLeagueAddFriendButtonFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.9f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Russian)
		{
			lCharacterSize	= 0.75f;
		}
		else if (lLanguage == Language.Dutch || lLanguage == Language.German)
		{
			lCharacterSize	= 0.7f;
		}
		else if (lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Japanese || lLanguage == Language.Korean
			 || lLanguage == Language.Portugese)
		{
			lCharacterSize	= 0.84f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}

	/// <summary>
	/// Japanese and Korean drop to 0.8, while both Chinese scripts keep 1.0 even though they use
	/// the same Heitic pair as Japanese.
	/// </summary>
	public void SetLeagueInfoPanelLeagueNameFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.0f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Japanese || lLanguage == Language.Korean)
		{
			lCharacterSize	= 0.8f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default 1.6; French, Italian and the four CJK languages get 1.1.
	/// </summary>
	public void SetLevelUpTitleFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.6f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.French || lLanguage == Language.Italian || lLanguage == Language.ChineseSimp|| lLanguage == Language.ChineseTrad || lLanguage == Language.Japanese || lLanguage == Language.Korean)
		{
			lCharacterSize	= 1.1f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Default 0.78; the four CJK languages get 0.65.
	/// </summary>
	public void SetLevelUpDescriptionFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.78f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Japanese || lLanguage == Language.Korean)
		{
			lCharacterSize	= 0.65f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Sets line spacing instead of character size, so the label keeps its existing size. Spacing
	/// is 0.9 by default, 1.1 for both Chinese scripts and Japanese, and 0.6 for Korean.
	/// </summary>
	public void SetItemInfoDescriptionFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lLineSpacing	= 0.9f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		// The spacing groups do not follow the font groups: Japanese shares the Heitic font with
		// Chinese and also its 1.1 spacing, while Korean is handled separately.
		if (lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad || lLanguage == Language.Japanese)
		{
			lLineSpacing	= 1.1f;
		}
		else if (lLanguage == Language.Korean)
		{
			lLineSpacing	= 0.6f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetLineSpacing(lLineSpacing);
		}
	}
	
	/// <summary>
	/// Sets both character size and line spacing, each with its own default. Korean gets 0.35 and
	/// 0.6; both Chinese scripts change only spacing, to 1.0, and keep size 0.45; Japanese and
	/// English match no branch and keep 0.45 and 0.9.
	/// </summary>
	public void SetHatcEggDescriptionFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.45f;
		float	  lLineSpacing	= 0.9f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		// Each branch sets only the values it names, so a branch that sets one value leaves the
		// other at its default, as the Chinese branch does with size.
		if (lLanguage == Language.Korean)
		{
			lLineSpacing	= 0.6f;
			lCharacterSize	= 0.35f;
		}
		else if (lLanguage == Language.ChineseSimp || lLanguage == Language.ChineseTrad)
		{
			lLineSpacing	= 1.0f;
		}
		else if (lLanguage == Language.Dutch || lLanguage == Language.French || lLanguage == Language.Russian)
		{
			lCharacterSize	= 0.39f;
			lLineSpacing	= 0.77f;
		}
		else if (lLanguage == Language.German || lLanguage == Language.Norwegian || lLanguage == Language.Spanish || lLanguage == Language.Turkish
			|| lLanguage == Language.Danish || lLanguage == Language.Italian)
		{
			lCharacterSize	= 0.4f;
			lLineSpacing	= 0.85f;
		}
		else if (lLanguage == Language.Portugese)
		{
			lCharacterSize	= 0.4f;
			lLineSpacing	= 0.7f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
			// Spacing is applied last, after the font and size, and only when the same null guard
			// passes.
			iText.SetLineSpacing(lLineSpacing);
		}
	}

	/// <summary>
	/// Korean gets 0.6 for both size and spacing; ChineseTrad, ChineseSimp and Japanese get 0.75
	/// and 0.6; any other non-English language gets 0.75 and 0.8; and English keeps 0.8 and 0.9.
	/// </summary>
	public void SetTradeMountNameFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.8f;
		float	  lLineSpacing	= 0.9f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetMyriadFont();
			lMaterial	= GetMyriadMaterial();
		}
		
		if (lLanguage == Language.Korean)
		{
			lCharacterSize	= 0.6f;
			lLineSpacing	= 0.6f;
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lCharacterSize	= 0.75f;
			lLineSpacing	= 0.6f;
		}
		else if (lLanguage != Language.English)
		{
			lCharacterSize	= 0.75f;
			lLineSpacing	= 0.8f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
			iText.SetLineSpacing(lLineSpacing);
		}
	}
	
	/// <summary>
	/// Uses the GetCalibriFont pair as the fallback. Russian, Danish and German get 0.4, the four
	/// CJK languages 0.5, and Dutch 0.38; English keeps 0.55.
	/// </summary>
	public void SetHatchButtonFont(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 0.55f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetCalibriFont();
			lMaterial	= GetCalibriMaterial();
		}
		
		// Korean, Chinese and Japanese are tested only after the Russian, Danish and German group;
		// the two groups share no language, so the order does not change any result here.
		if (lLanguage == Language.Russian || lLanguage == Language.Danish || lLanguage == Language.German)
		{
			lCharacterSize	= 0.4f;
		}
		else if (lLanguage == Language.Korean || lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lCharacterSize	= 0.5f;
		}
		else if (lLanguage == Language.Dutch)
		{
			lCharacterSize	= 0.38f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Uses the GetCalibriFont fallback with a 1.2 default. Both Chinese scripts get 1.0, the
	/// five-language group with Japanese gets 0.8, and the seven-language group with Korean gets
	/// 0.7; English and Portugese keep 1.2.
	/// </summary>
	public void SetMountTutorial1Font(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.2f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetCalibriFont();
			lMaterial	= GetCalibriMaterial();
		}
		
		if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp)
		{
			lCharacterSize	= 1.0f;
		}
		else if (lLanguage == Language.Japanese || lLanguage == Language.Danish || lLanguage == Language.Russian 
			|| lLanguage == Language.Spanish || lLanguage == Language.Swedish)
		{
			lCharacterSize	= 0.8f;
		}
		else if (lLanguage == Language.Korean || lLanguage == Language.Dutch || lLanguage == Language.Turkish || lLanguage == Language.French
			|| lLanguage == Language.German || lLanguage == Language.Italian || lLanguage == Language.Norwegian)
		{
			lCharacterSize	= 0.7f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	/// <summary>
	/// Same fonts as SetMountTutorial1Font but a single size rule: Korean, Dutch, Russian, Spanish
	/// and Turkish get 0.7, and every other language keeps 1.2.
	/// </summary>
	public void SetMountTutorial2Font(SpriteText iText)
	{
		ClearTextHelper(iText, true);
		Language lLanguage		= GameModel.instance.playerModel.optionLanguage;
		TextAsset lFont			= null;
		Material  lMaterial		= null;
		float	  lCharacterSize= 1.2f;
		
		if (lLanguage == Language.Korean)
		{
			lFont		= GetKoreanFont();
			lMaterial	= GetKoreanMaterial();
		}
		else if (lLanguage == Language.ChineseTrad || lLanguage == Language.ChineseSimp || lLanguage == Language.Japanese)
		{
			lFont		= GetHeiticFont();
			lMaterial	= GetHeiticMaterial();
		}
		else
		{
			lFont		= GetCalibriFont();
			lMaterial	= GetCalibriMaterial();
		}
		
		if (lLanguage == Language.Korean || lLanguage == Language.Dutch || lLanguage == Language.Russian || lLanguage == Language.Spanish || lLanguage == Language.Turkish)
		{
			lCharacterSize	= 0.7f;
		}
		
		if (lFont != null && lMaterial != null && iText != null)
		{
			iText.SetFont(lFont, lMaterial);
			iText.SetCharacterSize(lCharacterSize);
		}
	}
	
	#endregion
	
}

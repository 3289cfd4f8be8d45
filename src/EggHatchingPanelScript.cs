/*
 * Runs the egg-hatching reveal for one mount. Awake blacks the screen and shows loading text, and
 * InitWithEggType must then be called with the mount; it fills the texts and starts
 * PlayEggHatchingAnimation. That coroutine drives the whole sequence on fixed waits: egg
 * animation, sounds, a white flash, the mount bouncing in, its name, then the info panel.
 * YesButtonHandler selects the hatched mount and destroys the panel.
 */
using UnityEngine;
using System.Collections;

public class EggHatchingPanelScript : PanelScript
{
	public GameObject whiteEggHatchingLWFPrefab;
	public GameObject goldenEggHatchingLWFPrefab;
	public GameObject legendaryEggHatchingLWFPrefab;
	
	public GameObject LWFContainer;
	public GameObject BGContainer;
	
	public SpriteText skipButtonText;
	public tk2dSprite darkFront;
	public tk2dSprite mountSprite;
	public tk2dSprite eggShadow;
	public tk2dSprite treeBackground;
	public FadeScript darkFrontFadeScript;
	public MountInfoPanel mountInfoPanel;
	public SpriteText loadingText;
	public SpriteText lifeLabel;
	public SpriteText speedLabel;
	public SpriteText attackLabel;
	public SpriteText damageLabel;
	
	//animation timings
	private float darkFrontFadeInDur = 0.2f;
	/// <summary>
	/// The fade-in duration is also the first wait in PlayEggHatchingAnimation, so the egg appears
	/// only once the screen is fully black.
	/// </summary>
	private float darkFrontFadeOutDur = 0.6f;
	
	/// <summary>
	/// The two positions differ only in height: the mount lands at Down, then springs up to Up
	/// before the info panel appears.
	/// </summary>
	private Vector3 mountSpritePositionUp = new Vector3(0.3135f,7.7f, -0.01f);
	private Vector3 mountSpritePositionDown = new Vector3(0.3135f,1.755f, -0.01f);
	
	private MountInfo currentMountInfo;
	
	public bool isInitializaed = false;
	
	protected override void Awake ()
	{
		base.Awake();
		mountSprite.gameObject.SetActive(false);
		
		BGContainer.SetActive(false);
		
		loadingText.gameObject.SetActive(true);
		
		darkFrontFadeScript.FadeTo(darkFrontFadeInDur, new Color(0,0,0,1));
	}
		
	public void InitWithEggType(MountInfo mountInfo)
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(loadingText);
		
		loadingText.Text = LocalizationModel.GetLocalizedString(283);//Loading...
		loadingText.gameObject.SetActive(false);
		
		isInitializaed = true;
		
		FontModel.instance.SetDefaultMyraidFont(skipButtonText);
		FontModel.instance.SetDefaultMyraidFont(description);
		
		skipButtonText.Text = LocalizationModel.GetLocalizedString(103);	// Skip
		
		this.description.Text = string.Empty;
		
		this.mountInfoPanel.gameObject.SetActive(false);
		this.eggShadow.gameObject.SetActive(true);
		this.treeBackground.gameObject.SetActive(false);
		
		this.currentMountInfo = mountInfo;
		
		StartAnimation();
	}
	
	//starts the animation
	private void StartAnimation()
	{	
		StartCoroutine(PlayEggHatchingAnimation());
	}
	
	
	private IEnumerator PlayEggHatchingAnimation()
	{
		FontModel.instance.SetDefaultMyraidFont(skipButtonText);
		FontModel.instance.SetDefaultMyraidFont(description);
		
		yield return new WaitForSeconds(darkFrontFadeInDur); //wait for darkness
		darkFrontFadeScript.FadeTo(darkFrontFadeOutDur, new Color(0,0,0,0));
			
		BGContainer.SetActive(true);
		
		// Play hatching egg animation
		GameObject LWFPrefab = null;
		
		// eggType must be "white", "golden" or "legendary"; any other value leaves LWFPrefab null
		// for the Instantiate below.
		if(currentMountInfo.eggType == "white")
		{
			LWFPrefab = whiteEggHatchingLWFPrefab;
		}
		else if(currentMountInfo.eggType == "golden")
		{
			LWFPrefab = goldenEggHatchingLWFPrefab;
		}
		else if(currentMountInfo.eggType == "legendary")
		{
			LWFPrefab = legendaryEggHatchingLWFPrefab;
		}
		
		
		GameObject eggAnimation = Instantiate(LWFPrefab) as GameObject;
		eggAnimation.transform.parent = LWFContainer.transform;
		// Counting from InitWithEggType, the egg appears at 0.2 s, the splat sounds play at 1.5,
		// 2.09 and 2.49 s, and the hatch sounds play at 2.89 s.
		eggAnimation.transform.localPosition = new Vector3(-31f,21.4f, 0);
		
		// after egg animation is done		
		yield return new WaitForSeconds(1.3f);
		
		SoundManager.instance.PlaySound(SoundEnum.JuicySplatSound);
		
		yield return new WaitForSeconds(0.59f); // 31
		
		SoundManager.instance.PlaySound(SoundEnum.JuicySplatSound);
		
		yield return new WaitForSeconds(0.4f); //41
		
		SoundManager.instance.PlaySound(SoundEnum.JuicySplatSound);
		
		yield return new WaitForSeconds(0.4f); //50
		
		SoundManager.instance.PlaySound(SoundEnum.GoSound);
		SoundManager.instance.PlaySound(SoundEnum.EggHatchingSound);
		
		yield return new WaitForSeconds(0.3f); //62
		
		// fade out basket
		darkFrontFadeScript.FadeTo(1f, new Color(1,1,1,1));	
		
		yield return new WaitForSeconds(1f); // wait for egg removal frame
		
		//active mount picture		
		this.mountSprite.gameObject.SetActive(true);
		
		//set bigger and transparent
		float BIGGER_SCALE = 10.0f;
		// The mount appears at 4.19 s at ten times its size and bounces down to scale 1 over 1 s,
		// while the white overlay fades out over 3 s.
		this.mountSprite.transform.localScale = new Vector3(BIGGER_SCALE, BIGGER_SCALE, BIGGER_SCALE);
		darkFrontFadeScript.FadeTo(3f, new Color(1,1,1,0));	
		
		this.mountSprite.transform.localPosition = mountSpritePositionDown;
		
		GHTool.ScaleTo(this.mountSprite.gameObject, Vector3.one, 1f, EZAnimation.EASING_TYPE.BounceOut);
		mountSprite.SetSprite(MountModel.instance.GetMountMenuSpriteName(currentMountInfo.customizationID));
		
		this.treeBackground.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.4f); // 100 percent bounce
		
		string wonText = LocalizationModel.GetLocalizedString(191);	// You won:
		// The "<mount>" token in the localized text is replaced by the mount name with a white
		// colour tag in front.
		this.description.Text = GHTool.ReplaceStringInString(wonText, "<mount>", "[#ffffff]"+MountModel.instance.GetMountName(currentMountInfo.customizationID));
		
		yield return new WaitForSeconds(1.4f);
		
		SoundManager.instance.PlaySound(SoundEnum.Swing2Sound);
		
		// move picture up
		GHTool.MoveTo(this.mountSprite.gameObject, mountSpritePositionUp, EZAnimation.EASING_TYPE.Spring, 0.3f);
		
		yield return new WaitForSeconds(0.4f);
		
		//fade in mountInfo
		
		SoundManager.instance.PlaySound(SoundEnum.Swing1Sound);
		
		this.mountInfoPanel.gameObject.SetActive(true);
		// The info panel appears at about 6.39 s, 0.4 s after the move up starts at 5.99 s.
		this.mountInfoPanel.ShowMountInfoPanel(currentMountInfo);
		
		this.skipButtonText.Text = LocalizationModel.GetLocalizedString(369);	// Yes
		
	}
	
	protected override void YesButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		// Both calls use mountUniqueID, so they act on this hatched mount itself rather than on
		// the customizationID used for its sprite and name above.
		MountModel.instance.PulsateMountSlot(currentMountInfo.mountUniqueID);
		MountModel.instance.SelectMount(currentMountInfo.mountUniqueID);
		
		Destroy(gameObject);
	}
}

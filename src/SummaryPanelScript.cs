/*
 * Fills the end-of-race summary with the rewards passed in and slides the panel in or out. It
 * keeps the title localized by running UpdateLanguage again on every language change while the
 * panel exists.
 */
using UnityEngine;

public class SummaryPanelScript : MonoBehaviour
{
	public SpriteText posCoinText;
	public SpriteText posDiamondText;
	public tk2dSprite posPointIcon;
	public SpriteText posPointText;
	public SpriteText posXPText;
	public SpriteText starCountText;
	public SpriteText starToCoinText;
	public SpriteText titleText;
	public SpriteText winningPosText;
	
	private void Awake()
	{
	}
	
	private void Start()
	{
		// Subscribing and then calling once sets the title in the current language right away and
		// after any later change.
		PlayerModel.languageChangedDelegate += UpdateLanguage;
		
		UpdateLanguage();
	}
	
	private void OnDestroy()
	{
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
	
	public void ShowSummaryPanel(int iWinningPos, int iStarCount, int iStarToCoinCount, int iCoin, int iDiamond, int iPoint, int iXP, LeagueID iLeagueID)
	{
		posCoinText.Text = iCoin.ToString();
		posPointText.Text = iPoint.ToString();
		posXPText.Text = iXP.ToString();
		starCountText.Text = iStarCount.ToString();
		starToCoinText.Text = iStarToCoinCount.ToString();
		winningPosText.Text = iWinningPos.ToString();
		
		// The league icon sprite is looked up by the enum name, so each LeagueID needs a sprite
		// with that name.
		GHTool.ChangeSprite(posPointIcon, iLeagueID.ToString());
		
		posDiamondText.Text = iDiamond.ToString();
		
		// A diamond reward of zero hides the diamond text instead of showing 0.
		if (iDiamond == 0)
		{
			posDiamondText.gameObject.SetActive(false);
		}
		else
		{
			posDiamondText.gameObject.SetActive(true);
		}
		
		GHTool.MoveIn(gameObject);
	}
	
	public void HideSummaryPanel()
	{
		GHTool.MoveOut(gameObject);
	}
	
	private void UpdateLanguage()
	{
		FontModel.instance.SetRaceSummaryTitleFont(titleText);
		titleText.Text = LocalizationModel.GetLocalizedString(4);
	}
}

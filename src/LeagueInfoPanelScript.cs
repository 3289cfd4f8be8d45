/*
 * Fills a league info panel from the global player model. InitializeLeagueInfoPanel runs
 * UpdateLanguage once, and Start subscribes the same method to the language-changed delegate. That
 * way the texts are rebuilt on each language switch until OnDestroy removes the subscription.
 */
using UnityEngine;

public class LeagueInfoPanelScript : PanelScript 
{
    public SpriteText leaugeNameText;
    public SpriteText leaguePointText;
    public SpriteText nextLeaguePointText;
    public tk2dSprite leagueIconSprite;

    protected override void Start()
    {
        base.Start();
        PlayerModel.languageChangedDelegate += UpdateLanguage;
    }
    
    protected override void OnDestroy()
    {
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
        
        base.OnDestroy();
    }
    
    /// <summary>
    /// Fills the panel right away instead of waiting for a language change event.
    /// </summary>
    public void InitializeLeagueInfoPanel()
    {
        UpdateLanguage();
    }

    private void UpdateLanguage()
    {
        //FontModel
        FontModel.instance.SetDefaultMyraidFont(title);
        FontModel.instance.SetDefaultMyraidFont(yesButtonText);
        FontModel.instance.SetDefaultMyraidFont(leaguePointText);
        FontModel.instance.SetDefaultMyraidFont(nextLeaguePointText);
        FontModel.instance.SetDefaultMyraidFont(leaugeNameText);

        PlayerModel playerModel = GameModel.instance.playerModel;
        LeagueID leagueID = playerModel.league;
        
        //title
        title.Text = LocalizationModel.GetLocalizedString(11);

        //yes
        SetYesButtonText(LocalizationModel.GetLocalizedString(12));

        // Under five games played, the panel shows placement progress instead of a league. The
        // number of games left replaces "[amount]" (2 games played gives 3), and both point lines
        // are blanked.
        if (playerModel.numOfGamesPlayed < 5)
        {
            FontModel.instance.SetLeagueInfoPanelLeagueNameFont(leaugeNameText);

            GHTool.ChangeSprite(leagueIconSprite, "_DefaultNone");
            string leaguePlacementText = LocalizationModel.GetLocalizedString(5);
            leaugeNameText.Text = GHTool.ReplaceStringInString(leaguePlacementText, "[amount]", ((5 - playerModel.numOfGamesPlayed) + ""));

            leaguePointText.Text = "";
            nextLeaguePointText.Text = "";

        }
        else
        {
            FontModel.instance.SetDefaultMyraidFont(leaugeNameText);

            // The icon sprite is looked up by the league enum's name, so sprite names must match
            // LeagueID member names.
            GHTool.ChangeSprite(leagueIconSprite, leagueID.ToString());
            leaugeNameText.Text = GameModel.instance.GetLeagueTitle(leagueID) + " " + LocalizationModel.GetLocalizedString(6);
            leaguePointText.Text = LocalizationModel.GetLocalizedString(7) + " :" + playerModel.points;
            nextLeaguePointText.Text = LocalizationModel.GetLocalizedString(8) + " :" + playerModel.pointsToNextLeague;
        }
      
    }
}

/*
 * Fills an end-of-season dialog with the season's points, league and diamond reward, and the
 * number of the next season.
 */
using UnityEngine;

public class ResetPointPanelScript : PanelScript
{
    public ResetPointPanelScript() 
	{ 	
	}
	
	public void Init(string iSeasonNum, string iPoints, LeagueID iLeagueID, string iDiamondCount)
	{
		int previousSeasonNum = 0;
		// TryParse leaves 0 for text it cannot read, so "3" announces Season 4 and a bad value
		// announces Season 1.
		int.TryParse(iSeasonNum,out previousSeasonNum);
		previousSeasonNum++;
		
		var leagueStr = GameModel.instance.GetLeagueTitle(iLeagueID);
		title.Text = "Battle Run Season "+iSeasonNum+" Result";
		
		// Each color code switches the color before a highlighted value, and the description color
		// switches it back afterwards.
		description.Text = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + "Thank you for for playing Battle Run Season "+iSeasonNum+".\n"
						 + "You have won "+GHConst.COLOR_LIGHT_BLUE+iDiamondCount+GHConst.COLOR_ALERT_PANEL_DESCRIPTION+" diamonds by finishing with "+GHConst.COLOR_BRIGHT_RED+iPoints+GHConst.COLOR_ALERT_PANEL_DESCRIPTION+" points in "+GHConst.COLOR_BRIGHT_RED+leagueStr+GHConst.COLOR_ALERT_PANEL_DESCRIPTION+" League.\n"
						 + "Every player starts fresh for Season "+previousSeasonNum+". You can now choose a whole range of awesome pets to battle with you.";
		yesButtonText.Text = "Claim "+iDiamondCount;
	}
	
	private void UpdateLanguage()
	{
	}

}

using UnityEngine;

/// <summary>
/// Tells a new player the temporary name they were given: the title, the text before the account
/// icon the panel shows, and the text after it.
/// </summary>
public class LoginAssignedPanelScript : PanelScript
{
	public SpriteText description2;

	public void SetTitleDescription(string iTitle, string iDescription1, string iDescription2)
	{
		SetTitle(iTitle);
		SetDescription(iDescription1);
		FontModel.instance.SetDefaultMyraidFont(description2);
		description2.Text = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + iDescription2;
	}
}

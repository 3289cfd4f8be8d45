/*
 * Fills one row of a league list in one of three modes: a ranked player row that opens player info
 * on tap, a double-height notice that comes from localized text, or a double-height note of games
 * left that is rewritten when the language changes. Highlight recolours a row, and loginName is
 * what a tap hands to LeagueAndFriendsModel.
 */
using UnityEngine;

public class MenuLeagueContainerScript : MonoBehaviour
{
    public tk2dSlicedSprite baseSprite = null;
    public SpriteText playerName = null;
    public SpriteText leagueNumber = null;
    public SpriteText playerScore = null;
    public SpriteText playerNote = null;
    public UIButton playerButton = null;
    private int numOfGamesLeft = 0;
    private string loginName = string.Empty;
    /// <summary>
    /// Each channel is divided by 255 because Color takes components from 0 to 1.
    /// </summary>
    private Color COLOR_HIGHLIGHT_NAME = new Color(69f / 255f, 94f / 255f, 6 / 255f);
    private Color COLOR_HIGHLIGHT_BASE = new Color(138f / 255f, 213f / 255f, 44f / 255f);

    private float endingLength = 20f;

    public void InitMenuLeagueContainer(int iNumber, string iName, string iLoginName, int iScore)
    {
        string name = iName;
        loginName = iLoginName;
        playerName.Text = name;
        // The rank is shown with a leading #, so 3 becomes #3.
        leagueNumber.Text = "#" + iNumber.ToString();
        playerScore.Text = iScore.ToString();
        playerNote.Text = string.Empty;

        playerButton.AddInputDelegate(OpenPlayerInfoDialog);
    }

    public void InitNeedInternetContainer()
    {
        string note = LocalizationModel.GetLocalizedString(330);

        Vector2 dimensions = baseSprite.GetComponent<tk2dSlicedSprite>().dimensions;
        // Doubles the current height instead of setting one, so a second call doubles it again: 40
        // becomes 80, then 160.
        dimensions.y *= 2f;
        baseSprite.GetComponent<tk2dSlicedSprite>().dimensions = dimensions;

        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(playerNote);
        playerNote.Text = note;
        playerName.Text = string.Empty;
        leagueNumber.Text = string.Empty;
        playerScore.Text = string.Empty;
    }

    public void UpdatePoints(int iPoints)
    {
        playerScore.Text = iPoints.ToString();
    }

    public string GetLoginName()
    {
        return loginName;
    }

    public void InitPlayMoreContainer(int iNumOfGamesLeft)
    {
        // Subscribes to a static delegate, so OnDestroy must unsubscribe, or the destroyed row
        // would still be called.
        PlayerModel.languageChangedDelegate += UpdateLanguage;
        numOfGamesLeft = iNumOfGamesLeft;
        string note = LocalizationModel.GetLocalizedString(329);
        // [num] is replaced by the count, so 3 games left puts 3 in its place.
        note = GHTool.ReplaceStringInString(note, "[num]", iNumOfGamesLeft + string.Empty);

        Vector2 dimensions = baseSprite.GetComponent<tk2dSlicedSprite>().dimensions;
        dimensions.y *= 2f;
        baseSprite.GetComponent<tk2dSlicedSprite>().dimensions = dimensions;

        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(playerNote);
        playerNote.Text = note;
        playerName.Text = string.Empty;
        leagueNumber.Text = string.Empty;
        playerScore.Text = string.Empty;
    }

    public void Highlight()
    {
        playerName.Color = COLOR_HIGHLIGHT_NAME;
        playerScore.Color = COLOR_HIGHLIGHT_NAME;
        leagueNumber.Color = COLOR_HIGHLIGHT_NAME;
        baseSprite.color = COLOR_HIGHLIGHT_BASE;
    }

    private void OpenPlayerInfoDialog(ref POINTER_INFO ptr)
    {
        // Only taps open the dialog; other pointer events are ignored.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            LeagueAndFriendsModel.instance.MenuFriendsContainerClickedHandler(this.loginName);
        }
    }

    void OnDestroy()
    {
        // Removing a handler that was never added has no effect, so rows in the other modes can
        // run this too.
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
    }

    /// <summary>
    /// Rebuilds the note from the stored count, so the text follows a language change.
    /// </summary>
    void UpdateLanguage()
    {
        string note = LocalizationModel.GetLocalizedString(329);
        note = GHTool.ReplaceStringInString(note, "[num]", numOfGamesLeft + string.Empty);
        playerNote.Text = note;
    }
}

/*
 * Plays a league promotion or demotion panel. InitPanel stores the direction and target league,
 * and InitHelper puts the old icon in the center and hides the new one off to one side. A
 * coroutine then slides and fades the two icons so they swap places, and afterwards cross-fades
 * the rank names. UpdateLanguage reapplies fonts and reruns InitHelper with the stored values, so
 * a language switch resets the layout to its starting state.
 */
using UnityEngine;
using System.Collections;

public class LeagueUpPanelScript : PanelScript 
{
    public GameObject oldLeague;
    public GameObject newLeague;
    
    public SpriteText oldRank;
    public SpriteText newRank;
    
    public SpriteText banner;
    public SpriteText subBanner;
    
    /// <summary>
    /// Local positions, all at z -0.01. The center-side spots are where the new icon pauses before
    /// taking the center.
    /// </summary>
    private Vector3 PANEL_CENTER = new Vector3(0f, 0f, -0.01f);
    private Vector3 PANEL_CENTER_RIGHT = new Vector3(2.8f, 0f, -0.01f);
    private Vector3 PANEL_CENTER_LEFT = new Vector3(-2.8f, 0f, -0.01f);
    private Vector3 PANEL_RIGHT = new Vector3(6.8f, 0f, -0.01f);
    private Vector3 PANEL_LEFT = new Vector3(-6.8f, 0f, -0.01f);
    private Vector3 PANEL_BOTTOM = new Vector3(0f, -3.8f, -0.01f);

    private Color COLOR_RED = new Color(0.6235294f, 0.1137255f, 0.04705882f, 1f);
    private Color COLOR_GREEN = new Color(0.6235294f, 0.5686275f, 0.4392157f, 1f);

    private bool goingUp;
    private LeagueID leagueID;

    protected override void Start()
    {
        base.Start();
        PlayerModel.languageChangedDelegate += UpdateLanguage;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
    }

    public void InitPanel(bool iGoingUp, LeagueID iLeagueID)
    {
        // InitHelper runs twice here, once directly and once through UpdateLanguage. The
        // animation's first step waits 0.5 s, so both runs finish before anything moves.
        InitHelper(iGoingUp, iLeagueID);
        PlayAnimation();
        UpdateLanguage();
    }

    private void InitHelper(bool iGoingUp, LeagueID iLeagueID)
    {
        goingUp = iGoingUp;
        leagueID = iLeagueID;
        LeagueID oldLeagueID;

        if (goingUp)
        {
            banner.Text = LocalizationModel.GetLocalizedString(9);
            newLeague.transform.localPosition = PANEL_RIGHT;
            // Relies on league IDs being consecutive enum values: going up, the previous league is
            // one below the new one, and going down it is one above.
            oldLeagueID = iLeagueID - 1;

            banner.SetColor(COLOR_GREEN);
            subBanner.SetColor(COLOR_GREEN);
        }
        else
        {
            banner.Text = LocalizationModel.GetLocalizedString(10);
            newLeague.transform.localPosition = PANEL_LEFT;
            oldLeagueID = iLeagueID + 1;

            banner.SetColor(COLOR_RED);
            subBanner.SetColor(COLOR_RED);
        }

        // Both rank labels start at the bottom spot, the new one fully transparent and the old one
        // opaque, ready to be cross-faded later.
        newRank.Text = GameModel.instance.GetLeagueTitle(iLeagueID);
        newRank.transform.localPosition = PANEL_BOTTOM;
        Color newRankColor = newRank.color;
        newRankColor.a = 0f;
        newRank.SetColor(newRankColor);

        oldRank.Text = GameModel.instance.GetLeagueTitle(oldLeagueID);
        oldRank.transform.localPosition = PANEL_BOTTOM;
        Color oldRankColor = oldRank.color;
        oldRankColor.a = 1f;
        oldRank.SetColor(oldRankColor);

        newLeague.GetComponent<LeagueIconScript>().UpdateIcon(iLeagueID);
        oldLeague.GetComponent<LeagueIconScript>().UpdateIcon(oldLeagueID);

        oldLeague.transform.localPosition = PANEL_CENTER;
        newLeague.GetComponent<tk2dSprite>().color = Color.clear;
        oldLeague.GetComponent<tk2dSprite>().color = Color.white;
    }

    private void PlayAnimation()
    {
        StartCoroutine(AnimationEnum());
    }

    /// <summary>
    /// Timeline from the start: at 0.5 s the new icon fades in and slides toward its center-side
    /// spot. At 1.0 s the old icon leaves over 1 s and fades out while the new one moves to the
    /// center. At 1.5 s the old rank fades out, and at 2.5 s the new rank fades in, finishing at
    /// 3.5 s.
    /// </summary>
    private IEnumerator AnimationEnum()
    {
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(SetColorSprite(newLeague.GetComponent<tk2dSprite>(), Color.white,0.5f, 10));
        if (goingUp)
        {
            GHTool.MoveTo(newLeague, PANEL_CENTER_RIGHT, 0.5f);
            yield return new WaitForSeconds(0.5f);
            GHTool.MoveTo(oldLeague, PANEL_LEFT, 1.0f);
        }
        else
        {
            GHTool.MoveTo(newLeague, PANEL_CENTER_LEFT, 0.5f);
            yield return new WaitForSeconds(0.5f);
            GHTool.MoveBy(oldLeague, PANEL_RIGHT, 1.0f);
        }
        GHTool.MoveTo (newLeague, PANEL_CENTER, 1.0f);
        StartCoroutine(SetColorSprite(oldLeague.GetComponent<tk2dSprite>(), Color.clear, 0.5f, 10));

        yield return new WaitForSeconds(0.5f);
        Color newOldRankColor = oldRank.color;
        newOldRankColor.a = 0f;
        StartCoroutine(SetColorText(oldRank, newOldRankColor, 0.5f, 10));

        yield return new WaitForSeconds(1.0f);
        Color newNewRankColor = newRank.color;
        newNewRankColor.a = 1f;
        StartCoroutine(SetColorText(newRank, newNewRankColor, 1.0f, 10));
    }

    private static IEnumerator SetColorText(SpriteText iSprite, Color iColor, float iDuration, float iSteps)
    {
        // Per-channel totals are taken once from the start color, then one step's share is added
        // to the current color on each step. For example, alpha 0 to 1 over 0.5 s in 10 steps adds
        // 0.1 every 0.05 s. The target is reached only if nothing else changes the color
        // meanwhile.
        float alphaChange = iColor.a - iSprite.color.a;
        float redChange = iColor.r - iSprite.color.r;
        float blueChange = iColor.b - iSprite.color.b;
        float greenChange = iColor.g - iSprite.color.g;

        for (int i = 0; i < iSteps; i++)
        {
            Color newColor = iSprite.color;
            newColor.a += (alphaChange / iSteps);
            newColor.r += (redChange / iSteps);
            newColor.b += (blueChange / iSteps);
            newColor.g += (greenChange / iSteps);
            iSprite.SetColor(newColor);
            yield return new WaitForSeconds(iDuration/iSteps);
        }
    }

    private static IEnumerator SetColorSprite(tk2dSprite iSprite, Color iColor, float iDuration, float iSteps)
    {
        // Same stepping as SetColorText, but it writes the tk2dSprite color property instead of
        // calling SetColor.
        float alphaChange = iColor.a - iSprite.color.a;
        float redChange = iColor.r - iSprite.color.r;
        float blueChange = iColor.b - iSprite.color.b;
        float greenChange = iColor.g - iSprite.color.g;

        for (int i = 0; i < iSteps; i++)
        {
            Color newColor = iSprite.color;
            newColor.a += (alphaChange / iSteps);
            newColor.r += (redChange / iSteps);
            newColor.b += (blueChange / iSteps);
            newColor.g += (greenChange / iSteps);
            iSprite.color = newColor;
            yield return new WaitForSeconds(iDuration/iSteps);
        }
    }

    private void UpdateLanguage()
    {
        FontModel.instance.SetDefaultMyraidFont(banner);
        FontModel.instance.SetDefaultMyraidFont(subBanner);
        FontModel.instance.SetDefaultMyraidFont(oldRank);
        FontModel.instance.SetDefaultMyraidFont(newRank);

        // Rebuilding through InitHelper reloads the banner and rank texts in the new language, but
        // it also resets the positions and colors.
        InitHelper(goingUp, leagueID);
        subBanner.Text = LocalizationModel.GetLocalizedString(13);
    }
}

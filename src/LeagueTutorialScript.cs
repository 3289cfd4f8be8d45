/*
 * Lays a tutorial over the menu that points at the status bar's league icon. Start places a
 * tappable button over that icon, moves two dark screens to either side of it and starts an
 * endless hand pulse. Pressing the button opens the league info panel and destroys the overlay.
 */
using UnityEngine;
using System.Collections;

public class LeagueTutorialScript : MonoBehaviour 
{
    
    public tk2dButton leagueButton;
    public tk2dSprite handSprite;
    
    public SpriteText tabInfoText;

    public GameObject darkScreenGO1;
    public GameObject darkScreenGO2;
    public GameObject darkScreenGO3;
	
	// Use this for initialization
	void Start () 
    {        
        if (handSprite == null)
        {
            Debug.LogError("handSprite link is broken. Drag it back in!");
        }
        else
        {
            StartPulsateHotIcon();
        }

        leagueButton.viewCamera = MenuHandler.instance.HUDCamera;
        leagueButton.ButtonPressedEvent += LeagueButtonHandler;

        tabInfoText.Text = LocalizationModel.GetLocalizedString(274);

        // The iPad shift only raises y, so it survives the x-only placement of the dark screens
        // below.
        if (GameModel.IsIPad())
        {
            darkScreenGO1.transform.position += new Vector3(0, 3.33f, 0);
            darkScreenGO2.transform.position += new Vector3(0, 3.33f, 0);
            darkScreenGO3.transform.position += new Vector3(0, 3.33f, 0);
        }

        GameObject leaugeIconGO = MenuHandler.instance.statusBar.pointButton.gameObject;
        // Keeps the button's own z, so its depth is unchanged while it sits over the icon.
        leagueButton.transform.position = new Vector3(leaugeIconGO.transform.position.x,
            leaugeIconGO.transform.position.y,
            leagueButton.transform.position.z
            );


        // Centers the first dark screen so its left edge sits 0.4 units right of the icon's right
        // edge. With the icon at x 0 and 1 unit wide, and the screen 10 wide, its x is 0 + 5 + 0.5
        // + 0.4 = 5.9.
        float darkScreenGO1NewX = leaugeIconGO.transform.position.x + (darkScreenGO1.collider.bounds.size.x / 2) + (leaugeIconGO.collider.bounds.size.x / 2) + 0.4f;
        darkScreenGO1.transform.position = new Vector3(darkScreenGO1NewX, darkScreenGO1.transform.position.y, darkScreenGO1.transform.position.z);

        // Mirror placement on the left with a 0.6 gap, which leaves the icon uncovered between the
        // two screens.
        float darkScreenGO2NewX = leaugeIconGO.transform.position.x - (darkScreenGO2.collider.bounds.size.x / 2) - (leaugeIconGO.collider.bounds.size.x / 2) - 0.6f;
        darkScreenGO2.transform.position = new Vector3(darkScreenGO2NewX, darkScreenGO2.transform.position.y, darkScreenGO2.transform.position.z); 
	}

    void LeagueButtonHandler(tk2dButton iButton)
    {
        //hide the screen immediately
        gameObject.transform.position = GHConst.POS_OFF_SCREEN;

        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        
        MenuHandler.CreateLeagueInfoPanel();
		
        //destroy the screen
		Destroy(gameObject);
    }

    void OnDestroy()
    {
        leagueButton.ButtonPressedEvent -= LeagueButtonHandler;
    }

    private void StartPulsateHotIcon()
    {
        // Stopping by name first keeps a repeated call from running two pulse loops at once;
        // StopCoroutine(string) can only stop coroutines started by name.
        StopCoroutine("PulsateHotIconHelper");
        StartCoroutine("PulsateHotIconHelper");
    }
    
    private void StopPulsateHotIcon()
    {
        StopCoroutine("PulsateHotIconHelper");
    }
    
    private IEnumerator PulsateHotIconHelper()
    {
        Vector3 SCALE_UP = new Vector3(1.1f, 1.1f, 1.1f);
        Vector3 SCALE_DOWN = new Vector3(0.93f, 0.93f, 0.93f);
        Vector3 SCALE_ORIGINAL = new Vector3(1.0f, 1.0f, 1.0f);
        float DUR_UP = 0.25f;
        float DUR_DOWN = 0.06f;
        float DUR_ORIGINAL = 0.01f;

        float WAIT_NEXT_OSCIL = 0.4f;
        int OSCIL = 3;
        
        // One cycle is three pulses of 0.25 + 0.06 + 0.01 = 0.32 s plus a 0.4 s pause, about 1.36
        // s in all. The loop runs until it is stopped or the object is destroyed.
        while (true)
        {
            
            for (int i = 0; i < OSCIL; i++)
            {
                GHTool.ScaleTo(handSprite.gameObject, SCALE_UP, DUR_UP);
                yield return new WaitForSeconds(DUR_UP);
                GHTool.ScaleTo(handSprite.gameObject, SCALE_DOWN, DUR_DOWN);
                yield return new WaitForSeconds(DUR_DOWN);
                GHTool.ScaleTo(handSprite.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
                yield return new WaitForSeconds(DUR_ORIGINAL);
            }
            
            yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
        }
    }
}

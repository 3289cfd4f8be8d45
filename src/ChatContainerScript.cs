/*
 * Formats one chat message as a single color-tagged line, "[HH:MM] name: text", with the name
 * colored by whether the message is outgoing or incoming.
 */
using UnityEngine;
using System;

public class ChatContainerScript : MonoBehaviour 
{
    public UIListItemContainer listItemContainer;
    public tk2dSlicedSprite barSprite;
    public SpriteText playerName;

    private string TEXT_COLOR = "[#BBBBBB]";
    private string TIME_COLOR = "[#C0C0C0]";

	void Awake() 
    {
	}
	
	void Update () 
    {
    }

    public void SetText(string iName, string iText, DateTime iTime, bool iIsOutGoing)
    {
        // Hour and minute are zero-padded to two digits, so 9:05 becomes "[09:05]".
        double minute = iTime.Minute;
        string minStr = minute.ToString();
        if (minute < 10)
        {
            minStr = "0" + minStr;
        }

        double hour = iTime.Hour;
        string hourStr = hour.ToString();
        if (hour < 10)
        {
            hourStr = "0" + hourStr;
        }

        // Time and message colors are fixed; only the name color depends on direction.
        if (iIsOutGoing)
        {
            playerName.Text = TIME_COLOR + "[" + hourStr + ":" + minStr + "] " + GHConst.COLOR_MY_NAME + iName + ": " + TEXT_COLOR + iText;
        }
        else
        {
            playerName.Text = TIME_COLOR + "[" + hourStr + ":" + minStr + "] " + GHConst.COLOR_OTHER_NAME + iName + ": " + TEXT_COLOR + iText;
        }
    }
}

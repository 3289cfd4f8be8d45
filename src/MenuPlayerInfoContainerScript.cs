/*
 * Shows one stats row as a label and a value, both set in the player stats font.
 */
using UnityEngine;

public class MenuPlayerInfoContainerScript : MonoBehaviour
{
    public tk2dSlicedSprite baseSprite = null;
    public SpriteText infoName = null;
    public SpriteText infoValue = null;

    public void InitMenuPlayerInfoContainer(string iName, object iValue)
    {
        string nameText = iName;

        FontModel.instance.SetPlayerDataPlayerStatsContentLabelFont(infoName);
        FontModel.instance.SetPlayerDataPlayerStatsContentLabelFont(infoValue);
        infoName.Text = nameText;
        // iValue must not be null, because ToString is called on it directly; any type is shown in
        // its string form.
        infoValue.Text = iValue.ToString();
    }

    public void ChangeInfoName(string iName)
    {
        infoName.Text = iName;
    }
}

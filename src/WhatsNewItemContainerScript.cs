/*
 * Shows one customization as a sprite and a name for the what's-new panel. Mounts use the mount
 * sprite and MountModel's name, and every other customization type uses the customization sprite
 * and the name from the customization model. Exactly one of the two sprites is left active.
 */
using UnityEngine;

public class WhatsNewItemContainerScript : MonoBehaviour 
{
	public tk2dSprite mountSprite;
	public tk2dSprite customizationSprite;
	public SpriteText spriteText;
	public tk2dSpriteCollection mountCollection;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void DisplayCustomization(int iCustomizationID)
	{
		CustomizationType type = CustomizationModel.GetCustomizationType(iCustomizationID);
		FontModel.instance.SetDefaultMyraidFont(spriteText);
		// The customization type decides which sprite object and which name source are used.
		if (type == CustomizationType.Mount)
		{
			mountSprite.gameObject.SetActive(true);
			customizationSprite.gameObject.SetActive(false);
			mountSprite.SetSprite(MountModel.instance.GetMountMenuSpriteName(iCustomizationID));
			spriteText.Text = MountModel.instance.GetMountName(iCustomizationID);
		}
		else
		{
			customizationSprite.gameObject.SetActive(true);
			mountSprite.gameObject.SetActive(false);
			customizationSprite.SetSprite(CustomizationMenuItemScript.GetCustomizationSpriteName(iCustomizationID));
			spriteText.Text = GameModel.instance.customizationModel.GetCustomizationName(iCustomizationID);
		}
	}
}

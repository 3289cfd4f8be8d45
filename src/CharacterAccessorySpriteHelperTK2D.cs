using UnityEngine;

// This class is used to help us do all of the fancy position animations on seversal different accessory types
// Just helps to centralize all of the code spread among the many different types that need munging
public class CharacterAccessorySpriteHelperTK2D : CharacterAccessorySpriteHelper 
{
	protected tk2dSprite mySprite = null;
	
	protected override void Start()
	{
		base.Start();
		mySprite = GetComponent<tk2dSprite>();
		if (mySprite == null)
		{
			Debug.LogWarning("Can not find sprite");	
		}
	}

	
	public override void SetSpriteInvisible()
	{
		SetOpacity(0);
	}
	
	public override void SetSpriteVisible()
	{
		SetOpacity(1);
	}
	
	/// <summary>
	/// Changes only the alpha and keeps the tint. Without a tk2dSprite this does nothing.
	/// </summary>
	public override void SetOpacity(float opacity)
	{
		if (mySprite == null)
			return;
			
		Color color = mySprite.color;
		color.a = opacity;
		mySprite.color = color;
	}
}

using UnityEngine;

// This class is used to help us do all of the fancy position animations on seversal different accessory types
// Just helps to centralize all of the code spread among the many different types that need munging
public class CharacterAccessorySpriteHelperLWF : CharacterAccessorySpriteHelper 
{
	protected LWFPlayerAnimatedSprite mySprite;
	
	protected override void Start()
	{
		base.Start();
		mySprite = GetComponent<LWFPlayerAnimatedSprite>();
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
	/// Changes only the alpha. A missing sprite makes this do nothing.
	/// </summary>
	public override void SetOpacity(float opacity)
	{
		if (mySprite == null)
			return;
			
		// Reading .material gives this renderer its own copy of the material, so only this
		// accessory fades.
		Color color = mySprite.GetComponent<MeshRenderer>().material.color;
		color.a = opacity;
		mySprite.GetComponent<MeshRenderer>().material.color = color;
	}
}

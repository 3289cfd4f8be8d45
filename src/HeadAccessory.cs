using UnityEngine;

public class HeadAccessory : AccessoryLWF 
{
	public HeadAccessoryID headAccessoryID;

	protected override void Awake() 
	{
		base.Awake();

		// An unset ID falls back to BeeCap so the texture folder path is never built from none.
		if(headAccessoryID == HeadAccessoryID.none)
			headAccessoryID = HeadAccessoryID.BeeCap;

		sprite.animationBytesPath 		= "LWFSprites/AccessoriesHead/AccessoryHeadLWF";
		sprite.animationTextureFolder 	= "LWFSprites/AccessoriesHead/" + headAccessoryID + "/";
	}
}

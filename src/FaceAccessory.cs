/*
 * Points the LWF sprite at the face accessory's data and texture folder, defaulting to Beak, which
 * gives "LWFSprites/AccessoriesFace/Beak/".
 */
using UnityEngine;

public class FaceAccessory : AccessoryLWF
{
	public FaceAccessoryID faceAccessoryID;
	
	protected override void Awake()
	{
		base.Awake();
		
		if (faceAccessoryID == FaceAccessoryID.none)
		{
			faceAccessoryID = FaceAccessoryID.Beak;
		}
		
		sprite.animationBytesPath = "LWFSprites/AccessoriesFace/AccessoryFaceLWF";
		sprite.animationTextureFolder = "LWFSprites/AccessoriesFace/" + faceAccessoryID + "/";
	}

}

/*
 * Points the inherited sprite at the shared body animation and at a texture folder named after
 * baseCharacterID.
 */
using UnityEngine;

public class CharacterBodySprite : AccessoryLWF {

	public BaseCharacterID baseCharacterID;

	protected override void Awake() {
		base.Awake();

		sprite.animationBytesPath = "LWFSprites/Characters/bodyLWF";
		sprite.animationTextureFolder = "LWFSprites/Characters/" + baseCharacterID + "/";

	}
}

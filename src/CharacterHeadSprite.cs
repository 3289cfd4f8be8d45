/*
 * Points the inherited sprite at the shared head animation and a per-character texture folder,
 * using Dust when no character is set.
 */
using UnityEngine;

public class CharacterHeadSprite : AccessoryLWF {

	public BaseCharacterID baseCharacterID;

	protected override void Awake() {
		base.Awake();
		if(baseCharacterID == BaseCharacterID.none) {
			baseCharacterID = BaseCharacterID.Dust;
		}

		sprite.animationBytesPath = "LWFSprites/Characters/headLWF";
		sprite.animationTextureFolder = "LWFSprites/Characters/" + baseCharacterID + "/";
		if(baseCharacterID == BaseCharacterID.none) {
			baseCharacterID = BaseCharacterID.Dust;
		}

	}
}

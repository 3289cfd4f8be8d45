using UnityEngine;

/// <summary>
/// Base of the LWF character layers (body, head, clothes, accessories): finds the layer's sprite,
/// whose animation and texture paths the subclasses then set.
/// </summary>
public class AccessoryLWF : MonoBehaviour {

	protected LWFPlayerAnimatedSprite sprite;

	protected virtual void Awake() {
		sprite = GetComponent<LWFPlayerAnimatedSprite>();
	}
}

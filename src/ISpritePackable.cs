/*
 * Contract for packable sprites: game object, animation states, anchor, colour and
 * arbitrary-animation support.
 */
using UnityEngine;

public interface ISpritePackable
{
	GameObject gameObject { get; }

	TextureAnim[] States { get; set; }

	SpriteRoot.ANCHOR_METHOD Anchor { get; }

	Color Color { get; set; }

	bool SupportsArbitraryAnimations { get; }
}

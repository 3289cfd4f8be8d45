/*
 * Adds a head script and an LWF player script to the Dust head prefab, then checks that a copy
 * made from that prefab, after one engine step, loads the shared head animation with Dust's
 * texture folder.
 */
using UnityEngine;
using Xunit;

public class CharacterLayerTests
{
	[Fact]
	public void AHeadLayerMadeFromItsPrefabLoadsTheHeadOfItsCharacterOrOfDust()
	{
		Engine.Reset();
		GameObject prefab = (GameObject)Resources.Load("PrefabsCharacterAnimationLWFSprites/Dust/HeadAnimatedLWFSprite");
		prefab.AddComponent<CharacterHeadSprite>();
		prefab.AddComponent<LWFPlayerAnimatedSprite>();

		LWFPlayerAnimatedSprite head = ((GameObject)Object.Instantiate(prefab)).GetComponent<LWFPlayerAnimatedSprite>();
		Engine.Step();

		Assert.Equal("LWFSprites/Characters/headLWF", head.loadedPath);
		Assert.Equal("LWFSprites/Characters/Dust/", head.loadedTextureFolder);
	}
}

/*
 * Drives a progress bar that fills as the player's mount coins approach a target read from
 * ServerVarsModel, and pulses the whole bar once that target is reached. Start records the bar
 * sprite's full scale and collapses it to zero width. Update does nothing until
 * SetPlayerCharacterDirector supplies the player and the target. After that, each frame either
 * stretches the bar to the collected fraction or restores full width and grows and shrinks the
 * object between 1 and maxPulseScale.
 */
using UnityEngine;
public class MountBarScript : MonoBehaviour
{
	public tk2dSprite barSprite;
	public tk2dSprite barSpriteLeft;
	public tk2dSprite barSpriteRight;

	protected CharacterDirectorO playerCharacterDirector;
	protected float coinsCollected;
	protected float coinsTillFull;
	protected Vector3 barSpriteScale;

	public float maxPulseScale = 1.5f;
	public float pulseScaleRate = 1f;
	protected float currentGoScale = 1f;
    private bool isScalingUp = true;

	public void SetPlayerCharacterDirector(CharacterDirectorO playerCharacterDirector)
	{
		this.playerCharacterDirector = playerCharacterDirector;
		// The target is read only here, and Update returns early until this has run, so the fill
		// ratio is never computed against an unset target.
		coinsTillFull = ServerVarsModel.coinsToGetOnMount;
	}

	private void Start()
	{
		// The designer-set scale is kept as the full-width reference before x is zeroed; both fill
		// branches in Update scale from it.
		barSpriteScale = barSprite.scale;
		Vector3 localScale = barSpriteScale;
		localScale.x = 0f;
		barSprite.scale = localScale;

		// Vector4.zero gives a fully transparent color, hiding both end caps until Update decides
		// to show them.
		barSpriteLeft.color = Vector4.zero;
		barSpriteRight.color = Vector4.zero;
	}

	private void Update()
	{
		if (playerCharacterDirector == null)
		{
			return;
		}

		coinsCollected = playerCharacterDirector.mountCoin;
		
		if (coinsCollected >= coinsTillFull)
		{
            Vector3 localScale = barSpriteScale;
			barSprite.scale = localScale;

            if (isScalingUp)
			{
                // With the defaults (rate 1, max 1.5) the scale climbs for 0.5 s, then falls for
                // 0.5 s, and repeats for as long as the bar stays full.
                currentGoScale += pulseScaleRate * Time.deltaTime;
				if (currentGoScale >= maxPulseScale)
				{
					currentGoScale = maxPulseScale;
                    isScalingUp = false;
				}
			}
			else
			{
				currentGoScale -= pulseScaleRate * Time.deltaTime;
				if (currentGoScale <= 1f)
				{
					currentGoScale = 1f;
                    isScalingUp = true;
				}
            }

            gameObject.transform.localScale = Vector3.one * currentGoScale;
			barSpriteRight.color = Color.white;
		}
		else
		{
			barSpriteRight.color = Vector4.zero;
			// An unfinished pulse eases back down to 1 instead of snapping. The direction is also
			// reset so the next full state pulses upward first.
			if (currentGoScale != 1f || gameObject.transform.localScale != Vector3.one)
			{
				currentGoScale -= pulseScaleRate * Time.deltaTime;
				if (currentGoScale <= 1f)
				{
					currentGoScale = 1f;
                    isScalingUp = true;
                }
                gameObject.transform.localScale = Vector3.one * currentGoScale;
            }

			Vector3 localScale2 = barSpriteScale;
			// This branch runs only while coinsCollected is below coinsTillFull, so the ratio
			// stays under 1. With a target of 10 and 4 coins, the bar gets 0.4 of its full x
			// scale.
			localScale2.x *= (coinsCollected / coinsTillFull);
			barSprite.scale = localScale2;
			if (coinsCollected > 0f)
			{
				barSpriteLeft.color = Color.white;
			}
			else
			{
				barSpriteLeft.color = Vector4.zero;
			}
		}
	}
}

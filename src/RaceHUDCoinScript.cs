/*
 * Shows race coin changes by forwarding CharacterDirectorO's static coin-update event to the
 * SpriteTextAnimated on the same GameObject, which animates the count.
 */
using UnityEngine;

public class RaceHUDCoinScript : MonoBehaviour
{
    private SpriteTextAnimated spriteTextAnimated;

    protected void Start()
    {
        this.spriteTextAnimated = this.gameObject.GetComponent<SpriteTextAnimated>();

        // The static delegate outlives this object, so OnDestroy removes the handler again.
        CharacterDirectorO.updateRaceCoinDelegate += UpdateRaceCoinHandler;
    }

    private void UpdateRaceCoinHandler(float iCurrentAmount, float iAmountToBeAdded)
    {
        // If the component was missing at Start, every update logs an error instead of throwing.
        if (spriteTextAnimated == null)
        {
            Debug.LogError("Missing SpriteTextAnimated component");
        }
        else
        {
            this.spriteTextAnimated.UpdateText(iCurrentAmount, iAmountToBeAdded);
        }
    }

    private void OnDestroy() {
        CharacterDirectorO.updateRaceCoinDelegate -= UpdateRaceCoinHandler;
    }
}

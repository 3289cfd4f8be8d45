/*
 * Extends SpriteText to count a displayed number toward a new value in small timed steps.
 * UpdateText records the target and restarts the WaitAndUpdateText coroutine. The coroutine moves
 * currentCoinDisplay toward the target in TOTAL_INCREMENTS equal steps, one every
 * DELAY_PER_INCREMENT seconds, then snaps to the exact target.
 */
using UnityEngine;
using System.Collections;

public class SpriteTextAnimated : SpriteText {

    private float currentCoinDisplay;
    private float currentAmount;
    private static float MIN_COIN_ANIMATION = 1;
    public static float TOTAL_ANIMATION_TIME = 0.2f;
    private static float DELAY_PER_INCREMENT = 0.02f;
    /// <summary>
    /// Computed as 0.2 / 0.02, which is nominally 10 steps.
    /// </summary>
    private static float TOTAL_INCREMENTS = SpriteTextAnimated.TOTAL_ANIMATION_TIME / SpriteTextAnimated.DELAY_PER_INCREMENT;

    public void UpdateText(float iCurrentAmount, float iAmountToBeAdded) {
        // Coroutines cannot be started on an inactive object, so updates made while it is hidden
        // are logged and dropped.
        if( !gameObject.activeSelf || !gameObject.activeInHierarchy )
        {
            print ("This gameobject: " + gameObject.name + " is INACTIVE!");
            return;
        }

        // With no tracked display value, the current text is parsed as the start point. A leading
        // "+" parses, and text that fails to parse leaves 0.
        if(this.currentCoinDisplay == 0)
        {
            float.TryParse(this.Text, out this.currentCoinDisplay);
        }

        this.currentAmount = iCurrentAmount;
        // Stopping by name ends any count already in progress. The string form of StartCoroutine
        // is what makes this name-based stop work.
        StopCoroutine("WaitAndUpdateText");
        StartCoroutine("WaitAndUpdateText", iAmountToBeAdded);
    }

    private IEnumerator WaitAndUpdateText(float iCoins) {
        float endCoinAmount = this.currentAmount;
        float incrementPerDelay = (endCoinAmount - this.currentCoinDisplay) / TOTAL_INCREMENTS;

        // Changes smaller than 1 in magnitude skip the steps and jump straight to the target.
        // Going from 40 to 60, the display shows 42, 44 and so on, one step every 0.02 seconds.
        if (System.Math.Abs(iCoins) >= MIN_COIN_ANIMATION) {
            for (int i = 0; i < TOTAL_INCREMENTS; i++) {
                this.currentCoinDisplay += incrementPerDelay;
                int newInt = (int) this.currentCoinDisplay;
                this.SetCoinText(newInt);
                yield return new WaitForSeconds(DELAY_PER_INCREMENT);          
            }
        }

        // The final write uses the exact target and has no "+", so it replaces any prefixed label.
        this.SetCoinText((int) endCoinAmount);
        this.currentCoinDisplay = endCoinAmount;
    }

    private void SetCoinText(int iAmount) {
        this.Text = iAmount.ToString();
    }
}

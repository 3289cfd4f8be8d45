/*
 * Maps a 0–1 fill fraction onto a sliced sprite's width and onto the x position of a separate
 * end-cap transform. Both use linear interpolation between the min and max fields.
 */
using UnityEngine;

public class ProgressBarScript : MonoBehaviour
{
    public tk2dSlicedSprite barSprite;
    public Transform barEndTransform;

    private float currentPercentage;

    /// <summary>
    /// These width bounds pair with the end-cap x bounds below; both are interpolated with the same
    /// fraction.
    /// </summary>
    public float minBarWidth       = 8.0f;
    public float maxBarWidth       = 516.8f;
    public float minBarEndX        = 0.97f;
    public float maxBarEndX        = 12.08f;

    // This is for explicit calling from script
    private void TestInit(float iMinBarWidth, float iMaxBarWidth, float iMinBarEndX, float iMaxBarEndX, float iInitialPercentage)
    {
        minBarWidth     = iMinBarWidth;
        maxBarWidth     = iMaxBarWidth;
        minBarEndX      = iMinBarEndX;
        maxBarEndX      = iMaxBarEndX;
        // The ranges are assigned before the update so the initial fraction uses the new bounds.
        UpdateBarPercentage(iInitialPercentage);
    }

    public void UpdateBarPercentage(float iPercentage)
    {
        currentPercentage = iPercentage;
        // Out-of-range input is clamped, so -0.2 draws an empty bar and 1.5 draws a full one.
        if (currentPercentage < 0)
        {
            currentPercentage = 0f;
        }
        else if (currentPercentage > 1)
        {
            currentPercentage = 1f;
        }

        // Starts from the current dimensions so only the width changes and the height is kept. At
        // 0.5 with the defaults, the width is 8 + (516.8 − 8) × 0.5 = 262.4.
        Vector2 newWidth = barSprite.dimensions;

        // Update the bar width
        newWidth.x = minBarWidth + (maxBarWidth - minBarWidth) * currentPercentage;
        barSprite.dimensions = newWidth;

        // Update the bar end position
        Vector3 newPos = barEndTransform.localPosition;
        // With the defaults at 0.5, this is 0.97 + 11.11 × 0.5 = 6.525.
        newPos.x = minBarEndX + (maxBarEndX - minBarEndX) * currentPercentage;
        barEndTransform.localPosition = newPos;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}

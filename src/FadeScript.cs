/*
 * Fades a tk2d sprite's colour in a straight line from its current colour to a target over a given
 * time. FadeTo records the start colour and resets the clock. Update then blends each channel,
 * alpha included, every frame until the time runs out, and sets the exact target once.
 */
using UnityEngine;

public class FadeScript : MonoBehaviour
{
    public tk2dSprite fadeSprite;

    private float currentTime = 0;
    private float fadeInDur = 0;
    private float fadeOutDur = 0;
    private Color initialColor = Color.white;
    private Color targetColor = Color.white;
    private float fadeDur = 0;
    private bool needToFade = false;
    private bool needToScale = false;
    private bool newColorSet = false;
    
    public void FadeIn(float iDur)
    {
        
    }
    
    public void FadeTo(float iDur, Color iNewColor)
    {
        needToFade = true;
        targetColor = iNewColor;
        currentTime = 0.0f;
        fadeDur = iDur;
        newColorSet = false;
        
        initialColor = fadeSprite.color;
    }
    
    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (needToFade)
        {
            if (currentTime < fadeDur)
            {
                currentTime += Time.deltaTime;

                // Each channel is initial + t × (target − initial) / duration: fading alpha from 1
                // to 0 over 2 seconds gives 0.75 at t = 0.5.
                Color tempColor = new Color(initialColor.r + currentTime * (targetColor.r - initialColor.r) / fadeDur,
                                            initialColor.g + currentTime * (targetColor.g - initialColor.g) / fadeDur,
                                            initialColor.b + currentTime * (targetColor.b - initialColor.b) / fadeDur,
                                            initialColor.a + currentTime * (targetColor.a - initialColor.a) / fadeDur);
                
                fadeSprite.color = tempColor;
            }
            else if (!newColorSet)
            {
                // A zero duration skips blending and lands here on the first frame, so there is no
                // division by zero.
                needToFade = false;
                newColorSet = true;
                fadeSprite.color = targetColor;
            }
        }
    }
}

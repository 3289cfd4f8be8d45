/*
 * Flashes a lightning sprite. After fadeTimer seconds it tints the sprite, and it destroys the
 * object once destroyTimer more seconds pass, 0.7 seconds in all with the defaults.
 */
using UnityEngine;

public class LightningEffectScript : MonoBehaviour 
{
    tk2dSprite mySprite;
    public float fadeTimer = 0.2f;
    public float destroyTimer = 0.5f;

	// Use this for initialization
	void Start () {
        mySprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (fadeTimer <= 0.0f)
        {
            // destroyTimer only starts counting down after the tint is applied.
            destroyTimer -= Time.deltaTime;
            if (destroyTimer <= 0.0f)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            fadeTimer -= Time.deltaTime;
            if (fadeTimer <= 0.0f)
            {
                Color color = new Color(1f, 1f, 1.2f);
                mySprite.color = color;
            }
        }
	}
}

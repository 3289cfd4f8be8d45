/*
 * Holds references to a tutorial finger sprite, its caption and background.
 */
using UnityEngine;

public class MountTutorial : MonoBehaviour {
    public tk2dSprite fingerSprite;
    public SpriteText frontText;
    public tk2dSlicedSprite frontTextBG;
	// Use this for initialization
	void Start () {
	
	}
}

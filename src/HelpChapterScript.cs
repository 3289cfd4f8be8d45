/*
 * Holds two text labels, a title and its content, for one object.
 */
using UnityEngine;

public class HelpChapterScript : MonoBehaviour
{
	public SpriteText title;
	public SpriteText content;
}

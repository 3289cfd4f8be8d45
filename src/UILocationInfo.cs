/*
 * Holds inspector settings for sliding a UI element in and out. These cover a delay, in and out
 * positions with separate iPad variants, an anchor, easing types and a duration. isOut is set true
 * at Start.
 */
using UnityEngine;

public class UILocationInfo : MonoBehaviour 
{
	public float delay=0;
	public Vector3 Pos_IN = Vector3.zero;
	public Vector3 Pos_OUT = Vector3.zero;
	public Vector3 Pos_IN_IPAD= Vector3.zero;
	public Vector3 Pos_OUT_IPAD= Vector3.zero;
	
	public enum Anchor
	{
		/// <summary>
		/// Numbering starts at 1, so the nine anchors run from TopLeft at 1 to BottomRight at 9.
		/// </summary>
		TopLeft = 1, TopCenter, TopRight,
		CenterLeft, Center, CenterRight,
		BottomLeft, BottomCenter, BottomRight,
	}
	public Anchor anchor = Anchor.Center;
	
	public EZAnimation.EASING_TYPE InAnimationType	= EZAnimation.EASING_TYPE.Spring;
	public EZAnimation.EASING_TYPE OutAnimationType	= EZAnimation.EASING_TYPE.Spring;
	
	public float animDuration = 0.5f;
	
	public bool isOut { get; set; }

	public void Start()
	{
		isOut = true;
	}
}

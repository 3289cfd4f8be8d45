// Stand-in for the rest of the EZ GUI plug-in's types that the code names (UI plug-in not rebuilt): screen placement, panel transitions, easing names and type-only declarations.
using System.Collections.Generic;
using UnityEngine;

public interface IUIObject { }
public interface IEZDragDrop { }
public interface IKeyFocusable { }
public struct EZDragDropParams { }
public class CSpriteFrame { }
public class TextureAnim { }

public class SpriteRoot : MonoBehaviour
{
	public enum ANCHOR_METHOD { }
}

public class EZAnimation
{
	public enum EASING_TYPE { Linear, BounceOut, ElasticOut, Spring }
}

public class EZScreenPlacement : MonoBehaviour
{
	public Vector3 screenPos;
}

public class AnimParams
{
	public Vector3 vec;
}

public class EZTransition
{
	public AnimParams[] animParams = { new AnimParams() };
}

public class UIInteractivePanel : MonoBehaviour
{
	private readonly Dictionary<int, EZTransition> transitions = new Dictionary<int, EZTransition>();

	public EZTransition GetTransition(int index)
	{
		EZTransition t;
		if (!transitions.TryGetValue(index, out t))
			transitions[index] = t = new EZTransition();
		return t;
	}
}

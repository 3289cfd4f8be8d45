// Stand-in for the EZ GUI plug-in's UIButton and POINTER_INFO (UI plug-in not rebuilt): keeps the input delegates and calls them when pressed.
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, TAP }

	public INPUT_EVENT evt;
}

public class UIButton : MonoBehaviour
{
	private EZInputDelegate inputDelegates;

	public void AddInputDelegate(EZInputDelegate del) { inputDelegates += del; }

	// What a tap on the button does: each input delegate gets a TAP. A hidden or disabled button gets no tap.
	public void Press()
	{
		if (!enabled || !gameObject.activeInHierarchy || inputDelegates == null)
			return;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		inputDelegates(ref ptr);
	}
}

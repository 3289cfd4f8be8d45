// Stand-in for the 2D Toolkit plug-in's tk2dButton (UI plug-in not rebuilt): raises the button events the code subscribes when pressed.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonAutoFireEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;
	public event ButtonHandlerDelegate ButtonPressedEvent;

	public Camera viewCamera { get; set; }

	// What a tap on the button does: down, up, then pressed; autoFires > 0 holds it down that many
	// auto-fire repeats first. A hidden or disabled button gets no tap.
	public void Press(int autoFires = 0)
	{
		if (!enabled || !gameObject.activeInHierarchy)
			return;
		if (ButtonDownEvent != null)
			ButtonDownEvent(this);
		for (int i = 0; i < autoFires && ButtonAutoFireEvent != null; i++)
			ButtonAutoFireEvent(this);
		if (ButtonUpEvent != null)
			ButtonUpEvent(this);
		if (ButtonPressedEvent != null)
			ButtonPressedEvent(this);
	}
}

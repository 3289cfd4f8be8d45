using UnityEngine;

public class ExitPanelScript : PanelScript
{	
	protected override void Start ()
	{
		base.Start();
		yesButtonDelegate += YesDelegate;
		noButtonDelegate += NoDelegate;
		// Closing the window runs the same handler as No, so both only dismiss the panel.
		closeButtonDelegate += NoDelegate; // we are using the closeButtonDelegate for setting the noButtonDelegate, so the logic is the same when the player closes the window
	}
	
	protected void YesDelegate(PanelScript iPanelScript)
	{
		// Application.Quit has no effect in the editor.
		Application.Quit();
	}
	
	protected void NoDelegate(PanelScript iPanelScript)
	{
		Destroy(gameObject);
	}
}

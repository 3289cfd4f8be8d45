/*
 * Restarts the race through ServerLogic whenever the assigned rematch button is pressed; the
 * handler is attached in Start.
 */
using UnityEngine;

public class RematchButtonScript : MonoBehaviour {

    public tk2dButton rematchButton;

	// Use this for initialization
	void Start () {
        this.rematchButton.ButtonPressedEvent += RematchButtonHandler;
	}

    private void RematchButtonHandler(tk2dButton iButton)
    {
        ServerLogic.instance.RestartRace();
    }
}

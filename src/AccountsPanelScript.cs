/*
 * Base for account panels. Start and OnDestroy report the panel as open and closed to ClientLogic,
 * and Escape destroys the panel unless the account UI is locked, which in turn runs OnDestroy.
 * Subclasses that override these methods must call the base versions.
 */
using UnityEngine;

public class AccountsPanelScript : MonoBehaviour
{
    protected AccountsPanelState panelState;
    public bool isAlertPanelLayer = false;

    //-----------------------------------
    // Start
    //-----------------------------------
    protected virtual void Start()
    {
        ClientLogic.instance.SetPanelOpen();
    }
    //-----------------------------------
    // Update
    //-----------------------------------
    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (AccountLoginModel.instance.mainAccountUILocked == false)
            {
                Destroy(gameObject);
            }
        }

    }
    //-----------------------------------
    // OnDestroy
    //-----------------------------------	
    protected virtual void OnDestroy()
    {
        ClientLogic.instance.SetPanelClosed();
    }
    //-----------------------------------
    // SetPanelState
    //-----------------------------------
    public void SetPanelState(AccountsPanelState iState)
    {
        panelState = iState;
    }
}

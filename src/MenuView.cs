/*
 * Base class for the views MenuHandler switches between. Every hook is an empty virtual, and
 * MenuHandler calls InitWindow, ResetUI and HideUI on the current view.
 */
using UnityEngine;

public class MenuView : MonoBehaviour
{
    public MenuViewID window_ID;

    public MenuHandler menuHandler { get; private set; }

    public GameObject[] UIComponentsLocationList;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void InitWindow()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void SetScreenLayout()
    {
    }

    public virtual void ResetUI()
    {
    }

    public virtual void HideUI()
    {
    }
}

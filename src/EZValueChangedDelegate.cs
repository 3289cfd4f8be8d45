/// <summary>
/// Callback receiving the UI object whose value has changed.
/// </summary>
public delegate void EZValueChangedDelegate(IUIObject obj);

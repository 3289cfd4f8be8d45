/// <summary>
/// Callback receiving the key-focusable control whose keyboard input is committed.
/// </summary>
public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

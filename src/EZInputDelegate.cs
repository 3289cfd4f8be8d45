/// <summary>
/// Input callback taking pointer info by reference, so a handler can change it.
/// </summary>
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

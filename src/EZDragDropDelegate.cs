/// <summary>
/// Callback signature that receives the parameters of one drag-and-drop event.
/// </summary>
public delegate void EZDragDropDelegate(EZDragDropParams parms);

/*
 * Serializable drag-and-drop event kinds, from Begin through enter, exit and cancel to Dropped.
 */
using System;

[Serializable]
public enum EZDragDropEvent
{
	Begin,
	Update,
	DragEnter,
	DragExit,
	Cancelled,
	CancelDone,
	Dropped
}

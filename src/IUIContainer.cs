/*
 * UI container contract that adds and removes child and subject game objects, on top of drag-drop
 * and UI object members.
 */
using UnityEngine;

public interface IUIContainer : IEZDragDrop, IUIObject
{
	void AddChild(GameObject go);

	void RemoveChild(GameObject go);

	void AddSubject(GameObject go);

	void RemoveSubject(GameObject go);
}

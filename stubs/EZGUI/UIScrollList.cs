// Stand-in for the EZ GUI plug-in's UIScrollList and UIListItemContainer (UI plug-in not rebuilt): keeps the items, in order, and the scroll position.
using System.Collections.Generic;
using UnityEngine;

public interface IUIListObject { }

public class UIListItemContainer : MonoBehaviour, IUIListObject { }

public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea;
	private readonly List<IUIListObject> items = new List<IUIListObject>();

	public int Count { get { return items.Count; } }
	public float ScrollPosition { get; private set; }

	public IUIListObject GetItem(int index) { return items[index]; }

	public void AddItem(IUIListObject item) { InsertItem(item, items.Count); }

	public void AddItem(GameObject itemGO)
	{
		UIListItemContainer item = itemGO.GetComponent<UIListItemContainer>();
		AddItem(item ?? itemGO.AddComponent<UIListItemContainer>());
	}

	// An item becomes a child of the list.
	public void InsertItem(IUIListObject item, int index)
	{
		items.Insert(index, item);
		((Component)item).transform.parent = transform;
	}

	public void RemoveItem(IUIListObject item, bool destroy) { RemoveItem(items.IndexOf(item), destroy); }

	public void RemoveItem(int index, bool destroy)
	{
		if (index < 0 || index >= items.Count)
			return;
		Component item = (Component)items[index];
		items.RemoveAt(index);
		if (destroy)
			Destroy(item.gameObject);
	}

	public void ClearList(bool destroy)
	{
		while (items.Count > 0)
			RemoveItem(items.Count - 1, destroy);
	}

	public void ScrollListTo(float pos) { ScrollPosition = pos; }

	public void ScrollToItem(int index, float scrollTime, EZAnimation.EASING_TYPE easing = EZAnimation.EASING_TYPE.Linear)
	{
		ScrollPosition = items.Count > 1 ? (float)index / (items.Count - 1) : 0f;
	}

	// The list's camera is rendering, which is not rebuilt.
	public void UpdateCamera() { }
}

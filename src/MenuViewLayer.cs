/*
 * Stores one optional callback, and ClearLayer runs it only when one is set.
 */
using UnityEngine;

public class MenuViewLayer
{
	public delegate void ClearUIPanelDelegate();
	public ClearUIPanelDelegate clearUIPanelDelegate;

	public void ClearLayer()
	{
		if(clearUIPanelDelegate != null)
		{
			clearUIPanelDelegate();
		}
	}
}

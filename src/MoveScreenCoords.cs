/*
 * Once at start, rescales the horizontal position of every object tagged Placement by the ratio
 * between a configured screen height and the current one. The same scaling applies to the first
 * vector of that object's UIInteractivePanel transitions 6 and 4. Each tagged object must carry
 * both EZScreenPlacement and UIInteractivePanel components.
 */
using UnityEngine;

public class MoveScreenCoords : MonoBehaviour
{
	public GameObject[] ScreenPlacementGOs;
	public Vector3 OriginalEZScreenPos;
	public Vector3 CurrentEZScreenPos;
	public Vector3 OriginalOverTransPos;
	public int OriginalScreenHeight;
	public int CurrentScreenHeight;
	public float ScaleFactor;
		
	void Start()
	{
		CurrentScreenHeight = Screen.height;
		// Positions are divided by this ratio: with OriginalScreenHeight 640 on a 1280-pixel
		// screen, ScaleFactor is 0.5 and an x of 100 becomes 200.
		ScaleFactor = (float)OriginalScreenHeight / (float)CurrentScreenHeight;
	    ScreenPlacementGOs = GameObject.FindGameObjectsWithTag("Placement") as GameObject[];
		
		foreach (GameObject go in ScreenPlacementGOs)
		{
			OriginalEZScreenPos = go.GetComponent<EZScreenPlacement>().screenPos;
			CurrentEZScreenPos.x = OriginalEZScreenPos.x / ScaleFactor;
			go.GetComponent<EZScreenPlacement>().screenPos.x = CurrentEZScreenPos.x;
			
			OriginalOverTransPos = go.GetComponent<UIInteractivePanel>().GetTransition(6).animParams[0].vec;
			OriginalOverTransPos.x = OriginalOverTransPos.x / ScaleFactor;
			go.GetComponent<UIInteractivePanel>().GetTransition(6).animParams[0].vec = new Vector3(OriginalOverTransPos.x, OriginalOverTransPos.y, OriginalOverTransPos.z);
			
			OriginalOverTransPos = go.GetComponent<UIInteractivePanel>().GetTransition(4).animParams[0].vec;
			OriginalOverTransPos.x = OriginalOverTransPos.x / ScaleFactor;
			go.GetComponent<UIInteractivePanel>().GetTransition(4).animParams[0].vec = new Vector3(OriginalOverTransPos.x, OriginalOverTransPos.y, OriginalOverTransPos.z);
			
		}
	}
}

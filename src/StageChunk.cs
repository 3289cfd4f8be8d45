using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-chunk camera points and blue coin reference.
/// </summary>
public class StageChunk : MonoBehaviour 
{
	//Transform that represent the positions for the dynamic camera
	public List<Transform> cameraMoveTransforms;
	public List<CameraZoom> cameraZoomTransforms;
	
	public GameObject blueCoin;
}

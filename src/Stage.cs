using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-side description of a stage; stageChunks are matched by GameObject name against
/// StageChunkModel.
/// </summary>
public class Stage : MonoBehaviour 
{
	//Transform that represent the positions for the dynamic camera
	public List<Transform> cameraMoveTransforms;
	public List<CameraZoom> cameraZoomTransforms;
	
	public Transform startPosition;
	public Transform finishLinePosition;
	public ParallaxObject[] parallaxObjects;
	public Podium podium;
	public RandomBackgroundObject[] backgroundObjects;
	//start stage music
	public AudioClip stageStartMusic;
	//play stage music
	public AudioClip stageMusic;
	
	public List<GameObject> stageChunks;
}

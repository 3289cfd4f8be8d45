/*
 * Marks a track x position where the camera's target orthographic size changes.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour {

	public float zoomLevel = 10;
}

/*
 * Contract for objects rendering through a camera, set by default or given explicitly.
 */
using UnityEngine;

public interface IUseCamera
{
	void SetCamera();

	void SetCamera(Camera c);

	Camera RenderCamera { get; set; }
}

/*
 * Shifts an object by a per-axis fraction of the camera's movement to give a parallax effect. It
 * can also scale the object around the camera, and move it toward the camera before the effect
 * starts.
 */
using UnityEngine;
public class ParallaxObject : MonoBehaviour 
{
	public float parallaxAmountX = 1.0f;
	public float parallaxAmountY = 1.0f;
	public float parallaxAmountScale = 1.0f;
	
	public bool parallaxY = true;
	public bool parallaxX = true;

	public bool enablePrecalcualtion = true;
	
	/// <summary>
	/// Example: displacement (2, 4, 5) with parallaxAmountX 0.5 and parallaxAmountY 1 moves the
	/// object by (1, 4, 0). A disabled axis is zeroed first.
	/// </summary>
	public void updateCameraMove(Vector3 cameraDisplacement)
	{
		if(!parallaxX)
			cameraDisplacement.x = 0.0f;
		
		if(!parallaxY)
			cameraDisplacement.y = 0.0f;
		
		cameraDisplacement.z = 0.0f;
		
		if(this != null && this.transform != null)
		{
			cameraDisplacement.x *= parallaxAmountX;
			cameraDisplacement.y *= parallaxAmountY;
			this.transform.position += cameraDisplacement;
		}
	}

	/// <summary>
	/// Moves the pivot onto the camera while the children keep their world positions, so the x/y
	/// scale change happens around the camera.
	/// </summary>
	public void updateCameraScale(float scaleDelta, Vector3 cameraPos)
	{
		Vector3 delta = transform.position - cameraPos;
		transform.position = cameraPos;
		
		for(int i = 0 ; i < transform.childCount ; i++)
		{
			transform.GetChild(i).transform.position += delta;
		}			                                 

		transform.localScale += new Vector3(1.0f,1.0f,0.0f)*scaleDelta*parallaxAmountScale;
	}
	
	/// <summary>
	/// Moves the object by the scaled offset from it to the camera, on enabled axes only, never in
	/// z.
	/// </summary>
	public void PrecalculateParallax(Vector3 cameraPosition)
	{
		if(!enablePrecalcualtion)
			return;
		
		Vector3 cameraDisplacement = (cameraPosition-transform.position);
                	
		cameraDisplacement.x *= parallaxAmountX;
		cameraDisplacement.y *= parallaxAmountY;
		cameraDisplacement.z = 0.0f;
		
		if(!parallaxX)
			cameraDisplacement.x = 0.0f;
		
		if(!parallaxY)
			cameraDisplacement.y = 0.0f;
		
		transform.position += cameraDisplacement;
	}

}

/*
 * Shows either a supplied texture on imageObject or the fallback defaultImage, making one of the
 * two game objects active and the other inactive. The texture is applied to imageObject's material
 * together with shaderToUse.
 */
using UnityEngine;

public class FacebookImageScript : MonoBehaviour
{
	public GameObject facebookImageGO;
	public GameObject imageObject;
	public GameObject defaultImage;
	public Shader shaderToUse;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void LoadImage(Texture2D iTexture2D)
	{
		// The default is shown whenever the texture or imageObject is missing; if defaultImage is
		// also missing, the active states are left unchanged.
		bool showDefault = true;
		if (iTexture2D != null && imageObject != null)
		{
			if (defaultImage != null)
			{
				defaultImage.SetActive(false);
			}
			imageObject.SetActive(true);
			imageObject.renderer.material.mainTexture = iTexture2D;
			imageObject.renderer.material.shader = shaderToUse;
			showDefault = false;
		}
		if (showDefault && defaultImage != null)
		{
			defaultImage.SetActive(true);
			if (imageObject != null)
			{
				imageObject.SetActive(false);
			}
		}
	}

	public void ShowDefaultImage()
	{
		if (imageObject != null)
		{
			imageObject.SetActive(false);
		}
		if (defaultImage != null)
		{
			defaultImage.SetActive(true);
		}
	}
}

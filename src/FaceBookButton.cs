using UnityEngine;
using System.Collections.Generic;

public class FaceBookButton : MonoBehaviour 
{
	private tk2dButton thisButton;
	public GameObject imageObject;
	public Shader shaderToUse;
	
	// Use this for initialization
	void Start () 
	{
		thisButton = this.gameObject.GetComponent<tk2dButton> ();
		thisButton.ButtonPressedEvent += this.FacebookPressedHandler;
		thisButton.viewCamera = MenuHandler.instance.HUDCamera;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	//event handler for button pressed
	public void FacebookPressedHandler(tk2dButton iButton)
	{
		// With no valid session or no loaded user ID and token it only logs in and returns; linking needs a second tap.
		if(!FaceBookModel.instance.IsFacebookSessionValid() || FaceBookModel.instance._userId == null || FaceBookModel.instance.facebook_accessToken == null)
		{
			FaceBookModel.instance.Login(true);
			return;
		}
		
		// Links the player account using the Facebook user ID and access token.
		GameModel.instance.playerModel.FacebookLinkUser( FaceBookModel.instance._userId, FaceBookModel.instance.facebook_accessToken);
		
	}
	
	public void MyFaceBookImageHandler(Dictionary<string, object> iDict, object result)
	{
		
		if(iDict != null)
		{
			if(iDict.ContainsKey("image"))
			{
				// The "as" cast gives null if the value is not a Texture2D, and then an empty
				// texture gets assigned.
				imageObject.renderer.material.mainTexture = (iDict["image"] as Texture2D);
				
				imageObject.renderer.material.shader = shaderToUse;
			}
			else
			{
				print ("image error...");
			}
		}
		else
		{
			print ("image not returned");
		}
	}
	
	public void MyFaceBoomImageHandlerFailed(string iErrorMessage)
	{
	}
	
}

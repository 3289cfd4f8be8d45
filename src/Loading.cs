using UnityEngine;
using System.Collections;

/// <summary>
/// Loading indicator that pulses seven sprites one after another in a loop.
/// </summary>
public class Loading : MonoBehaviour {
	
	public tk2dSprite loadImage1;
	public tk2dSprite loadImage2;
	public tk2dSprite loadImage3;
	public tk2dSprite loadImage4;
	public tk2dSprite loadImage5;
	public tk2dSprite loadImage6;
	public tk2dSprite loadImage7;
	
	ArrayList loadingImages = new ArrayList();
	
	public float tweenRate = 0.7f;//this is the rate at which the non-current ball will be enlarged to.
	public float scaleRate = 0.7f;
	public Vector3 scaleSize = new Vector3(2f,2f,0f);
	
	private bool loadingFlag = true;
	
	/// <summary>
	/// The list is filled in Awake, so all seven sprites must be assigned in the inspector; a
	/// missing one fails the cast in Animate.
	/// </summary>
	void Awake(){
		loadingImages.Add(loadImage1);
		loadingImages.Add(loadImage2);
		loadingImages.Add(loadImage3);
		loadingImages.Add(loadImage4);
		loadingImages.Add(loadImage5);
		loadingImages.Add(loadImage6);
		loadingImages.Add(loadImage7);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	//make sure not to call doLoad twice
	public void StopLoad(){
		loadingFlag = false;
	}
	
	/// <summary>
	/// Each call starts another Animate, and StopLoad only ends them at their next check, so
	/// repeated calls run overlapping pulses.
	/// </summary>
	public void doLoad(){
		loadingFlag = true;
		StartCoroutine(Animate());
	}
	
	IEnumerator Animate(){
		int count = 0;
		
		// StopLoad takes effect after the current wait of tweenRate seconds.
		while(loadingFlag == true){
			if(count >= loadingImages.Count){
				count = 0;
			}
			StartCoroutine(ScaleTween((tk2dSprite) loadingImages[count], scaleRate));
			yield return new WaitForSeconds(tweenRate);
			count++;
		}
	}
	
	IEnumerator ScaleTween(tk2dSprite sprite, float timing){
		// Each pulse grows to scaleSize over half the time, then shrinks back to 1 over the other
		// half: 0.35 s each at the default 0.7.
		GHTool.ScaleTo(sprite.gameObject, scaleSize, timing/2);
		yield return new WaitForSeconds(timing/2);
		GHTool.ScaleTo(sprite.gameObject, new Vector3(1,1,0), timing/2);
	}
}

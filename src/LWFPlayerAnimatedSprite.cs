/*
 * Plays frame ranges of an LWF animation loaded from the configured paths, scaled down to sprite
 * size. PlayLoopedClip and PlayClipOnce store a range from start to start+length. Update then
 * wraps a loop back to its start once it passes the end, or holds a one-shot on its last frame and
 * fires animationCompleteDelegate once. Frame changes asked for before the meshes are initialized
 * are deferred by a polling coroutine.
 */
using UnityEngine;
using System.Collections;

public class LWFPlayerAnimatedSprite : LWFPlayer {
	
    public delegate void LWFAnimationCompleteDelegate(int startFrame, int endFrame);
    public LWFAnimationCompleteDelegate animationCompleteDelegate;
	
	public string animationBytesPath;
	public string animationTextureFolder;
	
	public bool playOnStart = true;
	
	private bool isLooping = false;
	private bool isPlayOnce = false;
	
	public int loopStartFrame = 0;
	public int loopEndFrame = 0;
	
	private bool initialized = false;
	private float spriteXYScale = 0.032f; //player height originally 2; we want it to be 64 pixels high; 64 pixels * 1/50 (or 0.02); therefore should be 0.032
	private float spriteZScale = 0.00001f;
 
	/// <summary>
	/// Starts true, so no completion fires until PlayClipOnce clears it.
	/// </summary>
	private bool completionDelegateCalled = true;
	
	void Start ()
	{
		this.Load(animationBytesPath, animationTextureFolder);
		this.gameObject.transform.localScale = new Vector3(spriteXYScale,spriteXYScale,spriteZScale);
		
		if(!playOnStart)
			Stop ();
		
		// Update does nothing until this is true, and only Start sets it.
		if(!this.initialized)
			this.initialized = InitializeAllMeshes();
	}
	
	void Update ()
	{
		if(!this.initialized) return;
		
		if(this.isLooping)
		{
			// The wrap uses >, so the end frame itself is shown: start 10 with length 5 plays 10
			// to 15, then jumps back to 10.
			if(frameNo > this.loopEndFrame)
			{
				frameNo = loopStartFrame;
			}
		}
		else if(this.isPlayOnce)
		{
			// A one-shot uses >= and clamps at the end frame. Clearing completionDelegateCalled in
			// PlayClipOnce re-arms the callback for the next clip.
			if(frameNo >= this.loopEndFrame)
			{
				frameNo = this.loopEndFrame;
				if(!this.completionDelegateCalled && animationCompleteDelegate != null)
				{
					animationCompleteDelegate(this.loopStartFrame, this.loopEndFrame);
					this.completionDelegateCalled = true;
				}
			}
		}
	}
	
	public void SetSpriteZScale(float iSpriteZScale){
		spriteZScale = iSpriteZScale;
	}
	
	public void PlayLoopedClip(int startFrame, int clipLength)
	{
		this.loopStartFrame = startFrame;
		this.loopEndFrame = startFrame + clipLength;
		this.isLooping = true;
		this.isPlayOnce = false;
		
		// Before initialization, only the range is stored and the current frame is left alone.
		if(!this.initialized) return;
		this.frameNo = startFrame;
	}

	public void PlayClipOnce(int startFrame, int clipLength)
	{
		this.loopStartFrame = startFrame;
		this.loopEndFrame = startFrame + clipLength;
		this.isLooping = false;
		this.isPlayOnce = true;
		this.completionDelegateCalled = false;
		
		if(!this.initialized) return;
		this.frameNo = startFrame;
	}
	
	public bool IsInitialized()
	{
		return this.initialized;
	}
	
	public void SetFrameNo(int frameNo)
	{
		if(IsInitialized())
		{
			this.frameNo = frameNo;
		}
		else
		{
			// The coroutine polls every 0.2 seconds until initialized, then sets the frame.
			StartCoroutine("SetFrameAfterInitialized", frameNo);
		}
	}
	
	protected IEnumerator SetFrameAfterInitialized(int frameNo)
	{
		while(!IsInitialized())
		{
			yield return new WaitForSeconds(0.2f);
		}
		this.frameNo = frameNo;
	}
}

/*
 * Shows a frame-rate readout on a SpriteText on the same object. It averages the per-frame rate
 * over each updateInterval seconds and colours the text by speed.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public  float 		updateInterval 	= 0.5f;
	private float 		accum 			= 0f;
	private int 		frames 			= 0;
	private float		timeleft 		= 0f;
	private SpriteText	spriteText		= null;

	void Start()
	{
		spriteText = GetComponent<SpriteText>();
		if(!spriteText)
		{
	    	Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			// Disabling the component stops Update from running, so Update never sees a null
			// spriteText.
			enabled = false;
			return;
		}
	    timeleft = updateInterval;  
	}

	void Update()
	{
	    timeleft -= Time.deltaTime;
	    // Adds the frame's rate scaled by timeScale, and accum/frames later gives the mean. For
	    // example, 25 frames of 0.02 s at timeScale 1 sum to 1250, for a mean of 50.
	    accum += Time.timeScale/Time.deltaTime;
	    ++frames;
	    
	    // Interval ended - update GUI text and start new interval
	    if( timeleft <= 0.0 )
	    {
	        float fps = accum/frames;
	        string format = string.Format("{0:F2} FPS (Target: {1})\nQuality: {2}",fps, Application.targetFrameRate, QualitySettings.GetQualityLevel());
	        spriteText.Text = format;
 
	        // Below 10 FPS the text is red, from 10 up to 30 it is yellow, and 30 or more is
	        // green.
	        if(fps < 10)
	        	spriteText.color = Color.red;
	        else 
	        	if(fps < 30)
	        		spriteText.color = Color.yellow;
	        	else
	        		spriteText.color = Color.green;
	     
	        timeleft = updateInterval;
	        accum = 0.0f;
	        frames = 0;
	    }
	}
}

/*
 * Plays a looping flight clip on a sprite and, when asked, a one-shot explosion clip, then
 * destroys its object once the explosion ends. Frame ranges for both clips come from a text
 * resource parsed once into a static table shared by all instances. Playback polls until the
 * sprite reports it is initialized.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissileSalvoLWFScript : MonoBehaviour
{
	
	public LWFPlayerAnimatedSprite lwfSprite;
	
	public string animationFlagsPath;
	
	protected struct LWFAnimationInfo
	{
		public Animations animation;
		public int startFrame;
		public int frameCount;
		public LWFAnimationInfo(Animations ani, int start, int cnt)
		{
			animation = ani;
			startFrame = start;
			frameCount = cnt;
		}
	}
	protected enum Animations
	{
		Special1,
		Special2 //explosion
	}
	
	protected Animations currentAnimation = Animations.Special1;
	/// <summary>
	/// Static, so the first instance fills it and the rest reuse it; if the resource is missing it
	/// stays empty and no clip plays.
	/// </summary>
	protected static Dictionary<Animations, LWFAnimationInfo> animationInfo;
	
	protected void LoadAllAnimationInfo()
	{
		if(animationInfo != null)
		{
			return;
		}
		
		animationInfo = new Dictionary<Animations, LWFAnimationInfo>();
		TextAsset ta = (TextAsset) Resources.Load(animationFlagsPath, typeof(TextAsset));
		if (ta == null)
		{
			Debug.LogError("Can't load Animation Flag File");
			return;
		}
		
		string fileAsString = ta.text;
		
		string[] rows = fileAsString.Split('\n');
		// Parsing starts at the third row. Each row holds a name, a start frame and a frame count;
		// e.g. "Special2, 40, 12" would map the explosion to 12 frames from frame 40.
		for (int i = 2; i < rows.Length; i++)
		{
			string row = rows[i];
			
			if (row.Trim() == string.Empty)
			{
				continue;
			}
			
			string[] values = GHTool.ParseRow(row);
			
			string aniString = values[0].Trim();
			
			object aniObj = null;
			if(Animations.IsDefined(typeof(Animations), aniString))
			{
				aniObj = Animations.Parse(typeof(Animations), aniString);
			}
			
			if (aniObj == null)
			{
				Debug.LogError(aniString + " is not found in Animations enum.");
				continue;
			}
			
			Animations ani = (Animations)aniObj;
			
			int start = System.Convert.ToInt32(values[1]);
			int count = System.Convert.ToInt32(values[2]);
			
			LWFAnimationInfo aniInfo = new LWFAnimationInfo(ani, start, count);
			// A repeated name keeps its first row.
			if (!animationInfo.ContainsKey(ani))
			{
				animationInfo.Add(ani, aniInfo);		
			}
		}
	}
	
	protected void Start()
	{
		LoadAllAnimationInfo();
		lwfSprite.animationCompleteDelegate += animationCompleteHandler;
		currentAnimation = Animations.Special1;
		
		PlayCurrentAnimation();
	}
	
	protected void OnDestroy()
	{
		lwfSprite.animationCompleteDelegate -= animationCompleteHandler;
	}
	
	protected IEnumerator WaitForInit()
	{
		// Waits 0.1 s just once; PlayCurrentAnimation starts a new wait if the sprite is still not
		// ready, so polling repeats until it is.
		if(!lwfSprite.IsInitialized())
			yield return new WaitForSeconds(0.1f);
		PlayCurrentAnimation();		
	}
	
	protected void PlayCurrentAnimation()
	{
		if(!lwfSprite.IsInitialized())
		{
			StartCoroutine(WaitForInit());
			return;
		}
		
		if (currentAnimation == Animations.Special1)
		{
			if (animationInfo.ContainsKey(Animations.Special1))
			{
				lwfSprite.PlayLoopedClip(animationInfo[Animations.Special1].startFrame, animationInfo[Animations.Special1].frameCount);
			}
		}
		else if (currentAnimation == Animations.Special2)
		{
			if(animationInfo.ContainsKey(Animations.Special2))
			{
				lwfSprite.PlayClipOnce(animationInfo[Animations.Special2].startFrame, animationInfo[Animations.Special2].frameCount);
			}
		}
	}
	
	public void PlayExplosionAnimation()
	{
		currentAnimation = Animations.Special2;
		PlayCurrentAnimation();
	}
	
	protected void animationCompleteHandler(int startFrame, int endFrame)
	{
		// Only the end of the explosion clip destroys the object; completions of the looping clip
		// are ignored.
		if (currentAnimation == Animations.Special2)
		{
			Object.Destroy(gameObject);
		}
	}
	
	
}

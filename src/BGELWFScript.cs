/*
 * Drives a sprite between a looping normal punch and a one-shot big punch, using frame ranges read
 * from a text resource. Start loads those ranges once into a dictionary shared by every instance,
 * subscribes to the sprite's completion callback and starts the loop. PlayAttackAnimation switches
 * to the one-shot clip, and the completion handler returns to the loop when the sprite reports a
 * clip finished. Playback waits in a coroutine until the sprite reports it is initialized.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BGELWFScript : MonoBehaviour
{
	protected enum Animations {
		NormalPunch,
		BigPunch,
	};
	
	protected struct LWFAnimationInfo {
		public Animations animation;
		public int startFrame;
		public int frameCount;
		
		public LWFAnimationInfo(Animations ani, int start, int cnt) {
			animation = ani;
			startFrame = start;
			frameCount = cnt;
		}
	};
	
	public LWFPlayerAnimatedSprite lwfSprite;
	public string animationFlagsPath;
	
	protected Animations currentAnimation;
	/// <summary>
	/// Static, so the first instance to load fills it from its own flags path and later instances
	/// reuse those rows.
	/// </summary>
	protected static Dictionary<Animations, LWFAnimationInfo> animationInfo;
	
	protected void LoadAllAnimationInfo() {
		// do this load only once.
		if (animationInfo != null) return;
		animationInfo = new Dictionary<Animations, LWFAnimationInfo>();
		
		// Load the animation flag file.
		TextAsset animationFlags = Resources.Load(this.animationFlagsPath, typeof(TextAsset)) as TextAsset;
		// The dictionary is already non-null at this point, so a failed load is not retried and
		// later lookups find no clips.
		if (animationFlags == null) {
			Debug.LogError("Can't load Animation Flag File");
			return;
		}
		string animationFlagsText = animationFlags.text;
		
		// Parsing.
		string[] lines = animationFlagsText.Split('\n');
		
		// the first 2 lines are ignored.
		for(int i=2; i<lines.Length; i++) {
			string line = lines[i];

			if (line.Trim() == string.Empty)
				continue;
			
			// Cells are read as enum name, start frame and frame count; Convert.ToInt32 throws on
			// a non-numeric count or start.
			string[] cells = GHTool.ParseRow(line);
			
			// Find Animation.
			string animationStr = cells[0].Trim();
			object animation = null;
			
			if (System.Enum.IsDefined(typeof(Animations), animationStr))
				animation = System.Enum.Parse(typeof(Animations), animationStr);
			
			if (animation == null) {
				Debug.LogError(animationStr + " is not found in Animations enum.");
				continue;
			}

			Animations anim = (Animations) animation;
			int start = System.Convert.ToInt32(cells[1]);
			int count = System.Convert.ToInt32(cells[2]);

			LWFAnimationInfo anInfo = new LWFAnimationInfo(anim, start, count);
			
			// When a name appears on more than one row, the first row is kept.
			if (!BGELWFScript.animationInfo.ContainsKey(anim))
				BGELWFScript.animationInfo.Add(anim, anInfo);
		}
	}
	
	protected void Start() {
		LoadAllAnimationInfo();
		lwfSprite.animationCompleteDelegate += animationCompleteHandler;
		
		currentAnimation = Animations.NormalPunch;
		PlayCurrentAnimation();
	}
	
	protected void OnDestroy() {
		lwfSprite.animationCompleteDelegate -= animationCompleteHandler;
	}
	
	/// <summary>
	/// Waits one 0.1 s step only if the sprite is not ready, then calls back in; if it is still not
	/// ready, PlayCurrentAnimation starts a fresh wait.
	/// </summary>
	protected IEnumerator WaitForInit() {
		if (!lwfSprite.IsInitialized())
			yield return new WaitForSeconds(0.1f);
		
		PlayCurrentAnimation();
	}
	
	public void PlayCurrentAnimation() {
		if (!lwfSprite.IsInitialized()) {
			StartCoroutine(WaitForInit());
			return;
		}
		if (currentAnimation == Animations.NormalPunch) {
			if (animationInfo.ContainsKey(Animations.NormalPunch))
				lwfSprite.PlayLoopedClip(animationInfo[Animations.NormalPunch].startFrame, animationInfo[Animations.NormalPunch].frameCount);
		} else if (currentAnimation == Animations.BigPunch) {
			if (animationInfo.ContainsKey(Animations.BigPunch))
				lwfSprite.PlayClipOnce(animationInfo[Animations.BigPunch].startFrame, animationInfo[Animations.BigPunch].frameCount);
		}
	}
	
	public void PlayIdleAnimation() {
		if (currentAnimation == Animations.NormalPunch) return;
		
		currentAnimation = Animations.NormalPunch;
		PlayCurrentAnimation();
	}
	
	/// <summary>
	/// Returning early while the big punch is current keeps repeated triggers from restarting the
	/// one-shot clip.
	/// </summary>
	public void PlayAttackAnimation() {
		// already attacking.
		if (currentAnimation == Animations.BigPunch) return;
		
		currentAnimation = Animations.BigPunch;
		PlayCurrentAnimation();
	}
	
	/// <summary>
	/// After the one-shot big punch finishes, this restores the looping normal punch.
	/// </summary>
	protected void animationCompleteHandler(int startFrame, int endFrame) {
		this.PlayIdleAnimation();
	}
	
	public void PlayDestroyAnimation() {
		// Destroy all LWF related scripts.
		lwfSprite.Stop();
		transform.parent = null;
		gameObject.AddComponent<ChainsawDestroyAnimation>();
	}
}

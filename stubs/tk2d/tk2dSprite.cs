// Stand-in for the 2D Toolkit plug-in's sprites, animated sprite and sprite collections (UI plug-in not rebuilt): keeps the sprite, clip, colour and size the code sets.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions { get; set; }
}

public class tk2dSprite : tk2dBaseSprite
{
	// Sprite art is not rebuilt: each name gets the next id the first time it is asked for.
	private static readonly List<string> spriteNames = new List<string>();
	private int id;

	public Vector3 scale { get; set; } = Vector3.one;
	public string spriteName { get; private set; }

	public int spriteId
	{
		get { return id; }
		set
		{
			id = value;
			spriteName = value >= 0 && value < spriteNames.Count ? spriteNames[value] : null;
		}
	}

	public int GetSpriteIdByName(string name)
	{
		int found = spriteNames.IndexOf(name);
		if (found < 0)
		{
			found = spriteNames.Count;
			spriteNames.Add(name);
		}
		return found;
	}

	public void SetSprite(string name) { spriteId = GetSpriteIdByName(name); }
}

public class tk2dSpriteAnimationClip
{
	public float fps = 30f;
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	// Clip art is not rebuilt: each name gets the next id the first time it is asked for.
	private static readonly List<string> clipNames = new List<string>();
	private bool playing;

	public AnimationCompleteDelegate animationCompleteDelegate;
	public int DefaultClipId { get; set; }
	public float ClipFps { get; set; }
	public tk2dSpriteAnimationClip CurrentClip { get; } = new tk2dSpriteAnimationClip();

	public int GetClipIdByName(string name)
	{
		int found = clipNames.IndexOf(name);
		if (found < 0)
		{
			found = clipNames.Count;
			clipNames.Add(name);
		}
		return found;
	}

	public void Play()
	{
		ClipFps = CurrentClip.fps;
		playing = true;
	}

	public void Pause() { playing = false; }

	// A blank clip has no frames: it completes in the frame after it is played.
	void Update()
	{
		if (!playing)
			return;
		playing = false;
		if (animationCompleteDelegate != null)
			animationCompleteDelegate(this, DefaultClipId);
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	// Frame playback is rendering, which is not rebuilt: there is nothing to stop.
	public void Stop() { }
}

public class tk2dSpriteCollection : MonoBehaviour { }

public class tk2dSpriteCollectionData : MonoBehaviour { }

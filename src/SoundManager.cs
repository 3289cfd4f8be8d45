/*
 * Plays one-shot sounds and music by attaching a new AudioSource for each request, either to the
 * manager's own GameObject, to a given parent, or to a temporary object placed at a world
 * position. Requests made by enum resolve their clip through Resources.Load and keep the result
 * per enum value. Every PlaySound and PlayMusic overload ends in one four-argument method, which
 * registers the new source in a dictionary and starts a coroutine. That coroutine waits for the
 * source to stop, then unregisters and destroys it and fires the matching end-of-clip delegate.
 * Awake must run before any play call because it creates the dictionaries, and Start reads the
 * mute flags from the player options.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour 
{	
		//////////////////
		//Static fields
		private static SoundManager sharedInstance;
	/// <summary>
	/// Static callbacks raised by the cleanup coroutines. Sound callbacks receive the name of the
	/// GameObject hosting the source, and music callbacks receive the clip's name. Both get an
	/// empty string when the source was already destroyed.
	/// </summary>
	public static SoundManager.EndOfMusicClipDelegate endOfMusicClipDelegate;
	public static SoundManager.EndOfSoundClipDelegate endOfSoundClipDelegate;
	
	/// <summary>
	/// Returns whichever SoundManager ran Awake most recently, and null before any has.
	/// </summary>
	public static SoundManager instance{
		get{
				return sharedInstance;
		}
	}
	
	/////////////////
	public static string SOUND_PURCHASE = "Audio/Sounds/soundPurchase";
	
	public AudioSource currentStageMusic;
	
	/// <summary>
	/// Keyed by the AudioSource component itself, so each cleanup coroutine can remove exactly the
	/// source it watches. The channel value is carried along for the debug printers.
	/// </summary>
	protected Dictionary<AudioSource, MusicChannel> allMusic;
	protected Dictionary<AudioSource, SoundChannel> allSounds;
	
	/// <summary>
	/// Once an enum value has been looked up, its entry is reused and never reloaded, even when the
	/// load produced null.
	/// </summary>
	protected Dictionary<SoundEnum, AudioClip> preloadedSound;
	protected Dictionary<MusicEnum, AudioClip> preloadedMusic;

	// Sounds and music values to be loaded from character info
	public static float soundVolumeAtMic = 0.4f;
	/// <summary>
	/// Music volume for every music source, and the base volume for sounds that have no parent.
	/// </summary>
	public static float musicVolumeAtMic = 0.7f;
  /// <summary>
  /// Used as maxDistance with Linear rolloff, so a positioned source fades to silence 50 units from
  /// the listener.
  /// </summary>
  public static float maxVolumeDistance = 50.0f;
	
	//Global flag controls music mutting
	protected bool globleMuteMusic  = false;
	
	// Global flag contols sounds mutting
	protected bool globleMuteSounds = false;
		
	//Pseudo AudioSource that return when audios are muted
	protected AudioSource mutePseudoAS;

	void Awake()
	{
		// A later SoundManager's Awake replaces this reference.
		sharedInstance = this;
		allMusic = new Dictionary<AudioSource, MusicChannel>();
		allSounds = new Dictionary<AudioSource, SoundChannel>();	
		preloadedSound = new Dictionary<SoundEnum, AudioClip>();
		preloadedMusic = new Dictionary<MusicEnum, AudioClip>();
	}
	
	// Use this for initialization
	void Start () 
	{
		// The mute flags are the inverse of the player's on/off options, so
		// GameModel.instance.playerModel must exist by the time Start runs.
		globleMuteMusic = !GameModel.instance.playerModel.optionMusicOn;
		globleMuteSounds = !GameModel.instance.playerModel.optionSoundOn;
		// This extra source never gets a clip. It is returned instead of null when a sound is
		// muted or has no clip, so callers always get an object they can touch. It is still unset
		// before Start.
		mutePseudoAS = gameObject.AddComponent<AudioSource>();
	}
	
	//Play sound from enum
	public AudioSource PlaySound(SoundEnum[] iAudioEnum)
	{
		// The integer form of Random.Range excludes its upper bound, so an array of 3 gives index
		// 0, 1 or 2. An empty array gives 0 and the lookup throws.
		int randomInt = Random.Range(0, iAudioEnum.Length);
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum[randomInt]);
		return PlaySound(tmpAC, SoundChannel.None, null);
	}
	
	public AudioSource PlaySound(SoundEnum[] iAudioEnum, SoundChannel iChannel)
	{
		int randomInt = Random.Range(0, iAudioEnum.Length);
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum[randomInt]);
		return PlaySound(tmpAC, iChannel, null);
	}
	
	public AudioSource PlaySound(SoundEnum[] iAudioEnum, GameObject iParent)
	{
		int randomInt = Random.Range(0, iAudioEnum.Length);
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum[randomInt]);
		return PlaySound(tmpAC, SoundChannel.None, iParent);
	}
	
	public AudioSource PlaySound(SoundEnum[] iAudioEnum, Vector3 iPosition)
	{
		int randomInt = Random.Range(0, iAudioEnum.Length);
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum[randomInt]);
		return PlaySound(tmpAC, SoundChannel.None, iPosition);
	}
	
	public AudioSource PlaySound(SoundEnum[] iAudioEnum, SoundChannel iChannel, GameObject iParent)
	{
		int randomInt = Random.Range(0, iAudioEnum.Length);
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum[randomInt]);
		return PlaySound(tmpAC, iChannel, iParent);
	}
	
	public AudioSource PlaySound(SoundEnum[] iAudioEnum, SoundChannel iChannel, Vector3 iPosition)
	{
		int randomInt = Random.Range(0, iAudioEnum.Length);
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum[randomInt]);
		return PlaySound(tmpAC, iChannel, iPosition);
	}
	
	public AudioSource PlaySound(SoundEnum[] iAudioEnum, GameObject iParent, float iVolume)
	{
		int randomInt = Random.Range(0, iAudioEnum.Length);
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum[randomInt]);
		return PlaySound(tmpAC, SoundChannel.None, iParent, iVolume);
	}
	
	public AudioSource PlaySound(SoundEnum iAudioEnum)
	{
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum);
		return PlaySound(tmpAC, SoundChannel.None, null);
	}
	
	public AudioSource PlaySound(SoundEnum iAudioEnum, SoundChannel iChannel)
	{
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum);
		return PlaySound(tmpAC, iChannel, null);
	}
	
	public AudioSource PlaySound(SoundEnum iAudioEnum, GameObject iParent)
	{
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum);
		return PlaySound(tmpAC, SoundChannel.None, iParent);
	}
	
	public AudioSource PlaySound(SoundEnum iAudioEnum, Vector3 iPosition)
	{
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum);
		return PlaySound(tmpAC, SoundChannel.None, iPosition);
	}
	public AudioSource PlaySound(SoundEnum iAudioEnum, GameObject iParent, float iVolume)
	{
		AudioClip tmpAC = LoadSoundFromEnum(iAudioEnum);
		return PlaySound(tmpAC, SoundChannel.None, iParent, iVolume);
	}
	
	//Play sound from audioclip
	public AudioSource PlaySound(AudioClip[] iAudioClip)
	{
		int randomInt = Random.Range(0, iAudioClip.Length);
		return PlaySound(iAudioClip[randomInt], SoundChannel.None, null);
	}
	public AudioSource PlaySound(AudioClip[] iAudioClip, SoundChannel iChannel)
	{
		int randomInt = Random.Range(0, iAudioClip.Length);
		return PlaySound(iAudioClip[randomInt], iChannel, null);
	}
	
	public AudioSource PlaySound(AudioClip[] iAudioClip, GameObject iParent)
	{
		int randomInt = Random.Range(0, iAudioClip.Length);
		return PlaySound(iAudioClip[randomInt], SoundChannel.None, iParent);
	}
	
	public AudioSource PlaySound(AudioClip[] iAudioClip, SoundChannel iChannel, GameObject iParent)
	{
		int randomInt = Random.Range(0, iAudioClip.Length);
		return PlaySound(iAudioClip[randomInt], iChannel, iParent);
	}
	
	public AudioSource PlaySound(AudioClip iAudioClip)
	{
		return PlaySound(iAudioClip, SoundChannel.None, null);
	}
	
	public AudioSource PlaySound(AudioClip iAudioClip, SoundChannel iChannel)
	{
		return PlaySound(iAudioClip, iChannel, null);
	}
	
	public AudioSource PlaySound(AudioClip iAudioClip, GameObject iParent)
	{
		return PlaySound(iAudioClip, SoundChannel.None, iParent);
	}
	
	public AudioSource PlaySound(AudioClip iAudioClip, Vector3 iPosition)
	{
		return PlaySound(iAudioClip, SoundChannel.None, iPosition);
	}
	
	/// <summary>
	/// Builds a throwaway GameObject at the position to host the source, sets its AutoDestroyObject
	/// destroyTime to 10 and resets the timer. If that object goes away, the cleanup coroutine's
	/// null check ends the wait.
	/// </summary>
	public AudioSource PlaySound(AudioClip iAudioClip, SoundChannel iChannel, Vector3 iPosition)
	{
		GameObject go = new GameObject("Audio Source");
		go.transform.position = iPosition;
		AutoDestroyObject ados = go.AddComponent<AutoDestroyObject>();
		ados.destroyTime = 10f;
		ados.ResetDestroyTimer();
		return PlaySound(iAudioClip, iChannel, go);
	}

	public AudioSource PlaySound(AudioClip iAudioClip, SoundChannel iChannel, GameObject iParent)
	{
		return PlaySound(iAudioClip, iChannel, iParent, 1f);
	}
	
	/// <summary>
	/// Every PlaySound overload ends here.
	/// </summary>
	public AudioSource PlaySound(AudioClip iAudioClip, SoundChannel iChannel, GameObject iParent, float iVolume)
	{
		//return the pseudo audio source if muted flag
		if(globleMuteSounds)
		{	
			// While sounds are muted, nothing is created or registered, so a later UnmuteAllSounds
			// cannot bring this sound back.
			return mutePseudoAS;
		}
		
		if(iAudioClip == null)
		{
				return mutePseudoAS;
		}
		
		AudioSource tmpAudioSource;
		// Unparented sounds sit on the manager's object at soundVolumeAtMic (0.4). Parented sounds
		// keep the AudioSource default volume of 1.
		if(iParent == null)
		{
			tmpAudioSource = gameObject.AddComponent<AudioSource>();
			tmpAudioSource.volume = SoundManager.soundVolumeAtMic;
		}
		else
		{
			tmpAudioSource = iParent.AddComponent<AudioSource>();
		}

		// Only a value other than 1 overrides the volume. Passing exactly 1f leaves an unparented
		// sound at 0.4, while 0.5f sets 0.5 for either kind.
		if (iVolume != 1f)
		{
			tmpAudioSource.volume = iVolume;
		}
		tmpAudioSource.clip = iAudioClip;
		tmpAudioSource.loop = false;
    tmpAudioSource.maxDistance = maxVolumeDistance;
    tmpAudioSource.rolloffMode  = AudioRolloffMode.Linear;
		
		//Mute sound if all sounds are muted
		if(IsAllSoundMuted())
		{
			tmpAudioSource.mute = true;
		}
		
		tmpAudioSource.Play();
		// The key is always a freshly added component, so Add cannot meet a duplicate.
		allSounds.Add(tmpAudioSource, iChannel);

		StartCoroutine(CleanUpSoundEnum(tmpAudioSource));
		return tmpAudioSource;
	}
	
	/// <summary>
	/// Waits at least one frame, then keeps waiting while the source plays or its time is non-zero.
	/// A paused source (time above 0) therefore stays registered, and the wait ends when the clip
	/// finishes or is stopped (time back at 0) or the component is destroyed.
	/// </summary>
	protected IEnumerator CleanUpSoundEnum(AudioSource iAudioSource)
	{
		do{
			yield return null;
		}while(iAudioSource != null && (iAudioSource.isPlaying || iAudioSource.time != 0f));
		
		string clipName = string.Empty;
		if(iAudioSource != null)
		{
			clipName = iAudioSource.name;
		}

		if(allSounds.ContainsKey(iAudioSource))
		{
			allSounds.Remove(iAudioSource);
		}
		
		if(iAudioSource != null)
		{
			// Only the AudioSource component is destroyed. The parent GameObject is left in place.
			Destroy(iAudioSource);
		}
		
		if (endOfSoundClipDelegate != null)
		{
			endOfSoundClipDelegate(clipName);
		}
	}
	
	#region Music
	/// <summary>
	/// Enum and clip overloads default to MusicChannel.None, looping on, and the manager's own
	/// object as host.
	/// </summary>
	public AudioSource PlayMusic(MusicEnum iAudioEnum)
	{
		AudioClip tmpAC = LoadMusicFromEnum(iAudioEnum);
		return PlayMusic(tmpAC, MusicChannel.None, true, null);
	}
	public AudioSource PlayMusic(MusicEnum iAudioEnum, bool iLoopable)
	{
		AudioClip tmpAC = LoadMusicFromEnum(iAudioEnum);
		return PlayMusic(tmpAC, MusicChannel.None, iLoopable, null);
	}
	public AudioSource PlayMusic(MusicEnum iAudioEnum, MusicChannel iChannel)
	{
		AudioClip tmpAC = LoadMusicFromEnum(iAudioEnum);
		return PlayMusic(tmpAC, iChannel, true, null);
	}

	public AudioSource PlayMusic(MusicEnum iAudioEnum, GameObject iParent)
	{
		AudioClip tmpAC = LoadMusicFromEnum(iAudioEnum);
		return PlayMusic(tmpAC, MusicChannel.None, true, iParent);
	}

	public AudioSource PlayMusic(MusicEnum iAudioEnum, MusicChannel iChannel, bool iLoopable)
	{
		AudioClip tmpAC = LoadMusicFromEnum(iAudioEnum);
		return PlayMusic(tmpAC, iChannel, iLoopable, null);
	}

	public AudioSource PlayMusic(MusicEnum iAudioEnum, bool iLoopable, GameObject iParent)
	{
		AudioClip tmpAC = LoadMusicFromEnum(iAudioEnum);
		return PlayMusic(tmpAC, MusicChannel.None, iLoopable, iParent);
	}

	public AudioSource PlayMusic(MusicEnum iAudioEnum, MusicChannel iChannel, GameObject iParent)
	{
		AudioClip tmpAC = LoadMusicFromEnum(iAudioEnum);
		return PlayMusic(tmpAC, iChannel, true, iParent);
	}

	public AudioSource PlayMusic(AudioClip iAudioClip)
	{
		return PlayMusic(iAudioClip, MusicChannel.None, true, null);
	}

	public AudioSource PlayMusic(AudioClip iAudioClip, bool iLoopable)
	{
		return PlayMusic(iAudioClip, MusicChannel.None, iLoopable, null);
	}

	public AudioSource PlayMusic(AudioClip iAudioClip, MusicChannel iChannel)
	{
		return PlayMusic(iAudioClip, iChannel, true, null);
	}

	public AudioSource PlayMusic(AudioClip iAudioClip, GameObject iParent)
	{
		return PlayMusic(iAudioClip, MusicChannel.None, true, iParent);
	}

	public AudioSource PlayMusic(AudioClip iAudioClip, MusicChannel iChannel, bool iLoopable)
	{
		return PlayMusic(iAudioClip, iChannel, iLoopable, null);
	}

	public AudioSource PlayMusic(AudioClip iAudioClip, bool iLoopable, GameObject iParent)
	{
		return PlayMusic(iAudioClip, MusicChannel.None, iLoopable, iParent);
	}

	public AudioSource PlayMusic(AudioClip iAudioClip, MusicChannel iChannel, GameObject iParent)
	{
		return PlayMusic(iAudioClip, iChannel, true, iParent);
	}

	public AudioSource PlayMusic(AudioClip iAudioClip, MusicChannel iChannel, bool iLoopable, GameObject iParent)
	{
		// Unlike sounds, a missing music clip returns null rather than the placeholder source.
		if(iAudioClip == null)
			return null;

		AudioSource tmpAudioSource;
		if(iParent == null)
		{
			tmpAudioSource = gameObject.AddComponent<AudioSource>();
		}
		else
		{
			tmpAudioSource = iParent.AddComponent<AudioSource>();
		}
		
		tmpAudioSource.clip = iAudioClip;
		// Music volume is the same whether or not a parent is given.
		tmpAudioSource.volume = SoundManager.musicVolumeAtMic;
		// A looping source keeps isPlaying true, so its cleanup coroutine waits until the caller
		// stops it or destroys it.
		tmpAudioSource.loop = iLoopable;
    tmpAudioSource.maxDistance = maxVolumeDistance;
    tmpAudioSource.rolloffMode  = AudioRolloffMode.Linear;
		
		//Mute music if all music is muted
		if(IsAllMusicMuted())
		{
			// Music is not skipped while muted. It plays muted and stays registered, so
			// UnmuteAllMusic makes it audible.
			tmpAudioSource.mute = true;
		}
		
		tmpAudioSource.Play();
		allMusic.Add(tmpAudioSource, iChannel);
		
		StartCoroutine(CleanUpMusicEnum(tmpAudioSource));
		return tmpAudioSource;
	}
	
	protected IEnumerator CleanUpMusicEnum(AudioSource iAudioSource)
	{
		do{
			yield return null;
		}while(iAudioSource != null && (iAudioSource.isPlaying || iAudioSource.time != 0f));
		
		string clipName = string.Empty;
		if(iAudioSource != null && iAudioSource.clip != null)
		{
			clipName = iAudioSource.clip.name;
		}
		
		if(allMusic.ContainsKey(iAudioSource))
		{
			allMusic.Remove(iAudioSource);
		}
		
		if(iAudioSource != null)
		{
			Destroy(iAudioSource);
		}
		
		if (endOfMusicClipDelegate != null)
		{
			endOfMusicClipDelegate(clipName);
		}	
	}
	#endregion
	
	/// <summary>
	/// Sets the flag and persists it to the player option first, then mutes every source still
	/// registered.
	/// </summary>
	public void MuteAllSounds()
	{	
		SetGlobalMuteSound(true);
		foreach(KeyValuePair<AudioSource, SoundChannel> item in allSounds)
		{
			item.Key.mute = true;
		}
	}
	
	/// <summary>
	/// Affects only sources that are still registered. Sounds requested while muted were never
	/// created.
	/// </summary>
	public void UnmuteAllSounds()
	{
		SetGlobalMuteSound(false);
		foreach(KeyValuePair<AudioSource, SoundChannel> item in allSounds)
		{
			item.Key.mute = false;
		}
	}
	
	public void MuteAllMusic()
	{
		SetGlobalMuteMusic(true);
		foreach(KeyValuePair<AudioSource, MusicChannel> item in allMusic)
		{
			item.Key.mute = true;
		}
	}
	
	public void UnmuteAllMusic()
	{
		SetGlobalMuteMusic(false);
		foreach(KeyValuePair<AudioSource, MusicChannel> item in allMusic)
		{
			item.Key.mute = false;
		}
	}
	
	public bool IsAllMusicMuted()
	{
		return globleMuteMusic;
	}
	
	public bool IsAllSoundMuted()
	{
		return globleMuteSounds;
	}
	
	//Set global mute sound flag, also update the user optionSoundOn flag.
	void SetGlobalMuteSound(bool iOn)
	{
		// Writes the inverse into optionSoundOn, keeping the stored option in step with the flag
		// that Start reads back.
		globleMuteSounds = iOn;
		GameModel.instance.playerModel.optionSoundOn = !iOn;
	}
	//Set global mute music flag, also update the user optionMusicOn flag.
	void SetGlobalMuteMusic(bool iOn)
	{
		globleMuteMusic = iOn;
		GameModel.instance.playerModel.optionMusicOn = !iOn;
	}
	
	//Debug function... Print all music playing
	protected void PrintAllMusic()
	{
		foreach(KeyValuePair<AudioSource, MusicChannel> item in allMusic)
		{
			print("Channel: " + item.Value + "     Name: " + item.Key.clip.name);
		}
	}
	
	//Debug function... Print all sound playing
	protected void PrintAllSound()
	{
		foreach(KeyValuePair<AudioSource, SoundChannel> item in allSounds)
		{
			print("Channel: " + item.Value + "     Name: " + item.Key.clip.name);
		}
	}
	
	#region Loading Sounds
		//Load sound from enum
	private AudioClip LoadSoundFromEnum(SoundEnum iAudioEnum)
	{
		AudioClip tmpAC = null;

		// The path comes from the enum value's name, so a value named Jump would load
		// Audio/Sounds/Jump.
		if(preloadedSound.ContainsKey(iAudioEnum))
		{
			tmpAC = preloadedSound[iAudioEnum];
		}
		else
		{
			//Load sound enum from the resouce folder
			tmpAC = Resources.Load("Audio/Sounds/" + iAudioEnum.ToString()) as AudioClip;
			// A failed load still adds a null entry, and later requests for that value return the
			// cached null without retrying.
			preloadedSound.Add(iAudioEnum, tmpAC);
		}
		
		return tmpAC;
	}
	
	//Load music from enum
	private AudioClip LoadMusicFromEnum(MusicEnum iAudioEnum)
	{
		AudioClip tmpAC = null;

		if(preloadedMusic.ContainsKey(iAudioEnum))
		{
			tmpAC = preloadedMusic[iAudioEnum];
		}
		else
		{
			//Load music enum from the resouce folder
			tmpAC = Resources.Load("Audio/Music/" + iAudioEnum.ToString()) as AudioClip;
			preloadedMusic.Add(iAudioEnum, tmpAC);
		}
		
		return tmpAC;
	}
	#endregion

	/// <summary>
	/// Declared inside SoundManager, so callers refer to these as
	/// SoundManager.EndOfMusicClipDelegate and SoundManager.EndOfSoundClipDelegate.
	/// </summary>
	public delegate void EndOfMusicClipDelegate(string clipName);
	public delegate void EndOfSoundClipDelegate(string clipName);
}

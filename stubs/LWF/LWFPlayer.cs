// Stand-in for the LWF plug-in's LWFPlayer (animation plug-in not rebuilt): keeps the loaded paths, tick rate and frame number, and steps the frame number by the tick rate.
using UnityEngine;

public class LWFPlayer : MonoBehaviour
{
	private const float defaultTick = 1f / 30f;

	public Object[] meshes;
	private float tick = defaultTick;
	private float elapsed;
	private bool built;
	private bool stopped;

	public int frameNo { get; set; }
	public int currentFrame { get { return frameNo; } }
	public string loadedPath { get; private set; }
	public string loadedTextureFolder { get; private set; }

	public void Load(string path, string textureFolder)
	{
		loadedPath = path;
		loadedTextureFolder = textureFolder;
	}

	// The animation's art is not rebuilt: it has no meshes.
	public bool InitializeAllMeshes()
	{
		meshes = new Object[0];
		built = true;
		return true;
	}

	public float GetDefaultTick() { return defaultTick; }
	public void SetTickRate(float seconds) { tick = seconds; }
	public void SetTickRateToDefault() { tick = defaultTick; }
	public void Stop() { stopped = true; }

	// One frame per tick of played time, after the script's own Update has seen the frame.
	void LateUpdate()
	{
		if (!built || stopped || tick <= 0f)
			return;
		elapsed += Time.deltaTime;
		while (elapsed >= tick)
		{
			elapsed -= tick;
			frameNo++;
		}
	}
}

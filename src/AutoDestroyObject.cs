using UnityEngine;

/// <summary>
/// Destroys its GameObject destroyTime seconds after the last ResetDestroyTimer.
/// </summary>
public class AutoDestroyObject : MonoBehaviour
{
	public float destroyTime = 5f;

	public void ResetDestroyTimer()
	{
		CancelInvoke("DestroyObjectNow");
		Invoke("DestroyObjectNow", destroyTime);
	}

	public void ResetDestroyTimer(int iDestroyTime)
	{
		destroyTime = iDestroyTime;
		ResetDestroyTimer();
	}

	private void DestroyObjectNow()
	{
		Destroy(gameObject);
	}
}

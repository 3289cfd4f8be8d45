using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

/// <summary>
/// Static helpers shared by the scripts: row parsing of the Documents/* tables, enum look-up, text
/// helpers, sprite swaps and the move/scale/rotate tweens run by the frame loop.
/// </summary>
public static class GHTool
{
#region constants

	// MoveIn/MoveOut slide a panel between its baked (in view) position and this far off screen.
	private static readonly Vector3 OUT_OF_VIEW_OFFSET = new Vector3(100f, 0f, 0f);
	private const float MOVE_IN_OUT_TIME = 1f;

	private const int TWEEN_MOVE = 0;
	private const int TWEEN_SCALE = 1;
	private const int TWEEN_ROTATE = 2;

#endregion

#region data files

	/// <summary>
	/// Splits one row of a Documents/* table: comma-separated cells, a cell may be wrapped in
	/// double quotes (commas inside are kept, "" is one quote), cells are not trimmed and a
	/// trailing '\r' is dropped. For example a,"b, ""c""",d gives a | b, "c" | d.
	/// </summary>
	public static string[] ParseRow(string iRow)
	{
		if (iRow.EndsWith("\r"))
		{
			iRow = iRow.Substring(0, iRow.Length - 1);
		}
		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool isQuoted = false;
		for (int i = 0; i < iRow.Length; i++)
		{
			char c = iRow[i];
			if (isQuoted)
			{
				if (c != '"')
				{
					cell.Append(c);
				}
				else if (i + 1 < iRow.Length && iRow[i + 1] == '"')
				{
					cell.Append('"');
					i++;
				}
				else
				{
					isQuoted = false;
				}
			}
			else if (c == '"' && cell.Length == 0)
			{
				isQuoted = true;
			}
			else if (c == ',')
			{
				cells.Add(cell.ToString());
				cell.Length = 0;
			}
			else
			{
				cell.Append(c);
			}
		}
		cells.Add(cell.ToString());
		return cells.ToArray();
	}

	/// <summary>
	/// The boxed enum value whose name is exactly iValue, or null when the enum has no such name.
	/// </summary>
	public static object GetEnum(Type iEnumType, string iValue)
	{
		if (!Enum.IsDefined(iEnumType, iValue))
		{
			return null;
		}
		return Enum.Parse(iEnumType, iValue);
	}

#endregion

#region text

	public static string ReplaceStringInString(string iText, string iOld, string iNew)
	{
		return iText.Replace(iOld, iNew);
	}

	/// <summary>
	/// Hours, minutes and seconds, e.g. 1 day 2 h 3 min 4 s gives 26:03:04.
	/// </summary>
	public static string ShowTimeSpan(TimeSpan iTimeSpan)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", (int)iTimeSpan.TotalHours, iTimeSpan.Minutes, iTimeSpan.Seconds);
	}

	public static string PrintDictionary(Dictionary<string, object> iDictionary)
	{
		return Json.Serialize(iDictionary);
	}

	public static void ShowCrashError(string iError)
	{
		Debug.LogError(iError);
	}

	/// <summary>
	/// iCount different indices below iMax in random order; all of them when iMax is smaller.
	/// </summary>
	public static int[] GetRandomIndices(int iCount, int iMax)
	{
		int[] indices = new int[iMax];
		for (int i = 0; i < iMax; i++)
		{
			indices[i] = i;
		}
		int count = Math.Min(iCount, iMax);
		for (int i = 0; i < count; i++)
		{
			int j = UnityEngine.Random.Range(i, iMax);
			int swap = indices[i];
			indices[i] = indices[j];
			indices[j] = swap;
		}
		Array.Resize(ref indices, count);
		return indices;
	}

#endregion

#region sprites

	public static void ChangeSprite(tk2dSprite iSprite, string iSpriteName)
	{
		iSprite.SetSprite(iSpriteName);
	}

	public static void ChangeSprite(GameObject iGameObject, string iSpriteName)
	{
		ChangeSprite(iGameObject.GetComponent<tk2dSprite>(), iSpriteName);
	}

#endregion

#region tweens

	/// <summary>
	/// The local position the object had when the tweens first met it (its scene or prefab place,
	/// in view) when iInView, else the off-screen place MoveOut sends it to.
	/// </summary>
	public static Vector3 GetBakedPosition(GameObject iGameObject, bool iInView)
	{
		Tweener tweener = GetTweener(iGameObject);
		return iInView ? tweener.bakedPosition : tweener.bakedPosition + OUT_OF_VIEW_OFFSET;
	}

	public static void MoveIn(GameObject iGameObject)
	{
		MoveTo(iGameObject, GetBakedPosition(iGameObject, true), MOVE_IN_OUT_TIME);
	}

	public static void MoveOut(GameObject iGameObject)
	{
		MoveTo(iGameObject, GetBakedPosition(iGameObject, false), MOVE_IN_OUT_TIME);
	}

	public static void MoveTo(GameObject iGameObject, Vector3 iLocalPosition, float iTime)
	{
		MoveTo(iGameObject, iLocalPosition, EZAnimation.EASING_TYPE.Linear, iTime, 0f);
	}

	public static void MoveTo(GameObject iGameObject, Vector3 iLocalPosition, EZAnimation.EASING_TYPE iEasing, float iTime)
	{
		MoveTo(iGameObject, iLocalPosition, iEasing, iTime, 0f);
	}

	// Every easing runs linearly here.
	public static void MoveTo(GameObject iGameObject, Vector3 iLocalPosition, EZAnimation.EASING_TYPE iEasing, float iTime, float iDelay)
	{
		GetTweener(iGameObject).Begin(TWEEN_MOVE, iGameObject.transform.localPosition, iLocalPosition, iTime, iDelay);
	}

	public static void MoveBy(GameObject iGameObject, Vector3 iOffset, float iTime)
	{
		MoveTo(iGameObject, iGameObject.transform.localPosition + iOffset, iTime);
	}

	public static void MoveBy(GameObject iGameObject, Vector2 iOffset, float iTime)
	{
		MoveBy(iGameObject, (Vector3)iOffset, iTime);
	}

	public static void ScaleTo(GameObject iGameObject, Vector3 iScale, float iTime)
	{
		GetTweener(iGameObject).Begin(TWEEN_SCALE, iGameObject.transform.localScale, iScale, iTime, 0f);
	}

	public static void ScaleTo(GameObject iGameObject, Vector3 iScale, float iTime, EZAnimation.EASING_TYPE iEasing)
	{
		ScaleTo(iGameObject, iScale, iTime);
	}

	/// <summary>
	/// Multiplies the scale axis by axis, e.g. (2, 1, 1) doubles the width.
	/// </summary>
	public static void ScaleBy(GameObject iGameObject, Vector3 iFactor, float iTime)
	{
		Vector3 scale = iGameObject.transform.localScale;
		ScaleTo(iGameObject, new Vector3(scale.x * iFactor.x, scale.y * iFactor.y, scale.z * iFactor.z), iTime);
	}

	/// <summary>
	/// Turns by iAngles degrees (Euler) from the current rotation.
	/// </summary>
	public static void RotateBy(GameObject iGameObject, Vector3 iAngles, float iTime)
	{
		GetTweener(iGameObject).Begin(TWEEN_ROTATE, Vector3.zero, iAngles, iTime, 0f);
	}

	/// <summary>
	/// Stops the object's tweens where they are.
	/// </summary>
	public static void StopAnimation(GameObject iGameObject)
	{
		GetTweener(iGameObject).Stop();
	}

	private static Tweener GetTweener(GameObject iGameObject)
	{
		// Looked up by name, so a blank placeholder object does not add one without its position.
		Tweener tweener = iGameObject.GetComponent("Tweener") as Tweener;
		if (tweener == null)
		{
			tweener = iGameObject.AddComponent<Tweener>();
			tweener.bakedPosition = iGameObject.transform.localPosition;
		}
		return tweener;
	}

	/// <summary>
	/// Kept on a tweened object: remembers its baked position and runs at most one move, one scale
	/// and one rotation, a new one of a kind replacing the running one. Disabled while idle.
	/// </summary>
	private class Tweener : MonoBehaviour
	{
		public Vector3 bakedPosition;

		private readonly bool[] isRunning = new bool[3];
		private readonly Vector3[] from = new Vector3[3];
		private readonly Vector3[] to = new Vector3[3];
		private readonly float[] duration = new float[3];
		private readonly float[] elapsed = new float[3];
		private Quaternion rotationFrom;

		public void Begin(int iKind, Vector3 iFrom, Vector3 iTo, float iTime, float iDelay)
		{
			isRunning[iKind] = true;
			from[iKind] = iFrom;
			to[iKind] = iTo;
			duration[iKind] = iTime;
			elapsed[iKind] = -iDelay;
			if (iKind == TWEEN_ROTATE)
			{
				rotationFrom = transform.localRotation;
			}
			enabled = true;
			if (iDelay <= 0f)
			{
				Advance(0f);
			}
		}

		public void Stop()
		{
			Array.Clear(isRunning, 0, isRunning.Length);
			enabled = false;
		}

		private void Update()
		{
			Advance(Time.deltaTime);
		}

		private void Advance(float iDeltaTime)
		{
			bool isBusy = false;
			for (int kind = 0; kind < isRunning.Length; kind++)
			{
				if (!isRunning[kind])
				{
					continue;
				}
				elapsed[kind] += iDeltaTime;
				if (elapsed[kind] < 0f)
				{
					isBusy = true;
					continue;
				}
				float t = duration[kind] <= 0f ? 1f : Mathf.Clamp(elapsed[kind] / duration[kind], 0f, 1f);
				if (kind == TWEEN_MOVE)
				{
					transform.localPosition = Vector3.Lerp(from[kind], to[kind], t);
				}
				else if (kind == TWEEN_SCALE)
				{
					transform.localScale = Vector3.Lerp(from[kind], to[kind], t);
				}
				else
				{
					transform.localRotation = rotationFrom * Quaternion.Euler(to[kind] * t);
				}
				isRunning[kind] = t < 1f;
				isBusy |= isRunning[kind];
			}
			enabled = isBusy;
		}
	}

#endregion
}

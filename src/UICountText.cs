/*
 * Shows a float counter on a SpriteText and can step it up or down on a timer. Every value change
 * rewrites the label. SetTimer starts a coroutine that changes displayNumber by one step per
 * interval until the target is reached. When hideAfterChange is set, the coroutine blanks the
 * label at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICountText : MonoBehaviour
{
	public SpriteText		labelText;

	bool 					isDisplay		= false;
	bool					hasTimer		= false;
	float	 				displayNumber	= 0;

	public bool				hideAfterChange	= true;

	void Start()
	{
		if(labelText == null)
		{
			// When no label is assigned, one is looked up on the same object, and each later write
			// is skipped while the label is still null.
			labelText	= GetComponent<SpriteText>();
		}

		if(!isDisplay && labelText != null)
		{
			labelText.Text	= string.Empty;
		}
	}

	public void Increment(float step)
	{
		displayNumber += step;
		UpdateCurrentValue();
	}
	
	public void Decrement(float step)
	{
		displayNumber -= step;
		UpdateCurrentValue();
	}

	public void SetValue(float setValue)
	{
		displayNumber	= setValue;
		UpdateCurrentValue();
	}

	public int GetValueInt()
	{
		// The value is parsed from its text form, so a fractional value such as 2.5 does not parse
		// and returns 0.
		string tempNumStr	= string.Empty + displayNumber;
		int result 			= 0;
		int.TryParse(tempNumStr, out result);
		return result;
	}

	public void UpdateCurrentValue()
	{
		if(labelText != null)
		{
			labelText.Text	= string.Empty + displayNumber;
		}
	}

	public void HideNumber()
	{
		if(labelText != null)
		{
			labelText.Text	= string.Empty;
		}
	}

	public void SetTimerCountDown(float totalValue)
	{
		SetValue(totalValue);
		SetTimer(totalValue, -1f, 1f, false);
	}

	public void SetTimerCountDown(float totalValue, bool raceStartCounter)
	{
		SetValue(Mathf.Ceil(totalValue));
		// With 2.5 s the counter starts at 3 and counts down by 1 every 2.5 / 3 ≈ 0.83 s, so it
		// reaches 0 after 2.5 s.
		SetTimer(Mathf.Ceil(totalValue), -1f, totalValue/ Mathf.Ceil(totalValue), raceStartCounter);
	}

	public void SetTimerCountUp(float totalValue)
	{
		SetValue(0f);
		SetTimer(totalValue, 1f, 1f, false);
	}

	public void SetTimer(float totalValue, float stepValue, float stepInterval, bool raceStartCounter)
	{
		StartCoroutine(TimerRun(totalValue, stepValue, stepInterval, raceStartCounter));
	}

	IEnumerator TimerRun(float totalValue, float stepValue, float stepInterval, bool raceStartCounter)
	{
		float thisTotal		= 0;

		// A countdown starts from the total, and a count-up starts from 0.
		if(stepValue < 0)
		{
			thisTotal	= totalValue;
		}

		bool isComplete		= false;
		// A zero step skips the loop and goes straight to the optional hide.
		while(!isComplete && stepValue != 0)
		{	
			UpdateCurrentValue();
			// A countdown from 3 shows 3, 2 and 1, beeping after each wait, and ends when the
			// total reaches 0.
			yield return new WaitForSeconds(stepInterval);

			if(stepValue < 0)
			{
				SoundManager.instance.PlaySound(SoundEnum.Beep1Sound);

				thisTotal		+= stepValue;
				displayNumber	= thisTotal;
				if(thisTotal <= 0)
				{
					isComplete	= true;
					// Only the race-start countdown replaces the current stage music when it
					// finishes.
					if (raceStartCounter)
					{
						if (SoundManager.instance.currentStageMusic != null)
						{
							SoundManager.instance.currentStageMusic.Stop();
						}
						
							SoundManager.instance.currentStageMusic = SoundManager.instance.PlayMusic(MusicEnum.MagicForestStartMusic ,MusicChannel.Background, false);
					}
				}
			}
			else if(stepValue > 0)
			{
				thisTotal		+= stepValue;

				displayNumber	= thisTotal;
				if(thisTotal >= totalValue)
				{
					isComplete	= true;
				}
			}
		}

		if(hideAfterChange)
		{
			HideNumber();
		}
	}
}

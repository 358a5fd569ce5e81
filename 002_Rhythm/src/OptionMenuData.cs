/*
 * Holds the option flags as a singleton backed by PlayerPrefs, where each flag is stored as 1 or 0
 * and a missing key counts as on. InitData reads the flags, SaveData writes them back and applies
 * notification changes, and SetByDefault turns groups of flags back on.
 */
using UnityEngine;

public class OptionMenuData : Singleton<OptionMenuData>
{
	public enum RhythmQuality
	{
		HIGH,
		MIDDLE,
		LOW
	}

	public bool swPnoteByApRecover;
	public bool swOnSignalPushNotification;
	public int numRhythmTimingOffset;
	
	public bool[] swRhythmEffect = new bool[3];
	private static readonly string[] swRhythmEffectKey = new string[]
	{
		"OptionRhythmEffect0",
		"OptionRhythmEffect1",
		"OptionRhythmEffect3",
	};
	public RhythmQuality typeRhythmQuality
	{
		// Only HIGH or LOW is returned, and the third effect flag alone decides which.
		get { return swRhythmEffect[2] ? RhythmQuality.HIGH : RhythmQuality.LOW; }
	}

	public void InitData()
	{
		swPnoteByApRecover = PlayerPrefs.GetInt("OptionPnoteByApRecover", 1) == 1;
		swOnSignalPushNotification = PlayerPrefs.GetInt("OptionOnesignalPushNotification", 1) == 1;
		for (int i=0; i<swRhythmEffect.Length; ++i)
		{
			swRhythmEffect[i] = PlayerPrefs.GetInt(swRhythmEffectKey[i], 1) == 1;
		}

		// The timing offset defaults to 0 when no value is stored.
		numRhythmTimingOffset = PlayerPrefs.GetInt("OptionRhythmTimingOffset", 0);
	}

	public void UpdateData()
	{
	}

	public void SaveData()
	{
		// Compares each flag with its stored value before overwriting it. The OneSignal
		// subscription and local notifications are therefore touched only when a flag actually
		// changed.
		if (swOnSignalPushNotification != (PlayerPrefs.GetInt("OptionOnesignalPushNotification", 1) == 1))
		{
			OneSignal.SetSubscription(swOnSignalPushNotification);
		}
		PlayerPrefs.SetInt("OptionOnesignalPushNotification", swOnSignalPushNotification ? 1 : 0);

		if (swPnoteByApRecover != (PlayerPrefs.GetInt("OptionPnoteByApRecover", 1) == 1))
		{
			if (swPnoteByApRecover)
			{
				// A local message is scheduled only while Sp is below SpMax.
				if (Singleton<UserStatus>.GetInstance().playerState.Sp < Singleton<UserStatus>.GetInstance().playerState.SpMax)
				{
					pNoteSupport.localSetMessageTheatreAP(Singleton<UserStatus>.GetInstance().playerState.SpTime);
				}
			}
			else
			{
				pNoteSupport.localClearSetting();
			}
		}
		PlayerPrefs.SetInt("OptionPnoteByApRecover", swPnoteByApRecover ? 1 : 0);

		for (int i=0; i<swRhythmEffect.Length; ++i)
		{
			PlayerPrefs.SetInt(swRhythmEffectKey[i], swRhythmEffect[i] ? 1 : 0);
		}
		
		PlayerPrefs.SetInt("OptionRhythmTimingOffset", numRhythmTimingOffset);

		// Volume is saved only when the sound manager returns an instance.
		if (AdxSoundManager.GetInstance(false) != null)
		{
			AdxSoundManager.GetInstance().SaveVolume();
		}
	}

	public void SetByDefault(int index = 0)
	{
		// Index 0 resets every flag, 1 resets the two notification flags, and 2 resets the effect
		// flags. Any other value changes nothing.
		if (index == 1 || index == 0)
		{
			swOnSignalPushNotification = true;
		}

		if (index == 1 || index == 0)
		{
			swPnoteByApRecover = true;
		}
		
		if (index == 2 || index == 0)
		{
			for (int i=0; i<swRhythmEffect.Length; ++i)
			{
				swRhythmEffect[i] = true;
			}
		}
	}
}

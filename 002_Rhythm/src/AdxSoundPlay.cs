/*
 * Plays one inspector-configured cue through AdxSoundManager on Awake, on enable or on click, and
 * keeps the returned playback in m_CriAtomExPlayback.
 */
using UnityEngine;

public class AdxSoundPlay : MonoBehaviour {
    public bool playOnAwake = false;
    public bool playOnEnable = false;
    public bool playOnClick = false;
    public AdxSoundManager.CueSheetType adxCueSheet = AdxSoundManager.CueSheetType.COMMON_SE;
    public string adxCueName = string.Empty;

    public CriAtomExPlayback? m_CriAtomExPlayback;

    void Awake()
    {
        if (playOnAwake) {
            Play();
        }
    }

    void OnEnable()
    {
        if (playOnEnable) {
            Play();
        }
    }

    public void OnClick()
    {
        if (playOnClick) {
            Play();
        }
    }

    /// <summary>
    /// Does nothing for an empty cue name or before the manager is ready; BGM goes through PlayBgm
    /// with continue set, so the same running track is not restarted.
    /// </summary>
    public void Play()
    {
        if (adxCueName != string.Empty && AdxSoundManager.GetInstance().IsReady) {
            if (adxCueSheet == AdxSoundManager.CueSheetType.BGM) {
                m_CriAtomExPlayback = AdxSoundManager.GetInstance().PlayBgm(adxCueName, true);
            } else {
                m_CriAtomExPlayback = AdxSoundManager.GetInstance().PlayAdx(adxCueSheet, adxCueName);
            }
        }
    }
}

/*
 * Plays card-detail solo and skill voices through the CriAtomSource on the same object. Each
 * request runs as a coroutine: when the voice is stored in a CPK, the shared CpkSceneBindManager
 * is asked to bind it and the coroutine waits until every requested file is bound. It then
 * registers the ACB/AWB cue sheet with the ADX binder and plays the cue. During playback BGM
 * volume drops to 0.1, or to 0 if the saved BGM volume is below 0.1. The saved value is written
 * back after the playback is removed, or at once if nothing started.
 */
using UnityEngine;

using System.Collections;

public class CardDetailVoicePlayer : MonoBehaviour
{
    /// <summary>
    /// Solo cue sheets are named SoloVoice plus the voice ID, while every extra skill voice shares
    /// the single SkillVoice sheet; CardDetailVoice uses the same prefixes to look up file
    /// versions.
    /// </summary>
    public static readonly string SoloVoicePrefix = "SoloVoice";
    public static readonly string SkillVoicePrefix = "SkillVoice";

    public GameObject cpkSceneBindManagerPrefab = null;

    // ボイス
    private CriAtomSource m_voiceAtomSource = null;

    private CpkSceneBindManager m_cpkSceneBindManager = null;

    private void Awake()
    {
        m_voiceAtomSource = gameObject.GetComponent<CriAtomSource>();

        // Done in Awake so the manager exists before any play request; CardDetailVoice.Setup calls
        // it again later.
        CreateCpkSceneBindManager();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Reuses any object named CpkSceneBindManager, otherwise instantiates the prefab under that
    /// name, so repeated calls share one instance.
    /// </summary>
    public void CreateCpkSceneBindManager()
    {
        GameObject tmpCpkSceneBindObj = GameObject.Find("CpkSceneBindManager");
        if (tmpCpkSceneBindObj == null)
        {
            tmpCpkSceneBindObj = (GameObject)Instantiate(cpkSceneBindManagerPrefab);
            tmpCpkSceneBindObj.transform.name = "CpkSceneBindManager";
        }

        m_cpkSceneBindManager = tmpCpkSceneBindObj.GetComponent<CpkSceneBindManager>();
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void PlaySoloVoice(int _voiceId, int _character_mst_id)
    {
        StartCoroutine(PlaySoloVoiceInternal(_voiceId,_character_mst_id));
    }

    private IEnumerator PlaySoloVoiceInternal(int _voiceId, int _character_mst_id)
    {
        // Example: voice ID 12 gives sheet SoloVoice12 with files SoloVoice12.acb and
        // SoloVoice12.awb.
        string cueName = CardDetailVoicePlayer.SoloVoicePrefix + _voiceId.ToString();
        m_cpkSceneBindManager.RequestBind(cueName);
        while(m_cpkSceneBindManager.IsBindCpkFileAll() == false)
        {
            yield return null;
        }

        CriAtom.AddCueSheet(cueName, cueName+ ".acb", cueName + ".awb", AdxFileManager.GetInstance().GetBinder());

        // 再生
        m_voiceAtomSource.cueSheet = cueName;
        // The cue inside the sheet is named from the character and voice ID with the sv_ prefix by
        // AdxSoundManager.GetVoiceCueName.
        m_voiceAtomSource.cueName = AdxSoundManager.GetVoiceCueName(
            _character_mst_id, _voiceId, "sv_" );

        // The saved BGM volume is read afresh for each play and restored afterwards; for example,
        // a saved 0.8 drops to 0.1 while the voice plays, and a saved 0.05 drops to 0.
        float tmpVolume = PlayerPrefs.GetFloat("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME);

        AdxSoundManager.GetInstance().m_volumeBGM = tmpVolume < 0.1f ? 0 : 0.1f;
        AdxSoundManager.GetInstance().UpdateVolume();

        // Waits for the Removed status, meaning the sound has finished, before restoring BGM; a
        // null playback restores it right away.
        CriAtomExPlayback? caep = m_voiceAtomSource.Play();
        if (caep != null)
        {
            while (caep.Value.GetStatus() != CriAtomExPlayback.Status.Removed)
            {
                yield return null;
            }
        }

        AdxSoundManager.GetInstance().m_volumeBGM = tmpVolume;
        AdxSoundManager.GetInstance().UpdateVolume();
    }


    public void PlaySkillVoice(int _voiceId, int _character_mst_id, bool isExSkillVoice = false)
    {
        StartCoroutine(PlaySkillVoiceInternal(_voiceId, _character_mst_id, isExSkillVoice));
    }

    private IEnumerator PlaySkillVoiceInternal(int _voiceId, int _character_mst_id, bool isExSkillVoice)
    {
        // Both branches lower BGM the same way and wait on the playback they return before the
        // shared restore below.
        float tmpVolume = PlayerPrefs.GetFloat("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME);
        CriAtomExPlayback? caep = null;
        // The extra skill voice needs the SkillVoice CPK bound and its cue is named with the skv_
        // prefix. The ordinary path plays through AdxSoundManager.PlayVoice with sv_ and no
        // binding.
        if( isExSkillVoice )
        {
            string cueName = AdxSoundManager.GetVoiceCueName(
                _character_mst_id, _voiceId, "skv_" );
            m_cpkSceneBindManager.RequestBind(CardDetailVoicePlayer.SkillVoicePrefix);
            while(m_cpkSceneBindManager.IsBindCpkFileAll() == false)
            {
                yield return null;
            }
            CriAtom.AddCueSheet(CardDetailVoicePlayer.SkillVoicePrefix, CardDetailVoicePlayer.SkillVoicePrefix+ ".acb", CardDetailVoicePlayer.SkillVoicePrefix + ".awb", AdxFileManager.GetInstance().GetBinder());
        
            // 再生
            m_voiceAtomSource.cueSheet = CardDetailVoicePlayer.SkillVoicePrefix;
            m_voiceAtomSource.cueName = cueName;

            AdxSoundManager.GetInstance().m_volumeBGM = tmpVolume < 0.1f ? 0 : 0.1f;
            AdxSoundManager.GetInstance().UpdateVolume();

            caep = m_voiceAtomSource.Play();
        }
        else
        {
            AdxSoundManager.GetInstance().m_volumeBGM = tmpVolume < 0.1f ? 0 : 0.1f;
            AdxSoundManager.GetInstance().UpdateVolume();

            caep = AdxSoundManager.GetInstance().PlayVoice(
                _character_mst_id,
                _voiceId,
                "sv_" );
        }

        // Same wait as the solo voice: BGM is restored only after the playback is removed, or
        // immediately if none started.
        if (caep != null)
        {
            while (caep.Value.GetStatus() != CriAtomExPlayback.Status.Removed)
            {
                yield return null;
            }
        }

        AdxSoundManager.GetInstance().m_volumeBGM = tmpVolume;
        AdxSoundManager.GetInstance().UpdateVolume();
    }
}

/// <summary>
/// Turns label enums into cue names and plays them through AdxSoundManager, with checks that
/// suppress repeated sounds. Both sound effects and voices append to one shared playLog, which is
/// capped at 100 names. Update counts frames: playCount is the number of frames since the last
/// logged play, and playWait counts down the block set by PlayVoiceWait. Each Play overload reads
/// these counters before playing and resets or sets them afterwards. BGM requests are skipped when
/// the same label is already recorded in playNow, unless PlayBGMStrong is used.
/// </summary>
public class TheaterSound : MonoSingleton<TheaterSound>
{
    public enum BGM_LABEL
    {
        HOME,
        BACKSTAGE,
        NONE
    }

    public enum SE_LABEL
    {
        CMN_TAP,
        CMN_CANCEL,
        CMN_DECIDE,
        CMN_ERROR,
        CMN_GAGEUP,
        CMN_HEAL,
        BEAR_FRUIT,
        BEAR_FRUIT_RARE,
        TAP_VISITOR_GIRL_00,
        TAP_VISITOR_GIRL_01,
        TAP_VISITOR_BOY_00,
        GET_FRUIT,
        EFC_FRUIT_JUMP,
        EFC_FRUIT_FLY,
        EFC_FRUIT_FLY_RARE,
        EFC_FRUIT_TOUCHDOWN,
        EFC_PRESENT_TOUCHDOWN,
        EFC_PRESENT_OPEN,
        TAP_MENU,
        ANIM_VISITOR,
        SET_AVATOR,
        SET_AVATOR_INTERIOR,
        BUY_AVATOR,
        TAP_DOOR,
        CLOSE_DOOR,
        EFC_CHEER,
        CMN_WINDOW_SLIDE,
        CMN_BANNER_SLIDE,
        GET_PRESENT
    }

    /// <summary>
    /// Indexed by SE_LABEL ordinal, so the order must match the enum: both have 29 entries. For
    /// example, TAP_MENU is ordinal 18 and plays the 19th name in this list.
    /// </summary>
    string[] seNameList = new string[] {
        "yt_01",
        "yt_02",
        "yt_03",
        "yt_04",
        "yt_05",
        "yt_06",
        "yt_11",
        "yt_12",
        "yt_13",
        "yt_14",
        "yt_15",
        "yt_16",
        "yt_17",
        "yt_18",
        "yt_19",
        "yt_20",
        "yt_21",
        "yt_36",
        "yt_22",
        "yt_23",
        "yt_24",
        "yt_25",
        "yt_26",
        "yt_27",
        "yt_28",
        "yt_29",
        "yt_08",
        "yt_09",
        "yt_37",
    };

    /// <summary>
    /// Indexed by BGM_LABEL ordinal; only HOME and BACKSTAGE have names, while NONE (ordinal 2)
    /// lies past the end and only serves as the starting value of playNow.
    /// </summary>
    string[] bgmNameList = new string[] {
        "bgm_home01",
        "bgm_dressroom01",
    };

    BGM_LABEL playNow = BGM_LABEL.NONE;

    /// <summary>
    /// Update increments this every frame, and every logged play resets it to 0.
    /// </summary>
    ulong playCount = 0;
    /// <summary>
    /// Frame threshold for the isLogCheck_ overloads: the same name cannot be played again until at
    /// least this many Update calls have passed.
    /// </summary>
    ulong samePlayCheckTime = 4;

    /// <summary>
    /// Effect and voice names share one list, so a voice call breaks an effect's run of repeats,
    /// and the reverse holds as well.
    /// </summary>
    System.Collections.Generic.List<string> playLog = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Frames left before PlayVoiceWait may play again.
    /// </summary>
    int playWait = 0;

    private CriAtomExPlayback? PlaySECore(string name_, bool isLoop_ = false)
    {
        // Returns null without playing while the sound manager is not ready.
        if (!AdxSoundManager.GetInstance().IsReady)
            return null;

        return AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, name_, isLoop_);
    }

    private CriAtomExPlayback? PlayVoiceCore(string name_, bool isLoop_ = false)
    {
        if (!AdxSoundManager.GetInstance().IsReady)
            return null;

        return AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.VOICE, name_, isLoop_);
    }

    /// <summary>
    /// Calling with only a label resolves to this overload, which has repeat checking off.
    /// </summary>
    public CriAtomExPlayback? PlaySE(SE_LABEL label_, bool isLogCheck_ = false, bool isLoop_ = false)
    {
        string name = seNameList[(int)label_];
        if(isLogCheck_)
        {
            // Example: X plays and playCount becomes 0. After three Update calls playCount is 3,
            // which is below 4, so a logged replay of X returns null; after the fourth Update call
            // it plays.
            if (playLog.Count > 0 && playLog[playLog.Count-1] == name && playCount < samePlayCheckTime)
                return null;
        }

        var ret = PlaySECore(name, isLoop_);

        // The name is logged and the counter reset even when PlaySECore returned null because the
        // manager was not ready; skipped calls never reach this point.
        playCount = 0;
        playLog.Add(name);

        // Only the newest 100 names are kept, which also bounds how long a run the sameCount_
        // overloads can see.
        if (playLog.Count > 100)
        {
            playLog.RemoveAt(0);
        }

        return ret;
    }

    /// <summary>
    /// Passing an int selects this overload; it blocks the play when the log already ends with
    /// sameCount_ or more consecutive copies of the name, and a value of 0 turns the check off.
    /// </summary>
    public CriAtomExPlayback? PlaySE(SE_LABEL label_, int sameCount_, bool isLoop_ = false)
    {
        string name = seNameList[(int)label_];
        if(sameCount_ != 0)
        {
            if (playLog.Count > 0 && playLog[playLog.Count - 1] == name)
            {
                int count = 0;
                // Walks backwards through the trailing run only. For example, with the log ending
                // B, B and sameCount_ 2, the count reaches 2 and the call returns null; with only
                // one trailing B it plays.
                for (int i = playLog.Count-1; i >= 0; i--)
                {
                    if (name == playLog[i])
                    {
                        count++;
                    }
                    else
                    {
                        break;
                    }

                    if (count >= sameCount_)
                        return null;
                }
            }
        }

        var ret = PlaySECore(name, isLoop_);

        playCount = 0;
        playLog.Add(name);

        if (playLog.Count > 100)
        {
            playLog.RemoveAt(0);
        }

        return ret;
    }

    /// <summary>
    /// Leaves the current track alone when the label is already playing, so repeated calls do not
    /// restart it.
    /// </summary>
    public void PlayBGM(BGM_LABEL label_)
    {
        if (playNow == label_)
            return;

        var name = bgmNameList[(int)label_];

        AdxSoundManager.GetInstance().PlayBgm(name, true);

        playNow = label_;
    }

    /// <summary>
    /// Always restarts the track, even when playNow already matches.
    /// </summary>
    public void PlayBGMStrong(BGM_LABEL label_)
    {
        var name = bgmNameList[(int)label_];

        AdxSoundManager.GetInstance().PlayBgm(name, true);

        playNow = label_;
    }

    /// <summary>
    /// Same rules as the label-based PlaySE, but takes a raw cue name and plays it from the VOICE
    /// cue sheet.
    /// </summary>
    public CriAtomExPlayback? PlayVoice(string name_, bool isLogCheck_ = false, bool isLoop_ = false)
    {
        string name = name_;
        if (isLogCheck_)
        {
            if (playLog.Count > 0 && playLog[playLog.Count - 1] == name && playCount < samePlayCheckTime)
                return null;
        }

        var ret = PlayVoiceCore(name, isLoop_);

        playCount = 0;
        playLog.Add(name);

        if (playLog.Count > 100)
        {
            playLog.RemoveAt(0);
        }

        return ret;
    }

    public CriAtomExPlayback? PlayVoice(string name_, int sameCount_, bool isLoop_ = false)
    {
        string name = name_;
        if (sameCount_ != 0)
        {
            if (playLog.Count > 0 && playLog[playLog.Count - 1] == name)
            {
                int count = 0;
                for (int i = playLog.Count - 1; i >= 0; i--)
                {
                    if (name == playLog[i])
                    {
                        count++;
                    }
                    else
                    {
                        break;
                    }

                    if (count >= sameCount_)
                        return null;
                }
            }
        }

        var ret = PlayVoiceCore(name, isLoop_);

        playCount = 0;
        playLog.Add(name);

        if (playLog.Count > 100)
        {
            playLog.RemoveAt(0);
        }

        return ret;
    }

    /// <summary>
    /// Ignores playLog entirely and is gated only by the playWait countdown.
    /// </summary>
    public CriAtomExPlayback? PlayVoiceWait(string name_, int wait_, bool isLoop_ = false)
    {
        string name = name_;

        if (playWait > 0)
            return null;

        var ret = PlayVoiceCore(name, isLoop_);
        // The wait is set even when PlayVoiceCore returned null. For example, wait_ 30 blocks
        // further calls for 30 Update calls.
        playWait = wait_;

        return ret;
    }

    private void Update()
    {
        // Both counters advance once per frame, so the repeat and wait limits are measured in
        // frames, not seconds.
        playCount++;

        if(playWait > 0)
        {
            playWait--;
        }
    }
}

/*
 * Shows one timed notice at a time from the shared menuSdInfoList in UserStatus: a message with a
 * character sprite and an icon that slides in, stays briefly and fades out. MenuSdInfo is the
 * entry type, with factory methods for the fixed notice kinds and time checks against
 * playerBasic.now(). The controller cycles WAIT_MESSAGE, INIT_MESSAGE, CUT_IN, DISP and FADE_OUT
 * through mMode, which Update advances each frame. check_timer is reset as CUT_IN, DISP, FADE_OUT
 * and WAIT_MESSAGE begin, and each wait is measured from it. Public animation callbacks can end
 * CUT_IN and FADE_OUT early, and a 10-second timeout ends them otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class MenuSdInfoCtrl : MonoBehaviour
{
    public class MenuSdInfo
    {
        /// <summary>
        /// Values double as indexes into iconSpriteList; NO shows no icon and hides the effect
        /// circle.
        /// </summary>
        public enum ICON
        {
            NO,
            NEWS,
            BINGO,
            PRESENT,
            DCTCOLLECTION,
            FRIEND,
            MAX,
        }

        public enum ID
        {
            /// <summary>
            /// Fixed negative ids are set by the factories below; CreateInfo takes the caller's id
            /// instead.
            /// </summary>
            BINGO = -1000000,
            PRESENT = -2000000,
            DCTCOLLECTION = -3000000,
            FRIEND = -4000000,
        }

        public static MenuSdInfo CreateBingoInfo(CharacterData.ID _character_id = CharacterData.ID.MAX, string _message = null)
        {
            MenuSdInfo _info = new MenuSdInfo();
            _info.id = (int)ID.BINGO;
            _info.iconID = (int)ICON.BINGO;
            _info.characterID = (int)GetCreateCharctorID(_character_id);
            // A null or empty message falls back to the fixed default text; the other factories
            // follow the same pattern with their own id, icon and text.
            if (!string.IsNullOrEmpty(_message))
            {
                _info.message = _message;
            }
            else
            {
                _info.message = "任務完成。";
            }
            return _info;
        }

        public static MenuSdInfo CreateDctCollectionInfo(CharacterData.ID _character_id = CharacterData.ID.MAX, string _message = null)
        {
            MenuSdInfo _info = new MenuSdInfo();
            _info.id = (int)ID.DCTCOLLECTION;
            _info.iconID = (int)ICON.DCTCOLLECTION;
            _info.characterID = (int)GetCreateCharctorID(_character_id);
            if (!string.IsNullOrEmpty(_message))
            {
                _info.message = _message;
            }
            else
            {
                _info.message = "已解鎖DCT Collection的條件。";
            }
            return _info;
        }

        public static MenuSdInfo CreatePresentInfo(CharacterData.ID _character_id = CharacterData.ID.MAX, string _message = null)
        {
            MenuSdInfo _info = new MenuSdInfo();
            _info.id = (int)ID.PRESENT;
            _info.iconID = (int)ICON.PRESENT;
            _info.characterID = (int)GetCreateCharctorID(_character_id);
            if (!string.IsNullOrEmpty(_message))
            {
                _info.message = _message;
            }
            else
            {
                _info.message = "請確認禮物箱";
            }
            return _info;
        }

        public static MenuSdInfo CreateFriendInfo(CharacterData.ID _character_id = CharacterData.ID.MAX, string _message = null)
        {
            MenuSdInfo _info = new MenuSdInfo();
            _info.id = (int)ID.FRIEND;
            _info.iconID = (int)ICON.FRIEND;
            _info.characterID = (int)GetCreateCharctorID(_character_id);
            if (!string.IsNullOrEmpty(_message))
            {
                _info.message = _message;
            }
            else
            {
                _info.message = "好友名單已更新。";
            }
            return _info;
        }

        public static MenuSdInfo CreateInfo(int _id, CharacterData.ID _character_id = CharacterData.ID.MAX, string _message = null)
        {
            MenuSdInfo _info = new MenuSdInfo();
            _info.id = _id;
            // General notices always use the NEWS icon.
            _info.iconID = (int)ICON.NEWS;
            _info.characterID = (int)GetCreateCharctorID(_character_id);
            if (!string.IsNullOrEmpty(_message))
            {
                _info.message = _message;
            }
            else
            {
                _info.message = "有新通知。";
            }
            return _info;
        }

        /// <summary>
        /// MAX, the default argument, means no character was given. It resolves to the player's
        /// leader character, or to NONE when no player state is loaded. Any other id is returned
        /// unchanged.
        /// </summary>
        public static CharacterData.ID GetCreateCharctorID(CharacterData.ID _character_id)
        {
            if (_character_id == CharacterData.ID.MAX)
            {
                if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerState != null)
                {
                    _character_id = (CharacterData.ID)Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter;
                }
                else
                {
                    _character_id = CharacterData.ID.NONE;
                }
            }
            return _character_id;
        }

        public long id;
        public int characterID;
        public int iconID;
        public string message = string.Empty;
        public int startUnixTime;
        public int endUnixTime;
        /// <summary>
        /// Set once the notice has been displayed; INIT_MESSAGE skips entries that have it set.
        /// </summary>
        public bool endMessage;

        public bool MessageFinished
        {
            get
            {
                if (endMessage)
                {
                    return true;
                }
                return false;
            }
        }

        public bool MessageStartTimeOver
        {
            get
            {
                // A start time of 0 or less, or no loaded playerBasic, counts as already started.
                // Example: startUnixTime 1000 with now 999 returns false, and with now 1000
                // returns true.
                if (startUnixTime > 0)
                {
                    if (Singleton<UserStatus>.GetInstance().playerBasic != null)
                    {
                        int nowtime = Singleton<UserStatus>.GetInstance().playerBasic.now();
                        if (startUnixTime > nowtime)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public bool UseMessageEnd
        {
            get
            {
                if (endUnixTime > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public bool MessageEndTimeOver
        {
            get
            {
                // With an end time set, it is over only once now is strictly past it, e.g.
                // endUnixTime 1000 with now 1001. With no end time (0 or less) it reports true, so
                // a shown notice with no end time is removed in MODE_DISP_Init.
                if (endUnixTime > 0)
                {
                    if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
                    {
                        int nowtime = Singleton<UserStatus>.GetInstance().playerBasic.now();
                        if (endUnixTime < nowtime)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (endUnixTime <= 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public DateTime StartDateTime { get { return Utility.UnixTime2LocalDateTime(this.startUnixTime); } }

        public DateTime EndDateTime { get { return Utility.UnixTime2LocalDateTime(this.endUnixTime); } }
    }
    public UISprite[] characterTextureList;
    public UISprite[] iconSpriteList;
    public UISprite effectCircle;
    public UILabel messageLabel;
    public TweenPosition tweenPosition;
    public TweenAlpha tweenAlpha;
    /// <summary>
    /// Seconds a notice stays in DISP; the test is strict, so the default 1 lasts until now is at
    /// least 2 past the DISP start.
    /// </summary>
    public int dispSec = 1;
    private Util.Mode<MenuSdInfoCtrl, MenuSdInfoCtrl.MODE> mMode;
    private long current_id;
    private int check_timer;
    /// <summary>
    /// Fallback timeout in seconds for the animated modes, used when no animation callback arrives.
    /// </summary>
    private const int denjarous_time = 10;
    private TheatreController menuController;

    private enum MODE
    {
        MODE_INIT_MESSAGE,
        MODE_CUT_IN,
        MODE_DISP,
        MODE_FADE_OUT,
        MODE_WAIT_MESSAGE,
    }

    private void Awake()
    {
        this.mMode = new Util.Mode<MenuSdInfoCtrl, MenuSdInfoCtrl.MODE>(this);
        // Starts by waiting; check_timer is seeded here when playerBasic is available.
        this.mMode.Set(MODE.MODE_WAIT_MESSAGE);
        if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            this.check_timer = Singleton<UserStatus>.GetInstance().playerBasic.now();
        }
    }

    private void Update()
    {
        this.mMode.Proc();
    }

    private void OnDestroy()
    {
        this.menuController = null;
    }

    private void MODE_INIT_MESSAGE_Init()
    {
        Dictionary<long, MenuSdInfo> _list = Singleton<UserStatus>.GetInstance().menuSdInfoList;

        //終了時間を過ぎているものは削除しておく
        List<long> _remove_key = new List<long>();
        // Expired entries are collected first and removed after the loop, because removing from a
        // Dictionary while enumerating its keys throws.
        foreach (long _key in _list.Keys)
        {
            MenuSdInfo _info = _list[_key];
            if (_info.UseMessageEnd && _info.MessageEndTimeOver)
            {
                _remove_key.Add(_key);
            }
        }
        foreach (long _key in _remove_key)
        {
            Singleton<UserStatus>.GetInstance().menuSdInfoList.Remove(_key);
        }

        //終わっていないもので、表示開始時間を過ぎているもの
        foreach (long _key in _list.Keys)
        {
            MenuSdInfo _info = _list[_key];
            if (_info.MessageFinished)
            {
                //終わっているものはスキップ
                continue;
            }
            if (!_info.MessageStartTimeOver)
            {
                continue;
            }
            if (_info.UseMessageEnd && _info.MessageEndTimeOver)
            {
                //表示終了時間も過ぎているものはスキップ
                continue;
            }

            // Only the first qualifying entry in enumeration order is shown per cycle; its key is
            // kept so DISP can mark it as shown.
            this.current_id = _key;
            this.messageLabel.text = _info.message;
            this.messageLabel.transform.parent.gameObject.SetActive(true);
            // The stored characterID goes through GetCreateCharctorID again, so a stored MAX
            // resolves to the leader at display time.
            this.SetCharactor((MenuSdInfo.GetCreateCharctorID((CharacterData.ID)_info.characterID)));
            this.SetIcon((MenuSdInfo.ICON)_info.iconID);
            Debug.Log("MenuSdInfoCtrl:" + _info.id);
            this.mMode.Set(MODE.MODE_CUT_IN);
            return;
        }
        // Nothing eligible: go back to polling.
        this.mMode.Set(MODE.MODE_WAIT_MESSAGE);

    }

    private void SetIcon(MenuSdInfo.ICON _icon)
    {
        // Shows only the sprite whose index equals the icon value; null slots are skipped, and a
        // value with no matching index hides them all.
        for (int i = 0; i < this.iconSpriteList.Length; i++)
        {
            UISprite _sprite = this.iconSpriteList[i];
            if (_sprite != null)
            {
                _sprite.gameObject.SetActive(false);
                if (i == (int)_icon)
                {
                    _sprite.gameObject.SetActive(true);
                }
            }
        }
        if (_icon == MenuSdInfo.ICON.NO)
        {
            this.effectCircle.gameObject.SetActive(false);
        }
        else
        {
            this.effectCircle.gameObject.SetActive(true);
        }
    }

    private void SetCharactor(CharacterData.ID _character_id)
    {
        // Same scheme as SetIcon: only the index equal to the character id is shown, so NONE or
        // any id with no slot hides every character.
        for (int i = 0; i < this.characterTextureList.Length; i++)
        {
            UISprite _character = this.characterTextureList[i];
            if (_character != null)
            {
                _character.gameObject.SetActive(false);
                if (i == (int)_character_id)
                {
                    _character.gameObject.SetActive(true);
                }
            }
        }
    }

    private void MODE_CUT_IN_Init()
    {
        // Puts the panel at the tween's start point and restarts the slide from factor 0; alpha
        // goes back to 1 because FADE_OUT_Term left it at 0.
        this.tweenPosition.transform.localPosition = this.tweenPosition.from;
        this.tweenPosition.ResetToBeginning();
        this.tweenPosition.tweenFactor = 0f;
        this.tweenPosition.PlayForward();
        this.GetComponent<UIPanel>().alpha = 1f;

        if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            this.check_timer = Singleton<UserStatus>.GetInstance().playerBasic.now();
        }
    }

    private void MODE_CUT_IN_Proc()
    {
        if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            // Timeout: with check_timer 1000 the mode moves on once now reaches 1011, since 1010 <
            // now is required.
            if (this.check_timer + MenuSdInfoCtrl.denjarous_time < Singleton<UserStatus>.GetInstance().playerBasic.now())
            {
                this.mMode.Set(MODE.MODE_DISP);
            }
        }
    }

    private void MODE_CUT_IN_Term()
    {
        // Snaps to the end point, so a cut-in ended by the timeout still finishes in place.
        this.tweenPosition.transform.localPosition = this.tweenPosition.to;
    }

    private void MODE_DISP_Init()
    {
        if (Singleton<UserStatus>.GetInstance() != null)
        {
            if (Singleton<UserStatus>.GetInstance().menuSdInfoList.ContainsKey(this.current_id))
            {
                MenuSdInfo _info = Singleton<UserStatus>.GetInstance().menuSdInfoList[this.current_id];
                // The entry is marked as shown. If it has no end time or is past it, it is removed
                // from the shared list right away; otherwise it stays but is skipped from then on.
                _info.endMessage = true;
                if (_info.MessageEndTimeOver)//終了時間が過ぎていたら削除する
                {
                    Singleton<UserStatus>.GetInstance().menuSdInfoList.Remove(this.current_id);
                }
            }
        }

        if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            this.check_timer = Singleton<UserStatus>.GetInstance().playerBasic.now();
        }
    }

    private void MODE_DISP_Proc()
    {
        if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            // Normally leaves after dispSec; the else branch can fire only when dispSec is above
            // 10, so it caps the display at the 10-second timeout.
            if (this.check_timer + this.dispSec < Singleton<UserStatus>.GetInstance().playerBasic.now())
            {
                this.mMode.Set(MODE.MODE_FADE_OUT);
            }
            else
            {
                if (this.check_timer + MenuSdInfoCtrl.denjarous_time < Singleton<UserStatus>.GetInstance().playerBasic.now())
                {
                    this.mMode.Set(MODE.MODE_FADE_OUT);
                }
            }
        }
    }

    private void MODE_FADE_OUT_Init()
    {
        this.tweenAlpha.ResetToBeginning();
        this.tweenAlpha.PlayForward();

        if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            this.check_timer = Singleton<UserStatus>.GetInstance().playerBasic.now();
        }
    }

    private void MODE_FADE_OUT_Proc()
    {
        if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            // FadeOutAnimEnd normally ends this mode first; this is the 10-second fallback.
            if (this.check_timer + MenuSdInfoCtrl.denjarous_time < Singleton<UserStatus>.GetInstance().playerBasic.now())
            {
                this.mMode.Set(MODE.MODE_WAIT_MESSAGE);
            }
        }
    }

    private void MODE_FADE_OUT_Term()
    {
        // Hides the panel and clears label, icon and character, so the next notice starts blank.
        this.GetComponent<UIPanel>().alpha = 0f;
        this.messageLabel.transform.parent.gameObject.SetActive(false);
        this.messageLabel.text = string.Empty;
        this.SetIcon(MenuSdInfo.ICON.NO);
        this.SetCharactor(CharacterData.ID.NONE);
    }

    private void MODE_WAIT_MESSAGE_Init()
    {
        this.menuController = null;
        // Looked up again on each entry into waiting; a missing MenuController leaves the field
        // null.
        GameObject _go = GameObject.Find("MenuController");
        if (_go != null)
        {
            this.menuController = _go.GetSafeComponent<TheatreController>();
        }
        if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            this.check_timer = Singleton<UserStatus>.GetInstance().playerBasic.now();
        }
    }

    private void MODE_WAIT_MESSAGE_Proc()
    {
        try
        {
            if (this.menuController != null)
            {
                // No notice is shown while the theatre is before MAIN; with no
                // controller found, notices go ahead.
                if (this.menuController.TheaterMode < TheatreController.THEATER_MODE.MAIN)
                {
                    return;
                }
            }
        }
        finally
        {
        }

        if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null)
        {
            int _nonw = Singleton<UserStatus>.GetInstance().playerBasic.now();
            // Polls at most once per second of now(); a non-empty list sends the controller to
            // INIT_MESSAGE, which may still find nothing eligible.
            if (this.check_timer + 1 <= _nonw)
            {
                this.check_timer = Singleton<UserStatus>.GetInstance().playerBasic.now();
                if (Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().menuSdInfoList.Count > 0)
                {
                    this.mMode.Set(MODE.MODE_INIT_MESSAGE);
                }
            }
        }
    }

    /// <summary>
    /// Called when an animation ends: it ends CUT_IN early, and in FADE_OUT it acts as the fade-out
    /// end; in other modes it does nothing.
    /// </summary>
    public void CutInAnimEnd()
    {
        if (this.mMode.Get() == (int)MODE.MODE_CUT_IN)
        {
            this.mMode.Set(MODE.MODE_DISP);
        }
        else if (this.mMode.Get() == (int)MODE.MODE_FADE_OUT)
        {
            this.FadeOutAnimEnd();
        }
    }

    public void FadeOutAnimEnd()
    {
        this.mMode.Set(MODE.MODE_WAIT_MESSAGE);
    }
}

/*
 * Shows a user profile popup with an animated open and close. Awake finds the panel under
 * Camera/SystemPanel, wires the close button, builds four helper views on the Wrapper transform
 * and hides the root. SetData passes status.playerDetail to the helper views, sets the friend
 * buttons to the requesting state, activates the root and starts the scale-up ease. Update drives
 * the scale, dimmer and wrapper alpha from that ease and deactivates the root when the window has
 * shrunk back to 0.01.
 */
using UnityEngine;


public class MenuCommonUserStatus : MonoBehaviour
{

    /// <summary>
    /// Controls the friend action buttons. The limit, requesting and unfriend buttons start hidden,
    /// and the chat button keeps its scene state.
    /// </summary>
    class FriendAction
    {
        public enum Act
        {
            None,
            LimitReached,
            FriendRequesting,
            Unfriend,
        }

        private GameObject mLimitReachedBtn;
        private GameObject mFriendRequestingBtn;
        private GameObject mUnfriendBtn;
        private GameObject mChatBtn;

        /// <summary>
        /// Starts at None with all three state buttons hidden, matching the constructor.
        /// </summary>
        private Act mAct = Act.None;

        public FriendAction(Transform root)
        {
            mLimitReachedBtn = root.SafeFind("FriendActions/LimitReachedBtn").gameObject;
            EventListener.Get(mLimitReachedBtn).mOnClick = LimitReachedBtnClicked;
            mLimitReachedBtn.SetActive(false);
            mFriendRequestingBtn = root.SafeFind("FriendActions/FriendRequestingBtn").gameObject;
            EventListener.Get(mFriendRequestingBtn).mOnClick = FriendRequestingBtnClicked;
            mFriendRequestingBtn.SetActive(false);
            mUnfriendBtn = root.SafeFind("FriendActions/UnfriendBtn").gameObject;
            EventListener.Get(mUnfriendBtn).mOnClick = UnfriendBtnClicked;
            mUnfriendBtn.SetActive(false);
            mChatBtn = root.SafeFind("FriendActions/ChatBtn").gameObject;
            EventListener.Get(mChatBtn).mOnClick = ChatBtnClicked;
        }

        /// <summary>
        /// Does nothing when the state is unchanged. Each named state shows exactly one of the
        /// three buttons. None has no case, so switching to None leaves the buttons as they were.
        /// </summary>
        public void SetAct(Act act)
        {
            if(mAct!=act)
            {
                mAct = act;

                switch(mAct)
                {
                    case Act.LimitReached:
                        mLimitReachedBtn.SetActive(true);
                        mFriendRequestingBtn.SetActive(false);
                        mUnfriendBtn.SetActive(false);
                        break;
                    case Act.FriendRequesting:
                        mLimitReachedBtn.SetActive(false);
                        mFriendRequestingBtn.SetActive(true);
                        mUnfriendBtn.SetActive(false);
                        break;
                    case Act.Unfriend:
                        mLimitReachedBtn.SetActive(false);
                        mFriendRequestingBtn.SetActive(false);
                        mUnfriendBtn.SetActive(true);
                        break;
                }
            }
        }

        /// <summary>
        /// The click handlers below only log their own names.
        /// </summary>
        void LimitReachedBtnClicked(GameObject go)
        {
            Debug.Log("LimitReachedBtnClicked");
        }

        void FriendRequestingBtnClicked(GameObject go)
        {
            Debug.Log("FriendRequestingBtnClicked");
        }

        void UnfriendBtnClicked(GameObject go)
        {
            Debug.Log("UnfriendBtnClicked");
        }

        void ChatBtnClicked(GameObject go)
        {
            Debug.Log("ChatBtnClicked");
        }

    }

    class PlayerStatus
    {
        private UILabel mNameText;
        private UILabel mIdText;
        private UILabel mLvText;
        private UILabel mLastSeenText;

        /// <summary>
        /// Caches the four labels under PlayerStatus.
        /// </summary>
        public PlayerStatus(Transform root)
        {
            mNameText = root.SafeFind("PlayerStatus/PlayerNameField/Text").GetComponent<UILabel>();
            mIdText = root.SafeFind("PlayerStatus/IdField/Text").GetComponent<UILabel>();
            mLvText = root.SafeFind("PlayerStatus/PlayerLvField/Text").GetComponent<UILabel>();
            mLastSeenText = root.SafeFind("PlayerStatus/LastSeenField/Text").GetComponent<UILabel>();
        }

        /// <summary>
        /// Writes the name directly and the id, level and last login time through ToString, so
        /// their format is whatever those types produce.
        /// </summary>
        public void SetData(PlayerData.Detail detail)
        {
            mNameText.text = detail.name;
            mIdText.text = detail.id.ToString();
            mLvText.text = detail.level.ToString();
            mLastSeenText.text = detail.lastLoginTime.ToString();
        }
    }

    class CharacterStatus
    {
        private UILabel mTopText;
        private UILabel mAText;
        private UILabel mBText;
        private UILabel mCText;
        private UILabel mDText;
        private UILabel mEText;
        private UILabel mFText;
        private UILabel mGText;
        private UILabel mHText;

        /// <summary>
        /// Caches the top label and the labels A to H under CharacterStatus.
        /// </summary>
        public CharacterStatus(Transform root)
        {
            mTopText = root.SafeFind("CharacterStatus/TopField/Text").GetComponent<UILabel>();
            mAText = root.SafeFind("CharacterStatus/AField/Text").GetComponent<UILabel>();
            mBText = root.SafeFind("CharacterStatus/BField/Text").GetComponent<UILabel>();
            mCText = root.SafeFind("CharacterStatus/CField/Text").GetComponent<UILabel>();
            mDText = root.SafeFind("CharacterStatus/DField/Text").GetComponent<UILabel>();
            mEText = root.SafeFind("CharacterStatus/EField/Text").GetComponent<UILabel>();
            mFText = root.SafeFind("CharacterStatus/FField/Text").GetComponent<UILabel>();
            mGText = root.SafeFind("CharacterStatus/GField/Text").GetComponent<UILabel>();
            mHText = root.SafeFind("CharacterStatus/HField/Text").GetComponent<UILabel>();
        }

        public void SetData(PlayerData.Detail detail)
        {
        }
    }

    class CardStatus
    {
        private UILabel mDialogBubbleText;
        private UITexture mCardIconL;

        /// <summary>
        /// Caches the speech bubble label and the large card icon under the wrapper.
        /// </summary>
        public CardStatus(Transform root)
        {
            mDialogBubbleText = root.SafeFind("DialogBubble/Text").GetComponent<UILabel>();
            mCardIconL = root.SafeFind("CardIconL").GetComponent<UITexture>();
        }

        /// <summary>
        /// Puts the player's message in the bubble and hands the icon field by reference to
        /// TextureAssetCallBack with the player's actor art name.
        /// </summary>
        public void SetData(PlayerData.Detail detail)
        {
            mDialogBubbleText.text = detail.message;

            var callBacker = new TextureAssetCallBack(ref mCardIconL,detail.actorIconL);
            if(callBacker==null)
            {
                Debug.Log("TextureAssetCallBack : create error");
            }
        }
    }

    bool mIsInitialised = false;

    GameObject mRootGo;
    Transform mWrapperTran;
    UIWidget mWrapperWidget;
    Transform mRootTran;
    GameObject mCloseBtn;

    FriendAction mFriendAction;
    PlayerStatus mPlayerStatus;
    CharacterStatus mCharacterStatus;
    CardStatus mCardStatus;

    UIWidget mDimmerWidget;
    Color mDimmerColor = new Color(0f,0f,0f,0f);

    /// <summary>
    /// When this is true, opening and closing go through the scale ease; when it is false, they
    /// switch the root directly.
    /// </summary>
    bool mUseAnim = true;
    /// <summary>
    /// Starts at 0.01, so the first open grows from almost nothing.
    /// </summary>
    Vector3 mRootScale = new Vector3(0.01f,0.01f,1f);
    CustomEase.EaseVal mRootScaleYEase = new CustomEase.EaseVal(0.01f,null);

    /// <summary>
    /// Runs its setup once, while mRootGo is unset, and always ends by hiding the root.
    /// </summary>
    void Awake()
    {
        if (mRootGo == null)
        {
            GameObject systemPanel = GameObject.Find("Camera/SystemPanel");
            mRootTran = systemPanel.transform.Find("MenuCommonUserStatus");
            mRootGo = mRootTran.gameObject;
            mRootGo.SetActive(true);


            mWrapperTran = mRootTran.SafeFind("Wrapper");
            mWrapperWidget = mWrapperTran.GetComponent<UIWidget>();
            mDimmerWidget = mRootTran.SafeFind("Dimmer").GetComponent<UIWidget>();

            //close btn
            mCloseBtn = mWrapperTran.SafeFind("CloseBtn").gameObject;
            EventListener.Get(mCloseBtn).mOnClick = CloseBtnClicked;

            mFriendAction = new FriendAction(mWrapperTran);
            mPlayerStatus = new PlayerStatus(mWrapperTran);
            mCharacterStatus = new CharacterStatus(mWrapperTran);
            mCardStatus = new CardStatus(mWrapperTran);

            // The collapsed scale and the clear dimmer are applied up front, so the first open
            // animates from the closed state.
            if(mUseAnim)
            {
                mWrapperTran.localScale = mRootScale;
                mDimmerWidget.color = mDimmerColor;
            }
        }
        mRootGo.SetActive(false);
    }

    void CloseBtnClicked(GameObject go)
    {
        Dismiss();
    }

    /// <summary>
    /// Refreshes every view and opens the window, even if it is already open.
    /// </summary>
    public void SetData(UserStatus status)
    {
        if (mRootGo == null)
        {
            // Unity does not run Awake on a component whose object has never been active, so the
            // first SetData runs the setup itself.
            Awake();
        }

        mPlayerStatus.SetData(status.playerDetail);
        mCharacterStatus.SetData(status.playerDetail);
        mCardStatus.SetData(status.playerDetail);
        // The friend buttons are always set to the requesting state, whatever the status holds.
        mFriendAction.SetAct(FriendAction.Act.FriendRequesting);

        mRootGo.SetActive(true);

        if(mUseAnim)
        {
            // The ease to 1 starts from whatever scale the window has now, so reopening during a
            // close reverses it.
            mRootScaleYEase.To(1f,0.3f,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.BackOut));
        }
    }

    /// <summary>
    /// Starts shrinking from the current scale with no check, including during an opening
    /// animation.
    /// </summary>
    public void Dismiss()
    {
        if(mUseAnim)
        {
            mRootScaleYEase.To(0.01f,0.3f,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
        }
        else
        {
            mRootGo.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(mUseAnim)
        {
            if(mRootScaleYEase.Step())
            {
                // Scale, dimmer and wrapper alpha are all derived from the one ease on each step.
                float evaled = mRootScaleYEase.GetDirectionalProgress();

                mRootScale.y = mRootScale.x = mRootScaleYEase.Get();
                mWrapperTran.localScale = mRootScale;

                // The dimmer peaks at 128/255, about 0.5 opacity, when the window is fully open.
                mDimmerColor.a = 128f/255f * evaled;
                mDimmerWidget.color = mDimmerColor;

                mWrapperWidget.alpha = evaled;

                // The window counts as closed only when the ease lands exactly on 0.01.
                // Deactivating the root then also stops this Update until SetData activates it
                // again.
                if(mRootScale.y==0.01f)
                {
                    //終了時には画面を閉じる
                    mRootGo.SetActive(false);
                }
            }
        }
    }
}

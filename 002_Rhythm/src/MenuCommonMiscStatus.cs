/*
 * Shows a modal card detail window with an animated open and close. Awake finds the panel under
 * Camera/SystemPanel, caches its widgets, wires the click handlers, builds the weapon category
 * view and hides the root. SetData fills that category, requests the icon textures and calls Show,
 * which activates the root and starts the scale ease. Update advances every ease once per frame:
 * the window scale with the dimmer and alpha, the large icon's zoom, the extra-large icon's fade,
 * and the category's fade and description resize. The category fade-in starts only when the window
 * reaches full scale, and the root is deactivated when the window has shrunk back to 0.01.
 */
using UnityEngine;


public class MenuCommonMiscStatus : MonoBehaviour
{
    /// <summary>
    /// Holds the state shared by one category sub-panel under Wrapper/Category: its root, its fade
    /// ease and the description box, which grows with its text. Subclasses call Init from their
    /// constructors and then Dismiss(0f), so each category starts hidden with its ease at 0.
    /// </summary>
    class CategoryCardBase
    {
        protected GameObject mCatRoot;
        protected UIScrollView mScrollView;
        protected UILabel mDescriptionText;
        protected UIWidget mDescriptionWidget;
        /// <summary>
        /// These defaults are overwritten in Init by measurements from the scene layout.
        /// </summary>
        protected int mDescriptionPadV = 24;
        protected int mDescriptionMinH = 111;
        private UILabel mEqCostText;
        protected UIWidget mCategoryUiPanel;
        /// <summary>
        /// Fade value for the category; 0 is hidden and 1 is opaque. Step copies it to the widget
        /// alpha.
        /// </summary>
        protected CustomEase.EaseVal mCategoryAlphaEase = new CustomEase.EaseVal(0f, null);
        protected float mAlphaEaseLen;
        /// <summary>
        /// Set when the description text changes. Step does the resize later and clears the flag.
        /// </summary>
        protected bool mDescriptionResized;
        /// <summary>
        /// Four buff slots, looked up as Addon/Buff1 to Addon/Buff4. Categories other than Item
        /// fill these arrays in Init.
        /// </summary>
        private UILabel[] mBuffText = new UILabel[4];
        private GameObject[] mBuffSlot = new GameObject[4];

        /// <summary>
        /// Looks up the category named by type under root/Category, and measures the description
        /// box's vertical padding and minimum height from its layout at that moment.
        /// </summary>
        protected void Init(Transform root,string type)
        {
            mCatRoot = root.SafeFind("Category/"+type).gameObject;
            Transform trfm = mCatRoot.transform;
            mCategoryUiPanel = trfm.GetSafeComponent<UIWidget>();

            if(mScrollView == null)
                mScrollView = root.SafeFind("Category").GetSafeComponent<UIScrollView>();
            mDescriptionText = trfm.SafeFind("Description/Text").GetSafeComponent<UILabel>();
            mDescriptionWidget = trfm.SafeFind("Description").GetSafeComponent<UIWidget>();

            // The padding is whatever the box adds around its label. For example, a box 135 high
            // around a label 111 high gives 24, and 135 becomes the minimum height.
            mDescriptionPadV = mDescriptionWidget.height - mDescriptionText.height;
            mDescriptionMinH = mDescriptionWidget.height;

            // The Item layout has no cost field or buff slots, so mEqCostText stays null for it.
            // CategoryItem uses its own SetData, which never reads the cost label.
            if(type!="Item")
            {
                mEqCostText = trfm.SafeFind("Status/EqCostField/Text").GetSafeComponent<UILabel>();

                for(int i=0,iend=mBuffText.Length;i<iend;++i){
                    mBuffText[i] = trfm.SafeFind("Addon/Buff"+(i+1)+"/Text").GetSafeComponent<UILabel>();
                    mBuffSlot[i] = trfm.SafeFind("Addon/Buff"+(i+1)).gameObject;
                }
            }
        }

        /// <summary>
        /// Turns each [br] marker into a newline and keeps null as null. The box is not resized
        /// here. The flag makes Step resize it after the label has taken the new text.
        /// </summary>
        protected void SetDescription(string text)
        {
            mDescriptionText.text = text==null?null:text.Replace("[br]","\n");
            mDescriptionResized = true;
        }

        /// <summary>
        /// Called every frame. While the fade ease reports a step, only the alpha is updated, and
        /// the root is deactivated once the alpha reaches exactly 0. The pending description resize
        /// runs only on a frame when the fade does not step.
        /// </summary>
        public virtual void Step()
        {
            if(mCategoryAlphaEase.Step())
            {
                float alpha = mCategoryAlphaEase.Get();
                mCategoryUiPanel.alpha = alpha;

                if(alpha==0f)
                {
                    mCatRoot.SetActive(false);
                }
            }
            else if(mDescriptionResized)
            {
                // The box takes the label height plus the padding but never goes below the
                // measured minimum. With padding 24 and minimum 135, a label 150 high gives 174,
                // and a label 80 high gives 135.
                int reqH = mDescriptionText.height + mDescriptionPadV;
                if( mDescriptionMinH < reqH
                    )
                {
                    mDescriptionWidget.height = reqH;
                }
                else
                {
                    mDescriptionWidget.height = mDescriptionMinH;
                }

                mDescriptionResized = false;
            }
        }

        /// <summary>
        /// Fills the cost and description and then makes the category visible. The cost line needs
        /// the cost label, which is present only when Init ran with a type other than Item.
        /// </summary>
        public void SetData(CardData cardData,float animLen)
        {
            mEqCostText.text = cardData.cost.ToString();
            SetDescription(cardData.flavorText);

            // In the animated path the root is activated at the ease's current alpha (0 after a
            // Dismiss) and the length is only stored. The fade itself waits for StartAnim.
            if(0f<animLen)
            {
                mCatRoot.SetActive(true);
                mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();
                mAlphaEaseLen = animLen;
            }
            else
            {
                // In the instant path the alpha snaps to 1, and only this path resets the scroll
                // position.
                mCategoryAlphaEase.Init(1f);
                mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();
                mCatRoot.SetActive(true);

                // Resets the shared scroll view to offset (0,0). The second call passes true so
                // that the scroll bars follow the reset.
                mScrollView.SetDragAmount(0f,0f,false);
                mScrollView.SetDragAmount(0f,0f,true);
            }
        }

        /// <summary>
        /// Fades in to 1 over the length SetData stored. If it is called before any animated
        /// SetData, that length is still 0.
        /// </summary>
        public void StartAnim()
        {
            mCategoryAlphaEase.To(1f,mAlphaEaseLen,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoOut));
        }

        /// <summary>
        /// A positive length fades out, and Step deactivates the root when the alpha reaches 0. A
        /// zero length hides the category at once, but only if it is active, setting the ease to 0
        /// and resetting the scroll.
        /// </summary>
        public void Dismiss(float animLen)
        {
            if(0f < animLen)
            {
                mCategoryAlphaEase.To(0f,animLen,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
            }
            else
            {
                if(mCatRoot.activeSelf)
                {
                    mCategoryAlphaEase.Init(0f);
                    mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();

                    mScrollView.SetDragAmount(0f,0f,false);
                    mScrollView.SetDragAmount(0f,0f,true);

                    mCatRoot.SetActive(false);
                }
            }
        }


    }//class:CategoryCardBase

    /// <summary>
    /// Card category view. Besides the base fields it shows level, defence values, two skill slots
    /// and the illustrator and voice credits. The credits slide when the description box changes
    /// height.
    /// </summary>
    class CategoryWeapon : CategoryCardBase
    {
        private UILabel mLvText;
        private UILabel mDefText;
        private UILabel mMdefText;

        private UILabel[] mSkillTitleText = new UILabel[2];
        private UILabel[] mSkillText = new UILabel[2];
        
        private UILabel mFinalBlowTitleText;
        private UILabel mFinalBlowText;

        private Transform mIllustratorNameTran;
        /// <summary>
        /// The layout Y positions of the credit rows, saved at construction. Step offsets the rows
        /// from these saved values, so repeated resizes never accumulate.
        /// </summary>
        private float mIllustratorNameTranY;
        private UILabel mIllustratorNameText;

        private Transform mCvTran;
        private float mCvTranY;
        private UILabel mCvText;


        /// <summary>
        /// Binds the Card layout, caches the labels and the credit positions, and finishes with
        /// Dismiss(0f) so the view starts hidden with its fade at 0.
        /// </summary>
        public CategoryWeapon(Transform root)
        {
            Init(root,"Card");

            Transform trfm = mCatRoot.transform;

            mLvText = trfm.SafeFind("Status/LvField/Text").GetComponent<UILabel>();
            mDefText = trfm.SafeFind("Status/DefField/Text").GetComponent<UILabel>();
            mMdefText = trfm.SafeFind("Status/MdefField/Text").GetComponent<UILabel>();

            for(int i=0,iend=mSkillTitleText.Length;i<iend;++i){
                mSkillTitleText[i] = trfm.SafeFind("Skill"+(i+1)+"/Heading/Text").GetComponent<UILabel>();
                mSkillText[i] = trfm.SafeFind("Skill"+(i+1)+"/Text").GetComponent<UILabel>();
            }

            mFinalBlowTitleText = trfm.SafeFind("FinalBlow/Heading/Text").GetComponent<UILabel>();
            mFinalBlowText = trfm.SafeFind("FinalBlow/Text").GetComponent<UILabel>();

            mIllustratorNameTran = trfm.SafeFind("IllustratorName");
            mIllustratorNameTranY = mIllustratorNameTran.localPosition.y;
            mIllustratorNameText = mIllustratorNameTran.SafeFind("Text").GetComponent<UILabel>();

            mCvTran = trfm.SafeFind("Cv");
            mCvTranY = mCvTran.localPosition.y;
            mCvText = mCvTran.SafeFind("Text").GetComponent<UILabel>();

            Dismiss(0f);
        }

        public void SetData(CardData cardData,float animLen)
        {
            mLvText.text = cardData.levelNum.ToString();
            mDefText.text = cardData.toughness.ToString();
            mMdefText.text = cardData.toughness.ToString();

            // There are always two slots, whatever the skill count. For a card with one skill,
            // slot 1 gets its name and effect text, and slot 2 keeps only its numbered heading
            // with an empty body.
            for(int i=0,iend=mSkillTitleText.Length,ciLen=cardData.skill.Count;i<iend;++i){
                if(i < ciLen){
                    mSkillTitleText[i].text = "技能"+(i+1)+"："+cardData.skill[i].name;
                    mSkillText[i].text = cardData.skill[i].effectText;
                }else{
                    mSkillTitleText[i].text = "技能"+(i+1)+"：";
                    mSkillText[i].text = string.Empty;
                }
            }

            mIllustratorNameText.text = cardData.illustratorName;
            mCvText.text = cardData.cvName;

            // Called last, so the cost, description and visibility follow the card-specific
            // fields.
            base.SetData(cardData,animLen);
        }
        
        /// <summary>
        /// Does the same fade and resize work as the base Step, and also moves the credit rows by
        /// how far the box grew past its minimum.
        /// </summary>
        public override void Step()
        {
            if(mCategoryAlphaEase.Step())
            {
                float alpha = mCategoryAlphaEase.Get();
                mCategoryUiPanel.alpha = alpha;

                if(alpha==0f)
                {
                    mCatRoot.SetActive(false);
                }
            }
            else if(mDescriptionResized)
            {
                int reqH = mDescriptionText.height + mDescriptionPadV;
                if( mDescriptionMinH < reqH
                    )
                {
                    mDescriptionWidget.height = reqH;
                }
                else
                {
                    mDescriptionWidget.height = mDescriptionMinH;
                }

                // With minimum 135 and new height 174, diffH is -39, so both credit rows sit 39
                // units below their saved Y. When the box is back at its minimum, diffH is 0 and
                // they return to their saved Y.
                int diffH = mDescriptionMinH - mDescriptionWidget.height;
                Vector3 pos = mIllustratorNameTran.localPosition;
                pos.y = mIllustratorNameTranY + diffH;
                mIllustratorNameTran.localPosition = pos;

                pos = mCvTran.localPosition;
                pos.y = mCvTranY + diffH;
                mCvTran.localPosition = pos;

                mDescriptionResized = false;
            }
        }

        public void Dismiss(float animLen)
        {
            base.Dismiss(animLen);
        }

    }//class:CategoryWeapon

    /// <summary>
    /// Binds the Accessory layout and otherwise relies entirely on the base SetData and Dismiss.
    /// </summary>
    class CategoryAccessory : CategoryCardBase
    {

        public CategoryAccessory(Transform root)
        {
            Init(root,"Accessory");

            Dismiss(0f);
        }

        public void SetData(CardData cardData,float animLen)
        {
            base.SetData(cardData,animLen);
        }

        public void Dismiss(float animLen)
        {
            base.Dismiss(animLen);
        }

    }//class:CategoryAccessory

    /// <summary>
    /// Binds the Item layout, which has no cost or buff fields.
    /// </summary>
    class CategoryItem : CategoryCardBase
    {

        public CategoryItem(Transform root)
        {
            Init(root,"Item");

            Dismiss(0f);
        }

        /// <summary>
        /// Repeats the base visibility logic but sets only the description, because the Item layout
        /// has no cost label.
        /// </summary>
        public void SetData(ItemData itemData,float animLen)
        {
            SetDescription(itemData.flavorText);

            if(0f<animLen)
            {
                mCatRoot.SetActive(true);
                mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();
                mAlphaEaseLen = animLen;
            }
            else
            {
                mCategoryAlphaEase.Init(1f);
                mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();
                mCatRoot.SetActive(true);

                mScrollView.SetDragAmount(0f,0f,false);
                mScrollView.SetDragAmount(0f,0f,true);
            }
        }

        public void Dismiss(float animLen)
        {
            base.Dismiss(animLen);
        }

    }//class:CategoryItem


    bool mIsInitialised = false;

    GameObject mCloseBtn;

    UITexture mCardIconL;
    UITexture mCardIconLL;
    Transform mCardIconLTran;

    /// <summary>
    /// Card placeholder texture, loaded from Resources once and shared by all instances through
    /// this static field.
    /// </summary>
    public static Texture mBlankCardTex = null;

    CategoryWeapon mCategoryWeapon;

    GameObject mRootGo;
    Transform mWrapperTran;
    UIWidget mWrapperWidget;
    Transform mRootTran;
    UIWidget mDimmerWidget;
    /// <summary>
    /// Zoom state of the large card icon: 0.01 is resting and 1 is fully zoomed. CardLClicked
    /// accepts a click only when the value is exactly 0.01.
    /// </summary>
    CustomEase.EaseVal mCardIconLEase = new CustomEase.EaseVal(0.01f,null);
    Vector3 mCardIconLOrgPos = Vector3.zero;
    Vector3 mCardIconLOrgScale = Vector3.zero;
    Color mCardIconLLColor = Color.white;
    /// <summary>
    /// Fade state of the extra-large icon: 0.01 is hidden and 1 is fully shown.
    /// </summary>
    CustomEase.EaseVal mCardIconLLEase = new CustomEase.EaseVal(0.01f,null);

    /// <summary>
    /// The category shown by the last SetData. Dismiss and the end of the open animation act on it.
    /// </summary>
    CategoryCardBase mLastCat;
    /// <summary>
    /// Asset name of the current card's large art. Clicks on the large icon are ignored while it is
    /// null or empty.
    /// </summary>
    string mIconLLImg;

    /// <summary>
    /// Window scale; x and y are kept equal by Update. It starts at 0.01, so the window opens from
    /// almost nothing.
    /// </summary>
    Vector3 mRootScale = new Vector3(0.01f,0.01f,1f);
    CustomEase.EaseVal mRootScaleYEase = new CustomEase.EaseVal(0.01f,null);

    Color mDimmerColor = new Color(0f,0f,0f,0f);
    bool mUseAnim = true;

    /// <summary>
    /// Runs its setup once: later calls find mRootGo set and only hide the root.
    /// </summary>
    void Awake()
    {
        if (mRootGo == null)
        {
            // Loaded only when the static field is still null, so later instances reuse the same
            // texture.
            if(mBlankCardTex==null)
                mBlankCardTex = Resources.Load("Menu/card_blank_l",typeof(Texture)) as Texture;

            GameObject systemPanel = GameObject.Find("Camera/SystemPanel");
            mRootTran = systemPanel.transform.Find("MenuCommonMiscStatus");
            mRootGo = mRootTran.gameObject;
            mRootGo.SetActive(true);


            mWrapperTran = mRootTran.SafeFind("Wrapper");
            mWrapperWidget = mWrapperTran.GetComponent<UIWidget>();
            mDimmerWidget = mRootTran.SafeFind("Dimmer").GetComponent<UIWidget>();

            //close btn
            mCloseBtn = mWrapperTran.SafeFind("CloseBtn").gameObject;
            EventListener.Get(mCloseBtn).mOnClick = CloseBtnClicked;


            Transform cardTran = mWrapperTran.SafeFind("CardWrapper");

            mCardIconL = cardTran.SafeFind("CardIconL").GetComponent<UITexture>();
            EventListener.Get(mCardIconL.gameObject).mOnClick = CardLClicked;

            mCardIconLTran = mCardIconL.transform;
            mCardIconLOrgPos = mCardIconLTran.localPosition;
            mCardIconLOrgScale = mCardIconLTran.localScale;

            mCardIconLL = cardTran.SafeFind("CardIconLL").GetComponent<UITexture>();
            // The extra-large icon starts fully transparent. Its alpha comes from mCardIconLLEase.
            mCardIconLLColor = mCardIconLL.color;
            mCardIconLLColor.a = 0f;
            mCardIconLL.color = mCardIconLLColor;
            EventListener.Get(mCardIconLL.gameObject).mOnClick = CardLLClicked;

            mCategoryWeapon = new CategoryWeapon(mWrapperTran);

            // The collapsed scale and the clear dimmer are applied up front, so the first Show
            // animates from the closed state.
            if(mUseAnim)
            {
                mWrapperTran.localScale = mRootScale;
                mDimmerWidget.color = mDimmerColor;
            }
        }
        // Always hidden at the end, so the panel appears only through SetData.
        mRootGo.SetActive(false);
    }

    /// <summary>
    /// Starts the zoom only from the resting value 0.01 with art available, so clicks during a zoom
    /// or while zoomed are ignored.
    /// </summary>
    void CardLClicked(GameObject go)
    {
        if( !string.IsNullOrEmpty(mIconLLImg)
            && mCardIconLEase.Get()==0.01f
        )
        {
            mCardIconLEase.To(1f,0.2f,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
        }
    }

    /// <summary>
    /// Starts fading out the extra-large icon. When the fade reaches 0.01, Update hides it and
    /// starts the zoom back.
    /// </summary>
    void CardLLClicked(GameObject go)
    {
        if(mCardIconLL.gameObject.activeSelf)
        {
            mCardIconLLEase.To(0.01f,0.1f,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
        }
    }

    void CloseBtnClicked(GameObject go)
    {
        Dismiss();
    }

    /// <summary>
    /// Fills the weapon category, sets both card icons and opens the window.
    /// </summary>
    public void SetData(CardData cardData)
    {
        // Unity does not run Awake on a component whose object has never been active, so the first
        // SetData runs the setup itself when mRootGo is still unset.
        if (mRootGo == null)
        {
            Awake();
        }

        mIconLLImg = null;

        // The length 1.3 is only stored here. The category fade-in begins when the window finishes
        // opening.
        mCategoryWeapon.SetData(cardData,1.3f);

        SetCardIcon(cardData.fileIconL);

        mLastCat = mCategoryWeapon;
        mIconLLImg = cardData.fileIconL;
        // The field is passed by reference together with the card's large art name. The null check
        // after construction only logs.
        var callBacker = new TextureAssetCallBack(ref mCardIconLL,mIconLLImg);
        if(callBacker==null)
        {
            Debug.Log("TextureAssetCallBack : create error");
        }

        // Called after every field is set, so the opening frames already show the new card.
        Show();
    }

    /// <summary>
    /// Puts the placeholder on the large icon and then hands the field by reference to
    /// TextureAssetCallBack with the card id. The previous card's art therefore does not remain
    /// while the new one is requested.
    /// </summary>
    private void SetCardIcon(string cardId)
    {
        mCardIconL.mainTexture = mBlankCardTex;

        var callBacker = new TextureAssetCallBack(ref mCardIconL,cardId);
        if(callBacker==null)
        {
            Debug.Log("TextureAssetCallBack : create error");
        }
    }
        
    /// <summary>
    /// Activates the root so that Update runs again, then eases the window scale to 1.
    /// </summary>
    void Show()
    {
        mRootGo.SetActive(true);

        if(mUseAnim)
        {
            mRootScaleYEase.To(1f,0.3f,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.BackOut));
        }
    }

    /// <summary>
    /// The close button handler and external callers both come here.
    /// </summary>
    public void Dismiss()
    {
        if(mUseAnim)
        {
            // Closing starts only from the fully open scale 1, so a close during the opening
            // animation, or a second close, is ignored.
            if(mRootScaleYEase.Get()==1f)
            {
                // The category is hidden at once, and only the window body animates shut.
                mLastCat.Dismiss(0f);

                //Aウインドウボディ
                mRootScaleYEase.To(0.01f,0.3f,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
            }
        }
        else
        {
            // Without animation the panel closes at once, but only if it is showing.
            if(mRootGo.activeSelf)
            {
                mLastCat.Dismiss(0f);

                mRootGo.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(mUseAnim)
        {
            //Aウインドウボディ
            if(mRootScaleYEase.Step())
            {
                // Scale, dimmer and wrapper alpha are all driven from the same ease on each step.
                float evaled = mRootScaleYEase.GetDirectionalProgress();

                mRootScale.y = mRootScale.x = mRootScaleYEase.Get();
                mWrapperTran.localScale = mRootScale;

                // The dimmer peaks at 128/255, about 0.5 opacity, when the window is fully open.
                mDimmerColor.a = 128f/255f * evaled;
                mDimmerWidget.color = mDimmerColor;

                mWrapperWidget.alpha = evaled;

                // The end states are checked by exact comparison with the ease targets 0.01 and 1.
                if(mRootScale.y==0.01f)
                {
                    //終了時には画面を閉じる
                    mRootGo.SetActive(false);
                }
                else if(mRootScale.y==1f)
                {
                    // The window has just finished opening, so the category fade-in starts now.
                    mLastCat.StartAnim();
                }
            }


            //card icons
            if(mCardIconLEase.Step())
            {
                // Scale follows the raw ease value, while position and rotation use the
                // directional progress.
                float orgprog = mCardIconLEase.Get();
                float prog = mCardIconLEase.GetDirectionalProgress();

                // Interpolates from the saved scale toward 1.75. With a saved scale of 1, the
                // value 0.01 gives about 1.0075 and the value 1 gives 1.75.
                Vector3 sc = mCardIconLOrgScale + (Vector3.one*1.75f-mCardIconLOrgScale)*orgprog;
                mCardIconLTran.localScale = sc;
                Vector3 pos = mCardIconLOrgPos + (Vector3.zero-mCardIconLOrgPos)*prog;
                mCardIconLTran.localPosition = pos;
                // Turns the icon up to 90 degrees about the view axis while it moves to the
                // wrapper origin.
                Quaternion rot = Quaternion.AngleAxis(-90f*prog,Vector3.forward);
                mCardIconLTran.localRotation = rot;

                // When the zoom completes, the extra-large icon is activated and faded in.
                if(orgprog==1f)
                {
                    mCardIconLL.gameObject.SetActive(true);
                    mCardIconLLEase.To(1f,0.3f,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoOut));
                }
            }
            else if(mCardIconLLEase.Step())
            {
                // This branch runs only on frames when the zoom ease did not step, so zoom and
                // fade never run on the same frame.
                float orgprog = mCardIconLLEase.Get();
                float prog = mCardIconLLEase.GetDirectionalProgress();

                mCardIconLLColor.a = prog;
                mCardIconLL.color = mCardIconLLColor;

                // When the fade-out completes, the extra-large icon is hidden and the large icon
                // eases back to rest.
                if(orgprog==0.01f)
                {
                    mCardIconLL.gameObject.SetActive(false);
                    mCardIconLEase.To(0.01f,0.2f,new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoOut));
                }
            }
        }//if(mUseAnim)

        // Runs outside the animation check, so the category's fade and resize still advance when
        // mUseAnim is false.
        mCategoryWeapon.Step();
    }
}

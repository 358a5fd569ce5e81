/*
 * Shows the result screen after a card is strengthened (MERG) or made up (AWAKE) by comparing the
 * card data from before and after. Init caches the labels and the reward dialog, and it must run
 * once before Setting. Setting fills the screen and then either starts the gauge animation chain
 * or jumps straight to rewards. Update runs a step machine: per-level gauge fills and level-up
 * animations, an optional skill-up animation, one reward dialog per asset, a story dialog only in
 * AWAKE mode, then an idle wait. A touch skips the running effect, or, once the effect has
 * finished, hands control back to the CardMainController.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//=========================================================================
// カード強化結果表示.
//----------------------
public class ResultBase : MonoBehaviour {
///////////////////////////////////////////////////////////////////////////
/// Debug
//---------------------------------------------------------------
public	int			debugId;

///////////////////////////////////////////////////////////////////////////
// クラス定義
//---------------------------------------------------------------
	/// <summary>画面ステップ</summary>
	private enum STEP : int {
		INVALID = 0,					///< 無効
		LEVEL_UP_CHECK,					///< 演技者レベルアップチェック
		SKILL_UP_CHECK,					///< スキルレベルアップチェック
		STORY_CHECK,					///< ストーリーチェック
		FINISH_STEP,					///< 終了ステップ
		FINISH_WAIT,					///< 終了待機
		LEVEL_UP_ANIM_END_WAIT,			///< 演技者レベルアップアニメーション終了待機
		LEVEL_UP_ANIM_WAIT,				///< 演技者レベルアップアニメーション待機
		SKIL_UP_ANIM_END_WAIT,			///< スキルレベルアップアニメーション終了待機
		SKIL_UP_ANIM_WAIT,				///< スキルレベルアップアニメーション待機
		STORY_DIALOG_WAIT,				///< ストーリーダイアログ待機
		REWARD_CHECK,					///< 報酬チェック
		REWARD_DIALOG_WAIT,				///< 報酬ダイアログ待機
	}

	/// <summary>ゲージの演出方法</summary>
    public enum MODE : int {
		/// <summary>
		/// Set by Setting. Chooses between the gauge chain and an immediate finish, and decides
		/// whether STORY_CHECK is reached after rewards.
		/// </summary>
		MERG = 0,	///< 強化
		AWAKE,		///< 限界解放
    }

	/// <summary>ラベルリストインデックス</summary>
	private enum LABEL_LIST_ID : int {
		/// <summary>
		/// Each value indexes LabelList, so this order must match the order of labelSource in Init.
		/// MAX_LABEL (20) is the array size.
		/// </summary>
		NAME = 0,
		LV_NOW,
		LV_MAX,
		LV_UP,
		PERFORM,
		PERFORM_UP,
		STAMINA,
		STAMINA_UP,
		LOVE_LV,
		LOVE_UP,
		FRIEND_NOW,
		FRIEND_MAX,
		FRIEND_UP,
		SKL_NAME,
		SKL_LV_NOW,
		SKL_LV_MAX,
		SKL_LV_UP,
		SKL_DETAIL,
		LSKL_NAME,
		LSKL_DETAIL,
		MAX_LABEL,
	};
	/// <summary>Gaugeのインデックス</summary>
	private enum GAUGE_EXP : int {
		/// <summary>
		/// Indices into GaugeExpList. In MERG mode only ADD_GAUGE is shown and scaled; in AWAKE
		/// mode only NOW_GAUGE is shown.
		/// </summary>
		NOW_GAUGE = 0,			//現在のレベルゲージ
		ADD_GAUGE,				//強化により増加するゲージ
	};

///////////////////////////////////////////////////////////////////////////
// メンバー変数
//---------------------------------------------------------------
	/// <summary>呼び出し元を通知するオブジェクト</summary>
	public CardMainController		controller;
	/// <summary>ヘッダーフレーム</summary>
	public Transform		HeaderFrame;
	/// <summary>メインフレーム</summary>
	public Transform		MainFrame;
	/// <summary>ストーリー開放ダイアログ</summary>
	public OpenStoryDialogController	OpenStoryDialog;
	/// <summary>カードダイアログ制御</summary>
	public CardDialogCtrl	mCardDialogCtrl;
	/// <summary>タッチイベントを受け取るオブジェクト</summary>
	public BoxCollider		mCardCollider;
	/// <summary>ダイアログ予備オブジェクト</summary>
	public DialogBuilder	m_dialogBuilder;

	/// <summary>タイトルのラベル</summary>
	private UILabel			m_TitleLabel;
	/// <summary>タイトル時のテキスチャ</summary>
	private UITexture		m_TexChara;
	/// <summary>限界解放結果ラベル</summary>
	private UILabel			m_RarityUpLabel;

	/// <summary>
	/// Filled by Init, where index i takes the label found at labelSource[i].
	/// </summary>
	private	UILabel[]				LabelList = new UILabel[(int)LABEL_LIST_ID.MAX_LABEL];

	/// <summary>
	/// Queue of level-up and skill-up animation objects. The head entry is the one shown, and it is
	/// hidden and removed when its animation ends. Setting creates a new list on each run.
	/// </summary>
	private	List<AnimationCallbackCtrl>	m_animationList;

	/// <summary>演出終了処理</summary>
	private bool	mIsFinishByEffect;
	/// <summary>スキップ実行した場合true</summary>
	private bool	mIsSkipByEffect;

	/// <summary>
	/// Snapshots passed to Setting. The labels show after values with up-arrows for the difference
	/// from the before values.
	/// </summary>
	private CardData		mBeforeCard;
	private	CardData		mAfterCard;
	private	bool			mIsStoryOpen;
	private	int				mStoryMemberMstId;
	/// <summary>Levelアップの数値管理用.</summary>
	private	int				kLevelNow;//!< Levelアップの数値管理用.
	// GaugeExpの加算値.
	private TweenScale		mScaleTween;
	/// <summary>
	/// Tween on the header's ToMusicalBtn. Setting rewinds it, and it is played forward when the
	/// effects end, are skipped, or (in AWAKE mode) at once.
	/// </summary>
	private TweenPosition	mPositionTweenByMusical;
	// 現在のMODE
	private MODE			m_Mode;
	/// <summary>
	/// Last gauge sound started, kept so the following callbacks or a skip can stop it. It is null
	/// until a sound has been played.
	/// </summary>
	private	System.Nullable<CriAtomExPlayback>	m_CriAtomExPlayback;

	/// <summary>
	/// Indexed by GAUGE_EXP, so it needs at least two entries.
	/// </summary>
	public	Transform[]		GaugeExpList;		//!< Gaugeのリスト

	/// <summary>
	/// The list given to Setting. The reward steps remove each shown asset, and each entry left
	/// empty, from this same list object.
	/// </summary>
	List<OrderData.ResultRewardData>	result_reward_list;
	OrderData.ResultRewardData			current_reward_data;
	/// <summary>
	/// The entry and asset in the dialog that is open now. REWARD_DIALOG_WAIT removes this asset
	/// once the dialog closes.
	/// </summary>
	AssetData.Asset						current_reward_item;

	// 現在の処理ステップ.
	private	STEP			m_step = STEP.INVALID;
	// ダイアログまでの間に再生する必要のあるアニメーション.
	private	Animation		m_obsAnime;

///////////////////////////////////////////////////////////////////////////
/// パブリック関数
//---------------------------------------------------------------
	/// <summary>初期化</summary>
	public void Init() {
		// Header部分.
		m_TitleLabel = HeaderFrame.SafeFind("TitleFrame/NameLabel").GetSafeComponent<UILabel>();

		// Main部分.
		// カードの情報.
		m_TexChara = MainFrame.SafeFind("CardFrame/Card/TexChara").GetSafeComponent<UITexture>();
		m_RarityUpLabel = MainFrame.SafeFind("InfoFrame/NameFrame/UpFrameLabel/UpValueLabel").GetSafeComponent<UILabel>();

		// The add gauge's scale tween animates the exp fill on x. Update treats this tween being
		// disabled as the end of a fill.
		mScaleTween = GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE].GetComponent<TweenScale>();
		mPositionTweenByMusical = HeaderFrame.FindChild("ToMusicalBtn").GetComponent<TweenPosition>();


		m_dialogBuilder.SearchBasicComponent(true);
        // The true argument includes inactive buttons, so the dialog's buttons are registered even
        // though its parts are hidden below.
        UIButtonCustom[] btns = m_dialogBuilder.transform.transform.GetComponentsInChildren<UIButtonCustom>(true);
        for (int i = 0; i < btns.Length; i++) {
            m_dialogBuilder.AddComponentHash<UIButtonCustom>( btns[i] );
        }
		m_dialogBuilder.Setting();
		// The decide button only closes the dialog. REWARD_DIALOG_WAIT notices the closed dialog
		// and moves on to the next reward.
		EventDelegate.Set(m_dialogBuilder.AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgRewardEnd);
		// The parts stay hidden until REWARD_CHECK has a reward to show.
		m_dialogBuilder.PartsAllActive(false);

		string[] labelSource = new string[] {
			"NameFrame/NameLabel",
			"DetailFrame/LvFrame/LvLabelBase/NowLabel", "DetailFrame/LvFrame/LvLabelBase/MaxLabel",
			"DetailFrame/LvFrame/LvLabelBase/UpFrameLabel/UpValueLabel",
			"DetailFrame/StatusFrame/PerformBaseFrame/LabelValue",
			"DetailFrame/StatusFrame/PerformBaseFrame/UpFrameLabel/UpValueLabel",
			"DetailFrame/StatusFrame/StaminaBaseFrame/LabelValue",
			"DetailFrame/StatusFrame/StaminaBaseFrame/UpFrameLabel/UpValueLabel",
			"DetailFrame/CommFrame/LoveLvBase/LvLabel",
			"DetailFrame/CommFrame/LoveLvBase/UpFrameLabel/UpValueLabel",
			"DetailFrame/CommFrame/FriendLvBase/NowLabel", "DetailFrame/CommFrame/FriendLvBase/MaxLabel",
			"DetailFrame/CommFrame/FriendLvBase/UpFrameLabel/UpValueLabel",
			"DetailFrame/SklFrame/NameLabel",
			"DetailFrame/SklFrame/LvLabelBase/NowLabel", "DetailFrame/SklFrame/LvLabelBase/MaxLabel",
			"DetailFrame/SklFrame/LvLabelBase/UpFrameLabel/UpValueLabel",
			"DetailFrame/SklFrame/EfctLabel",
			"DetailFrame/LeaderSklFrame/NameLabel",
			"DetailFrame/LeaderSklFrame/EfctLabel",
		};
		Transform	InfoFrame = MainFrame.FindChild("InfoFrame");
		// Adding a label needs both an enum value and a path at the same position, or the wrong
		// UILabel is cached.
		for (int i=0; i<LabelList.Length; ++i) {
			LabelList[i] = InfoFrame.FindChild(labelSource[i]).GetComponent<UILabel>();
		}
        Transform tr = this.transform.FindChild("CardDetailDisp");
        CardDetailDisp cardDetailDisp = tr.GetComponent<CardDetailDisp>();
        cardDetailDisp.InitHierarchy(CardDetailDisp.DetailType.DEFAULT);
	}

	/// <summary>
	/// After switching the sprite name, resizes the widget to the atlas entry's own width and
	/// height so the new sprite is not drawn at the old size.
	/// </summary>
	private void ChangeSprite( UISprite spr_, string name_ ) {
		spr_.spriteName = name_;
		UISpriteData data = spr_.GetAtlasSprite();
		spr_.width = data.width;
		spr_.height = data.height;
	}

	/// <summary>設定を行う</summary>
	/// <param name="_mode"> 画面の種類.</param>
	/// <param name="_beforeCardData"> 編集前のカード情報.</param>
	/// <param name="_afterCardData"> 編集後のカード情報.</param>
	/// <param name="reward_data"> 編集を行ったときに配布される報酬請求データ.</param>
	/// <param name="storyMemberMstId"> ストーリー解放管理.</param>
	/// <param name="isStoryOpen"> ストーリー解放確認.</param>
	public void Setting(MODE _mode, CardData _beforeCardData, CardData _afterCardData, List<OrderData.ResultRewardData> reward_data, bool isStoryOpen=false, int storyMemberMstId=0 ) {
		m_Mode = _mode;
		mIsFinishByEffect = false;
		mIsSkipByEffect = false;

		// イベントが終了する毎に再実行するイベントを管理するリスト.
		m_animationList = new List<AnimationCallbackCtrl>();

		mBeforeCard = _beforeCardData;
		mAfterCard = _afterCardData;
		// kLevelNow starts at the before level. OnActiveGaugeAnimCallback increments it before
		// each fill, so the first fill is for the next level.
		kLevelNow = _beforeCardData.levelNum;
		mIsStoryOpen = isStoryOpen;
		mStoryMemberMstId = storyMemberMstId;

		// Rewinds the button tween so it can play forward again on this run.
		mPositionTweenByMusical.ResetToBeginning();

		// 強化・限界解放完了時のタッチイベントを有効にする
		BoxCollider collider = this.gameObject.GetComponent<BoxCollider>();
		// This object's collider is what receives OnPress. It is re-enabled on every Setting and
		// turned off again once the effect ends or is skipped.
		collider.enabled = true;

		// 事象毎のイベント実行順序.
		// 1). 演出者(強化の場合はExp, 限界解放の場合はレアリティ)を上げる説明エフェクト
		// 2). スキルエフェクト
		// 3). エフェクトが終了した際に未読では無いストーリーがある場合は再生する.

		// 演出者(限界解放の場合はレアリティ)を上げる説明エフェクト.
		CardData.Skill skill = null;
		CardData.LeaderSkill leaderSkill = null;
		// Only the first skill and leader skill are read. Each stays null when its list is null or
		// empty.
		if( _afterCardData.skill != null && _afterCardData.skill.Count > 0 ) {
			skill = _afterCardData.skill[0];
		}
		if( _afterCardData.leaderSkill != null && _afterCardData.leaderSkill.Count > 0 ) {
			leaderSkill = _afterCardData.leaderSkill[0];
		}

        
		string		LabelBuffLevelNow = null;
		string		LabelBuffLevelMax = null;
		string		LabelBuffPerform = null;
		string		LabelBuffPerformUp = null;
		string		LabelBuffStamina = null;
		string		LabelBuffStaminaUp = null;

		string		LabelSklName = string.Empty;
		string		LabelSklLevelNow = "--";
		string		LabelSklLevelMax = "--";
		string		LabelSklLevelUp = "--";
		string		LabelSklDetail = "---";
		
        //カード詳細の表示
        Transform tr = this.transform.FindChild("CardDetailDisp");
        CardDetailDisp cardDetailDisp = tr.GetComponent<CardDetailDisp>();
        cardDetailDisp.Setting(_afterCardData, null);

        switch (m_Mode) {
		// Labels start from the before values compared with themselves, so every up-arrow is
		// hidden. They then rise level by level as the level-up animations end.
		case MODE.MERG:
			m_TitleLabel.text = "練習結果";

			// レアリティアップラベルは非表示にしておく.
			m_RarityUpLabel.parent.gameObject.SetActive(false);

			LabelBuffLevelNow = _beforeCardData.levelNum.ToString();
			LabelBuffLevelMax = string.Empty;
			LabelBuffPerform = _beforeCardData.performance.ToString();
			LabelBuffPerformUp = string.Empty;
			LabelBuffStamina = _beforeCardData.toughness.ToString();
			LabelBuffStaminaUp = string.Empty;

			if(skill != null) {
				LabelSklName = skill.name;
				LabelSklLevelNow = _beforeCardData.skill[0].level.ToString();
				LabelSklLevelMax = skill.max_lv.ToString();
				LabelSklLevelUp = string.Empty;
				LabelSklDetail = skill.effectText;
			}

			// 開始時点でゲージは空にする.
			this.GaugeExpList[(int)GAUGE_EXP.NOW_GAUGE].gameObject.SetActive(false);
			this.GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE].gameObject.SetActive(true);
			// Starts the first gauge fill. This call also sets m_step to LEVEL_UP_CHECK or
			// SKILL_UP_CHECK.
			OnActiveGaugeAnimCallback();

			if(this.mCardCollider != null) {
				// 練習結果画面のタッチイベントを無効にする.
				this.mCardCollider.enabled = false;
			}

			// ラベル変更.
			UpdateParameter(mBeforeCard, mBeforeCard);
			break;
		// AWAKE has no gauge chain. The effect is flagged finished at once, so a touch goes
		// straight to OnPressDecide's hand-back branch, and the labels compare after against
		// before right away.
		case MODE.AWAKE:
			// 強化結果画面と違い、レアリティ変更の演出は無いので
			// 遷移すると同時に演出は終了したものとして扱う.
			m_TitleLabel.text = "MAKE UP 結果";

			LabelBuffLevelNow = _afterCardData.levelNum.ToString();
			LabelBuffLevelMax = "---";
			LabelBuffPerform = _afterCardData.performance.ToString();
			LabelBuffPerformUp = "-------";
			LabelBuffStamina = _afterCardData.toughness.ToString();
			LabelBuffStaminaUp = "-------";

			if(skill != null) {
				LabelSklName = skill.name;
				LabelSklLevelNow = skill.level.ToString();
				LabelSklLevelMax = skill.max_lv.ToString();
				LabelSklDetail = skill.effectText;
			}
			mPositionTweenByMusical.PlayForward();

			// 限界解放は演出が無いので終了.
			mIsFinishByEffect = true;

			this.GaugeExpList[(int)GAUGE_EXP.NOW_GAUGE].gameObject.SetActive(true);
			this.GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE].gameObject.SetActive(false);

			// After rewards, make-up mode goes on to STORY_CHECK, while strengthening mode never
			// reaches the story: after its rewards it goes to FINISH_STEP.
			m_step = STEP.REWARD_CHECK;

			if(this.mCardCollider != null) {
				// 限界解放画面のタッチイベントを無効にする.
				this.mCardCollider.enabled = false;
			}

			// ラベル変更.
			UpdateParameter(mAfterCard, mBeforeCard);
			break;
		}

		// Stored after the mode switch. The steps that read it run in Update from the next frame
		// on.
		result_reward_list = reward_data;
	}

	/// <summary>
	/// Shows the head of the queue again when the object is re-enabled while an animation is
	/// pending. The list is created in Setting, so Setting has to run before the object is first
	/// enabled.
	/// </summary>
	private void	OnEnable() {
		if( m_animationList.Count > 0 ) {
			Debug.Log("exec animation");
			m_animationList[ 0 ].gameObject.SetActive(true);
		}
	}

	//毎フレーム呼ばれ処理をするよ
	private void Update() {
		// Each case advances at most one step per frame. INVALID, LEVEL_UP_ANIM_WAIT and
		// SKIL_UP_ANIM_WAIT have no case, so leaving them relies on callbacks that set m_step.
		switch( m_step ) {
		case STEP.LEVEL_UP_CHECK:
			// The full-level fill has ended, so the level-up animation starts and its Animation is
			// polled next.
			if( !this.mScaleTween.enabled ) {
				m_step = STEP.LEVEL_UP_ANIM_END_WAIT;
				m_obsAnime = OnFinishGaugeAnimCallcack();
			}
			break;
		case STEP.LEVEL_UP_ANIM_END_WAIT:
			// When CharaLevelUp stops playing, OnFinishedAnimationCallback dequeues it and starts
			// the next gauge fill.
			if( !m_obsAnime.isPlaying ) {
				m_step = STEP.LEVEL_UP_ANIM_WAIT;
				OnFinishedAnimationCallback();
			}
			break;
		case STEP.SKILL_UP_CHECK:
			if( !this.mScaleTween.enabled ) {
				m_step = STEP.SKIL_UP_ANIM_END_WAIT;
				// When a card has no skill, OnEndGaugeAnimCallback itself moves the step to
				// REWARD_CHECK, which overrides the step set just above.
				m_obsAnime = OnEndGaugeAnimCallback();
			}
			break;
		case STEP.SKIL_UP_ANIM_END_WAIT:
			// 演出が ない時は m_obsAnime が null になることがある.
			if( m_obsAnime == null || !m_obsAnime.isPlaying ) {
				m_step = STEP.SKIL_UP_ANIM_WAIT;
				OnEndSkillUpAnimCallback();
			}
			break;
		// Reached only from REWARD_CHECK in AWAKE mode, after all rewards have been shown.
		case STEP.STORY_CHECK:
			// ストーリー開放が続いたらいたら再生
			if( this.mIsStoryOpen ) {
				// 未読がある場合は再生.
				MasterData.StoryMember story = Singleton<MasterStatus>.GetInstance().GetStoryMember( mStoryMemberMstId );
				if( story != null ) {
					OpenStoryDialog.OpenDialog( DramaData.STORY_TYPE.MEMBER, story.flavor_text, true, true );
					// 閉じてから次シーンへ
					EventDelegate	callback = new EventDelegate();
					// The finish callback is bound by method name, so renaming MoveDrama breaks
					// the jump to the story scene.
					callback.Set( this, "MoveDrama" );
					OpenStoryDialog.m_finishCallback	= callback;
					// ロック状態更新を呼びます
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true);

					// ダイアログ処理が終了するのを待機するステップへ.
					m_step = STEP.STORY_DIALOG_WAIT;
				} else {
					// 未読が無い場合は通り抜ける.
					m_step = STEP.FINISH_STEP;
				}
			} else {
				m_step = STEP.FINISH_STEP;
			}
			break;
		// Waits until both the dialog is closed and the badge request has finished before
		// refreshing the footer badges.
		case STEP.STORY_DIALOG_WAIT:
			// ダイアログ処理が終了するまで待機.
			if( !OpenStoryDialog.isActive && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ) {
				// フッタのバッジを更新
				controller.menuDisp.FooterBadgeCheck();
				m_step = STEP.FINISH_STEP;
			}
			break;
		// Marks the effects as finished so a touch reaches OnPressDecide's hand-back branch. If
		// any reward entries remain it returns to REWARD_CHECK; otherwise it rests in FINISH_WAIT.
		case STEP.FINISH_STEP:
			
			if(this.mCardCollider != null) {
				// 演出が終了したのでタッチイベントを再度有効にする.
				this.mCardCollider.enabled = true;
			}
			mIsFinishByEffect = true;
			if( result_reward_list != null && result_reward_list.Count > 0 ) {
				m_step = STEP.REWARD_CHECK;
			} else {
				// 報酬が無い場合は処理終了時は待機ステップへ.
				m_step = STEP.FINISH_WAIT;
			}
			break;
		case STEP.FINISH_WAIT:
			// 演出が終了したので待機
			break;

		// Does nothing while a dialog is open. Otherwise it shows the first asset of the first
		// entry that has any, and entries with empty asset lists are passed over. Example:
		// [A:{x,y}, B:{z}] shows x, then y, then z, one dialog each.
		case STEP.REWARD_CHECK:
			if( m_dialogBuilder != null && !m_dialogBuilder.IsOpen() ) {
				current_reward_data = null;
				current_reward_item = null;
				if( result_reward_list != null && result_reward_list.Count > 0 ) {
					//ループで取り出し
					foreach (OrderData.ResultRewardData data in result_reward_list) {
						foreach (AssetData.Asset asset in data.assetList) {
							current_reward_data = data;
							current_reward_item = asset;
							// Breaking after the first element means only the head asset of the
							// entry is taken.
							break;
						}
						if( current_reward_data != null && current_reward_item != null ) {
							break;
						}
					}
					if( current_reward_data != null && current_reward_item != null ) {
						m_dialogBuilder.PartsAllActive(true);
						m_dialogBuilder.ChangeLabel("TitleBaseLabel", current_reward_data.message);
						m_dialogBuilder.ChangeTexture("DispItemIconTex", current_reward_item.fileIconS);
						// The item line is the asset name, a multiplication sign, and assetNum.
						m_dialogBuilder.ChangeLabel("DispItemNameLabel", current_reward_item.assetName + "×" + current_reward_item.assetNum);
						m_dialogBuilder.Open();
						m_step = STEP.REWARD_DIALOG_WAIT;
					} else {
						// With nothing left to show, AWAKE mode goes on to the story check and
						// MERG mode goes on to FINISH_STEP.
						if (m_Mode == MODE.AWAKE) {
							m_step = STEP.STORY_CHECK;
						} else {
							m_step = STEP.FINISH_STEP;
						}
					}
				} else {
					if (m_Mode == MODE.AWAKE) {
						m_step = STEP.STORY_CHECK;
					} else {
						m_step = STEP.FINISH_STEP;
					}
				}
			}
			break;
		case STEP.REWARD_DIALOG_WAIT:
			// Once the decide button has closed the dialog, this drops the shown asset, then the
			// entry if it is now empty, so the next REWARD_CHECK picks the following asset.
			if( m_dialogBuilder != null && !m_dialogBuilder.IsOpen() ) {
				if( current_reward_data != null ) {
					current_reward_data.assetList.Remove( current_reward_item );
					if( current_reward_data.assetList.Count == 0 ) {
						result_reward_list.Remove( current_reward_data );
					}
				}
				m_step = STEP.REWARD_CHECK;
			}
			break;
		}
	}

///////////////////////////////////////////////////////////////////////////
//
///////////////////////////////////////////////////////////////////////////
	public void	MoveDrama() {
		// 気持ちの話ができるシーンへ飛ばす
		EventStoryViewController.StoryType = DramaData.STORY_TYPE.MEMBER;
		// Static fields carry the story type and id to the EVENT_STORY_VIEW scene that is loaded
		// next.
		EventStoryViewController.StoryID = mStoryMemberMstId;
		controller.menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
	}
	
	/// <summary>
	/// Acts only while the effect is running and has not been skipped, so OnPressDecide takes its
	/// skip branch. The collider is then turned off so further presses are not received.
	/// </summary>
	public void OnPress(bool isDown) {
		if (mIsFinishByEffect || mIsSkipByEffect || ((int)m_step<0)) {
            return;
        }
		OnPressDecide();

        // 強化・限界解放完了時のタッチイベントを無効にする
        BoxCollider collider = this.gameObject.GetComponent<BoxCollider>();
        collider.enabled = false;
    }

	public void OnPressMusical() {
		controller.menuDisp.SetChangeMusicSel(false);
	}

	private void PositiveCallback() {
		// Run when the max-parameter message is confirmed; returns the controller to
		// MERG_BASE_TOP.
		controller.Mode = CardMainController.MODE.MERG_BASE_TOP;
	}

	/// <summary>
	/// After the effects, hands control back to CardMainController by mode, or shows a message when
	/// the after card's parameters are at max. During the effects, it jumps once to the final
	/// state.
	/// </summary>
	public void OnPressDecide() {
		//演出中ではない場合はCardMainControllerに処理をまわす
		if (mIsFinishByEffect) {
			// The two message texts differ only by whether the card has a skill enabled.
			if( mAfterCard.isMaxParameter ) {
				string effect;
				if( mAfterCard.isSkillEnable ) {
					effect = "演員和技能的Ｌｖ已為ＭＡＸ。\n無法強化。\n請從選擇畫面選擇要強化的演員";
				} else {
					effect = "演員和技能的Ｌｖ已為ＭＡＸ。\n無法進行強化。\n請從選擇畫面選擇要強化的演員";
				}
				mCardDialogCtrl.OpenMessagePositive( "強化ＭＡＸ", effect );
				mCardDialogCtrl.SetPositiveCallback( PositiveCallback );
			} else {
				switch (m_Mode) {
				case MODE.MERG:
					controller.Mode = CardMainController.MODE.MERG_MAIN;
					break;
				case MODE.AWAKE:
					controller.Mode = CardMainController.MODE.AWAKE_MAIN;
					break;
				default:
					Debug.LogError( "OnPressDecide : unknown mMode" );
					Debug.Break();
					break;
				}
			}
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
		} else if( !mIsSkipByEffect ) {
			// 演出中は演出スキップをする.
			Transform	CharaLevelUp = this.transform.SafeFind("CharaLevelUp");
			CharaLevelUp.gameObject.SetActive(false);
			Transform	SkillLevelUp = this.transform.SafeFind("SkillLevelUp");
			SkillLevelUp.gameObject.SetActive(false);
			
			// ScaleTweenを止める.
			mScaleTween.enabled = false;
			// サウンドを止める.
			if (m_CriAtomExPlayback != null) {
				m_CriAtomExPlayback.Value.Stop();
			}

			// LeveUp演出終了.
			this.GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE].transform.localScale = new Vector3((float)mAfterCard.expNum/(float)mAfterCard.expMax, 1.0f, 1.0f);

			// ラベル変更.
			UpdateParameter(mAfterCard, mBeforeCard);

			// オープン.
			mPositionTweenByMusical.PlayForward();

			// skip設定.
			mIsSkipByEffect = true;
			// Skipping bypasses the remaining level-up and skill-up steps, but rewards are still
			// shown. mIsSkipByEffect keeps this branch from running twice.
			m_step = STEP.REWARD_CHECK;
		}
	}

///////////////////////////////////////////////////////////////////////////
/// プライベート関数
//---------------------------------------------------------------
	/// <summary>実行した時点での数値でラベルを更新する</summary>
	private void UpdateParameter(CardData afterCard, CardData beforeCard, bool isSkill = true) {
		// ベースステータスの更新.
		int		baseLevelAdd = afterCard.levelNum - beforeCard.levelNum;
		// イベントボーナスは無くしたので非表示.
		MainFrame.FindChild("InfoFrame/DetailFrame/StatusFrame/EventBonusFrame").gameObject.SetActive(false);

		// Each stat label shows the after value. Its up-arrow parent shows "↑ n" only when after
		// minus before is positive and is hidden otherwise; for example, performance 1200 before
		// and 1350 after shows "↑ 150". The event bonus frame is hidden on every call.
		LabelList[(int)LABEL_LIST_ID.LV_NOW].text = afterCard.levelNum.ToString();
		if( baseLevelAdd > 0 ) {
			LabelList[(int)LABEL_LIST_ID.LV_UP].text = "↑ " + baseLevelAdd;
			LabelList[(int)LABEL_LIST_ID.LV_UP].transform.parent.gameObject.SetActive(true);
		} else {
			LabelList[(int)LABEL_LIST_ID.LV_UP].transform.parent.gameObject.SetActive(false);
		}

		int		baseMaxLevelUp = afterCard.levelMax - beforeCard.levelMax;
		LabelList[(int)LABEL_LIST_ID.LV_MAX].text = afterCard.levelMax.ToString();
		if( baseMaxLevelUp > 0 ) {
			// The colour is set only when the max level rose, and no later call resets it.
			LabelList[(int)LABEL_LIST_ID.LV_MAX].color = new Color32(255, 175, 54, 255);
		}

		int		basePerformAdd = afterCard.performance - beforeCard.performance;
		LabelList[(int)LABEL_LIST_ID.PERFORM].text = afterCard.performance.ToString();
		if( basePerformAdd > 0 ) {
			LabelList[(int)LABEL_LIST_ID.PERFORM_UP].text = "↑ " + basePerformAdd;
			LabelList[(int)LABEL_LIST_ID.PERFORM_UP].transform.parent.gameObject.SetActive(true);
		} else {
			LabelList[(int)LABEL_LIST_ID.PERFORM_UP].transform.parent.gameObject.SetActive(false);
		}

		int		baseStaminaAdd = afterCard.toughness - beforeCard.toughness;
		LabelList[(int)LABEL_LIST_ID.STAMINA].text = afterCard.toughness.ToString();
		if( baseStaminaAdd > 0 ) {
			LabelList[(int)LABEL_LIST_ID.STAMINA_UP].text = "↑ " + baseStaminaAdd;
			LabelList[(int)LABEL_LIST_ID.STAMINA_UP].transform.parent.gameObject.SetActive(true);
		} else {
			LabelList[(int)LABEL_LIST_ID.STAMINA_UP].transform.parent.gameObject.SetActive(false);
		}

		// カードスキルのステータスアップ.
		if( afterCard.isSkillEnable && beforeCard.isSkillEnable ) {
			// Skill rows change only when both cards have an enabled skill, using skill[0] of
			// each. When isSkill is false the skill arrow stays hidden, which is how the
			// intermediate-level updates call this.
			int		sklLevelAdd = afterCard.skill[0].level - beforeCard.skill[0].level;
			LabelList[(int)LABEL_LIST_ID.SKL_LV_NOW].text = afterCard.skill[0].level.ToString();
			LabelList[(int)LABEL_LIST_ID.SKL_DETAIL].text = afterCard.skill[0].effectText;
			if( sklLevelAdd > 0 && isSkill ) {
				LabelList[(int)LABEL_LIST_ID.SKL_LV_UP].text = "↑ " + sklLevelAdd;
				LabelList[(int)LABEL_LIST_ID.SKL_LV_UP].transform.parent.gameObject.SetActive(true);
			} else {
				LabelList[(int)LABEL_LIST_ID.SKL_LV_UP].transform.parent.gameObject.SetActive(false);
			}
		}
	}

	// ゲージの演出開始時のコールバック.
	public	void		OnActiveGaugeAnimCallback() {
		// ゲージは0%なのでレベルはひとつすすめておく.
		kLevelNow++;

		EventDelegate callback = new EventDelegate(this, "OnFinishGaugeAnimCallcack");
		mScaleTween.RemoveOnFinished(callback);

		float	LevelUpAniLength = 0;

		// Example: with a before level of 3 and an after level of 5, the first two calls give
		// kLevelNow 4 and 5, each a full fill followed by a level-up animation. The third call
		// gives 6, which exceeds 5, so the gauge fills only partly and the skill step follows.
		// With no level gained, the first call already takes the partial branch.
		if( mAfterCard.levelNum >= kLevelNow ) {
			// スケールをレベルマックスで固定.
			LevelUpAniLength = 1.0f;
			// テイム終了時のコールバック設定.
			m_step = STEP.LEVEL_UP_CHECK;
		} else {
			// ここでスキルレベルアップのチェックをしても、コールバックが来なくなることがあるので
			// アニメーションタイムに差し込んでやる必要がある.
			callback = new EventDelegate(this, "OnEndGaugeAnimCallback");

			// スケールを演技者レベルのRateに合わせて設定する.
			MasterData.CardGrowType growType = GetCardGrowType(mBeforeCard.growType, kLevelNow);
			// A missing grow type or an exp of 0 gives an empty gauge instead of a division by
			// zero; for example, expNum 250 over exp 1000 fills to 0.25.
			LevelUpAniLength = (growType != null && growType.exp > 0) ? ((float)mAfterCard.expNum/(float)growType.exp) : 0.0f;

			// テイム終了時のコールバック設定.
			m_step = STEP.SKILL_UP_CHECK;
		}

		// Every fill restarts from x 0, so each level's gauge animates from empty.
		mScaleTween.from = new Vector3(0.0f, 1.0f, 1.0f);
		mScaleTween.to = new Vector3( LevelUpAniLength, 1.0f, 1.0f );
		mScaleTween.ResetToBeginning();
		mScaleTween.PlayForward();

		// Kept so the following callbacks or a skip can stop this sound.
		m_CriAtomExPlayback = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05", false);
	}

	// ゲージの演出終了時のコールバック.レベルアップ演出を行う.
	public	Animation	OnFinishGaugeAnimCallcack() {
		// ゲージの演出が終了したので、次の演出がある場合はここで開始する.
		if (m_CriAtomExPlayback != null) {
			m_CriAtomExPlayback.Value.Stop();
		}

		// Labels show the card grown to kLevelNow with the skill arrow hidden, so the stats climb
		// one level per animation.
		CardData		levelGrowAfterCard = MergGrowCardData(mBeforeCard, kLevelNow);
		UpdateParameter(levelGrowAfterCard, mBeforeCard, false);

		AnimationCallbackCtrl	CharaLevelUp = this.transform.SafeFind("CharaLevelUp").GetSafeComponent<AnimationCallbackCtrl>();
		
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_10", false);
		// アニメーションを再生
		CharaLevelUp.gameObject.SetActive(true);
		// Queued so OnFinishedAnimationCallback can hide and dequeue it. The returned Animation is
		// what Update polls.
		m_animationList.Add( CharaLevelUp );

		return CharaLevelUp.transform.GetComponent<Animation>();;
	}

	/// <summary>
	/// Runs after each level-up animation: dequeues the head and shows the next entry if one
	/// remains, or else starts the next gauge fill. If an entry remains, m_step stays
	/// LEVEL_UP_ANIM_WAIT, which Update does not handle.
	/// </summary>
	public	void		OnFinishedAnimationCallback() {
		//サウンドが止まっていない場合は止める(スキップされた場合のために)
		if (m_CriAtomExPlayback != null) {
			m_CriAtomExPlayback.Value.Stop();
		}

		//アニメーションが終了するたびに再生したリストから一端先頭を取り除く.
		if( m_animationList.Count > 0 ) {
			m_animationList[ 0 ].gameObject.SetActive(false);
			m_animationList.RemoveAt(0);
		}

		//リスト内にまだ再生すべきアニメーションが残っている場合は再生する.
		if( m_animationList.Count > 0 ) {
			Debug.Log("exec animation");
			m_animationList[ 0 ].gameObject.SetActive(true);
		} else {
			OnActiveGaugeAnimCallback();
		}
	}

	/// <summary>コールバック値返却.</summary>
	public	Animation		OnEndGaugeAnimCallback() {
		//サウンドが止まっていない場合は止める(スキップされた場合のために)
		if (m_CriAtomExPlayback != null) {
			m_CriAtomExPlayback.Value.Stop();
		}

		// Without a skill on either card, the skill step is finished here and null is returned. By
		// then the step has already moved to REWARD_CHECK.
		if( mAfterCard.skill == null || mAfterCard.skill.Count <= 0
		 || mBeforeCard.skill == null || mBeforeCard.skill.Count <= 0 ) {
			// スキル持ってない.
			OnEndSkillUpAnimCallback();
			return null;
		}

		// スキルレベルが上がるカードでゲージが1段階で終了するカードは
		// ここで一段階上げておかないと、ずっと上がらなくなるので損する.
		int		skillLevelAdd = mAfterCard.skill[0].level - mBeforeCard.skill[0].level;
		// On a skill level gain, the labels jump to the final after card, and the SkillLevelUp
		// animation is queued and returned for Update to poll. No gain returns null, which
		// SKIL_UP_ANIM_END_WAIT treats as done on the next frame.
		if( skillLevelAdd > 0 ) {
			UpdateParameter(mAfterCard, mBeforeCard);

			AnimationCallbackCtrl	SkillLevelUp = this.transform.SafeFind("SkillLevelUp").GetSafeComponent<AnimationCallbackCtrl>();

			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_10", false);
			// アニメーションを再生.
			SkillLevelUp.gameObject.SetActive(true);
			m_animationList.Add( SkillLevelUp );

			return SkillLevelUp.transform.GetComponent<Animation>();;
		}

		return null;
	}

	/// <summary>
	/// Ends the effect: opens the musical button, moves to rewards, and turns off this object's
	/// collider so OnPress no longer fires. It also dequeues the finished head animation and shows
	/// the next one if any.
	/// </summary>
	private	void		OnEndSkillUpAnimCallback() {
		// オープン.
		mPositionTweenByMusical.PlayForward();
		m_step = STEP.REWARD_CHECK;

		// 強化・限界解放完了時のタッチイベントを無効にする
		BoxCollider collider = this.gameObject.GetComponent<BoxCollider>();
		collider.enabled = false;

		//アニメーションが終了するたびに再生したリストから一端先頭を取り除く.
		if( m_animationList.Count > 0 ) {
			m_animationList[ 0 ].gameObject.SetActive(false);
			m_animationList.RemoveAt(0);
		}

		//リスト内にまだ再生すべきアニメーションが残っている場合は再生する.
		if( m_animationList.Count > 0 ) {
			Debug.Log("exec animation");
			m_animationList[ 0 ].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Bound to the decide button in Init. Closing the dialog is what REWARD_DIALOG_WAIT waits for.
	/// </summary>
	private	void	OnClickDlgRewardEnd()
	{
		m_dialogBuilder.Close();
	}

///////////////////////////////////////////////////////////////////////////
// ユーティリティ
//---------------------------------------------------------------
	/** 成長グループ情報取得 */
	private static MasterData.CardGrowType GetCardGrowType(int _type, int _level)
	{
		//成長グループを取得
		if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost) {
			// ダミーデータ
			MasterData.CardGrowType	dummy = new MasterData.CardGrowType();
			// Used when there is no session key or isNoHost is set. Only exp is filled in.
			dummy.exp = 10000;
			return dummy;
		}

		// Otherwise the grow type comes from master data for this growth group and level.
		return Singleton<MasterStatus>.GetInstance().GetCardGrowType(_type, _level);
	}

	/** 練習データの計算 */
	private static CardData MergGrowCardData(CardData target, int levelNow)
	{
		// Same condition as GetCardGrowType: in that case a card is built by adding levelNow to
		// the target's level, performance and toughness.
		if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost) {
			// ダミーデータ
			CardData	dummy = new CardData();
			dummy.levelNum   = target.levelNum + levelNow;
			dummy.levelMax   = target.levelMax;
			dummy.performance = target.performance + levelNow;
			dummy.toughness  = target.toughness + levelNow;
			return dummy;
		}

		// Otherwise the grown card is computed from the target's master id, levelNow and the
		// target's limitNum.
		CardData	data = CardMainCalcUtil.MergGrowCardData(target.mstId, levelNow, target.limitNum);
		return data;
	}
}

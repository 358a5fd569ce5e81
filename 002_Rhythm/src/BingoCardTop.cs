//
//	「ビンゴカードメニュー」トップ画面
//
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds one panel per entry in the user's bingo card list and lays them out as pages
/// BINGO_CARD_PANEL_WIDTH apart. It keeps the scroll panel, the pager frame, the arrow buttons and
/// the parent's current card in step, whether the page changes by dragging (OnFinishedCentering) or
/// by the arrow tween (OnFinishedTween). Awake must run before Initialize, because Initialize uses
/// the table and scroll panel found there.
/// </summary>
public class BingoCardTop : MonoBehaviour
{
	// ビンゴカード１枚の横サイズ
	const int BINGO_CARD_PANEL_WIDTH = 954;

	//===========================================================-
	// ローカル変数
	//===========================================================-

	// 子Prefab
	public GameObject	prefabBingoCardPanel;

	// スライド用矢印の親
	public Transform	arrowParent;

	// ページングフレームの位置
	public Transform framePagePosition;

	// 管理用のPanelのリスト (key = bingocard_manager.mst_id)
	private Dictionary<int, BingoCardPanel> m_bingoCardPanelDict = new Dictionary<int,BingoCardPanel>();

	// 親データ
	private BingoCardMain m_bingoCardMain = null;

	// ビンゴカード詳細情報
	private BingoCardDetailInfo m_bingoCardDetailInfo = null;

	// ビンゴカードの並び参照用テーブル
	private UITable m_bingoCardTable = null;

	// スクロール用Panel
	private UIPanel			m_scrollPanel = null;

	// スクロール用Scroll
	private UIScrollView	m_scrollView = null;

	// スライド用左右矢印
	private Transform		m_btnArrowLeft	= null;
	/// <summary>
	/// Both arrows are shown or hidden by CheckDispAllow from the current page, and are hidden
	/// while a drag is in progress.
	/// </summary>
	private Transform		m_btnArrowRight	= null;

	// ページングフレーム
	private BingoPagerFrame m_pagerFrame = null;

	// 現在ページ
	private int m_pageNow = 0;

	// 操作ロック
	private bool m_isLock = false;

	// 矢印管理Tween
	private TweenParam	m_arrowTween	= null;

	// 中央スクロールコンポーネント
	private ScrollViewCenteringCtrl m_scrollCentering = null;

	// ビンゴカードリスト数
	private int m_cardListNum = 0;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(BingoCardMain _bingoCardMain)
	{
		// Page changes and button presses are forwarded to this parent.
		m_bingoCardMain = _bingoCardMain;

		// ビンゴカードパネルを初期化する.
		if(prefabBingoCardPanel != null && Singleton<UserStatus>.GetInstance().bingoCardInfoList != null)
		{
			// The list order defines the page order. Card i is placed at x = i*954, and page index
			// i is later used to index this same list in ChangeCurrentBingoCard.
			int cardNum = Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count;

			// 列を全体のカード数にしないとズレる
			m_bingoCardTable.columns = cardNum + 2;

			// 各ビンゴカードの作成
			for(int i=0; i<cardNum; ++i)
			{
				// Each panel is parented under the UITable found in Awake, so Initialize needs
				// Awake to have run first.
				GameObject obj = NGUITools.AddChild(m_bingoCardTable.gameObject, prefabBingoCardPanel);
				if(obj == null)
				{
					continue;
				}

				//位置調整
				obj.transform.localPosition = new Vector3(i*BINGO_CARD_PANEL_WIDTH, 0, 0);
				// BingoCardPanelの設定
				BingoCardPanel panel = obj.GetComponent<BingoCardPanel>();
				if(panel == null)
				{
					// A clone without a BingoCardPanel is removed and gets no dictionary entry, so
					// m_cardListNum counts only usable panels.
					Destroy(obj);
					continue;
				}

				// The object is renamed to this card's manager_mst_id in two digits (7 becomes
				// "07"), and isClear uses that name to find the card again. Dictionary.Add below
				// throws if two entries share an id.
				BingoCardInfo cardInfo = Singleton<UserStatus>.GetInstance().bingoCardInfoList[i];

				// アクティブなビンゴカードに初期位置をずらす
				if(m_bingoCardMain.CurrentBingoCardMstId == cardInfo.manager_mst_id)
				{
					// The starting page is the card whose manager_mst_id matches the parent's
					// current one. If none matches, the page stays at 0 as set in Awake.
					m_pageNow = i;
					// The panel moves left by the page offset while the clip offset moves right by
					// the same amount, so the clip window stays over that page. For example, page
					// 2 gives position -1908 and clip offset 1908. Update and OnFinishedTween set
					// the same pair.
					m_scrollPanel.transform.localPosition = new Vector3(-(m_pageNow * BINGO_CARD_PANEL_WIDTH),0,0);
					m_scrollPanel.clipOffset = new Vector2((m_pageNow*BINGO_CARD_PANEL_WIDTH),0);
				}

				//-- ゲームオブジェクトの名前をビンゴカードオブジェクトに変更する
				obj.name = string.Format("{0:D2}", cardInfo.manager_mst_id);
				
				//-- ビンゴカードの作成
				panel.CreatePanel(cardInfo, this.gameObject);

				//-- ディクショナリに格納
				m_bingoCardPanelDict.Add(cardInfo.manager_mst_id, panel);
			}

			// カード枚数
			m_cardListNum = m_bingoCardPanelDict.Count;
			// ページングフレーム
			m_pagerFrame = Extensions.GetSafeComponent<BingoPagerFrame>(framePagePosition);
			// The pager gets one icon per stored panel and then highlights the starting page; its
			// icons are parented to its inspector-set ParentList.
			m_pagerFrame.Init(m_cardListNum);
			m_pagerFrame.change(m_pageNow);

			// 整列する
			m_bingoCardTable.Reposition();
		}

		// 現在選択中(開いているカードはどれ？)のビンゴカード情報更新
		ChangeCurrentBingoCard();
		// 矢印表示判定
		CheckDispAllow();
	}

	/// <summary>
	/// Returns the cached panel for a manager_mst_id. It returns null when the id is unknown or
	/// when the panel's object has been destroyed, using Unity's overloaded null comparison.
	/// </summary>
	public BingoCardPanel GetBingoCardPanel(int _manager_mst_id)
	{
		// キャッシュデータに存在しているか?
		BingoCardPanel panel;
		if(m_bingoCardPanelDict.TryGetValue(_manager_mst_id, out panel) && panel != null)
		{
			return panel;
		}

		return null;
	}

	public BingoCard GetBingoCard( int _manager_mst_id )
	{
		// Goes through GetBingoCardPanel, so a missing or destroyed panel yields null here too, as
		// does a panel without a bingoCard.
		BingoCardPanel panel = GetBingoCardPanel( _manager_mst_id );
		if( panel != null && panel.bingoCard != null )
		{
			return panel.bingoCard;
		}
		return null;
	}


	/// <summary>
	/// 子供を消す
	/// </summary>
	private void DeleteObjectAll()
	{
		// The keys are copied first so the dictionary is not iterated while panels are destroyed;
		// it is cleared afterwards.
		List<int> keyList = new List<int>(m_bingoCardPanelDict.Keys);
		int keyLength = keyList.Count;
		if (keyLength > 0)
		{

			for(int j = keyLength - 1; j >= 0; --j)
			{
				BingoCardPanel panel = m_bingoCardPanelDict[keyList[j]];
				Destroy(panel.gameObject);
			}

			m_bingoCardPanelDict.Clear();
		}
	}

	/// <summary>
	/// 削除
	/// </summary>
	void OnDestroy()
	{
		// Unity calls this when the screen object is destroyed; every cached panel is destroyed
		// with it and the cache is emptied.
		DeleteObjectAll();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// 子要素参照取得
		m_bingoCardTable	= base.transform.SafeFind("list").GetComponent<UITable>();
		// All these references are looked up once here. Update, the arrow handlers and Initialize
		// then use them without null checks, so the named children and components must exist.
		m_scrollView		= base.transform.GetSafeComponent<UIScrollView>();
		m_scrollPanel		= base.transform.GetSafeComponent<UIPanel>();
		m_scrollCentering	= base.transform.GetSafeComponent<ScrollViewCenteringCtrl> ();
		m_arrowTween		= arrowParent		.GetSafeComponent<TweenParam>();
		m_btnArrowLeft		= arrowParent		.SafeFind("BtnArrowLeft");
		m_btnArrowRight		= arrowParent		.SafeFind("BtnArrowRight");
		// The page and the lock start cleared; Initialize may later move the page to the current
		// card.
		m_pageNow			= 0;
		m_isLock			= false;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{

	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// 移動制御中のみだよー
		if (!m_arrowTween.enabled)
		{
			// The tween drives scrolling only while it is enabled, and only OnClickScrollLeft and
			// OnClickScrollRight enable it.
			return;
		}

		// Each frame copies the tween's x into the same position and clip pair used for a resting
		// page, so the view slides between page offsets.
		m_scrollPanel.transform.localPosition = new Vector3(-m_arrowTween.value.x,0,0);
		m_scrollPanel.clipOffset = new Vector2(m_arrowTween.value.x,0);
	}

	/// <summary>
	/// ドラッグ開始時に呼ばれるコールバック
	/// </summary>
	public void OnStartDragging()
	{
		// ドラッグ中は矢印は非表示にする
		m_btnArrowLeft.gameObject.SetActive(false);
		// The arrows come back through CheckDispAllow once centering finishes.
		m_btnArrowRight.gameObject.SetActive(false);

		// 横スライド用のSE鳴らす
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08",AdxSoundManager.CueSheetType.COMMON_SE, false);
	}

	/// <summary>
	/// スクロール位置が、ページ中央にきたときに呼ばれるコールバック.
	/// </summary>
	public void OnFinishedCentering( )
	{
		// 現在のページを更新して、フレームの表示を更新する.
		m_pageNow = m_scrollCentering.GetPageNo();
		// After a drag, m_pageNow comes from the centering component. The pager can still be null
		// if Initialize skipped panel creation.
		if( m_pagerFrame != null ) {
			m_pagerFrame.change(m_pageNow);
		}

		// 現在選択中(開いているカードはどれ？)のビンゴカード情報更新
		ChangeCurrentBingoCard();

		// 矢印表示判定
		CheckDispAllow();
	}

	/// <summary>
	/// Tweenが終了したときに呼ばれるコールバック
	/// </summary>
	public void OnFinishedTween()
	{
		// Snaps to the exact offset of the target page set by the arrow handler, refreshes the
		// pager, current card and arrows, then unlocks arrow input. Without the unlock, every
		// later arrow press would be ignored.
		m_scrollPanel.transform.localPosition	= new Vector3(-(m_pageNow * BINGO_CARD_PANEL_WIDTH),0,0);
		m_scrollPanel.clipOffset				= new Vector2((m_pageNow*BINGO_CARD_PANEL_WIDTH),0);

		// ページ番号更新
		if(m_pagerFrame != null)
		{
			m_pagerFrame.change(m_pageNow);
		}

		// 両スクロールTween終了後の処理
		ChangeCurrentBingoCard();
		CheckDispAllow();
		m_isLock = false;
	}


	/// <summary>
	/// 表示矢印判定
	/// </summary>
	private void CheckDispAllow()
	{
		// ビンゴカードが一枚の場合
		if(m_cardListNum == 1)
		{
			// どっちもOFF
			m_btnArrowRight	.gameObject.SetActive(false);
			// With a single card there is nowhere to move, so both arrows are hidden.
			m_btnArrowLeft	.gameObject.SetActive(false);
			return;
		}

		// ページが最後以外
		if(m_pageNow+1 < m_cardListNum)
		{
			// With 3 cards, page 0 shows only the right arrow, page 1 shows both, and page 2 shows
			// only the left. With no cards, both end up hidden because neither test passes.
			m_btnArrowRight	.gameObject.SetActive(true);
		}
		else
		{
			m_btnArrowRight	.gameObject.SetActive(false);
		}

		// ページが最初以外
		if(m_pageNow > 0)
		{
			m_btnArrowLeft	.gameObject.SetActive(true);
		}
		else
		{
			m_btnArrowLeft	.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// スプライト変更
	/// </summary>
	void ChangeSprite(UISprite spr_, string name_ )
	{
		// After renaming, the sprite is resized to the atlas entry's own width and height.
		spr_.spriteName = name_;

		// スプライトサイズを元テクスチャーと同じ大きさにする
		UISpriteData data = spr_.GetAtlasSprite();
		spr_.width	= data.width;
		spr_.height	= data.height;
	}

	/// <summary>
	/// 現在のビンゴカード情報参照用変数更新
	/// </summary>
	void ChangeCurrentBingoCard()
	{
		// インデックスの範囲情報に合致するカード情報を選択する
		if(Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count == 0)
		{
			// An empty list leaves the parent's current card unchanged.
			return;
		}

		// This relies on the page index matching the list index, which holds because the panels
		// were created in list order.
		BingoCardInfo cardInfo = Singleton<UserStatus>.GetInstance().bingoCardInfoList[m_pageNow];
		if(cardInfo == null)
		{
			return;
		}

		// ビンゴカード記録管理データから該当のデータを保持するものを取得する
		BingoCardData selectBingoCardData = Singleton<UserStatus>.GetInstance().BingoCardManager
			.bingoCardData.Find(data=>{return data.manager_mst_id == cardInfo.manager_mst_id;});
		// If no record shares the card's manager_mst_id, the parent's selection is left as it was.
		if(selectBingoCardData != null)
		{
			// 現在選択されているビンゴカードを更新
			if(m_bingoCardMain != null)
			{
				m_bingoCardMain.SetCurrentBingoCard(selectBingoCardData);
			}
		}
	}

	/// <summary>
	/// Routes a card cell press by InfoState. Close, Open and GetReward open the mission detail on
	/// the parent, MissionComplete asks the parent to mark the mission cleared, and other states do
	/// nothing.
	/// </summary>
	void OnPressBingoCardButton(BingoCardData.BingoCardStatus _bingoCardStatus)
	{
		if(_bingoCardStatus == null)
		{
			return;
		}

		BingoCardButton.InfoState state = _bingoCardStatus.InfoState;
		switch(state)
		{
		case BingoCardButton.InfoState.Close:		// 完全に閉じている
		case BingoCardButton.InfoState.Open:		// 閉じる条件を満たしていて、任意で開ける:
		case BingoCardButton.InfoState.GetReward:	// ミッションはクリア済みで報酬を貰える状態
			{
				if(m_bingoCardMain != null)
				{
					m_bingoCardMain.OpenMissionDetail(_bingoCardStatus);
					state = BingoCardButton.InfoState.Wait;
				}
			}
			break;
		case BingoCardButton.InfoState.MissionComplete:
			{
				// 目標達成をしたのでクリアにする
				if(m_bingoCardMain != null)
				{
					m_bingoCardMain.SetMissionClear(_bingoCardStatus);
				}
			}
			break;

		default:
			// では、なにもしませんよ～
			break;
		}
	}

	/// <summary>
	/// スクロールバー左移動ボタンのコールバック.
	/// </summary>
	public void OnClickScrollLeft()
	{
		// ロック中は押させない
		if(m_isLock)
		{
			// Presses are ignored while an arrow tween is running; OnFinishedTween clears the
			// lock.
			return;
		}

		// 最初の地点なら何もしない
		if(m_pageNow <= 0)
		{
			return;
		}

		// 横スライド用のSE鳴らす
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08",AdxSoundManager.CueSheetType.COMMON_SE, false);

		// Tweenリセット
		m_arrowTween.ResetToBeginning();
		// The tween runs from the current page offset to the previous one. For example, page 3
		// tweens x from 2862 to 1908, and m_pageNow becomes 2 before the tween starts, so
		// OnFinishedTween snaps to page 2.
		m_arrowTween.from = new Vector3(m_pageNow * BINGO_CARD_PANEL_WIDTH, 0, 0);
		m_pageNow--;
		m_arrowTween.to = new Vector3(m_pageNow * BINGO_CARD_PANEL_WIDTH, 0, 0);	
		
		// 値更新
		m_arrowTween.enabled = true;
		m_arrowTween.PlayForward();

		// 操作ロック
		m_isLock = true;
	}

	/// <summary>
	/// スクロールバー右移動ボタンのコールバック.
	/// </summary>
	public void OnClickScrollRight()
	{
		// ロック中は押させない
		if(m_isLock)
		{
			return;
		}

		// 最後の地点なら何もしない
		if(m_pageNow >= m_cardListNum -1)
		{
			// At the last page (index m_cardListNum-1) the press is ignored. With no cards the
			// test is 0 >= -1, so the press is ignored too.
			return;
		}

		// 横スライド用のSE鳴らす
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08",AdxSoundManager.CueSheetType.COMMON_SE, false);

		// Tweenリセット
		m_arrowTween.ResetToBeginning();
		// Mirrors the left case: page 0 tweens x from 0 to 954, and m_pageNow becomes 1.
		m_arrowTween.from = new Vector3(m_pageNow * BINGO_CARD_PANEL_WIDTH, 0, 0);
		m_pageNow++;
		m_arrowTween.to = new Vector3(m_pageNow * BINGO_CARD_PANEL_WIDTH, 0, 0);	

		// 値更新
		m_arrowTween.enabled = true;
		m_arrowTween.PlayForward();

		// 操作ロック
		m_isLock = true;
	}

	/// <summary>
	/// Routes a line reward press. Open and GetReward open the reward dialog, Clear marks the line
	/// mission cleared, and a null argument is ignored.
	/// </summary>
	void OnPressLineRewardButton(BingoCardData.RewardBingoCardLine _lineReward)
	{
		if(_lineReward != null)
		{
			switch(_lineReward.InfoState)
			{
			case BingoCardLineRewardButton.InfoState.Open:
			case BingoCardLineRewardButton.InfoState.GetReward:
				{
					m_bingoCardMain.OpenMissionRewardDialog(_lineReward);
				}
				break;
			case BingoCardLineRewardButton.InfoState.Clear:
				{
					m_bingoCardMain.SetLineMissionClear(_lineReward);
				}
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Opens the complete-reward dialog, but only for a non-null card.
	/// </summary>
	void OnPressCompleteRewardButton(BingoCard _bingoCard)
	{
		if(_bingoCard != null)
		{
			m_bingoCardMain.OpenCompleteRewardDialog(_bingoCard );
		}
	}

	void OnPressMoveSceneButton(BingoCardData.SCENE_ID _sceneId)
	{
		m_bingoCardMain.OnPressMoveScene(_sceneId);
	}

	void OnPressBanner(int _infoId)
	{
		m_bingoCardMain.OpenEventNotification(_infoId, null);
	}

	/// <summary>
	/// 獲得済み表示に切り替える
	/// </summary>
	public void isClear(int CurrentBingoCardMstId)
	{
		// Finds the card under "list" by the two-digit name set in Initialize (id 7 gives "07"),
		// then walks down to its BannerBase. Each step expects that child to exist.
		GameObject cardObj = base.gameObject.transform.FindChild("list").FindChild(string.Format("{0:D2}", CurrentBingoCardMstId)).FindChild("BingoCard").gameObject;
		GameObject clearObj = cardObj.transform.FindChild("BannerBase").gameObject;
		// Sets the completion label to the fixed text used for the acquired state.
		clearObj.transform.FindChild("CompleteText").FindChild("CompleteLabel").GetComponent<UILabel>().text = "已獲得";

	}

}

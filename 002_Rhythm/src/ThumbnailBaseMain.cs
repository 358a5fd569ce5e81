/*
 * Builds and scrolls the card album thumbnail grid. Awake turns the user's card pictorial list, or
 * 100 placeholders if there is none, into AlbumThumbnailData, counts unlocked cards and sorts
 * them. It creates one frame object per three cards, padded so frames come in groups of seven per
 * page. Drag scrolling (OnScroll) and the arrow buttons' page tween, driven in Update, both go
 * through ScrollWork. ScrollWork updates the arrows and page label, and only activates and loads
 * textures for frames near the visible left edge. Sorting reorders m_cardList and rebuilds every
 * frame, and a click maps the pressed slot back to card data for the detail view.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThumbnailBaseMain : MonoBehaviour {

    /// <summary>
    /// Per-card view record. listIndex keeps the card's position in the user's pictorial list, so
    /// OnClickThumbnail can map the sorted m_cardList back to the source CardData.
    /// </summary>
    public class AlbumThumbnailData
    {
        public bool isOpen;
        public string assetName;
        public int listIndex;
        public int no;
        public int charaId;
        public int rare;
        public int attribute;
        public int series;
        public int cardType;

        public AlbumThumbnailData(){
            isOpen = false;
        }
    }

    /// <summary>
    /// 21 cards per page at three per frame gives the seven frames per page that the dummy padding
    /// fills to; PAGE_SIZE_W is the scroll distance of one page.
    /// </summary>
    private const int PAGE_THUMBNAIL_NUM = 21;
    private const int PAGE_FRAME_NUM = 7;
    private const float PAGE_SIZE_W = 960.0f;

    private AlbumBaseMain m_albumBaseMain;
    private UIScrollView m_thumbnailView;
    private UIPanel m_thumbnailPanel;
    private UIScrollBar m_scrollBar;
    private List<CardData> m_cardPictrialList;
    
    private List<AlbumThumbnailData> m_cardList;
    private List<ThumbnailFrameMain> m_cardObjList;
    private GameObject m_thumbnailFrame;

    /// <summary>
    /// Index of the leftmost visible frame last handled by ScrollWork; -1 makes the next ScrollWork
    /// recompute visibility.
    /// </summary>
    private int m_topIdx;

    private UILabel m_compLabel;

    private UIButton m_allowIconL;
    private UIButton m_allowIconR;

    private TweenParam m_scrollTween;

    private int m_pageNow;
    private UISprite[] m_pagePosList;

    /// <summary>
    /// Indexed by m_sortNo; the order must match the cases in SortThumbnailList (character, rarity,
    /// attribute, song).
    /// </summary>
    private string[] sortNameList = new string[]{
        "依演員排列",
        "依稀有度排列",
        "依屬性排列",
        "依曲目排列",
    };
    /// <summary>
    /// Indexed by m_sortDirection; SortThumbnailList turns 0 into ascending and 1 into descending.
    /// </summary>
    private string[] sortDirectionList = new string[]{
        "由小至大",
        "由大至小",
    };
    private UILabel m_sortNameLabel;
    private UILabel m_sortDirectionLabel;
    private int m_pageMax;
    private UILabel m_pagePosLabel;

    private int m_thumbnailNum;

    private string m_sortNow;

    private void Awake()
    {
        // The lookups run only while the fields are unset, so a repeated Awake reuses the cached
        // references.
        if (m_thumbnailPanel == null)
        {
            m_thumbnailPanel = transform.SafeFind("ThumbnailPanel").GetSafeComponent<UIPanel>();
            m_thumbnailView = m_thumbnailPanel.transform.GetSafeComponent<UIScrollView>();
            m_thumbnailFrame = m_thumbnailPanel.transform.SafeFind("ThumbnailFrame").gameObject;
            
            m_compLabel = transform.SafeFind("TitleBase/CompBase/NumLabel").GetSafeComponent<UILabel>();

            m_allowIconL = transform.SafeFind("AllowBtnLeft").GetSafeComponent<UIButton>();
            m_allowIconL.gameObject.SetActive(false);
            m_allowIconR = transform.SafeFind("AllowBtnRight").GetSafeComponent<UIButton>();

            m_scrollTween = transform.GetSafeComponent<TweenParam>();

            m_sortNameLabel = transform.SafeFind("SortModeBtn/Container/_Label").GetSafeComponent<UILabel>();
            m_sortDirectionLabel = transform.SafeFind("SortDirectionBtn/Container/_Label").GetSafeComponent<UILabel>();
        }

        if (m_scrollBar == null)
        {
            m_scrollBar = transform.SafeFind("ScrollBar").GetSafeComponent<UIScrollBar>();
        }

        if (m_albumBaseMain == null)
        {
            m_albumBaseMain = transform.parent.GetSafeComponent<AlbumBaseMain>();
        }

        //カードリスト取得
        m_cardList = new List<AlbumThumbnailData>();
        // A card counts as unlocked when totalNum is nonzero; the label shows unlocked over total.
        if(Singleton<UserStatus>.GetInstance().cardPictorialList != null){
            int unlockCounter = 0;
            m_thumbnailNum = Singleton<UserStatus>.GetInstance().cardPictorialList.Count;
            for (int i = 0; i < m_thumbnailNum; ++i)
            {
                CardData cardData = Singleton<UserStatus>.GetInstance().cardPictorialList[i];
                AlbumThumbnailData albumData = new AlbumThumbnailData();

                albumData.listIndex = i;
                albumData.assetName = cardData.fileIconS;
                albumData.no = cardData.mstId;
                albumData.charaId = cardData.characterId;
                // Packs character and card number into one key so a single comparison orders by
                // character, then card; e.g. character 3 and card 10001 give 3010001. Character 0
                // becomes 99999999, so those cards sort after the rest in ascending order.
                if (albumData.charaId == 0) albumData.charaId = 99999999;
                else albumData.charaId = (albumData.charaId * 1000000) + cardData.mstId;
                albumData.rare = (int)cardData.rarity;
                albumData.attribute = (int)cardData.attribute;
                albumData.series = cardData.seriesMstId;
                // Series 0 likewise maps to 99999999 so it sorts after real series in ascending
                // order.
                if (albumData.series == 0) albumData.series = 99999999;
                albumData.cardType = (int)cardData.cardType;

                if (cardData.totalNum != 0)
                {
                    unlockCounter++;
                    albumData.isOpen = true;
                }
                else
                {
                    albumData.isOpen = false;
                }

                m_cardList.Add(albumData);
            }
            m_compLabel.text = unlockCounter.ToString() + "/" + m_thumbnailNum.ToString();
        }
        else{
            // With no pictorial list, 100 open placeholder entries sharing one asset are shown,
            // and the completion label is not set.
            m_thumbnailNum = 100;
            for (int i = 0; i < 100; ++i)
            {
                AlbumThumbnailData albumData = new AlbumThumbnailData();

                albumData.listIndex = i;
                albumData.assetName = "card_s_10001";
                albumData.isOpen = true;
                albumData.no = i;
                albumData.charaId = 0;
                albumData.rare = 0;
                albumData.attribute = 0;
                albumData.series = 0;
                albumData.cardType = 0;

                m_cardList.Add(albumData);
            }
        }

        // Builds frames for the unsorted list; SortThumbnailList below destroys and rebuilds them
        // in sorted order.
        CreateThumbnailList();

        // m_sortNo and m_sortDirection are still their default 0 here, so the first order is by
        // character, ascending.
        m_sortNameLabel.text = sortNameList[m_sortNo];
        m_sortDirectionLabel.text = sortDirectionList[m_sortDirection];

        SortThumbnailList();

        m_pagePosLabel = transform.SafeFind("PagePositionBase/PageLabel").GetSafeComponent<UILabel>();
        m_pageNow = 0;
        // Page count for the label is integer division plus one; e.g. 50 cards gives 50 / 21 + 1 =
        // 3.
        m_pageMax = m_thumbnailNum / PAGE_THUMBNAIL_NUM + 1;
        m_pagePosLabel.text = "[FFFFFF]" + (m_pageNow + 1) + "[FFFFFF]/" + m_pageMax;

        m_isClickCancel = false;
        // Reset to -1 so the first ScrollWork always applies visibility.
        m_topIdx = -1;
    }
    
    /// <summary>
    /// Does nothing if frames already exist, so ReCreateThumbnailList nulls the list first. Each
    /// frame holds three cards and is named by its index, which OnClickThumbnail parses back.
    /// </summary>
    private void CreateThumbnailList()
    {
        if (m_cardObjList == null)
        {
            m_cardObjList = new List<ThumbnailFrameMain>();

            //カレントページの作成
            //アイコンは実体化する必要ないので、descativeだけしておく
            int forNum = (m_cardList.Count / 3);
            // Ceiling division: e.g. 50 cards gives 16 + 1 = 17 frames.
            forNum += (m_cardList.Count % 3 == 0) ? 0 : 1;
            for (int i = 0; i < forNum; ++i)
            {
                GameObject thumbnailObj = (GameObject)Instantiate(m_thumbnailFrame);
                thumbnailObj.transform.parent = m_thumbnailView.transform;
                thumbnailObj.name = i.ToString();
                thumbnailObj.transform.localScale = Vector3.one;
                // Frames sit 138 units apart starting at -414; ScrollWork divides the clip offset
                // by the same 138 to find the leftmost frame.
                thumbnailObj.transform.localPosition = new Vector3(-414.0f + (i * 138.0f), 0, 0);
                thumbnailObj.SetActive(true);

                ThumbnailFrameMain thumbnailFrameMain = thumbnailObj.transform.GetSafeComponent<ThumbnailFrameMain>();
                // Only the first eight frames get textures now; the others load as scrolling
                // brings them into view.
                if( i < 8){
                    thumbnailFrameMain.LoadTex(m_cardList, i);
                }
                m_cardObjList.Add(thumbnailFrameMain);
            }
            //リストの空きをダミーで埋める
            for (int dummyCounter = 0; dummyCounter < m_cardObjList.Count % 7; dummyCounter++ )
            {
                // The loop bound re-reads Count % 7 as frames are added, so it pads to the next
                // multiple of seven; e.g. 17 frames gets 4 dummies to reach 21, and a multiple of
                // seven gets none. Dummies are named dummy_N and show no texture.
                GameObject thumbnailObj = (GameObject)Instantiate(m_thumbnailFrame);
                thumbnailObj.transform.parent = m_thumbnailView.transform;
                thumbnailObj.name = "dummy_" + (forNum + dummyCounter).ToString();
                thumbnailObj.transform.localScale = Vector3.one;
                thumbnailObj.transform.localPosition = new Vector3(-414.0f + ((forNum + dummyCounter) * 138.0f), 0, 0);
                thumbnailObj.SetActive(true);

                ThumbnailFrameMain thumbnailFrameMain = thumbnailObj.transform.GetSafeComponent<ThumbnailFrameMain>();
                thumbnailFrameMain.HideTex();
                m_cardObjList.Add(thumbnailFrameMain);
            }
        }
    }
    /// <summary>
    /// Destroys every frame and rebuilds them from the current m_cardList order. It then loads
    /// textures starting at the frame under the current scroll offset, so the view stays in place.
    /// Resetting m_topIdx to -1 afterwards makes the next ScrollWork also refresh which frames are
    /// active.
    /// </summary>
    private void ReCreateThumbnailList()
    {
        foreach (var cardObj in m_cardObjList)
        {
            Destroy(cardObj.gameObject);
        }

        m_cardObjList = null;
        CreateThumbnailList();

        //現在地から動かさないようにする
        var topIdx = Mathf.Clamp((int)(m_thumbnailPanel.clipOffset.x / (128 + 10)), 0, m_cardObjList.Count);
        m_topIdx = topIdx;
        ThumbnailLoadTex();
        m_topIdx = -1;
    }

    /// <summary>
    /// スクロールボタンの有効無効チェック
    /// </summary>
    private void CheckDispScrollBtn()
    {
        //コンプページ数算出
        int pageNum = m_thumbnailNum / PAGE_THUMBNAIL_NUM;

        // pageNum is the last reachable page index; e.g. 50 cards gives 2, so the right arrow
        // hides from offset 1920. The 2-unit tolerance treats near-zero offsets as the first page.
        if (m_thumbnailPanel.clipOffset.x <= 2.0f)
        {
            m_allowIconL.gameObject.SetActive(false);
            m_allowIconR.gameObject.SetActive(true);
        }
        else if (m_thumbnailPanel.clipOffset.x >= (pageNum * PAGE_SIZE_W))
        {
            m_allowIconL.gameObject.SetActive(true);
            m_allowIconR.gameObject.SetActive(false);
        }
        else
        {
            m_allowIconL.gameObject.SetActive(true);
            m_allowIconR.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// ページ移動数のチェック
    /// </summary>
    private void CheckPagePositionActive()
    {
        //コンプページ数算出
        int pageNum = m_thumbnailNum / PAGE_THUMBNAIL_NUM;

        //表示位置のページ数
        var pageNow = Mathf.Clamp((int)(m_thumbnailPanel.clipOffset.x / PAGE_SIZE_W), 0, pageNum);
        // The label is rewritten only when the page index (offset / 960, floored and clamped to
        // 0..pageNum) changes; e.g. offset 1000 is page index 1, shown as 2.
        if (m_pageNow != pageNow)
        {
            m_pageNow = pageNow;
            m_pagePosLabel.text = "[FFFFFF]" + (m_pageNow + 1) + "[FFFFFF]/" + m_pageMax;
        }
    }

	/// <summary>
	/// ScrollView : Update
	/// </summary>
	private void ScrollWork()
	{
        //ScrollBtnの状態を変更する
        CheckDispScrollBtn();
        //PageIndicatorの状態を変更する
        CheckPagePositionActive();

		//最適化：テクスチャの読み込み
        var topIdx = Mathf.Clamp((int)(m_thumbnailPanel.clipOffset.x / 138), 0, m_cardObjList.Count);
		//先頭位置が変わっていなきゃ検索はしない
		if (m_topIdx == topIdx)
		{
			return;
		}
		// Keeps active the frames from one before to eight after the leftmost; e.g. offset 1920
		// gives index 13, so frames 12 through 21 stay active and the rest are hidden.
		m_topIdx = topIdx;

		//描画高速化：見える範囲のテクスチャ以外はHideする
		for (int i = 0; i < m_cardObjList.Count; ++i)
		{
			//見えてないIDは描画OFF
			if (i < m_topIdx - 1 || i > m_topIdx + 8 )
			{
                m_cardObjList[i].gameObject.SetActive(false);
				continue;
			}
			m_cardObjList[i].gameObject.SetActive(true);
		}
        // Then loads textures for frames topIdx through topIdx + 7.
        ThumbnailLoadTex();
	}

    /// <summary>
    /// m_topIdx番目から画像を読み込む
    /// </summary>
    private void ThumbnailLoadTex()
    {
        for (int i = m_topIdx; i < m_topIdx + 8; ++i)
        {
            // Stops at the end of the frame list.
            if (i >= m_cardObjList.Count)
            {
                return;
            }
            m_cardObjList[i].LoadTex(m_cardList, i);
        }
    }

	//-----------------------------------------------
	//画像のスクロール
	//-----------------------------------------------
	/// <summary>
	/// ScrollView : Update
	/// </summary>
	public void OnScroll()
	{
        // Entry point for drag scrolling; it shares ScrollWork with the button tween.
        ScrollWork();
	}

    /// <summary>
    /// ScrollViewの右ボタンを押した場合
    /// </summary>
    public void OnClickScrollBtnR()
    {
        // Ignored while a page tween is running; OnFinishedScrollTween clears the flag.
        if (m_isClickCancel)
        {
            return;
        }

        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

        //コンプページ数算出
        int pageNum = m_thumbnailNum / PAGE_THUMBNAIL_NUM;

        // Tweens from the current offset one page right, clamped to the last page start; e.g. with
        // pageNum 2, starting at 1500 goes to 1920 instead of 2460.
        m_scrollTween.from = new Vector3(m_thumbnailPanel.clipOffset.x, 0.0f, 0.0f);
        m_scrollTween.to = new Vector3(Mathf.Clamp(m_thumbnailPanel.clipOffset.x + PAGE_SIZE_W, 0.0f, pageNum * PAGE_SIZE_W), 0.0f, 0.0f);
        m_scrollTween.ResetToBeginning();
        m_scrollTween.PlayForward();
        m_isClickCancel = true;
    }

    /// <summary>
    /// ScrollViewの左ボタンを押した場合
    /// </summary>
    public void OnClickScrollBtnL()
    {
        if (m_isClickCancel)
        {
            return;
        }


        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

        //コンプページ数算出
        int pageNum = m_thumbnailNum / PAGE_THUMBNAIL_NUM;

        // Same as the right button, but one page left and clamped at 0.
        m_scrollTween.from = new Vector3(m_thumbnailPanel.clipOffset.x, 0.0f, 0.0f);
        m_scrollTween.to = new Vector3(Mathf.Clamp(m_thumbnailPanel.clipOffset.x - PAGE_SIZE_W, 0.0f, pageNum * PAGE_SIZE_W), 0.0f, 0.0f);
        m_scrollTween.ResetToBeginning();
        m_scrollTween.PlayForward();
        m_isClickCancel = true;
    }

    /// <summary>
    /// ScrollView FinishedScrollTween
    /// </summary>
    public void OnFinishedScrollTween()
    {
        // Snaps to the tween's end value. Panel position and clip offset are kept as negatives of
        // each other, so the content shows the part at that offset.
        m_thumbnailPanel.gameObject.transform.localPosition = new Vector3(-m_scrollTween.to.x, m_thumbnailPanel.gameObject.transform.localPosition.y, 0.0f);
        m_thumbnailPanel.clipOffset = new Vector2(m_scrollTween.to.x, m_thumbnailPanel.clipOffset.y);

        ScrollWork();

        m_isClickCancel = false;
    }

    private bool m_isClickCancel;

    void Update()
    {
        //スクロール中は表示位置を更新する
        if (!m_scrollTween.enabled) return;

        m_thumbnailPanel.gameObject.transform.localPosition = new Vector3(-m_scrollTween.value.x, m_thumbnailPanel.gameObject.transform.localPosition.y, 0.0f);
        m_thumbnailPanel.clipOffset = new Vector2(m_scrollTween.value.x, m_thumbnailPanel.clipOffset.y);

        ScrollWork();
    }

    private int m_sortNo;
    public void OnValueChangeSortButton()
    {
        // Cycles through the four sort keys and re-sorts; the direction is kept.
        m_sortNo = (m_sortNo + 1) % sortNameList.Length;
        m_sortNameLabel.text = sortNameList[m_sortNo];

        SortThumbnailList();
    }
    private int m_sortDirection;
    public void OnClickSortDirectionButton()
    {
        // Toggles between ascending and descending and re-sorts.
        m_sortDirection = (m_sortDirection + 1) % sortDirectionList.Length;
        m_sortDirectionLabel.text = sortDirectionList[m_sortDirection];

        SortThumbnailList();
    }

    private void SortThumbnailList()
    {
        // direction flips the sign of each comparison. Ties on the key fall back to card number,
        // so cards with equal keys keep a fixed order.
        int direction = (m_sortDirection == 0) ? 1 : -1;
        switch (m_sortNo)
        {
            //キャラクター
            case 0:
                m_cardList.Sort((thumA, thumB) =>
                {
                    // Character order compares card type, then the packed character key, then card
                    // number.
                    if (thumA.cardType == thumB.cardType)
                    {
                        if (thumA.charaId == thumB.charaId)
                        {
                            return (thumA.no - thumB.no) * direction;
                        }
                        return (thumA.charaId - thumB.charaId) * direction;
                    }
                    return (thumA.cardType - thumB.cardType) * direction;
                });
                break;

            //レア度毎
            case 1:
                m_cardList.Sort((thumA, thumB) =>
                {
                    int num = (thumA.rare - thumB.rare) * direction;
                    if (num == 0)
                    {
                        return (thumA.no - thumB.no) * direction;
                    }
                    return num;
                });
                break;

            //属性毎
            case 2:
                m_cardList.Sort((thumA, thumB) =>
                {
                    int num = (thumA.attribute - thumB.attribute) * direction;
                    if (num == 0)
                    {
                        return (thumA.no - thumB.no) * direction;
                    }
                    return num;
                });
                break;

            //曲目毎
            case 3:
                m_cardList.Sort((thumA, thumB) =>
                {
                    int num = (thumA.series - thumB.series) * direction;
                    if (num == 0)
                    {
                        return (thumA.no - thumB.no) * direction;
                    }
                    return num;
                });
                break;
        }

        // Sorting changes which card each frame shows, so every frame is rebuilt.
        ReCreateThumbnailList();
    }

    public void OnClickThumbnail()
    {
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

        //どのサムネを押したか算出
        var thumbnailName = UIButton.current.name;
        var thumbnailId = UIButton.current.transform.parent.name;
        // Frames are named by index and each holds three buttons whose names end in _N, so the
        // card index is frame * 3 + N; e.g. frame 4 with a button ending _2 gives 14.
        int touchedIdx = int.Parse(thumbnailId) * 3 + int.Parse(thumbnailName.Split('_')[1]);

        var thumbnailData = m_cardList[touchedIdx];

        if (Singleton<UserStatus>.GetInstance().cardPictorialList != null)
        {
            // Rebuilds CardData in the current display order through listIndex, keeps only
            // unlocked cards (totalNum above 0), then finds the touched card again by mstId. The
            // index passed on is therefore into the filtered list, and FindIndex gives -1 if the
            // touched card is locked.
            m_cardPictrialList = new List<CardData>();

            for (int i = 0; i < m_cardList.Count; i++)
            {
                m_cardPictrialList.Add(Singleton<UserStatus>.GetInstance().cardPictorialList[m_cardList[i].listIndex]);
            }

            int _currentMstId = m_cardPictrialList[touchedIdx].mstId;
            m_cardPictrialList = m_cardPictrialList.FindAll(item => item.totalNum > 0);

            touchedIdx = m_cardPictrialList.FindIndex(item => item.mstId == _currentMstId);

            m_albumBaseMain.OrderCardDetailDisp(m_cardPictrialList, touchedIdx);
        }
        else
        {
            // Without pictorial data, three stub cards with consecutive ids are passed, opening at
            // the first.
            List<CardData> list__ = new List<CardData>();
            for (int i = 0; i < 3; i++)
            {
                CardData cardData_ = new CardData();
                cardData_.mstId = 10001 + i;
                list__.Add(cardData_);
            }
            m_albumBaseMain.OrderCardDetailDisp(list__, 0);
        }
    }
}

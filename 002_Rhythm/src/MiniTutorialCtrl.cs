/*
 * Shows a paged tutorial dialog for one TYPE. SettingCore clones DialogBase once per page of the
 * matching contentsList entry and lines the clones up horizontally. The arrow buttons drive the
 * TweenParam, which Update copies into the panel position and clip offset each frame. After a
 * drag, the centering component reports the page instead. m_isLock blocks input during a scroll or
 * the close animation. Closing shrinks the current page, records the tutorial as complete if it
 * was pending, and Term tears everything down and runs the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniTutorialCtrl : MonoBehaviour
{
    private const float DIALOG_SIZE = 1040f;
    private const float DIALOG_MARGIN = 128f;
    /// <summary>
    /// Page i sits at x = i * DIALOG_CELL_W, here i * (1040 + 128) = i * 1168. The scroll tween,
    /// Update and OnFinishedTween use the same step, so changing these constants moves pages and
    /// scroll targets together.
    /// </summary>
    private const float DIALOG_CELL_W = (DIALOG_SIZE + DIALOG_MARGIN);

    /// <summary>
    /// Indexed directly by (int)TYPE in SettingCore, so entry order must follow the TYPE enum
    /// exactly. The NONE slot is null, and every other entry holds a title plus one or more pages.
    /// Message strings are assigned to the label text as written, colour tags included.
    /// </summary>
    private readonly CONTENTS[] contentsList = {
        // NONE
        null, 
        // MUSICAL_PLAYING
        new CONTENTS(
            "關於連續點擊・同時點擊",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_musical01",
					"[FC60AA]同時點擊[343434]＋[FC60AA]連續點擊[343434]，[FC60AA]同時點擊[343434]＋[FC60AA]長按點擊[343434]等，根據" +
                    "難易度的提升，會出現各式各樣的組合喔。"),
            }),
        // MUSICAL_DIFFICULTY
        new CONTENTS(
            "難易度的變更方法",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_musical02_001",
					"[343434]每按一次按鍵，難易度就會依" +
					"[FC60AA]ＥＡＳＹ[343434]→[FC60AA]ＮＯＲＭＡＬ[343434]→[FC60AA]ＨＡＲＤ[343434]→[FC60AA]ＥＡＳＹ[343434]…的順序切換。"),
			 }), 
        // MUSICAL_FULL
        new CONTENTS(
            "終於要正式公演了！　Full曲目和SOLO Challenge",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_musical03",
					"[FC60AA]SOLO Challenge[343434]會發生在該曲目的高潮處。" +
                    "當覺得不太容易通過的時候，就透過PART好好練習吧。\n" +
                    "畫面左下會出現目前正在PLAY哪個PART，記得參考看看。"),
			 }), 
        // MUSICAL_COMBO_REWARD
        new CONTENTS(
            "combo獎勵和獎勵一覧",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_musical04",
					"[343434]就算判定結果不好，只要有能夠協助[FC60AA]combo連段[343434]的[FC60AA]技能，" +
					"[343434]或是能降低判定標準[FC60AA]技能[343434]\n" +
					"的演員在隊伍裡，就能輕鬆賺取[FC60AA]combo[343434]數了。"),
				new PAGE_INFO("minitutorial_musical05_001",
					"[343434]與Score[343434]相關的[FC60AA]" +
					" Rank獎勵[343434]、[FC60AA]combo獎勵[343434]、與PLAY次數相關的[FC60AA]特別獎勵[343434]、\n"+
					"根據 Rank或[FC60AA]combo[343434]數所解鎖的[FC60AA]家具[343434]一覧，只要點選就能切換囉。"),
			 }), 
        // THEATER_UNLOCK_INTERIOR
        new CONTENTS(
            "已解鎖裝飾",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_theatre01_001",
					"[343434]獲得的☆除了可用在給[FC60AA]演員[343434]的探訪禮物之外，也能用在購買[FC60AA]家具[343434]上。"),
			 }),
        // THEATER_LAYOUT
        new CONTENTS(
            "變更劇場佈置的方法",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_theatre02_001",
					"[343434]已購買的物品即使與其他物品切換也不會消失。" +
					"\n不管幾次都可不用消耗☆變更設置哦。"),
				new PAGE_INFO("minitutorial_theatre03",
					"[343434]若同時設置「○○系列」等同種類的[FC60AA]家具[343434]，" +
					"會產生特殊效果。\n收集附有特殊效果的[FC60AA]家具[343434]，" +
					"對遊戲的進行會更加順利。"),
			 }),
        // THEATER_FRIEND_GO
        new CONTENTS(
            "外出時可以做的事情",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_stump01",
					"[343434]外出時點選[FC60AA]聲援按鈕[343434]送出你的聲援和" +
					"貼圖吧。\n記得選你想送給好友劇場的貼圖喔。"),
				new PAGE_INFO("minitutorial_stump02",
					"[343434]點選劇場内任一處想貼上貼圖的地方。" +
					"\n送出聲援和貼圖也能獲得獎勵喔。"),
			 }), 
        // CAST_INFO
        new CONTENTS(
            "關於Casting",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_cast01",
					"[343434]在夢色卡司裡，將[FC60AA]強化演員[343434]稱為[FC60AA]「練習」[343434]。"),
				new PAGE_INFO("minitutorial_cast02",
					"[343434]各個機能的詳細說明，請在[FC60AA]Casting[343434]的ＴＯＰ畫面點選各個項目觀看。"),
			 }), 
        // CAST_CASTING
        new CONTENTS(
            "關於演員組成",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_cast03_001", "[343434]\n\n下一個"),
				new PAGE_INFO("minitutorial_cast04_001", "[343434]\n\n下一個"),
				new PAGE_INFO("minitutorial_cast05_001",
					"[FC60AA]主要隊伍[343434]的主演演員會出現在劇場的舞台上喔。" +
					"\n（如果將Ｎ Rank的[FC60AA]演員[343434]設為主演則不會出現）"),
			 }), 
        // CAST_MERG
        new CONTENTS(
            "關於強化練習",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_cast06_001",
					"[343434]當練習出現大成功的時候，Ｌｖ會更容易提升。" +
					"\n當[FC60AA]韌性[343434]或[FC60AA]演技[343434]上升時，" +
					"就更容易在音樂劇中獲得較高的Score，" +
					"\n建議可積極地強化演員。"),
			 }), 
        // CAST_AWAKE
        new CONTENTS(
            "關於特別練習",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_cast07_002",
					"[FC60AA]韌性[343434]或[FC60AA]演技[343434]，" +
					"[FC60AA]演員的Ｌｖ[343434]、[FC60AA]技能Ｌｖ[343434]都不會上升。"),
				new PAGE_INFO("minitutorial_cast7b_001",
					"[343434]將已覺醒[FC60AA]演員[343434]之[FC60AA]Lv[343434]升至MAX時，" +
					"\n就能觀看[FC60AA]演員[343434]專屬的「[FC60AA]演員劇情[343434]」喔！"),

			 }), 
        // CAST_LIST
        new CONTENTS(
            "關於演員一覧",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_cast08",
					"[FC60AA]演員[343434]留下的[FC60AA]兌換券[343434]可以在[FC60AA]物品交換商店[343434]交換特別的物品。"),
			 }), 
        // STORY_INFO
        new CONTENTS(
            "關於劇情",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_drama01_001",
					"[FC60AA]戀愛劇情[343434]要藉由提升[FC60AA]LOVE Ｌｖ[343434]、" +
					"[FC60AA]演員劇情[343434]要藉由讓[FC60AA]各演員[343434]進行[FC60AA]特別練習[343434]提升Ｌｖ至ＭＡＸ" +
					"\n即可觀看。各個劇情可以透過上方的列表切換。"),
				new PAGE_INFO("minitutorial_drama02_001",
					"[FC60AA]主要劇情[343434]、[FC60AA]戀愛劇情[343434]及[FC60AA]演員劇情[343434]" +
					"只能在這裡觀看，別忘記來確認喔。"),
			 }), 
        // GATYA_TICKET
        new CONTENTS(
            "關於兌換券",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_ticket01",
					"[343434]物品持有數及次數都有限制，請特別注意。"),
			 }), 
        // SHOP_TOP
        new CONTENTS(
            "關於商店",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_shop01",
					"[343434]可以使用[FC60AA]夢石[343434]交換道具交換、增加演員持有數或是" +
					"\n恢復AP。同時也可以用兌換券交換物品。"),
			 }),
        // CAST_TREE
        new CONTENTS(
            "關於DCT Collection",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_collection01",
					"[343434]在這裡可以觀賞曲目的海報及演員的語音、演員的設定圖像等資料！"),
				new PAGE_INFO("minitutorial_collection02_001",
					"[343434]滿足條件來解鎖[FC60AA]Collection[343434]吧！" +
					"解鎖後的[FC60AA]Collection[343434]可用[FC60AA]獎章[343434]交換內容。"),
				new PAGE_INFO("minitutorial_collection03",
					"[FC60AA]獎章[343434]可以透過曲目、活動或BINGO等獎勵取得！" +
					"蒐集獎章來交換[FC60AA]Collection[343434]吧！"),
			 }), 
        // BINGO
        new CONTENTS(
            "挑戰BINGO任務",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_bingo01_001",
					"[343434]點選BINGO的圖示就能確認[FC60AA]任務[343434]内容。" +
					"\n[FC60AA]任務[343434]完成後記得點選完成的圖示喔！"),
				new PAGE_INFO("minitutorial_bingo02_001",
					"[343434]連成直線或橫線就能獲得獎勵！" +
					"\n完成全部的任務後也能獲得額外獎勵！"),
			 }), 
        // FOOTER
        new CONTENTS(
            "關於footer",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_bingo01",
					"不顯示簡易新手教學"),
			 }),
        new CONTENTS(
            "關於連続長按點擊",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_musical06",
					"不顯示簡易新手教學"),
			 }),
        new CONTENTS(
            "關於ver2.2劇場",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_bingo01",
					"不顯示簡易新手教學"),
			 }),
        new CONTENTS(
            "去劇場看看吧",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_home01",
					"這裡有送演員探訪禮物並交流的休息室和打造各種不同劇場外觀的佈置變更！"),
			 }),
        new CONTENTS(
            "關於BRAVO標誌",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_musical07",
					"不顯示簡易新手教學"),
			 }), 
        new CONTENTS(
            "關於突破限界",
            new PAGE_INFO[] {
				new PAGE_INFO("minitutorial_cast09",
					"不顯示簡易新手教學"),
			 }),
	};

    /// <summary>
    /// One page of a dialog: the texture asset loaded into InfoTex and the text put in
    /// MessageLabel.
    /// </summary>
    private class PAGE_INFO
    {
        /// <summary>テクスチャ名</summary>
        public string texAssetName;
        /// <summary>メッセージ本文</summary>
        public string message;

        public PAGE_INFO( string texAssetName_, string message_ )
        {
            texAssetName = texAssetName_;
            message = message_;
        }
    }

    /// <summary>
    /// One tutorial: the title shown on every page clone and the ordered pages, whose count sets
    /// how many clones, page counters and arrows appear.
    /// </summary>
    private class CONTENTS
    {
        /// <summary>タイトル</summary>
        public string title;
        /// <summary>ページ情報リスト</summary>
        public PAGE_INFO[] pageList;

        public CONTENTS( string title_, PAGE_INFO[] pageList_ )
        {
            title = title_;
            pageList = pageList_;
        }
    }

    /// <summary>
    /// Values are cast to int for the contentsList index and to PlayerData.TutorialMiniID when
    /// checking and recording completion, so both depend on this order. MAX equals the number of
    /// contentsList entries.
    /// </summary>
    public enum TYPE
    {
        NONE,
        MUSICAL_PLAYING, // 音楽劇リズムゲームの操作方法
        MUSICAL_DIFFICULTY, // 音楽劇の難易度変更方法
        MUSICAL_FULL, // MAIN:Full曲の遊び方
        MUSICAL_COMBO_REWARD, // MAIN:Comboボーナス・Firstクリア・ランク報酬一覧・家具報酬一覧の見方
        THEATER_UNLOCK_INTERIOR, // カレンダー・部屋が解放される
        THEATER_LAYOUT, // 部屋のレイアウト変更の方法
        THEATER_FRIEND_GO, // 外出後にしかできない事
        CAST_INFO, // キャストのご紹介は演技Lvを上げられる
        CAST_CASTING, // MAIN:メンバー編成とローテ編成
        CAST_MERG, // MAIN:演技Lv / 錬成のしくみ
        CAST_AWAKE, // MAIN:演覚でハクが付きます
        CAST_LIST, // MAIN:一覧画面・ハクレシピ
        STORY_INFO, // ドラマの見方
        GATYA_TICKET, // チケット交換でレアなキャストをゲット
        SHOP_TOP, // 各種ショップについて
        CAST_TREE, // MAIN:トーク・タイトルテクスト解放・隠し衣装解放
        BINGO, // ビンゴパネル・隠しアイコン
        FOOTER, // フッターについて
        MUSICAL_PLAYING2, // 連続/同時タップについて
        THEATRE, // ver2.2シアター追加
        HOME, // シアターv2.2
        MUSICAL_PLAYING3, // MAIN:BRAVOマーク / スコア表示タイミングの変更
        CAST_LIMITBREAK, // MAIN:限界突破

        MAX
    }

    public enum PAGE
    {
        MUSICAL_PLAYING_0,
        MUSICAL_DIFFICULTY_0,
        MUSICAL_FULL_0,
        MUSICAL_COMBO_REWARD_0,
        MUSICAL_COMBO_REWARD_1,
        THEATER_UNLOCK_INTERIOR_0,
        THEATER_LAYOUT_0,
        THEATER_LAYOUT_1,
        THEATER_FRIEND_GO_0,
        CAST_INFO_0,
        CAST_INFO_1,
        CAST_CASTING_0,
        CAST_CASTING_1,
        CAST_CASTING_2,
        CAST_MERG_0,
        CAST_AWAKE_0,
        CAST_AWAKE_1,
        CAST_LIST_0,
        STORY_INFO_0,
        STORY_INFO_1,
        GATYA_TICKET_0,
        SHOP_TOP_0,
        CAST_TREE_0,
        CAST_TREE_1,
        CAST_TREE_2,
        BINGO_0,
        BINGO_1,
        FOOTER_0,
        MUSICAL_PLAYING2_0,
        THEATRE_0,
        HOME_0,
    }

    /// <summary>デバッグ</summary>
    public bool isDebug = false;
    /// <summary>無制限の表示</summary>
    public bool isOpenEndless = false;
    /// <summary>
    /// When true, skipping or finishing destroys this GameObject; when false it is only
    /// deactivated, so it can be set up again.
    /// </summary>
    public bool isAutoDestruct = true;
    /// <summary>
    /// Lets OnEnable build and open startType automatically; SettingCore clears it briefly while
    /// activating the object itself.
    /// </summary>
    public bool isOnEnableSetting = true;
    public TYPE startType = TYPE.THEATER_LAYOUT;

    private TYPE m_settingType;
    private Transform           m_guardMask;
    private UIPanel             m_dialogScrollPanel;
    private GameObject          m_dialogBase;
    private CONTENTS            m_contents;
    private List<GameObject>    m_objList;
    private UIButton            m_buttonL;
    private UIButton            m_buttonR;
    private TweenParam          m_tween;
    /// <summary>
    /// Index of the page currently shown. It is 0 after each setup and is kept within 0 to page
    /// count - 1 by the scroll handlers.
    /// </summary>
    private int                 m_pageNow;
    /// <summary>
    /// Set while a scroll tween or the close animation runs so clicks are ignored; cleared by
    /// OnFinishedTween and by each setup.
    /// </summary>
    private bool                m_isLock;
    private RequestCtrl         m_requestCtrl;
    private EventDelegate       m_callback;
    private ScrollViewCenteringCtrl m_scrollCentering;

    /// <summary>
    /// Auto-setup on activation; with startType NONE nothing is built and the object waits for an
    /// explicit Setting call.
    /// </summary>
    void OnEnable()
    {
        if ( isOnEnableSetting && startType != TYPE.NONE )
        {
            Setting( startType, true );
        }
    }

#region 設定&管理

    /// <summary>
    /// Builds the page clones for type_ and resets paging state. The first call caches the child
    /// components, using m_guardMask == null as the not-yet-cached marker that Open also checks.
    /// Each call starts a fresh m_objList, so the clones made here are the ones Term destroys.
    /// </summary>
    private void SettingCore( TYPE type_, bool isOpen_ )
    {
        if ( m_guardMask == null )
        {
            m_guardMask         = transform.SafeFind( "GuardMaskPanel" );
            m_dialogScrollPanel = transform.SafeFind( "DialogScrollPanel" ).GetSafeComponent<UIPanel>();
            m_scrollCentering = m_dialogScrollPanel.transform.GetSafeComponent<ScrollViewCenteringCtrl>();
            m_dialogBase        = m_dialogScrollPanel.transform.SafeFind( "DialogBase" ).gameObject;
            m_buttonL           = transform.SafeFind( "AllowBtnL" ).GetSafeComponent<UIButton>();
            m_buttonR           = transform.SafeFind( "AllowBtnR" ).GetSafeComponent<UIButton>();
            m_tween             = transform.GetSafeComponent<TweenParam>();
            m_requestCtrl       = transform.SafeFind( "RequestCtrl" ).GetSafeComponent<RequestCtrl>();
        }

        m_settingType   = type_;
        // For example THEATER_LAYOUT (index 6) picks an entry with two pages, so two clones are
        // made at x = 0 and x = 1168.
        m_contents      = contentsList[ ( int )type_ ];
        m_objList       = new List<GameObject>();

        // ページ数分きっとくん
        for ( int i = 0; i < m_contents.pageList.Length; i++ )
        {
            PAGE_INFO info = m_contents.pageList[ i ];

            // Clones are siblings of DialogBase under the scroll panel and start at zero scale,
            // the same scale OnFinishedClose waits for after Close reverses the clone's
            // TweenScale.
            GameObject dlgObj = ( GameObject )Instantiate( m_dialogBase );
            dlgObj.transform.parent = m_dialogBase.transform.parent;
            dlgObj.transform.localPosition = new Vector3( 0 + i * DIALOG_CELL_W, 0, 0 );
            dlgObj.transform.localScale = Vector3.zero;

            dlgObj.transform.SafeFind( "TitleLabel" ).GetSafeComponent<UILabel>().text = m_contents.title;
            UITexture tex = dlgObj.transform.SafeFind( "InfoTex" ).GetSafeComponent<UITexture>();
            // Texture loading is handed to TextureAssetCallBack with a ref to this clone's
            // UITexture; the created object is not kept.
            new TextureAssetCallBack( ref tex, info.texAssetName );
            dlgObj.transform.SafeFind( "MessageBase/MessageLabel" ).GetSafeComponent<UILabel>().text = info.message;

            // 一番後ろなら
            if ( i == m_contents.pageList.Length - 1 )
            {
                // Only the final page gets the decide button, so the dialog can be closed only
                // after reaching the last page, by arrows or by dragging.
                dlgObj.transform.SafeFind( "DecideBtn" ).gameObject.SetActive( true );
            }
            // ページ数表示
            if ( m_contents.pageList.Length > 1 )
            {
                var label = dlgObj.transform.SafeFind( "PageBase" );
                label.gameObject.SetActive( true );
                // Shows a 1-based counter, e.g. the second of three pages reads 2 and /3;
                // single-page dialogs keep the counter hidden.
                label.SafeFind( "NowPageLabel" ).GetSafeComponent<UILabel>().text = ( i + 1 ).ToString();
                label.SafeFind( "AllPageLabel" ).GetSafeComponent<UILabel>().text = "/" + m_contents.pageList.Length.ToString();
            }

            dlgObj.SetActive( true );

            m_objList.Add( dlgObj );
        }

        m_pageNow = 0;
        m_isLock = false;

        // Sets the arrows for page 0: with several pages, the right arrow shows and the left one
        // is hidden.
        CheckDispAllow();

        if ( isOpen_ )
        {
            // Activating the object fires OnEnable. Clearing isOnEnableSetting around SetActive
            // stops OnEnable from calling Setting again and building a second set of clones. The
            // saved value is restored afterwards.
            bool isOnEnableSetting_ = isOnEnableSetting;
            isOnEnableSetting = false;
            transform.gameObject.SetActive( true );
            isOnEnableSetting = isOnEnableSetting_;
            Open();
        }
    }

    /// <summary>
    /// チュートリアル設定
    /// 再生完了ボタンでESRは発行しないので終わりたい場合は別途ESR通信してください。
    /// </summary>
    public void Setting( TYPE type_, bool isOpen_, EventDelegate.Callback cb_ = null )
    {
        // Skips the dialog when the tutorial is already complete, unless isOpenEndless or isDebug
        // forces it. When skipped, nothing is built, and cb_ is neither stored nor called.
        if ( !isOpenEndless && !IsDispTutorial( type_ ) && !isDebug )
        {
            if ( isAutoDestruct )
            {
                Destroy( transform.gameObject );
            }
            else
            {
                transform.gameObject.SetActive( false );
            }
            return;
        }

        SettingCore( type_, isOpen_ );

        if ( cb_ != null )
        {
            // The delegate is rebuilt from its target and method name, so cb_ must be an instance
            // method on a MonoBehaviour; Term executes it once and then drops it.
            m_callback = new EventDelegate();
            m_callback.Set( ( MonoBehaviour )cb_.Target, cb_.Method.Name );
        }
    }

    /// <summary>
    /// Shows the guard mask and scroll panel; logs an error and does nothing if SettingCore has
    /// never run.
    /// </summary>
    public void Open()
    {
        if ( m_guardMask == null )
        {
            Debug.LogError( "MiniTutorialCtrl : no setting" );
            return;
        }

        m_guardMask.gameObject.SetActive( true );
        m_dialogScrollPanel.gameObject.SetActive( true );
    }

    /// <summary>
    /// Plays the current page's TweenScale backwards; OnFinishedClose finishes the shutdown once
    /// that page reaches zero scale.
    /// </summary>
    public void Close()
    {
        TweenScale t = m_objList[ m_pageNow ].transform.GetSafeComponent<TweenScale>();
        t.PlayReverse();
    }

    /// <summary>
    /// Tween-finished handler. UITweener.current is the tweener whose finish event is being
    /// delivered. A non-zero x scale means that tween ended growing rather than shrinking, so only
    /// the reversed close tween gets past this check.
    /// </summary>
    public void OnFinishedClose()
    {
        Transform t = UITweener.current.transform;
        if ( t.localScale.x != 0 )
        {
            return;
        }

        // A still-pending tutorial is first recorded on the server through RequestCtrl, and Term
        // runs from the response callback. An already completed one, shown via isOpenEndless or
        // isDebug, closes without a request.
        if ( IsDispTutorial( m_settingType ) )
        {
            m_requestCtrl.OrderRequest( OnRequestOrderUpdateTutorialMini, OnRequestCallbackOrderUpdateTutorialMini );
        }
        else
        {
            Term();
        }
    }

    public void OnRequestOrderUpdateTutorialMini()
    {
        // Marks this TYPE's mini tutorial done; the enum value itself is passed as the ID.
        MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMini(( PlayerData.TutorialMiniID )m_settingType, false );
    }

    public void OnRequestCallbackOrderUpdateTutorialMini()
    {
        Term();
    }


    /// <summary>
    /// Tears the dialog down: hides the mask, destroys this setup's page clones and puts the panel
    /// and clip offset back at page 0. It then hides both arrows and destroys or deactivates this
    /// object according to isAutoDestruct.
    /// </summary>
    private void Term()
    {
        m_guardMask.gameObject.SetActive( false );
        for ( int i = 0; i < m_objList.Count; i++ )
        {
            Destroy( m_objList[ i ] );
        }
        m_dialogScrollPanel.transform.localPosition = Vector3.zero;
        m_dialogScrollPanel.clipOffset = Vector2.zero;

        m_buttonL.gameObject.SetActive( false );
        m_buttonR.gameObject.SetActive( false );

        if ( isAutoDestruct )
        {
            Destroy( transform.gameObject );
        }
        else
        {
            transform.gameObject.SetActive( false );
        }

        // The callback runs after Destroy has been requested; Unity defers the actual destruction
        // to the end of the frame, so the callback still executes. It is cleared so it fires only
        // once.
        if ( m_callback != null )
        {
            m_callback.Execute();
            m_callback = null;
        }
    }

    /// <summary>
    /// 表示する必要があるかどうか
    /// </summary>
    /// <returns>true : 表示する false ; しない</returns>
    public static bool IsDispTutorial( TYPE type_ )
    {
        // True while the user status does not list this TYPE as completed; Setting and
        // OnFinishedClose both use it.
        return !Singleton<UserStatus>.GetInstance().IsCompleteTutorialMini( ( PlayerData.TutorialMiniID )type_ );
    }

    /// <summary>
    /// ボタン表示管理
    /// </summary>
    private void CheckDispAllow()
    {
        // With one page the arrow states are left untouched. With three pages, for example, page 0
        // shows only the right arrow, page 1 shows both, and page 2 shows only the left one.
        if ( m_contents.pageList.Length == 1 )
        {
            return; // 一ページなら無条件にスルー
        }

        // 次ページがあれば
        if ( m_pageNow + 1 < m_contents.pageList.Length )
        {
            m_buttonR.gameObject.SetActive( true );
        }
        else
        {
            m_buttonR.gameObject.SetActive( false );
        }

        // 前ページがあれば
        if ( m_pageNow > 0 )
        {
            m_buttonL.gameObject.SetActive( true );
        }
        else
        {
            m_buttonL.gameObject.SetActive( false );
        }
    }

#endregion 設定&管理

#region ボタン用コールバック

    public void OnClickDecide()
    {
        // Locking after Close keeps further taps and scrolls out while the page shrinks.
        if ( m_isLock ) { return; }

        Close();
        m_isLock = true;
    }

    public void OnClickScrollL()
    {
        if ( m_isLock ) { return; }

        // Ignored on the first page, just as the right-hand handler stops at the last page.
        if ( m_pageNow <= 0 ) { return; }

        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false );

        m_tween.ResetToBeginning();
        // Tweens from the current page's x to the neighbour's, e.g. leaving page 2 for page 1 runs
        // 2336 to 1168. Update copies the value into the panel each frame, and OnFinishedTween
        // snaps to the end and unlocks.
        m_tween.from = new Vector3( ( m_pageNow * DIALOG_CELL_W ), 0, 0 );
        m_pageNow--;
        m_tween.to = new Vector3( ( m_pageNow * DIALOG_CELL_W ), 0, 0 );

        m_tween.enabled = true;
        m_tween.PlayForward();

        m_isLock = true;
    }

    public void OnClickScrollR()
    {
        if ( m_isLock ) { return; }

        if ( m_pageNow >= m_contents.pageList.Length - 1 ) { return; }

        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false );

        m_tween.ResetToBeginning();
        m_tween.from = new Vector3( ( m_pageNow * DIALOG_CELL_W ), 0, 0 );
        m_pageNow++;
        m_tween.to = new Vector3( ( m_pageNow * DIALOG_CELL_W ), 0, 0 );

        m_tween.enabled = true;
        m_tween.PlayForward();

        m_isLock = true;
    }

    public void OnFinishedTween()
    {
        // Snaps to the exact resting place: panel at -(page * 1168) and clip offset at +(page *
        // 1168). The opposite signs keep the clip window over the same screen area while the
        // content shifts. Arrows are then refreshed and input is unlocked.
        m_dialogScrollPanel.transform.localPosition = new Vector3( -( m_pageNow * DIALOG_CELL_W ), 0, 0 );
        m_dialogScrollPanel.clipOffset = new Vector2( ( m_pageNow * DIALOG_CELL_W ), 0 );
        CheckDispAllow();
        m_isLock = false;
    }

    public void OnStartDragging()
    {
        // Hides both arrows while the user drags; OnFinishedCentering shows the right ones again.
        m_buttonR.gameObject.SetActive( false );
        m_buttonL.gameObject.SetActive( false );

        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false );
    }

    public void OnFinishedCentering()
    {
        // After a drag the centering component decides the page, so m_pageNow follows it before
        // the arrows are refreshed.
        m_pageNow = m_scrollCentering.GetPageNo();
        CheckDispAllow();
    }

#endregion ボタン用コールバック

    /// <summary>
    /// While the arrow-scroll tween is enabled, copies its x into the panel each frame: negated for
    /// the position and positive for the clip offset, matching the final values OnFinishedTween
    /// sets.
    /// </summary>
    void Update()
    {
        if ( !m_tween.enabled )
        {
            return;
        }

        m_dialogScrollPanel.transform.localPosition = new Vector3( -m_tween.value.x, 0, 0 );
        m_dialogScrollPanel.clipOffset = new Vector2( m_tween.value.x, 0 );
    }
}

//-----------------------------------------------------------------------------------
//　ドラッグで果実を取る処理　TheaterMain.cs のおまけ
//
//-----------------------------------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;
using DorviTra = YmCmnLib;

/// <summary>
/// Handles touch and drag over the theater: each tap is hit-tested against a fruit or a visitor,
/// and the game moves through the modes MAIN → GET_FRUIT → GET_EFFECT and back to MAIN. Update
/// reads the mode from the theatre controller, or from the tutorial controller when there is none.
/// Each fruit hit adds that visitor's action to m_visitorActionList and restarts a countdown. Once
/// the countdown runs out and the finger is lifted, GET_EFFECT starts the queued actions one per
/// frame. When every action has disabled itself, the effect is cleaned up, or, if a rare visitor
/// was hit, a present dialog opens first and resumes this component through its callbacks.
/// </summary>
public class DragHitFruit : MonoBehaviourCtrl
{
    /// <summary>
    /// 何回タッチしたら取れるか
    /// </summary>
    public int touchTime = 0;

    /// <summary>
    /// ビジターごとのID
    /// </summary>
    private int m_visitorId;

    /// <summary>
    /// タッチ判定用のカメラ
    /// </summary>
    private Camera m_uiCam;

    /// <summary>
    // ドラッグ中　か
    /// </summary>
    bool m_isDrag;

    /// <summary>
    // 前回　非　ドラッグ中　か
    /// </summary>
    bool m_prevDrag;

    //結果取得　親
    TheatreController m_menuController;

    //チュートリアル結果取得用
    TutorialTheatreController m_tutorialTheatreController;


    /// <summary>
    /// 演出関数
    /// </summary>
    TheaterMain m_theaterMain;

    /// <summary>
    /// Present取得対象者がいるか
    /// </summary>
    bool m_isPresentGet = false;

    /// <summary>
    // お客さんの演出ビヘイビア リスト
    /// </summary>
    private System.Collections.ArrayList m_visitorActionList;

    /// <summary>
    /// 演出のタッチ　タイマー
    /// </summary>
    float m_touchTime;

    //ゲットした果物リスト
    List<int> m_getItemList;

    /// <summary>
    /// 再開直後のタッチ待ち
    /// </summary>
    bool m_startReserve;


    /// <summary>
    /// 【処理】初期化
    /// </summary>
    void Awake()
    {
        // The main theatre controller is preferred; the tutorial controller is fetched only when
        // it is missing, and every later branch chooses between the two by testing
        // m_menuController for null.
        m_menuController = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
        if (m_menuController == null)
        {
            m_tutorialTheatreController = Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl;
        }

        m_theaterMain = transform.GetSafeComponent<TheaterMain>();
        // The camera that turns screen taps into world points is taken from three levels up the
        // hierarchy.
        m_uiCam = transform.parent.parent.parent.GetComponent<Camera>();

        // Holds each VisitorAction queued by a fruit hit, in hit order, until the effect phase has
        // finished.
        m_visitorActionList = new System.Collections.ArrayList();

        //ゲットした果物リスト
        m_getItemList = new List<int>();
    }

    /// <summary>
    /// 【処理】初期スタート処理前に呼び出し
    /// </summary>
    void Start()
    {
        // The present flag must start cleared, or the first effect phase to finish would open a
        // present dialog.
        m_isDrag = false;
        m_prevDrag = false;
        m_isPresentGet = false;
    }

    /// <summary>
    // 有効　設定
    // これでスクリプトを enable/disable してはならない
    //
    // TheaterMain.cs から OnDrag の情報を受け取る必要があるため
    /// </summary>
    public void SetEnable(bool flag_)
    {
        // Enabling and disabling goes through here so the drag and present flags are reset along
        // with it.
        enabled = flag_;

        m_isDrag = false;
        m_prevDrag = false;
        m_isPresentGet = false;

        if (flag_)
        {
            // After re-enabling, Update does nothing until a fresh tap is seen, which gives the
            // fruits time to be drawn first.
            m_startReserve = true;
        }
    }

    /// <summary>
    //プレゼント後　再開
    /// </summary>
    public void OnPresentClose()
    {
        // Used as both dialog callbacks and by PresentGet's abort path; it resumes the Update that
        // turned the component off before the dialog opened.
        m_isPresentGet = false;
        enabled = true;
    }

    public bool UpdateTouchTime()
    {
        // Counts down by the shared per-frame count value and clamps at zero. For example, with
        // touchTime 30 and a count value of 1 per frame, it returns true on the 30th frame after
        // the last hit.
        m_touchTime -= Singleton<DorviTra>.GetInstance().GetCountValue();
        if (m_touchTime <= 0.0f)
        {
            m_touchTime = 0.0f;
            return true;
        }

        return false;
    }

    /// <summary>
    // プレゼントリゾルト
    /// </summary>
    void PresentGet()
    {
        // Builds two parallel arrays from the collected present ids, one of display names and one
        // of sprite names, then opens a single dialog listing them all.
        int size = m_getItemList.Count;

        string[] addItemName = new string[size];
        string[] addItemSpriteName = new string[size];

        for (int i = 0; i < size; i++)
        {
            // An id of 0, or an id with no master entry, drops the whole list and resumes play at
            // once without showing a dialog.
            if (m_getItemList[i] == 0)
            {
                Singleton<AppLog>.GetInstance().Log("Error : unknown present. asset id = 0", AppLog.TYPE.INFO);
                m_getItemList.Clear();
                OnPresentClose();
                return;
            }
            Debug.Log("mst id = " + m_getItemList[i]);
            MasterData.BackstagePresentMst itemData = Singleton<MasterStatus>.GetInstance().GetBackstagePresentMst(m_getItemList[i]);
            if (itemData != null)
            {
                addItemName[i] = itemData.name;
                // The sprite name is made from the id, so id 1203 gives "p_1203".
                addItemSpriteName[i] = "p_" + m_getItemList[i];
            }
            if (addItemName[i] == null)
            {
                Singleton<LogCatcher>.GetInstance().LogError("present item not found : " + m_getItemList[i]);
                m_getItemList.Clear();
                OnPresentClose();
                return;
            }
        }

        // プレゼントダイアログの表示
        PresentDialogCtrl dialog = m_menuController.GetPresentDialogCtrl();
        dialog.OpenPresentDrop("獲得禮物！", "從Fever觀眾處獲得禮物！", addItemName, addItemSpriteName);
		// Closing the dialog by either button resumes the component; the backstage button also
		// reserves a mode change.
		dialog.SetPositiveCallback(OnPresentClose);
		dialog.SetNegativeCallback(OnPresentClose);
		dialog.SetGoBackstageCallback(OnGoBackstageCallback);
        // The list is emptied only after the arrays are built, so the next rare hit starts a fresh
        // batch.
        m_getItemList.Clear();
    }

    void OnGoBackstageCallback()
    {
        // The backstage mode is only reserved, and the component is resumed so the theater keeps
        // running until the controller switches.
        m_menuController.SetReserveNextTheaterMode(TheatreController.THEATER_MODE.TO_BACKSTAGE);

        m_isPresentGet = false;
        enabled = true;
    }

    /// <summary>
    /// Pairs the tap's world point with the chosen raycast hit, so Update can pass the point on to
    /// the visitor.
    /// </summary>
    class CHECK_HIT_RESULT
    {
        public Vector2 tap;
        public RaycastHit2D hit;
    }

    /// <summary>
    /// Returns a result only for a fresh tap that lands on an object named "Fruit" and also hits
    /// the TheaterMain backdrop; in every other case it returns null.
    /// </summary>
    CHECK_HIT_RESULT CheckHitFruitCollider(TheatreController.THEATER_MODE nowMode_)
    {
        // システムダイアログ停止中か
        if ((SystemDialogController.GetInstance() != null) &&
            SystemDialogController.GetInstance().IsActiveDialog()) {
            return null;
        }

        // タッチした瞬間だけ処理
        if (Singleton<DorviTra>.GetInstance().IsTap() == false)
        { 
            return null;
        }

        // The tap is converted to world space with the UI camera so that the Physics2D queries use
        // the same coordinates as the colliders.
        Vector2 tap = m_uiCam.ScreenToWorldPoint(Singleton<DorviTra>.GetInstance().GetTapPoint());

        // 高速化を目指し、判定キャンセル候補
        Collider2D col = Physics2D.OverlapPoint(tap);
        // A cheap point test comes first, so the more costly RaycastAll runs only when some
        // collider is under the finger.
        if (!col)
        {
            return null;
        }

        // NGUI の Collider はレイアウト順(見た目的な奥行)ではなく、作成順に判定するっぽい
        // 作成順に判定するのに、果物を作成前に作成していると反応しない
        RaycastHit2D[] hitList = Physics2D.RaycastAll(tap, -Vector2.up, 0.05f);
        if (hitList == null)
        {
            return null;
        }

        // Hits on the backdrop are only noted; of all the other hits, only the first one in the
        // returned array is kept as the candidate.
        bool baseHit = false;
        RaycastHit2D fruitHit = new RaycastHit2D();
        foreach (RaycastHit2D hit in hitList)
        {
            if (hit.transform.name == "TheaterMain")
            {
                baseHit = true;
            }
            else if (fruitHit.transform == null)
            {
                fruitHit = hit;
            }
        }
        // A candidate that is not backed by the TheaterMain backdrop is ignored.
        if (!baseHit || fruitHit.transform == null)
        {
            return null;
        }

        //Visitor用の処理はここから
        if (nowMode_ == TheatreController.THEATER_MODE.MAIN)
        {
            // Visitor objects are named "Visitor_<index>"; the hit object itself carries the
            // VisitorMain.
            string[] splitedStr = fruitHit.transform.name.Split('_');
            // In MAIN mode, tapping a visitor starts its touch reaction and, on a tap trigger, its
            // name action, and it is never treated as a fruit.
            if (splitedStr[0] == "Visitor")
            {
                VisitorMain visitor = fruitHit.transform.GetSafeComponent<VisitorMain>();
                visitor.TouchActionBegin();

                if (Singleton<DorviTra>.GetInstance().IsTapTrigger())
                {
                    visitor.OnClickName();
                }
                return null;
            }
        }

        /*
         * 名前で判定してるので、名前が変われば即死
         *  MoveFruitComponent の AddDragHitFruit も
         *  鬼スクリプト TheaterMain.cs チュートリアル 54, 65, 87 らへんも
         *  すべて変更せねばならない...
         */
        if (fruitHit.transform.name != "Fruit")
        {
            // Only an object named exactly "Fruit" is accepted; this depends on that object name
            // staying unchanged.
            return null;
        }

        CHECK_HIT_RESULT result = new CHECK_HIT_RESULT();
        result.hit = fruitHit;
        result.tap = tap;

        return result;
    }

    /// <summary>
    /// 【処理】変更フレーム更新処理(Behaviour可変時に呼び出し) 
    /// </summary>
    void Update()
    {
        //一時停止中
        if (IsPause())
        {
            return;
        }

        //フロントレイヤーのモードを取得
        TheatreController.THEATER_MODE nowMode;
        // The mode comes from whichever controller Awake found.
        if (m_menuController != null)
        {
            nowMode = m_menuController.TheaterMode;
        }
        else
        {
            nowMode = m_tutorialTheatreController.GetTheaterMode();
        }

        //リプレイ直後
        if (m_startReserve)
        {
            //フルーツがまだ描画されていないため、タッチ判定が戻ってくるまで完了しない
            if (Singleton<DorviTra>.GetInstance().IsTap())
            {
                // This first tap only ends the wait; the hit test below then runs in the same
                // frame.
                m_startReserve = false;
            }
            else
            {
                return;
            }
        }

        // バグ panel 0 が Disabled
        if (m_menuController != null)
        {
            // When the main controller has its misc menu, jewel shop or bingo check on screen,
            // taps must not reach the fruits.
            if (Singleton<TheaterComponent>.GetInstance().theatreCtrl.IsEtcMenuDisp
            || Singleton<TheaterComponent>.GetInstance().theatreCtrl.IsJewelShopDisp
            || Singleton<TheaterComponent>.GetInstance().theatreCtrl.IsBingoCheckDisp)
            {
                return;
            }
        }


        //村人チェックボタンを押してる時はドラッグさせない
        if (nowMode == TheatreController.THEATER_MODE.CHECK_USER)
        {
            return;
        }
        else if (nowMode == TheatreController.THEATER_MODE.GET_EFFECT)
        {
            //演出実行
            foreach (VisitorAction val in m_visitorActionList)
            {
                // Each frame starts at most one enabled action that has not run yet, then returns,
                // so the visitors react one after another.
                if (!val.enabled)
                {
                    continue;
                }
                if (!val.IsExec())
                {
                    val.GetVisitorMain().ExecVisitorAction();
                    return;
                }
            }
            // The phase is finished when no action in the list is still enabled, which is also
            // true for an empty list.
            bool isFinish = true;
            foreach (VisitorAction val in m_visitorActionList)
            {
                if (val.enabled)
                {
                    isFinish = false;
                    break;
                }
            }
            if (isFinish)
            {
                if (m_isPresentGet)
                {
                    // With a rare visitor in the drag, the component switches itself off until a
                    // dialog button calls back, or PresentGet's abort calls back at once; in this
                    // path the action list is not cleared.
                    //果実取得まで還らない
                    enabled = false;
                    // Disabling happens before PresentGet, because its abort path calls
                    // OnPresentClose at once and sets enabled back to true.
                    PresentGet();
                }
                else
                {
                    // Cleanup: each action is told it has finished, the list is emptied and the
                    // fruits are shown again.
                    m_theaterMain.ResetSpeechDepth();

                    foreach (VisitorAction val in m_visitorActionList)
                    {
                        val.FinishAction();
                    }

                    m_visitorActionList.Clear();

                    m_theaterMain.SetDispVisitarFruit(true);

                    if (m_menuController != null)
                    {
                        //果実　取得リゾルトモードが終わったので、目で追うモードに移動
                        //ディスクと重なっていると、落ちていく果実を目で追っているふりをしてしまう
                        if (!m_menuController.IsOrderTheaterMode())
                        {
                            // 果実取得演出後は、目で追うモードに戻す
                            m_menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
                        }
                    }
                    else
                    {
                        // The tutorial controller returns to MAIN only when it is not in
                        // order-scene mode, matching the main controller's test above.
                        if (!m_tutorialTheatreController.IsOrderSceneMode())
                        {
                            m_tutorialTheatreController.SetTheaterMode(TheatreController.THEATER_MODE.MAIN);
                        }
                    }
                }
            }
            return;
        }
        else if (nowMode == TheatreController.THEATER_MODE.GET_FRUIT)
        {
            //ドラッグでタイマーがゼロになれば
            if (UpdateTouchTime())
            {
                // The change to the effect phase waits until the finger is up, even after the
                // countdown has run out.
                if (!Singleton<DorviTra>.GetInstance().IsTap())
                {   
                    if (m_menuController != null)
                    {
                        // 果物取得演出開始
                        m_menuController.TheaterMode = TheatreController.THEATER_MODE.GET_EFFECT;
                    }
                    else
                    {
                        m_tutorialTheatreController.SetTheaterMode(TheatreController.THEATER_MODE.GET_EFFECT);
                    }

                    // Fruits are hidden during the effect phase and shown again at its cleanup.
                    m_theaterMain.SetDispVisitarFruit(false);
                }
            }
        }



        //リリースタッチで一斉動作
        if (Singleton<DorviTra>.GetInstance().IsTapRelease())
        {
            // Releasing the finger at once starts every queued action that has not run yet; the
            // hit test is skipped on that frame.
            foreach (VisitorAction val in m_visitorActionList)
            {
                if( val.IsExec() )
                {
                    continue;
                }
                
                val.GetVisitorMain().ExecVisitorAction();
            }
            return;
        }


        CHECK_HIT_RESULT ret = CheckHitFruitCollider(nowMode);
        if (ret == null)
        {
            return;
        }

        // The first fruit hit in MAIN switches to GET_FRUIT; later hits made during GET_FRUIT only
        // refresh the countdown and queue more actions.
        if (nowMode == TheatreController.THEATER_MODE.MAIN)
        {
            if (m_menuController != null)
            {
                m_menuController.TheaterMode = TheatreController.THEATER_MODE.GET_FRUIT;
            }
            else
            {
                m_tutorialTheatreController.SetTheaterMode(TheatreController.THEATER_MODE.GET_FRUIT);
            }
        }

        ///////////////////////////////////////
        //ヒットしていたらタイマー更新

        m_touchTime = touchTime;

        // The hit collider is the fruit, and its parent transform is expected to carry the
        // VisitorMain.
        GameObject tgtObj = ret.hit.collider.gameObject;
        // The fruit's parent is the visitor that bears it.
        VisitorMain visitor = tgtObj.transform.parent.GetSafeComponent<VisitorMain>();

        // A rare visitor both marks a present for the end of the effect phase and adds its asset
        // id to the present list.
        if (visitor.IsRare())
        {
            m_isPresentGet = true;
            m_getItemList.Add( visitor.GetVisitorData().assetId );
        }

        visitor.CallHit(ret.tap);
        // The action is queued here so that the release or the effect phase can run it later.
        m_visitorActionList.Add(visitor.GetComponentVisitorAction());

        // Only the main controller is told which visitor indexes were picked; the tutorial
        // controller is not.
        if (m_menuController != null)
        {
            //ドラッグした果物をリザルトで獲得可能とする
            m_menuController.OrderFruitGetIndexList(visitor.GetVisitorData().index);        
        }
    }

}

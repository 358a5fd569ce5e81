/*
 * Drives one collection-tree screen. Awake loads the cell list for the tree and group chosen
 * through the static SetSettingTreeInfo, hands it to a FolderTreeCtrl for layout, fades in, and
 * scrolls back to the last cell whose reward was claimed. Every dialog handler reads the
 * FolderTreeCtrl's selected footer cell: the info button explains unlock conditions, and the
 * footer button either previews medal spending and sends an unlock request, or offers to view an
 * already claimed reward. After a successful request, the local medal counts, the cell's claim
 * state and the progress header are updated, and each closing dialog chains to the next through
 * close callbacks and queued tasks. Viewing dispatches on the reward's numeric type to voice
 * playback, texture panels, a little-story dialog, a mini drama or a drama scene change.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds on SystemCtrlBase for DialogBuilder, Request, AddTask and the guard fade and mask
/// helpers. Successive DialogBuilder() calls configure the same dialog: labels set in one call are
/// still there when a later chain opens it. For that reason every handler begins by hiding all
/// parts and then switches on only the ones it needs.
/// </summary>
public class CastTreeBaseMain : SystemCtrlBase
{
    /// <summary>
    /// Values 0 to 5 are compared with the integer reward.type. The switches below also handle the
    /// raw values 6, 7 and 8, which have no member here. A member appended after EXTRA would take
    /// value 6 and fall into those cases.
    /// </summary>
    public enum CONTENTS_TYPE
    {
        /// <summary>
        /// NONE (0) has no case in any switch, so a reward of type 0 gets an empty title and
        /// message in the view prompts and shows nothing after closing.
        /// </summary>
        NONE,
        /// <summary>
        /// CAST is the only type whose view button keeps the dialog open and plays a voice. For
        /// CAST rewards, asset_name must be two integers joined by an underscore.
        /// </summary>
        CAST,
        MUSICAL,
        GRAPH,
        VOICE,
        EXTRA
    };
    
    // menber

    // 獎章 varレンジで表示している箇所あり(21/11/16現在)
    // ここを編集したら修正してください
    private string[] _medalName = {
        "響也獎章",
        "伊織獎章",
        "蒼星獎章",
        "陽向獎章",
        "海斗獎章",
        "仁獎章",
        "昴獎章",
        "銅獎章",
        "銀獎章",
        "金獎章"
    };

    //--------------------------------------------
    // ID of key, GetNum
    // 7001 -> 7007   chara X獎章
    // 7101 -> 7103   common 獎章
    //--------------------------------------------

    /// <summary> Tree選択：Tree番号 </summary>
    private const int MAIN_TREE_INDEX = 0;
    /// <summary> Tree選択：Tree Group </summary>
    private const int MAIN_TREE_GROUP_INDEX = 1;
    /// <summary>
    /// Set only through SetSettingTreeInfo and read in Awake, so the setter has to run before this
    /// component wakes. Because the field is static, the value outlives the screen and is reused by
    /// the next instance unless it is set again. It indexes the collection tree list directly, is
    /// passed minus one to CastTreeUserData, and above 0 is cast to CharacterData.ID for the
    /// character name.
    /// </summary>
    private static int m_treeIndex;
    /// <summary>
    /// Key into the chosen tree's folderTreeCellStateGroupHash. It is also sent with the unlock
    /// request and forms part of the PlayerPrefs key.
    /// </summary>
    private static int m_treeGroupIndex;

    /// <summary> Tree Group別のLastGetRewardCell_Index保存に使用 </summary>
    private const string CAST_TREE_PREFS_KEY_GET_INDEX = "CastTreeGetIndex";
    public static int TreeIndex{ get { return m_treeIndex; } }
    public static int TreeGroupIndex{ get { return m_treeGroupIndex; } }
    /// <summary>
    /// No range check is done here. Awake indexes the collection data with both values, so an
    /// out-of-range pair fails there.
    /// </summary>
    public static void SetSettingTreeInfo(int treeIndex_, int treeGroupIndex_)
    {
        m_treeIndex = treeIndex_;
        m_treeGroupIndex = treeGroupIndex_;
    }

    /// <summary>
    /// Lays out the cells and exposes footerDispCellState, the currently selected cell. The
    /// handlers re-read that property on each call and never keep their own copy, so they always
    /// act on the cell currently shown in the footer.
    /// </summary>
    private FolderTreeCtrl m_folderTreeCtrl = null;
    private CastTreeController m_controller = null;
    /// <summary>
    /// If this is null, Awake skips layout, the progress header and the fade-in entirely.
    /// </summary>
    private List<CollectionTreeData> m_colliectionTreeData = null;
    /// <summary>
    /// Holds the SD character clone made for the last little-story dialog. It is destroyed before
    /// the next clone is made, so at most one exists at a time.
    /// </summary>
    private SDCharaCtrl m_prevSDCharaCtrl = null;
    private UITexture m_snapTex = null;
    private UITexture m_jacketTex = null;
    /// <summary>
    /// Cooldown in seconds before a queued voice plays. While it is above 0, further view clicks on
    /// a CAST reward are ignored. It is reset to 0 whenever the post-claim result dialog opens for
    /// a CAST reward.
    /// </summary>
    private float m_voiceDelayTime = 0f;
    private MiniDramaBaseMain m_miniDramaBase = null;
    /// <summary>
    /// Script lines for each sd_commercial_schedule_id, kept in master-list order. ShowMiniDrama
    /// looks up the id parsed from a reward's asset_name.
    /// </summary>
    private Dictionary< long, List< string > > m_scriptDict;
    /// <summary>
    /// Its medalNum holds ten counts in _medalName order: indices 0 to 6 for key ids 7001 to 7007,
    /// and 7 to 9 for 7101 to 7103. This class changes the counts only by subtracting after a
    /// finished unlock request.
    /// </summary>
    public CastTreeUserData m_userData = null;
    /// <summary>
    /// Tweens x from the scroll bar's current value toward a clamped target. UpdateScroll copies
    /// its value into the bar while it runs.
    /// </summary>
    private TweenParam m_scrollTween = null;
    private UIScrollBar m_scrollBar = null;
    /// <summary>
    /// The left and right arrow objects. Each is shown only when the scroll bar value is not
    /// exactly at that end.
    /// </summary>
    private GameObject m_allowL = null;
    private GameObject m_allowR = null;
    private UILabel m_progressLabel = null;
    private UISprite m_progressSpr = null;
    private UIPanel m_castTreePanel = null;
    /// <summary> 最後に報酬受取報告したCastTree_CellのTransform_positionを保持・参照するのに使用 </summary>
    private Vector3 m_lastGetRewardCellPos;
    /// <summary> 最後に報酬受取報告したCastTree_CellのTransform_positionを保持・参照するのに使用 </summary>
    public Vector3 LastGetRewardCellPos
    {
        // Awake sets it to (0, 0, -1), and OnFinishedFadeIn treats that value as nothing stored.
        // Only x is used when scrolling back to the cell.
        set { m_lastGetRewardCellPos = value; }
        get { return m_lastGetRewardCellPos; }
    }

    //--------------------------------------------
    // テストデータ
    //--------------------------------------------
    public static FolderTreeCellState[] TestListP =
    {
        new FolderTreeCellState(
            1,                                          // 必ず連番
            FolderTreeCellState.TYPE.DATA,           // 上のデータの種類
            "PC0",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.RIGHT,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            3,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
            new ColectionTreeAssetData()
           )
    };

    /// <summary>
    /// Each test array is named after the index string of the cell that CreateTestData gives it as
    /// childList. Each child's index appends C plus its position, and the first constructor
    /// argument counts up from 1 to 12 across all the arrays.
    /// </summary>
    public static FolderTreeCellState[] TestListPC0 =
    {
        new FolderTreeCellState(
            2,                                          // 必ず連番
            FolderTreeCellState.TYPE.DATA,           // 上のデータの種類
            "PC0C0",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.DOWN,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            3,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
             new ColectionTreeAssetData()
           )
    };

    public static FolderTreeCellState[] TestListPC0C0 =
    {
        new FolderTreeCellState(
            3,                                          // 必ず連番
            FolderTreeCellState.TYPE.DATA,           // 上のデータの種類
            "PC0C0C0",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.RIGHT,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            5,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
             new ColectionTreeAssetData()
           ),
       new FolderTreeCellState(
            4,                                          // 必ず連番
            FolderTreeCellState.TYPE.DATA,           // 上のデータの種類
            "PC0C0C1",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.DOWN,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            3,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
             new ColectionTreeAssetData()
           )
    };

    public static FolderTreeCellState[] TestListPC0C0C0 =
    {
        new FolderTreeCellState(
            5,                                          // 必ず連番
            FolderTreeCellState.TYPE.DATA,           // 上のデータの種類
            "PC0C0C0C0",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.UP,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            7,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
             new ColectionTreeAssetData()
           ),
       new FolderTreeCellState(
            6,                                          // 必ず連番
            FolderTreeCellState.TYPE.DATA,           // 上のデータの種類
            "PC0C0C0C1",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.DOWN,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            7,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
             new ColectionTreeAssetData()
           )
    };

    /// <summary>
    /// A CONNECT cell with a required count of 0. RenewProgressInfo skips cells of this type when
    /// counting progress.
    /// </summary>
    public static FolderTreeCellState[] TestListPC0C0C0C1 =
    {
        new FolderTreeCellState(7,
            FolderTreeCellState.TYPE.CONNECT,           // 上のデータの種類
            "PC0C0C0C1C0",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.RIGHT,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            0,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
            new ColectionTreeAssetData()
           ),
    };

    public static FolderTreeCellState[] TestListPC0C0C0C1C0 =
    {
        new FolderTreeCellState(
            8,                                          // 必ず連番
            FolderTreeCellState.TYPE.DATA,           // 上のデータの種類
            "PC0C0C0C1C0C0",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.RIGHT,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            0,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
             new ColectionTreeAssetData()
           ),
    };

    /// <summary>
    /// Two CONNECT siblings. CreateTestData gives each one a single DATA child, ids 11 and 12.
    /// </summary>
    public static FolderTreeCellState[] TestListPC0C0C0C1C0C0 =
    {
        new FolderTreeCellState(9,
            FolderTreeCellState.TYPE.CONNECT,           // 上のデータの種類
            "PC0C0C0C1C0C0C0",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.UP,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            0,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
            new ColectionTreeAssetData()
           ),
        new FolderTreeCellState(10,
            FolderTreeCellState.TYPE.CONNECT,           // 上のデータの種類
            "PC0C0C0C1C0C0C1",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.DOWN,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            0,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
            new ColectionTreeAssetData()
           ),
    };

    public static FolderTreeCellState[] TestListPC0C0C0C1C0C0C0 =
    {
        new FolderTreeCellState(
            11,                                          // 必ず連番
            FolderTreeCellState.TYPE.DATA,           // 上のデータの種類
            "PC0C0C0C1C0C0C0C0",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.UP,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            9,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
             new ColectionTreeAssetData()
           ),
    };

    public static FolderTreeCellState[] TestListPC0C0C0C1C0C0C1 =
    {
        new FolderTreeCellState(
            12,                                          // 必ず連番
            FolderTreeCellState.TYPE.DATA,           // 上のデータの種類
            "PC0C0C0C1C0C0C1C0",                                  // 該当の階層のindex
            null,                           // 親のリスト
            null,                           // 子供のリスト
            null,                   // 自分の横に表示されるconnectのリスト
            FolderTreeCellState.DIRECTION.DOWN,     // 上のデータの次の配置場所
            FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL,              // 解禁に必要な主な物(true)
            9,                                       // 主な物に必要な数
            FolderTreeCellState.DRAMA_LOCK_TYPE.NONE,       // 解禁に必要な観覧物(true)
            0,                                     // 最大解禁済みのプロフィールのライブ鑑賞　もしくは　ドラマ鑑賞数（新人であれば新人　演者さんであれば演者さんのID)
            0,                                  // 最大解禁済みのドラマ鑑賞　もしくは　ドラマ鑑賞数
            null,                           // 解禁に必要なアイテムのidのリスト
             new ColectionTreeAssetData()
           ),
    };

    /// <summary>
    /// Copies the array's elements, in order, into a new list of the same length.
    /// </summary>
    private List<FolderTreeCellState> GetTestList(FolderTreeCellState[] stateArray_)
    {
        List<FolderTreeCellState> result = new List<FolderTreeCellState>();
        for (int i = 0; i < stateArray_.Length; i++)
        {
            result.Add(stateArray_[i]);
        }
        return result;
    }

    private List<FolderTreeCellState> m_testList = null;
    /// <summary>
    /// Links the static arrays into a twelve-cell test tree and keeps its single root in
    /// m_testList. The childList fields it assigns belong to the static arrays, so every instance
    /// sees the same links.
    /// </summary>
    private void CreateTestData()
    {
        // Runs from the deepest level upward, so each array already has its own children set by
        // the time it is copied into its parent's list.
        TestListPC0C0C0C1C0C0[1].childList = GetTestList(TestListPC0C0C0C1C0C0C1);
        TestListPC0C0C0C1C0C0[0].childList = GetTestList(TestListPC0C0C0C1C0C0C0);
        TestListPC0C0C0C1C0[0].childList = GetTestList(TestListPC0C0C0C1C0C0);
        TestListPC0C0C0C1[0].childList = GetTestList(TestListPC0C0C0C1C0);
        TestListPC0C0C0[1].childList = GetTestList(TestListPC0C0C0C1);
        TestListPC0C0[0].childList = GetTestList(TestListPC0C0C0);
        TestListPC0[0].childList = GetTestList(TestListPC0C0);
        TestListP[0].childList = GetTestList(TestListPC0);

        // The root list holds only the top cell. Every other cell is reached through childList.
        m_testList = new List<FolderTreeCellState>();
        m_testList.Add(TestListP[0]);
    }

    //--------------------------------------------
    // lifecycle events
    //--------------------------------------------

    private void Awake()
    {
        // ------------------- folder tree だけを抽出するだけならここまででOK
        m_controller = this.Controller<CastTreeController>();
        // The same CastTreePanel object also supplies the UIPanel and UIScrollView used for drag
        // scrolling and for the jump back to the last claimed cell.
        m_folderTreeCtrl = transform.SafeFind("CastTreePanel").GetSafeComponent<FolderTreeCtrl>();
        // アセットがあるか確認
        m_colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();
        // Cleared here so the first little-story dialog has no clone to destroy.
        m_prevSDCharaCtrl = null;
        // Each reward texture sits two parents below the panel object whose active state and
        // TweenAlpha the show and close handlers drive, which is why those handlers go through
        // parent.parent.
        m_snapTex = transform.SafeFind("RewardSnapshotPanel/SnapTexPanel/SnapTex").GetSafeComponent<UITexture>();
        m_jacketTex = transform.SafeFind("RewardJacketPanel/JacketTexPanel/JacketTex").GetSafeComponent<UITexture>();
        // The mini drama's parent object is the one faded in and out by ShowMiniDrama and
        // OnFinishedMiniDrama.
        m_miniDramaBase = transform.SafeFind("RewardMiniDramaPanel/MiniDramaBase").GetSafeComponent<MiniDramaBaseMain>();

        // scroll
        m_scrollTween = transform.SafeFind("UIPanel/ScrollBar").GetSafeComponent<TweenParam>();
        m_scrollBar = transform.SafeFind("UIPanel/ScrollBar").GetSafeComponent<UIScrollBar>();
        m_allowL = transform.SafeFind("UIPanel/AllowBtnL").gameObject;
        // Only the left arrow is hidden at start. Both arrows are recomputed after the first drag
        // stop or arrow-button tween.
        m_allowL.SetActive(false);
        m_allowR = transform.SafeFind("UIPanel/AllowBtnR").gameObject;

        m_progressLabel = transform.SafeFind("UIPanel/HeaderBase/ProgressBase/ProgressLabel").GetSafeComponent<UILabel>();
        m_progressSpr = transform.SafeFind("UIPanel/HeaderBase/ProgressBase/ProgressBar/BarSpr").GetSafeComponent<UISprite>();
        // The sentinel for no stored cell. While it is unchanged, OnFinishedFadeIn leaves the
        // scroll position alone.
        m_lastGetRewardCellPos = new Vector3(0f, 0f, -1f);

        // drag scroll
        m_castTreePanel = transform.SafeFind("CastTreePanel").GetSafeComponent<UIPanel>();
        // Runs the arrow update whenever a drag comes to rest, so the arrows also follow manual
        // dragging and not only the arrow buttons.
        m_castTreePanel.transform.GetSafeComponent<UIScrollView>().onStoppedMoving = OnStoppedMovingScroll;

        // 仮脚本データ
        List<MasterData.CommonSdCommercialScriptMst> arr = MasterStatus.GetInstance().GetCommonSdCommercialScriptMstList();
        // Groups script lines by schedule id. The first row for an id creates its list and later
        // rows append to it, so lines keep master order: rows (5,a), (3,b), (5,c) give 5 -> [a, c]
        // and 3 -> [b].
        m_scriptDict = new Dictionary<long, List<string>>();
        foreach (MasterData.CommonSdCommercialScriptMst script in arr)
        {
            if (m_scriptDict.ContainsKey(script.sd_commercial_schedule_id) == false)
            {
                List<string> list = new List<string>();
                m_scriptDict.Add(script.sd_commercial_schedule_id, list);
            }

            m_scriptDict[script.sd_commercial_schedule_id].Add(script.text);
        }


        m_userData = new CastTreeUserData();
        // CastTreeUserData receives the tree index minus one, while the collection data below is
        // indexed with the tree index as is.
        m_userData.SetUserData(m_treeIndex - 1);

        //開くTreeのデータ
        if (m_colliectionTreeData != null
            && m_colliectionTreeData[m_treeIndex].folderTreeCellStateGroupHash != null
            && m_colliectionTreeData[m_treeIndex].folderTreeCellStateGroupHash[m_treeGroupIndex].Count > 0)
        {
            //セット終了後にFadeInさせる
            m_folderTreeCtrl.SettingAll(
                m_colliectionTreeData[m_treeIndex].folderTreeCellStateGroupHash[m_treeGroupIndex],
                OnFinishedSettingAllList);

            // The header counts are drawn as soon as layout starts, and the fade-in waits for the
            // SettingAll callback. Both steps are skipped when the data list is null, the group
            // hash is null or the chosen group is empty.
            RenewProgressInfo();
        }
    }

    /// <summary>
    /// Hides both arrows, then shows each one unless the bar is exactly at that end. A value of 0
    /// shows only the right arrow, 1 shows only the left, and 0.5 shows both.
    /// </summary>
    private void OnStoppedMovingScroll()
    {
        m_allowL.SetActive(false);
        m_allowR.SetActive(false);

        // 左
        if (m_scrollBar.value != 0)
            m_allowL.SetActive(true);

        // 右
        if (m_scrollBar.value != 1)
            m_allowR.SetActive(true);
    }


    /// <summary>
    /// Counts the current group's non-CONNECT cells as the total, and those whose reward.user_data
    /// is not null as claimed. It writes "claimed/total" and scales the bar sprite's UV to the
    /// ratio over a 229 by 26 size: 3 of 12 gives "3/12" and 0.25. It is rerun after each finished
    /// unlock, which is where user_data gets set.
    /// </summary>
    private void RenewProgressInfo()
    {
        List<FolderTreeCellState> list = m_colliectionTreeData[m_treeIndex].folderTreeCellStateGroupHash[m_treeGroupIndex];
        // Floats make the division below fractional. Concatenated into the label, whole-valued
        // floats print as 3 and 12, not 3.0.
        float allCell = 0;
        float endCell = 0;
        // 歯車は除く

        foreach (FolderTreeCellState cell in list)
        {
            if (cell.type == FolderTreeCellState.TYPE.CONNECT)
                continue;

            allCell++;

            if (cell.reward.user_data != null)
            {
                endCell++;
            }
        }

        m_progressLabel.text = "" + endCell + "/" + allCell;
        m_progressSpr.gameObject.SetActive(true);
        // For a group with no countable cells this is 0/0, which gives NaN. The equality branch
        // below then sees 0 == 0 and sets the ratio to 1, so an empty group shows a full bar.
        float percent = endCell / allCell;

        // fix to full
        if (endCell == allCell)
        {
            percent = 1.0f;
        }
        // Hide
        else if (endCell == 0)
        {
            // With nothing claimed, the bar is hidden, although its UV is still set to 0 below.
            m_progressSpr.gameObject.SetActive(false);
        }

        Singleton<YmCmnLib>.GetInstance().SpriteUVScaleNGUI(m_progressSpr, new Vector2(229, 26), percent, false);

    }

    /// <summary>
    /// SettingAll callback. Layout is done, so a 0.5 second guard fade-in from white starts, and
    /// the title and scroll restore follow when it ends.
    /// </summary>
    private void OnFinishedSettingAllList()
    {
        BeginGuardFadeIn(0.5f, Color.white, OnFinishedFadeIn);
    }
    private void OnFinishedFadeIn()
    {
        // The title display starts only after the fade-in has completed.
        m_controller.StartTitleDisp(true);

        if (m_lastGetRewardCellPos != new Vector3(0f, 0f, -1f))
        {
            //一時的なTransformを用いて、Scroll位置を反映させる
            GameObject temporaryGo = new GameObject();
            // A temporary child of the scrolled panel converts the stored world x into the panel's
            // local space. y and z are zeroed because only horizontal scrolling is restored.
            temporaryGo.name = "Scroll Tgt";
            temporaryGo.transform.parent = m_castTreePanel.transform;
            temporaryGo.transform.position = new Vector3(m_lastGetRewardCellPos.x, 0f, 0f);
            temporaryGo.transform.localScale = Vector3.one;

            // NGUI scrolling shifts the panel transform one way and its clipOffset the other way
            // by the same amount, so the clip area stays in place on screen while the content
            // moves. Example: a local x of 300 puts the panel at -300 and the clip offset x at
            // 300.
            m_castTreePanel.transform.localPosition = new Vector3(-temporaryGo.transform.localPosition.x,
                m_castTreePanel.transform.localPosition.y,
                0f
                );
			
            m_castTreePanel.clipOffset = new Vector2(temporaryGo.transform.localPosition.x, m_castTreePanel.clipOffset.y);

            UIScrollView scroll = m_castTreePanel.transform.GetSafeComponent<UIScrollView>();

            // Pulls the jump back inside the content bounds at once, so a cell near either end
            // does not leave empty space. The scroll bar is then synced to the new position.
            scroll.RestrictWithinBounds(true);
            scroll.UpdateScrollbars();

            // Only the computed local x was needed, so the helper object is destroyed immediately
            // after use.
            Destroy(temporaryGo.gameObject);
        }
    }

    //--------------------------------------------
    // events
    //--------------------------------------------
    /// <summary>
    /// 獲得した獎章の枚数を確認できるポップアップ
    /// </summary>
    public void OnClickShowMedalNum()
    {
        // Maps each dialog label slot to a medalNum index. The three common medals (7 to 9) fill
        // labels 0 to 2 and the character medals (0 to 6) fill labels 3 to 9, so MedalLabel_4
        // shows medalNum[1].
        int[] MEDAL_INDEX = {
            7,
            8,
            9,
            0,
            1,
            2,
            3,
            4,
            5,
            6,
        };
        // Fills all ten labels before the layout chain below. The loop bound has to stay equal to
        // MEDAL_INDEX's length.
        for (int i=0; i<10; i++)
        {
            // 獎章の数を取得 ※ 表示順に並べ替えて取得する
            this.DialogBuilder()
              .ChangeLabel("MedalLabel_"+ i, "x " + m_userData.medalNum[MEDAL_INDEX[i]]);
        }
        this.DialogBuilder()
            .PartsAllActive(false)
            .PartsActive<UISprite>("DialogBaseSpr", true)
            .ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 540f))
            .PartsActive<SystemSearchObject>("MedalBaseSearchObj", true)
            .PartsActive<UILabel>("TitleBaseLabel", true)
            .ChangeLabel("TitleBaseLabel", "獎章持有状況")
            .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0, 260, 0))
            .PartsActive<UIButtonCustom>("DecideBtnBase", true)
            .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -212f, 0f))
            .Open(0);
        // Wired after Open. EventDelegate.Set replaces whatever onClick the shared button held
        // from an earlier dialog.
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick,
             OnClickDlgBtnDecideShowMedalNum);
    }
    /// <summary>
    /// 「閉じる」ボタンを押したとき
    /// </summary>
    private void OnClickDlgBtnDecideShowMedalNum()
    {
        this.DialogBuilder().Close();
    }

    public void OnClickInfoButton()
    {
        // The dialog explains the selected cell's reward. It lists a rank or LOVE level
        // requirement, a drama requirement, and each key medal with its held and needed counts.
        FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;
        
        // Hides everything, then names each requirement slot off again, so only the branches below
        // that match this cell switch a slot back on.
        this.DialogBuilder()
            .PartsAllActive(false)
            .PartsActive<UISprite>("Necessary0IconSpr", false)
            .PartsActive<UILabel>("Necessary0Label", false)
            .PartsActive<UISprite>("Necessary1IconSpr", false)
            .PartsActive<UILabel>("Necessary1Label", false)
            .PartsActive<UISprite>("MedalIcon0Spr", false)
            .PartsActive<UILabel>("Medal0Label", false)
            .PartsActive<UISprite>("MedalIcon1Spr", false)
            .PartsActive<UILabel>("Medal1Label", false)
            .PartsActive<UISprite>("MedalIcon2Spr", false)
            .PartsActive<UILabel>("Medal2Label", false);

        string rewardTitle = "【" + dispCellState.reward.title + "】";
        string rewardInfo = dispCellState.reward.explain;
        string tempTitle = string.Empty;
        // Above 0 the tree index doubles as a CharacterData.ID, supplying the character name used
        // in the LOVE level and cast drama lines. At 0 tempTitle stays empty and those lines read
        // without a name.
        if (m_treeIndex > 0)//プロフィールと同様のCharacterDataID
        {
            CharacterDataProfileTable.CharacterDataMainProfile data = Singleton <CharacterDataProfileTable>.GetInstance().GetMainProfile( (CharacterData.ID)m_treeIndex );
            tempTitle = data.name;
        }

        this.DialogBuilder().PartsActive<UILabel>("RewardInfoLabel", true);
        this.DialogBuilder().AccessComponent<UILabel>("RewardInfoLabel").text = rewardInfo;

        // 必要条件のパネルの表示
        if (dispCellState.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL)
        {
            this.DialogBuilder().PartsActive<UISprite>("Necessary0IconSpr", true);
            this.DialogBuilder().PartsActive<UILabel>("Necessary0Label", true);

            UISprite tempIconSpr = this.DialogBuilder().AccessComponent<UISprite>("Necessary0IconSpr");
            Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(tempIconSpr, "collectiontree_icon_rank");

            UILabel tempLabel = this.DialogBuilder().AccessComponent<UILabel>("Necessary0Label");
            // AssumeNaturalSize has to run before the width is read, so the width fits the new
            // text. The icon is then placed half that width left of the label's x: a label at x 0
            // with width 120 puts the icon at -60. Width is an int, so an odd width of 121 gives
            // 60.
            tempLabel.text = " Rank" + dispCellState.lock_value;
            tempLabel.AssumeNaturalSize();
            Vector3 tempPos = tempIconSpr.transform.localPosition;
            tempPos.x = tempLabel.transform.localPosition.x - (tempLabel.width / 2);
            tempIconSpr.transform.localPosition = tempPos;
        }
        else if (dispCellState.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL)
        {
            this.DialogBuilder().PartsActive<UISprite>("Necessary0IconSpr", true);
            this.DialogBuilder().PartsActive<UILabel>("Necessary0Label", true);

            UISprite tempIconSpr = this.DialogBuilder().AccessComponent<UISprite>("Necessary0IconSpr");
            Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(tempIconSpr, "collectiontree_icon_lovelv");

            UILabel tempLabel = this.DialogBuilder().AccessComponent<UILabel>("Necessary0Label");
            // Same placement as the rank branch, with the character name from tempTitle inserted
            // into the text.
            tempLabel.text = " " + tempTitle + " 的LOVE Lv" + dispCellState.lock_value;
            tempLabel.AssumeNaturalSize();
            Vector3 templocalPos = tempIconSpr.transform.localPosition;
            templocalPos.x = tempLabel.transform.localPosition.x - (tempLabel.width / 2);
            tempIconSpr.transform.localPosition = templocalPos;
        }

        if (dispCellState.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE)
        {
            // NEWBIE shows only the viewing count, and CAST adds the character name. A drama lock
            // type not handled in this switch leaves slot 1 hidden.
            switch (dispCellState.lock_drama_type)
            {
                case FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE:
                    this.DialogBuilder().PartsActive<UISprite>("Necessary1IconSpr", true);
                    this.DialogBuilder().PartsActive<UILabel>("Necessary1Label", true);

                    // The icon keeps its prefab sprite, and only its x is adjusted.
                    UISprite tempIconSpr2 = this.DialogBuilder().AccessComponent<UISprite>("Necessary1IconSpr");

                    UILabel tempLabel2 = this.DialogBuilder().AccessComponent<UILabel>("Necessary1Label");
                    tempLabel2.text = " 初次登台劇情" + dispCellState.lock_drama_value + "個鑑賞";
                    tempLabel2.AssumeNaturalSize();
                    Vector3 templocalPos2 = tempIconSpr2.transform.localPosition;
                    templocalPos2.x = tempLabel2.transform.localPosition.x - (tempLabel2.width / 2);
                    tempIconSpr2.transform.localPosition = templocalPos2;

                    break;

                case FolderTreeCellState.DRAMA_LOCK_TYPE.CAST:
                    this.DialogBuilder().PartsActive<UISprite>("Necessary1IconSpr", true);
                    this.DialogBuilder().PartsActive<UILabel>("Necessary1Label", true);

                    UISprite tempIconSpr3 = this.DialogBuilder().AccessComponent<UISprite>("Necessary1IconSpr");

                    UILabel tempLabel3 = this.DialogBuilder().AccessComponent<UILabel>("Necessary1Label");
                    tempLabel3.text = " " + tempTitle + "的演員劇情" + dispCellState.lock_drama_value + "個鑑賞";
                    tempLabel3.AssumeNaturalSize();
                    Vector3 templocalPos3 = tempIconSpr3.transform.localPosition;
                    templocalPos3.x = tempLabel3.transform.localPosition.x - (tempLabel3.width / 2);
                    tempIconSpr3.transform.localPosition = templocalPos3;
                    break;
            }
        }

        // Selects the next MedalIcon and Medal slot, one per required asset in list order,
        // starting at slot 0.
        int tempInt = 0;
        if (dispCellState.lock_key_asset != null && dispCellState.lock_key_asset.Count > 0)
        {
            foreach (AssetData.Asset needItem in dispCellState.lock_key_asset)
            {
                UISprite tempIconSpr4 = this.DialogBuilder().AccessComponent<UISprite>("MedalIcon" + tempInt + "Spr");
                string tempMadelName = string.Empty;
                int tempMedalNum = 0;
                // TREE_KEY_ID members map to medalNum and _medalName in the same order: characters
                // 0 to 6, then commons 7 to 9. An asset id that matches no case still shows its
                // slot, with an empty name, a count of 0 and the prefab sprite.
                switch ((int)needItem.assetId)
                {
                    case (int)ItemData.TREE_KEY_ID.CHARA_1:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_meadl_chr0");
                        tempMadelName = _medalName[0];
                        tempMedalNum = m_userData.medalNum[0];
                        break;

                    case (int)ItemData.TREE_KEY_ID.CHARA_2:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_meadl_chr1");
                        tempMadelName = _medalName[1];
                        tempMedalNum = m_userData.medalNum[1];
                        break;

                    case (int)ItemData.TREE_KEY_ID.CHARA_3:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_meadl_chr2");
                        tempMadelName = _medalName[2];
                        tempMedalNum = m_userData.medalNum[2];
                        break;

                    case (int)ItemData.TREE_KEY_ID.CHARA_4:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_meadl_chr3");
                        tempMadelName = _medalName[3];
                        tempMedalNum = m_userData.medalNum[3];
                        break;

                    case (int)ItemData.TREE_KEY_ID.CHARA_5:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_meadl_chr4");
                        tempMadelName = _medalName[4];
                        tempMedalNum = m_userData.medalNum[4];
                        break;

                    case (int)ItemData.TREE_KEY_ID.CHARA_6:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_meadl_chr5");
                        tempMadelName = _medalName[5];
                        tempMedalNum = m_userData.medalNum[5];
                        break;

                    case (int)ItemData.TREE_KEY_ID.CHARA_7:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_meadl_chr6");
                        tempMadelName = _medalName[6];
                        tempMedalNum = m_userData.medalNum[6];
                        break;

                    case (int)ItemData.TREE_KEY_ID.COMMON_1:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_meadl_copper");
                        tempMadelName = _medalName[7];
                        tempMedalNum = m_userData.medalNum[7];
                        break;

                    case (int)ItemData.TREE_KEY_ID.COMMON_2:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_medal_silver");
                        tempMadelName = _medalName[8];
                        tempMedalNum = m_userData.medalNum[8];
                        break;

                    case (int)ItemData.TREE_KEY_ID.COMMON_3:
                        Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(tempIconSpr4, "collectiontree_medal_gold");
                        tempMadelName = _medalName[9];
                        tempMedalNum = m_userData.medalNum[9];
                        break;
                }

                UILabel tempLabel4 = this.DialogBuilder().AccessComponent<UILabel>("Medal" + tempInt + "Label");
                // Reads the held count from the local medalNum against the asset's needed count,
                // so 4 held against 3 needed shows "4/3" after the name.
                tempLabel4.text = " " + tempMadelName + "　" + tempMedalNum + "/" + needItem.assetNum;
                tempLabel4.AssumeNaturalSize();
                Vector3 templocalPos4 = tempIconSpr4.transform.localPosition;
                templocalPos4.x = tempLabel4.transform.localPosition.x - (tempLabel4.width / 2);
                tempIconSpr4.transform.localPosition = templocalPos4;

                this.DialogBuilder().PartsActive<UISprite>("MedalIcon" + tempInt + "Spr", true);
                this.DialogBuilder().PartsActive<UILabel>("Medal" + tempInt + "Label", true);

                tempInt = tempInt + 1;
            }
        }

        // This chain only switches parts on, so the requirement slots chosen above stay as they
        // were set.
        this.DialogBuilder()
            .PartsActive<UISprite>("DialogBaseSpr", true)
            .ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 540f))
            .PartsActive<SystemSearchObject>("InfoBaseSearchObj", true)
            .PartsActive<UILabel>("TitleBaseLabel", true)
            .ChangeLabel("TitleBaseLabel", "詳細資訊")
            .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0, 260, 0))
            .PartsActive<UIButtonCustom>("DecideBtnBase", true)
            .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -212f, 0f))
            .PartsActive<UILabel>("RewardTitleLabel",true)
            .ChangeLabel("RewardTitleLabel", rewardTitle)
            .Open(0);
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick,
             OnClickDlgBtnDecideInfo);
    }

    /// <summary>
    /// 「閉じる」ボタンを押したとき
    /// </summary>
    private void OnClickDlgBtnDecideInfo()
    {
        this.DialogBuilder().Close();
    }

    public void OnClickFooterButton()
    {
        // An unclaimed cell leads to a spend confirmation built from each required medal's before
        // and after counts. A claimed cell goes straight to the view prompt without any request.
        FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;

        if (dispCellState.clientData.isRewardGet == false)
        {
            DLGPRM_GET_CONTENTS _content = new DLGPRM_GET_CONTENTS();
            // 使用履歴の追加
            foreach (AssetData.Asset need in dispCellState.lock_key_asset)
            {
                DLGPRM_GET_CONTENTS.RESULT _result = new DLGPRM_GET_CONTENTS.RESULT();
                // Key ids 7001 to 7007 and 7101 to 7103 map to medal indices 0 to 9.
                // OnFinishedRequestCollectionTreeUnlock uses the same mapping when it deducts.
                switch (need.assetId)
                {
                    case 7001:
                        _result.medalId = 0;
                        break;
                    case 7002:
                        _result.medalId = 1;
                        break;
                    case 7003:
                        _result.medalId = 2;
                        break;
                    case 7004:
                        _result.medalId = 3;
                        break;
                    case 7005:
                        _result.medalId = 4;
                        break;
                    case 7006:
                        _result.medalId = 5;
                        break;
                    case 7007:
                        _result.medalId = 6;
                        break;
                    case 7101:
                        _result.medalId = 7;
                        break;
                    case 7102:
                        _result.medalId = 8;
                        break;
                    case 7103:
                        _result.medalId = 9;
                        break;
                }
                _result.org = m_userData.medalNum[_result.medalId];
                // Preview only, no count changes here. Holding 5 with 3 needed gives org 5 and
                // result 2.
                _result.result = m_userData.medalNum[_result.medalId] - need.assetNum; // 相減原有的
                _content.useList.Add(_result);
            }
            OpenDialogContentsGet(_content);
        }
        else
        {
            // The cell is already claimed, so the view prompt opens directly with the reward, its
            // title and its asset name.
            DLGPRM_GET_CONTENTS_RESULT prm_ = new DLGPRM_GET_CONTENTS_RESULT();
            prm_.asset = dispCellState.reward;
            prm_.name = dispCellState.reward.title;
            prm_.assetName = dispCellState.reward.asset_name;
            OpenDialogContentsAppreciation(prm_);
        }
    }

    /// <summary>
    /// The type picks the title and prompt text. Types 6 and 7 get a single close button centred at
    /// x 0. Every other type gets a view button at x 205 plus a cancel button, wired to the same
    /// view handler the post-claim result dialog uses.
    /// </summary>
    private void OpenDialogContentsAppreciation(DLGPRM_GET_CONTENTS_RESULT prm_)
    {
        this.DialogBuilder().PartsAllActive(false);
        string tempTitle = string.Empty;
        string tempText = string.Empty;
        switch (prm_.asset.type)
        {
            case (int)CONTENTS_TYPE.CAST:
                tempTitle = "語音";
                tempText = "要播放語音嗎？";
                break;
            case (int)CONTENTS_TYPE.MUSICAL:
                tempTitle = "設定資料";
                tempText = "要觀看嗎？";
                break;
            case (int)CONTENTS_TYPE.GRAPH:
                tempTitle = "主題";
                tempText = "要觀看嗎？";
                break;
            case (int)CONTENTS_TYPE.VOICE:
                tempTitle = "海報";
                tempText = "要觀看嗎？";
                break;
            case (int)CONTENTS_TYPE.EXTRA:
                tempTitle = "夢色新喜劇";
                tempText = "要觀看嗎？";
                break;
            case 6:
                tempTitle = "獲得道具";
                tempText = "已獲得本道具";
                break;
            case 7:
                tempTitle = "獲得演員";
                tempText = "已獲得本演員";
                break;
            case 8:
                tempTitle = "劇情";
                tempText = "要觀看嗎？\n(已解鎖劇情從劇情選擇目錄也能觀看)";
                break;
        }

        if (prm_.asset.type == 6 || prm_.asset.type == 7)
        {
            this.DialogBuilder()
                .PartsActive<UISprite>("DispItemBaseSpr", true)
                .ChangeLabel("DispItemNameLabel", prm_.name)
                .ChangeTexture("DispItemIconTex", prm_.asset.IconAssetName);
            this.DialogBuilder()
                .PartsActive<UISprite>("DialogBaseSpr", true)
                .ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 482f))
                .PartsActive<UILabel>("TitleBaseLabel", true)
                .ChangeLabel("TitleBaseLabel", tempTitle)
                .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0, 232, 0))
                .PartsActive<UILabel>("MessageBaseLabel", true)
                .ChangeLabel("MessageBaseLabel", tempText)
                .ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, -66, 0))
                .PartsActive<UIButtonCustom>("DecideBtnBase", true)
                .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -176f, 0f))
                .Open(0);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick,
                 OnClickDlgBtnCancelContentsGetResult);
        }
        else
        {
            this.DialogBuilder()
              .PartsActive<UISprite>("DispItemBaseSpr", true)
              .ChangeLabel("DispItemNameLabel", prm_.name)
              .ChangeTexture("DispItemIconTex", prm_.asset.IconAssetName);
            this.DialogBuilder()
              .PartsActive<UISprite>("DialogBaseSpr", true)
              .ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 482f))
              .PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", tempTitle)
              .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0, 232, 0))
              .PartsActive<UILabel>("MessageBaseLabel", true)
              .ChangeLabel("MessageBaseLabel", tempText)
              .ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, -66, 0))
              .PartsActive<UIButtonCustom>("DecideBtnBase", true)
              .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(205f, -176f, 0f))
              .PartsActive<UIButtonCustom>("CancelBtnBase", true)
              .Open(0);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick,
                 OnClickDlgBtnDecideContentsGetResult);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick,
                 OnClickDlgBtnCancelContentsGetResult);
        }
    }

    /// <summary>
    /// 獎章を消費して内容を獲得するか確認するダイアログを表示する
    /// </summary>
    private void OpenDialogContentsGet(DLGPRM_GET_CONTENTS prm_)
    {
        // Adds one line per required medal in the form name:before→after, so a medal held 5 times
        // with 3 needed adds "name:5→2".
        string message = "要消費道具獲得內容嗎？\n\n";
        foreach (DLGPRM_GET_CONTENTS.RESULT use in prm_.useList)
        {
            message = message + _medalName[use.medalId] + ":" + use.org + "→" + use.result + "\n";
        }

        this.DialogBuilder()
            .PartsAllActive(false)
            .PartsActive<UISprite>("DialogBaseSpr", true)
            .ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 482f))
            .PartsActive<UILabel>("TitleBaseLabel", true)
            .ChangeLabel("TitleBaseLabel", "獲得內容")
            .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0, 232, 0))
            .PartsActive<UILabel>("MessageBaseLabel", true)
            .ChangeLabel("MessageBaseLabel", message)
            .ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, 150, 0))
            .PartsActive<UIButtonCustom>("DecideBtnBase", true)
            .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(205f, -176f, 0f))
            .PartsActive<UIButtonCustom>("CancelBtnBase", true)
            .Open(0);
        // Confirm sends the unlock request. Cancel only closes, leaving the counts and claim state
        // untouched.
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick,
             OnClickDlgBtnDecideContentsGet);
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick,
             OnClickDlgBtnCancelContentsGet);
    }

    /// <summary>
    /// 「閲覧」ボタンを押したとき
    /// </summary>
    private void OnClickDlgBtnDecideContentsGet()
    {
        // Request runs RequestCollectionTreeUnlock and receives
        // OnFinishedRequestCollectionTreeUnlock as its completion callback. Local counts and claim
        // state change only in that callback.
        Request(
            RequestCollectionTreeUnlock,
            OnFinishedRequestCollectionTreeUnlock);
    }
    /// <summary>
    /// One key per tree and group: tree 2, group 1 gives "CastTreeGetIndex_2_1".
    /// </summary>
    private string MakePrefsKey(int treeIdx_, int treeGrpIdx_)
    {
        return CAST_TREE_PREFS_KEY_GET_INDEX + "_" + treeIdx_ + "_" + treeGrpIdx_;
    }
    /// <summary>
    /// Repeats tree and group and ends with the cell index, for example "2_1_15".
    /// IsLastGetRewardCell reads the third part.
    /// </summary>
    private string MakePrefsValue(int treeIdx_, int treeGrpIdx_, int idx_)
    {
        return "" + treeIdx_ + "_" + treeGrpIdx_ + "_" + idx_;
    }


    /// <summary>
    /// コレクションTree進捗Request
    /// </summary>
    private void RequestCollectionTreeUnlock()
    {
        FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;
        // The PlayerPrefs value below is written as soon as the request is sent, using the same
        // footer cell's index.
        RequestManager.GetInstance().RequestCollectionTreeUnlock(m_treeIndex, m_treeGroupIndex, dispCellState.index);

        //コレクションボタンのDisp時に使用して、
        //そこに詳細位置を保持させるようにする
        PlayerPrefs.SetString(MakePrefsKey(m_treeIndex, m_treeGroupIndex),
            MakePrefsValue(m_treeIndex, m_treeGroupIndex, dispCellState.index));
    }

    /// <summary>
    /// 引数に指定したセルID（Hierarchy_Index）が最後に報酬受取報告したか判定するのに使用
    /// </summary>
    /// <param name="index_">Hierarchy_Index</param>
    /// <returns></returns>
    public bool IsLastGetRewardCell(int index_)
    {
        // Returns true only when a value is stored for the current tree and group and its third
        // underscore-separated part equals index_. The key already encodes tree and group. A
        // stored value without three integer parts makes int.Parse or the array index throw.
        string tempKey = MakePrefsKey(m_treeIndex, m_treeGroupIndex);
        if (PlayerPrefs.HasKey(tempKey) == false)
        {
            return false;
        }
        else
        {
            // "_"[0] is the underscore char passed to Split.
            string[] ids = PlayerPrefs.GetString(tempKey).Split("_"[0]);
            int treeId = int.Parse(ids[0]);
            int treeGrpId = int.Parse(ids[1]);
            int hierarchyIndex = int.Parse(ids[2]);

            if (hierarchyIndex == index_)
            {
                return true;
            }
            else
            {
                // 移動しない
                return false;
            }
        }
    }

    /// <summary>
    /// Marks the cell claimed and deducts each required medal locally using the preview's mapping.
    /// It gives the reward a user_data so progress counts it, refreshes the cells, footer and
    /// header, then closes the confirm dialog with a callback that leads to the result dialog.
    /// </summary>
    private void OnFinishedRequestCollectionTreeUnlock()
    {
        // 使用者の道具減産
        FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;
        dispCellState.clientData.isRewardGet = true;
        foreach (AssetData.Asset need in dispCellState.lock_key_asset)
        {
            switch (need.assetId)
            {
                case 7001:
                    m_userData.medalNum[0] -= need.assetNum;
                    break;
                case 7002:
                    m_userData.medalNum[1] -= need.assetNum;
                    break;
                case 7003:
                    m_userData.medalNum[2] -= need.assetNum;
                    break;
                case 7004:
                    m_userData.medalNum[3] -= need.assetNum;
                    break;
                case 7005:
                    m_userData.medalNum[4] -= need.assetNum;
                    break;
                case 7006:
                    m_userData.medalNum[5] -= need.assetNum;
                    break;
                case 7007:
                    m_userData.medalNum[6] -= need.assetNum;
                    break;
                case 7101:
                    m_userData.medalNum[7] -= need.assetNum;
                    break;
                case 7102:
                    m_userData.medalNum[8] -= need.assetNum;
                    break;
                case 7103:
                    m_userData.medalNum[9] -= need.assetNum;
                    break;
            }
        }

        // 閲覧・視聴に遷移できるようにする処理
        dispCellState.reward.user_data = new CollectionTreeAssetUserData();
        // Runs after isRewardGet and user_data are both set, so the redrawn cells and footer show
        // the claim. RenewProgressInfo then counts this cell as finished.
        m_folderTreeCtrl.RenewAllCellInfo();
        m_folderTreeCtrl.SetFooterInfo(dispCellState);

        RenewProgressInfo();

        // The callback is registered before Close, so the result dialog opens only after this
        // dialog has closed.
        this.DialogBuilder().SetCloseCallback(OnCloseDlgDecideContentsGet);
        this.DialogBuilder().Close();
    }


    /// <summary>
    /// 獲得確認ダイアログを閉じたとき
    /// </summary>
    private void OnCloseDlgDecideContentsGet()
    {
        // 視聴できるようにしたメッセージを表示するダイアログを表示する
        AddTask(UpdateOpenDialogContentsGetResult, null);
    }

    /// <summary>
    /// Queued from the close callback, so the result dialog is built outside the closing dialog's
    /// callback. It rebuilds the view data from the footer cell, plays a sound effect, opens the
    /// result dialog and returns true at once.
    /// </summary>
    private bool UpdateOpenDialogContentsGetResult(object param_)
    {
        FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;
        DLGPRM_GET_CONTENTS_RESULT prm_ = new DLGPRM_GET_CONTENTS_RESULT();
        prm_.asset = dispCellState.reward;
        prm_.name = dispCellState.reward.title;
        prm_.assetName = dispCellState.reward.asset_name;
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_37", AdxSoundManager.CueSheetType.COMMON_SE, false);
        OpenDialogContentsGetResult(prm_);
        return true;
    }
    private void OnClickDlgBtnCancelContentsGet()
    {
        this.DialogBuilder().Close();
    }


    /// <summary>
    /// 視聴できるようになった報告のダイアログを表示する
    /// </summary>
    private void OpenDialogContentsGetResult(DLGPRM_GET_CONTENTS_RESULT prm_)
    {
        // Follows OpenDialogContentsAppreciation but titles the dialog as acquired, and tells
        // types 6 and 7 that the item was sent to the gift box. Types 6 and 7 get only a close
        // button.
        this.DialogBuilder().PartsAllActive(false);
        string tempText = string.Empty;
        switch (prm_.asset.type)
        {
            case (int)CONTENTS_TYPE.CAST:
                tempText = "要播放語音嗎？";
                // Clears any cooldown left from an earlier prompt, so the first view click for
                // this voice is accepted.
                m_voiceDelayTime = 0f;
                break;
            case (int)CONTENTS_TYPE.MUSICAL:
                tempText = "要觀看嗎？";
                break;
            case (int)CONTENTS_TYPE.GRAPH:
                tempText = "要觀看嗎？";
                break;
            case (int)CONTENTS_TYPE.VOICE:
                tempText = "要觀看嗎？";
                break;
            case (int)CONTENTS_TYPE.EXTRA:
                tempText = "要觀看嗎？";
                break;
            case 6:
                tempText = "獲得道具已送至禮物箱";
                break;
            case 7:
                tempText = "獲得演員已送至禮物箱";
                break;
            case 8:
                tempText = "要觀看嗎？\n(已解鎖劇情從劇情選擇目錄也能觀看)";
                break;
        }

        if (prm_.asset.type == 6 || prm_.asset.type == 7)
        {
            this.DialogBuilder()
                .PartsActive<UISprite>("DispItemBaseSpr", true)
                .ChangeLabel("DispItemNameLabel", prm_.name)
                .ChangeTexture("DispItemIconTex", prm_.asset.IconAssetName);
            this.DialogBuilder()
                .PartsActive<UISprite>("DialogBaseSpr", true)
                .ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 482f))
                .PartsActive<UILabel>("TitleBaseLabel", true)
                .ChangeLabel("TitleBaseLabel", "已獲得")
                .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0, 232, 0))
                .PartsActive<UILabel>("MessageBaseLabel", true)
                .ChangeLabel("MessageBaseLabel", tempText)
                .ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, -66, 0))
                .PartsActive<UIButtonCustom>("DecideBtnBase", true)
                .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -176f, 0f))
                .Open(0);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick,
                 OnClickDlgBtnCancelContentsGetResult);
        }
        else
        {
            this.DialogBuilder()
                .PartsActive<UISprite>("DispItemBaseSpr", true)
                .ChangeLabel("DispItemNameLabel", prm_.name)
                .ChangeTexture("DispItemIconTex", prm_.asset.IconAssetName);
            this.DialogBuilder()
                .PartsActive<UISprite>("DialogBaseSpr", true)
                .ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 482f))
                .PartsActive<UILabel>("TitleBaseLabel", true)
                .ChangeLabel("TitleBaseLabel", "已獲得")
                .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0, 232, 0))
                .PartsActive<UILabel>("MessageBaseLabel", true)
                .ChangeLabel("MessageBaseLabel", tempText)
                .ChangePos<UILabel>("MessageBaseLabel", new Vector3(0, -66, 0))
                .PartsActive<UIButtonCustom>("DecideBtnBase", true)
                .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(205f, -176f, 0f))
                .PartsActive<UIButtonCustom>("CancelBtnBase", true)
                .Open(0);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick,
                 OnClickDlgBtnDecideContentsGetResult);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick,
                 OnClickDlgBtnCancelContentsGetResult);
        }
    }

    /// <summary>
    /// 「視聴」ボタンを押したとき
    /// </summary>
    private void OnClickDlgBtnDecideContentsGetResult()
    {
        // For CAST the dialog stays open and a voice is queued after 0.4 seconds. Taps during that
        // wait return early because the delay is still positive. All other types close the dialog
        // and let the close callback show the content.
        FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;
        if (dispCellState.reward.type == (int)CONTENTS_TYPE.CAST)
        {
            // 既に発声中であれば処理キャンセル
            if (m_voiceDelayTime > 0f)
                return;

            // 0.4秒間クリック不可にする
            m_voiceDelayTime = 0.4f;
            AddTask(UpdatePlayVoiceDelay, null);
        }
        else
        {
            this.DialogBuilder().SetCloseCallback(OnCloseDlgDecideContentsGetResult);
            this.DialogBuilder().Close();
        }
    }
    /// <summary>
    /// 音声再生のクールタイムUpdate
    /// </summary>
    private bool UpdatePlayVoiceDelay(object value_)
    {
        // Subtracts frame time until the delay is used up, which at 60 frames per second takes
        // about 24 calls for 0.4 seconds. It then plays the voice and returns true. asset_name
        // must be "id_type": "120_2" plays voice 120 of type 2, and missing or non-numeric parts
        // throw.
        if (m_voiceDelayTime > 0)
        {
            m_voiceDelayTime -= Time.deltaTime;
            return false;
        }
        else
        {
            m_voiceDelayTime = 0;

            FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;

            // 開始
            string[] ids = dispCellState.reward.asset_name.Split("_"[0]);
            int voiceID = int.Parse(ids[0]);
            int voicetype = int.Parse(ids[1]);

            Singleton<DORVELIOCmnLib>.GetInstance().PlayVoice(voiceID, voicetype);
            return true;
        }
    }

    private void OnClickDlgBtnCancelContentsGetResult()
    {
        this.DialogBuilder().Close();
    }

    /// <summary>
    /// SnapShot表示イベント
    /// </summary>
    private void OnCloseDlgDecideContentsGetResult()
    {
        // Runs once the result or view dialog has closed and dispatches on reward type. CAST does
        // nothing here because its voice plays from the click handler, types 6 and 7 have nothing
        // to show, and 8 switches to the drama scene whose id is asset_name.
        FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;
        switch (dispCellState.reward.type)
        {
            case (int)CONTENTS_TYPE.CAST:
                break;

            case (int)CONTENTS_TYPE.MUSICAL:

                //スナップショットのテクスチャを読み込む
                //読み込み完了後にTween
                new TextureAssetCallBack(ref m_snapTex, dispCellState.reward.asset_name, OnFinishedLoadSnapshotAsset);
                break;
            case (int)CONTENTS_TYPE.GRAPH:
                //いつも通りのリトルストーリーをDisp
                AddTask(UpdateOpenDialogContentsShowResultLittleStory, null);
                break;
            case (int)CONTENTS_TYPE.VOICE:
                //ポスターのテクスチャを読み込む
                new TextureAssetCallBack(ref m_jacketTex, dispCellState.reward.asset_name, OnFinishedLoadJacketAsset);
                break;
            case (int)CONTENTS_TYPE.EXTRA:
                //ミニドラマの検索・設定
                ShowMiniDrama();
                break;
            case 6:
                //何もしない
                break;
            case 7:
                //何もしない
                break;
            case 8:
                    // asset_name must parse as an integer drama id, otherwise int.Parse throws
                    // before the scene changes.
                    this.Controller<CastTreeController>().ChangeSceneDrama(int.Parse(dispCellState.reward.asset_name));
                break;
        }
    }

    /// <summary>
    /// Activates the panel and fades it from 0 to 1. Clearing onFinished drops the close handler
    /// left by an earlier close, which would otherwise hide the panel as soon as this fade-in
    /// ended.
    /// </summary>
    private void OnFinishedLoadSnapshotAsset(UITexture tex_)
    {
        // Textureの読み込みが終わったら処理を続ける
        m_snapTex.parent.parent.gameObject.SetActive(true);
        TweenAlpha snapAlpha = m_snapTex.parent.parent.gameObject.GetSafeComponent<TweenAlpha>();
        snapAlpha.ResetToBeginning();
        snapAlpha.from = 0;
        snapAlpha.to = 1;
        snapAlpha.onFinished.Clear();
        snapAlpha.PlayForward();
    }

    private void OnFinishedLoadJacketAsset(UITexture tex_)
    {
        m_jacketTex.parent.parent.gameObject.SetActive(true);
        TweenAlpha jacketAlpha = m_jacketTex.parent.parent.gameObject.GetSafeComponent<TweenAlpha>();
        jacketAlpha.ResetToBeginning();
        jacketAlpha.from = 0;
        jacketAlpha.to = 1;
        jacketAlpha.onFinished.Clear();
        jacketAlpha.PlayForward();
    }

    /// <summary>
    /// A from value of 0 marks a panel that was faded in. Switching from to 1 means repeated taps
    /// during the fade-out do nothing, and the finish handler deactivates the panel.
    /// </summary>
    public void OnClickSnapshotPanelClose()
    {
        TweenAlpha snapAlpha = m_snapTex.parent.parent.gameObject.GetSafeComponent<TweenAlpha>();
        if (snapAlpha.from == 0)
        {
            snapAlpha.ResetToBeginning();
            snapAlpha.from = 1;
            snapAlpha.to = 0;
            EventDelegate.Set(snapAlpha.onFinished, OnFinishedSnapshotPanelClose);
            snapAlpha.PlayForward();
        }
    }

    /// <summary>
    /// Same guard and fade-out as the snapshot panel, applied to the jacket texture panel.
    /// </summary>
    public void OnClickJacketPanelClose()
    {
        TweenAlpha jacketAlpha = m_jacketTex.parent.parent.gameObject.GetSafeComponent<TweenAlpha>();
        if (jacketAlpha.from == 0)
        {
            jacketAlpha.ResetToBeginning();
            jacketAlpha.from = 1;
            jacketAlpha.to = 0;
            EventDelegate.Set(jacketAlpha.onFinished, OnFinishedJacketPanelClose);
            jacketAlpha.PlayForward();
        }
    }

    private void OnFinishedSnapshotPanelClose()
    {
        m_snapTex.parent.parent.gameObject.SetActive(false);
    }

    private void OnFinishedJacketPanelClose()
    {
        m_jacketTex.parent.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// リトルストーリー表示イベント
    /// </summary>
    /// <param name="param_"></param>
    /// <returns></returns>
    private bool UpdateOpenDialogContentsShowResultLittleStory(object param_)
    {
        FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;
        OpenDialogShowResultLittleStory(dispCellState.reward);
        return true;
    }

    /// <summary>
    /// リトルストーリーをDisp
    /// </summary>
    private void OpenDialogShowResultLittleStory(ColectionTreeAssetData asset_)
    {
        // Hides all parts and replaces any previous SD character clone with a fresh copy of the
        // LittleStoeyCharaBase template at (415, -50). It sets the clone's model from asset_name,
        // then opens a 950-wide dialog showing the reward's two story texts.
        this.DialogBuilder().PartsAllActive(false);


        //前回のSDCharaが残っていればDestroyしておく
        if (m_prevSDCharaCtrl != null)
        {
            Destroy(m_prevSDCharaCtrl.gameObject);
            m_prevSDCharaCtrl = null;
        }

        //ゲームオブジェクトの取得
        GameObject parentObj = this.DialogBuilder().AccessComponent<SystemSearchObject>("LittleStoeyCharaBase").gameObject;
        // The template is deactivated before cloning, so the clone starts inactive and is shown
        // only after its model is set. The template itself stays hidden.
        parentObj.SetActive(false);
        GameObject charaGo = (GameObject)Instantiate(parentObj);
        charaGo.transform.parent = parentObj.transform.parent;
        charaGo.transform.localPosition = new Vector3(415f, -50f, 0f);
        charaGo.transform.localScale = Vector3.one;
        m_prevSDCharaCtrl = charaGo.transform.GetSafeComponent<SDCharaCtrl>();

        //SDCharaの設定
        //asset_名は chara1 のように格納されている
        switch (asset_.asset_name)
        {
            // "chara1" to "chara7" select models 1 to 7. Any other name leaves the clone's default
            // model.
            case "chara1":
                m_prevSDCharaCtrl.ChangeIdolModel(1, false);
                break;
            case "chara2":
                m_prevSDCharaCtrl.ChangeIdolModel(2, false);
                break;
            case "chara3":
                m_prevSDCharaCtrl.ChangeIdolModel(3, false);
                break;
            case "chara4":
                m_prevSDCharaCtrl.ChangeIdolModel(4, false);
                break;
            case "chara5":
                m_prevSDCharaCtrl.ChangeIdolModel(5, false);
                break;
            case "chara6":
                m_prevSDCharaCtrl.ChangeIdolModel(6, false);
                break;
            case "chara7":
                m_prevSDCharaCtrl.ChangeIdolModel(7, false);
                break;
        }
        charaGo.SetActive(true);
        
        this.DialogBuilder()
            .PartsActive<UISprite>("DialogBaseSpr", true)
            .ChangeSpriteSize("DialogBaseSpr", new Vector2(950f, 482f))
            .PartsActive<UILabel>("TitleBaseLabel", true)
            .ChangeLabel("TitleBaseLabel", asset_.title)
            .ChangePos<UILabel>("TitleBaseLabel", new Vector3(0, 232, 0))
            .PartsActive<UIButtonCustom>("DecideBtnBase", true)
            .ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -176f, 0f))
          .PartsActive<SystemSearchObject>("LittleStoryBase", true)
          .ChangeLabel("LittleStory0Label", asset_.contents1)
          .ChangeLabel("LittleStory1Label", asset_.contents2)
          .Open(0);
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick,
             OnClickDlgBtnDecideShowResultLittleStory);
    }
    private void OnClickDlgBtnDecideShowResultLittleStory()
    {
        this.DialogBuilder().Close();
    }


    /// <summary>
    /// ミニドラマの検索・設定
    /// </summary>
    private void ShowMiniDrama()
    {
        // asset_name must parse to a schedule id present in m_scriptDict, otherwise int.Parse or
        // the dictionary lookup throws before the panel appears. The lines go to the mini drama
        // with OnFinishedMiniDrama as its end callback, then the parent panel fades in like the
        // texture panels.
        FolderTreeCellState dispCellState = m_folderTreeCtrl.footerDispCellState;
        int tempId = int.Parse(dispCellState.reward.asset_name);
        m_miniDramaBase.Setting(0, m_scriptDict[tempId], OnFinishedMiniDrama);

        m_miniDramaBase.transform.parent.gameObject.SetActive(true);
        TweenAlpha jacketAlpha = m_miniDramaBase.transform.parent.gameObject.GetSafeComponent<TweenAlpha>();
        jacketAlpha.ResetToBeginning();
        jacketAlpha.from = 0;
        jacketAlpha.to = 1;
        jacketAlpha.onFinished.Clear();
        jacketAlpha.PlayForward();
    }
    /// <summary>
    /// Uses the same from == 0 guard as the panel close handlers, so a second finish call during
    /// the fade-out does nothing.
    /// </summary>
    private void OnFinishedMiniDrama()
    {
        TweenAlpha jacketAlpha = m_miniDramaBase.transform.parent.gameObject.GetSafeComponent<TweenAlpha>();
        if (jacketAlpha.from == 0)
        {
            jacketAlpha.ResetToBeginning();
            jacketAlpha.from = 1;
            jacketAlpha.to = 0;
            EventDelegate.Set(jacketAlpha.onFinished, OnFinishedMiniDramaPanelClose);
            jacketAlpha.PlayForward();

        }
    }

    private void OnFinishedMiniDramaPanelClose()
    {
        Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_dressroom01");
        m_miniDramaBase.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Click ScrollBtnR
    /// </summary>
    public void OnClickScrollBtnR()
    {
        // Tween
        m_scrollTween.ResetToBeginning();
        // Each click moves 0.4 of the scroll range, clamped to 1. From 0.8 the target is 1.0, and
        // from 1.0 the tween runs from 1 to 1 and ends at once.
        m_scrollTween.from.x = m_scrollBar.value;
        m_scrollTween.to.x = Mathf.Clamp((m_scrollBar.value + 0.4f), 0, 1);
        m_scrollTween.PlayForward();

        // The guard mask blocks input while the tween runs, and UpdateScroll lifts it when the
        // tween ends.
        DispGuardMaskLayer(true, 0);
        AddTask(UpdateScroll, null);
    }

    /// <summary>
    /// Click ScrollBtnL
    /// </summary>
    public void OnClickScrollBtnL()
    {
        // Tween
        m_scrollTween.ResetToBeginning();
        m_scrollTween.from.x = m_scrollBar.value;
        // Clamped at 0: from 0.3 the target is 0, not -0.1.
        m_scrollTween.to.x = Mathf.Clamp((m_scrollBar.value - 0.4f), 0, 1);
        m_scrollTween.PlayForward();

        DispGuardMaskLayer(true, 0);
        AddTask(UpdateScroll, null);
    }

    /// <summary>
    /// UpdateScroll
    /// </summary>
    private bool UpdateScroll(object value_)
    {
        // 終了
        if (m_scrollTween.enabled == false)
        {
            // The tween has ended. The bar snaps to the exact target, the guard mask lifts over
            // 0.5 seconds, and both arrows are recomputed as in OnStoppedMovingScroll.
            m_scrollBar.value = m_scrollTween.to.x;
            DispGuardMaskLayer(false, 0.5f);

            m_allowL.SetActive(false);
            m_allowR.SetActive(false);

            // 左
            if (m_scrollBar.value != 0)
                m_allowL.SetActive(true);

            // 右
            if (m_scrollBar.value != 1)
                m_allowR.SetActive(true);

            return true;
        }
        else
        {
            // While the tween is enabled, its current x is copied into the bar, which scrolls the
            // panel. It returns false until the tween ends.
            m_scrollBar.value = m_scrollTween.value.x;
            return false;
        }

    }

    /// <summary>
    /// Spend preview for the confirm dialog, with one RESULT per required medal. medalId indexes
    /// _medalName and medalNum, org is the held count, and result is the count after spending.
    /// </summary>
    private class DLGPRM_GET_CONTENTS
    {
        public List<RESULT> useList;
        public DLGPRM_GET_CONTENTS()
        {
            useList = new List<RESULT>();
        }
        public class RESULT
        {
            public int medalId;
            public int org;
            public int result;
        }
    }

    /// <summary>
    /// View-prompt data taken from the selected cell's reward. asset supplies the type and icon,
    /// and name is the title shown beside the icon.
    /// </summary>
    private class DLGPRM_GET_CONTENTS_RESULT
    {
        public ColectionTreeAssetData asset;
        public string name;
        public string assetName;
    }

}

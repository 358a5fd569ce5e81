/*
 * Holds references to the widgets of a rhythm reward list screen, looked up once by hierarchy path
 * from the Transform passed to each constructor. PanelCommonReward covers the shared tabs, scroll
 * views and arrow buttons of the rank, combo, special and interior panels, in slots 0 to 3. The
 * other classes each cover one of those panels, and PanelWorld covers a world information panel.
 * Every path is resolved immediately, so a renamed or missing child makes FindChild return null,
 * and the following .gameObject or GetComponent call throws. Nothing here writes text or state
 * into the widgets; the classes only store the references.
 */
using UnityEngine;
using Rhythm;

// 報酬一覧内「PanelReward」
class PanelCommonReward
{
  // 表示切り替え用用タブ
  public GameObject[] m_activeTab = new GameObject[4];
  // スクロールビュー
  public UIScrollView[] m_scrollView = new UIScrollView[4];
  // スクロール用矢印
  public GameObject[] m_buttonArrow = new GameObject[4];

  public PanelCommonReward( Transform tr )
  {
    for (int i = 0;i < SelRhythmRewardController.PartNum;i++)
    {
      // Tab objects are found by appending the index as text, so for i = 2 the path ends in
      // PanelActiveTab/SpriteTab2.
      m_activeTab[i] = tr.FindChild( "PanelReward/PanelActiveTab/SpriteTab" + i.ToString() ).gameObject;
    }
    // Scroll views and arrows are filled at the fixed indexes 0 to 3, one panel each, independent
    // of PartNum. The same index picks the scroll view and the arrow of one panel.
    m_scrollView[0] = tr.FindChild ("PanelReward/PanelRankReward/_SpriteReward/ListRankReward").GetComponent<UIScrollView>();
    m_scrollView[1] = tr.FindChild ("PanelReward/PanelComboReward/_SpriteReward/ListComboReward").GetComponent<UIScrollView>();
    m_scrollView[2] = tr.FindChild ("PanelReward/PanelSpecialReward/_SpriteReward/ListSpecialReward").GetComponent<UIScrollView>();
    m_scrollView[3] = tr.FindChild ("PanelReward/PanelInteriorReward/_SpriteReward/ListInteriorReward").GetComponent<UIScrollView>();
    m_buttonArrow[0] = tr.FindChild( "PanelReward/PanelRankReward/BtnArrow" ).gameObject;
    m_buttonArrow[1] = tr.FindChild( "PanelReward/PanelComboReward/BtnArrow" ).gameObject;
    m_buttonArrow[2] = tr.FindChild( "PanelReward/PanelSpecialReward/BtnArrow" ).gameObject;
    m_buttonArrow[3] = tr.FindChild( "PanelReward/PanelInteriorReward/BtnArrow" ).gameObject;
  }
}

// 報酬一覧内「PanelRankReward」
class PanelRankReward
{
  // コンプリートマーク
  public UISprite m_SpriteComplete;
  // ハイスコアテキスト
  public UILabel m_LabelHighScore;
  // ハイランクテキスト
  public UILabel m_LabelHighRank;
  // スクロールパネル
  public ScrollViewLoopCtrl m_scrollPanel;
  // 報酬内容
  public GameObject[] m_rewardContains = new GameObject[4];

  public PanelRankReward( Transform tr )
  {
    for (int i = 0;i < SelRhythmRewardController.PartNum;i++)
    {
      // Paths are relative to the rank panel's own Transform, not to the screen root. For i = 2
      // this reads _SpriteReward/ListRankReward/Grid2/_Sprite2/_Panel.
      m_rewardContains[i] = tr.SafeFind( "_SpriteReward/ListRankReward/Grid" + i.ToString() + "/_Sprite" + i.ToString() + "/_Panel" ).gameObject;
    }
    // Only the first grid entry, Grid0, holds the complete mark looked up here.
    m_SpriteComplete = tr.FindChild( "_SpriteReward/ListRankReward/Grid0/_Sprite0/_Panel/SpriteComplete" ).GetComponent<UISprite>();
    m_LabelHighScore = tr.FindChild( "_SpriteReward/LabelHighScore" ).GetComponent<UILabel>();
    m_LabelHighRank = tr.FindChild( "_SpriteReward/LabelHighRank" ).GetComponent<UILabel>();
    m_scrollPanel = tr.FindChild( "_SpriteReward/ListRankReward" ).GetComponent<ScrollViewLoopCtrl>();
  }
}

// 報酬一覧内「PanelComboReward」
class PanelComboReward
{
  // ハイコンボテキスト
  public UILabel m_LabelMaxCombo;
  // オプション
  public UISprite m_SpriteOptionIcon;
  // スクロールパネル
  public ScrollViewLoopCtrl m_scrollPanel;
  // イメージ上報酬内容
  public GameObject[] m_PanelCombo = new GameObject[5];
  // ゲット用コンボ数表示テキスト
  public GameObject[] m_LabelCombo = new GameObject[5];

  public PanelComboReward( Transform tr )
  {
    m_LabelMaxCombo = tr.FindChild( "_SpriteReward/LabelMaxCombo" ).GetComponent<UILabel>();
    m_SpriteOptionIcon = tr.FindChild( "_SpriteReward/SpriteOptionIcon" ).GetComponent<UISprite>();
    m_scrollPanel = tr.FindChild( "_SpriteReward/ListComboReward" ).GetComponent<ScrollViewLoopCtrl>();
    for (int i = 0;i < SelRhythmRewardController.PartNum;i++)
    {
      // Combo entries are named Grid{i}/_SpriteBase{i}/Panel, unlike the _Sprite or _Container
      // names used by the other lists.
      m_PanelCombo[i] = tr.FindChild( "_SpriteReward/ListComboReward/Grid" + i.ToString() + "/_SpriteBase" + i.ToString() + "/Panel" ).gameObject;
    }
    // This loop uses <=, so it fills PartNum + 1 labels, from LabelCombo0 to LabelCombo{PartNum}.
    // That is one more than the loop above, and the array of 5 must hold that many.
    for (int i = 0;i <= SelRhythmRewardController.PartNum;i++)
    {
      m_LabelCombo[i] = tr.FindChild( "_SpriteCombo/LabelCombo" + i.ToString() ).gameObject;
    }
  }
}

// 報酬一覧内「PanelSpecialReward」
class PanelSpecialReward
{
  // プレ数テキスト
  public UILabel m_LabelPlayNum;
  // プレ数メモテキスト
  public UILabel m_LabelPlayNumInfo;
  // スクロールパネル
  public ScrollViewLoopCtrl m_scrollPanel;
  // 報酬内容
  public GameObject[] m_rewardContains = new GameObject[4];

  public PanelSpecialReward( Transform tr )
  {
    for (int i = 0;i < SelRhythmRewardController.PartNum;i++)
    {
      // Entries are the containers Grid{i}/_Container{i}; for i = 1 the path ends in
      // ListSpecialReward/Grid1/_Container1.
      m_rewardContains[i] = tr.FindChild( "_SpriteReward/ListSpecialReward/Grid" + i.ToString() + "/_Container" + i.ToString() ).gameObject;
    }
    m_LabelPlayNum = tr.FindChild( "_SpriteReward/LabelPlayNum" ).GetComponent<UILabel>();
    m_LabelPlayNumInfo = tr.FindChild( "_SpriteReward/LabelPlayNumInfo" ).GetComponent<UILabel>();
    m_scrollPanel = tr.FindChild( "_SpriteReward/ListSpecialReward" ).GetComponent<ScrollViewLoopCtrl>();
  }
}

// 報酬一覧内「PanelInteriorReward」
class PanelInteriorReward
{
  // コンプリートマーク
  public GameObject m_SpriteComplete;
  // 報酬解金数テキスト
  public UILabel m_LabelUnlockNum;
  // ハイコンボテキスト
  public UILabel m_LabelMaxCombo;
  // ハイランクテキスト
  public UILabel m_LabelHighRank;
  // スクロールパネル
  public ScrollViewLoopCtrl m_scrollPanel;
  // オプション
  public UISprite m_SpriteOptionIcon;
  // 報酬内容
  public GameObject[] m_rewardContains = new GameObject[4];
  // 装飾
  public class PanelInterior
  {
    public GameObject m_baseObj;
    // 装飾画像
    public UISprite m_SpriteInteriorReward;
    // 装飾用テクスチャ
    public UITexture m_TextureReward;
    // 装飾オプション
    public UISprite m_SpriteOption;
    // 装飾の注釈
    public UILabel m_LabelInfo;

    public PanelInterior( Transform tr )
    {
      // m_baseObj is the parent of the passed Transform, not the Transform itself, so toggling it
      // acts on the level above the Transform whose children are looked up.
      m_baseObj = tr.parent.gameObject;
      // All four widgets sit under Container/SpriteInteriorReward0 with a fixed 0, so each
      // PanelInterior must be built on its own Transform to address a different entry.
      m_SpriteInteriorReward = tr.FindChild( "Container/SpriteInteriorReward0" ).GetComponent<UISprite>();
      m_TextureReward = tr.FindChild( "Container/SpriteInteriorReward0/TextureReward" ).GetComponent<UITexture>();
      m_SpriteOption = tr.FindChild( "Container/SpriteInteriorReward0/SpriteOption" ).GetComponent<UISprite>();
      m_LabelInfo = tr.FindChild( "Container/SpriteInteriorReward0/LabelInfo" ).GetComponent<UILabel>();
    }
  }
  // 装飾の最大枚数
  public int[] m_maxInteriorNum = new int[4];
  // 装飾が解金された枚数
  public int[] m_unlockInteriorNum = new int[4];

  /// <summary>
  /// Only the widget references are resolved here; m_maxInteriorNum and m_unlockInteriorNum stay at
  /// four zero entries each.
  /// </summary>
  public PanelInteriorReward( Transform tr )
  {
    m_scrollPanel = tr.FindChild( "_SpriteReward/ListInteriorReward" ).GetComponent<ScrollViewLoopCtrl>();
    m_LabelUnlockNum = tr.FindChild( "_SpriteReward/LabelUnlockNum" ).GetComponent<UILabel>();
    m_LabelMaxCombo = tr.FindChild( "_SpriteReward/LabelMaxCombo" ).GetComponent<UILabel>();
    m_LabelHighRank = tr.FindChild( "_SpriteReward/LabelHighRank" ).GetComponent<UILabel>();
    m_SpriteOptionIcon = tr.FindChild( "_SpriteReward/SpriteOptionIcon" ).GetComponent<UISprite>();
    for (int i = 0;i < SelRhythmRewardController.PartNum;i++)
    {
      // Uses the same Grid{i}/_Container{i} naming as the special reward list.
      m_rewardContains[i] = tr.FindChild( "_SpriteReward/ListInteriorReward/Grid" + i.ToString() + "/_Container" + i.ToString() ).gameObject;
    }
  }
}

// 報酬一覧内「PanelWorld」
class PanelWorld
{
  public GameObject m_worldInformation;
  public UILabel m_musicalLabel;
  public UILabel m_flavorText;
  public UILabel m_vocalLabel;
  public UILabel m_infoLabel;

  public PanelWorld( Transform tr )
  {
    m_worldInformation = tr.FindChild( "_SpriteReward/WorldInformation" ).gameObject;
    m_musicalLabel = tr.FindChild( "_SpriteReward/WorldInformation/MusicalLabel" ).GetComponent<UILabel>();
    m_flavorText = tr.FindChild( "_SpriteReward/WorldInformation/FlavorText" ).GetComponent<UILabel>();
    m_vocalLabel = tr.FindChild( "_SpriteReward/WorldInformation/VocalLabel" ).GetComponent<UILabel>();
    // Unlike the other labels, which sit under WorldInformation, the info label is a direct child
    // of _SpriteReward.
    m_infoLabel = tr.FindChild( "_SpriteReward/InfoLabel" ).GetComponent<UILabel>();
  }
}

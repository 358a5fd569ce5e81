/*
 * Displays one friend or guest entry in the helper selection list and holds the data behind it.
 * FriendData copies a server friend record and its leader card. SetParameter stores that record
 * plus the current attribute, series, group and sort label. UpdateParameter pushes everything into
 * the SelFriendPanel widgets built in Awake. Start calls UpdateParameter once, so a caller that
 * changes the parameters later must call it again itself.
 */
using UnityEngine;

public class SelFriendPanelController : MonoBehaviour {
	public class CardDataTmp
	{
		public string m_name;							//!< カードデータ名
		public int m_level = 0;							//!< レベル
		public CardData.ATTRIBUTE m_attribute = 0;		//!< 属性
		public string m_leaderSkillName;				//!< リーダースキル名
		public string m_leaderSkillFlavor;				//!< リーダースキルフレーバー
		public int m_basePower = 0;						//!< 元の攻撃力
		public int m_dispPower = 0;						//!< 現在の攻撃力
		public int m_life = 0;							//!< 耐久値
		public CardData.RARITY m_rare = 0;				//!< レアリティ
		public int m_seriesMstId = 0;					//!< カードデータシリーズ
	}

	public class FriendData
	{
		public ulong	m_id = 0;		//!< プレイヤー固有のキー
		public string	m_name;			//!< 名前
		public int		m_rank = 0;		//!< ランク
		public CardData m_mainCard = new CardData();		// メインカードデータ
		public bool		m_isFriend = false;	//!< フレンド登録されているかどうか
		public int      m_getPoint = 0;     //フレンド登録するとき必要なポイント数
		public int      m_time = 0;     //プリセットした時間

	    /// <summary>
	    /// Maps the server record: level becomes the rank shown on the panel, gachaPoint the point
	    /// count displayed on the badge, and time the preset time.
	    /// </summary>
	    public FriendData(PlayerData.Friend serverData, TextureLoderWrapper textureList)
	    {
	      m_id = serverData.id;
	      m_name = serverData.name;
	      m_rank = serverData.level;
	      m_isFriend = serverData.friend;
	      m_getPoint = serverData.gachaPoint;
	      m_time = serverData.time;
	      m_mainCard = serverData.leaderCardData;
	    }

		public FriendData()
	    {
	      m_id = 0;
	    }
	}

    //!< フレンドId
	public ulong friendId
	{
		get
		{
			return m_friendData.m_id;
		}
	}

	
	private static readonly CardMainCalcUtil.LevelLabelColorSetting LevelLabelColorSetting;
	/// <summary>
	/// Builds one shared level-label setting for all panels: white text with no outline or shadow,
	/// both below and above the level limit.
	/// </summary>
	static SelFriendPanelController( ) 
	{
		LevelLabelColorSetting = new CardMainCalcUtil.LevelLabelColorSetting();
		LevelLabelColorSetting.defaultColor = Color.white;
		LevelLabelColorSetting.defaultEffectStyle = UILabel.Effect.None;
		LevelLabelColorSetting.overLimitEffectStyle = UILabel.Effect.None;
	}
	
	// キャラ情報UI初期化
	void Awake() {
		m_guiData = new SelFriendPanel(this.transform);
	}

	private SelFriendPanel m_guiData;

	/// <summary>
	/// A blank record gives friendId an object to read before SetParameter runs.
	/// </summary>
	private FriendData m_friendData = new FriendData();
	/// <summary>
	/// This initial text matches none of the cases in UpdateParameter, so the stat widgets stay
	/// untouched until SetParameter supplies a sort label.
	/// </summary>
	private string m_currentParam = "演員Lv";
	private CardData.ATTRIBUTE m_currentAttribute;
	private int m_currentSeriesID;
	private int m_currentMusicalGroupID;

	// フレンドパネルに情報を設定
	public void SetParameter(FriendData fdata, CardData.ATTRIBUTE currentAttribute, int currentSeriesID, string currentParam, int currentMusicalGroupID)
	{
		m_friendData = fdata;
		m_currentParam = currentParam;
		m_currentAttribute = currentAttribute;
		m_currentSeriesID = currentSeriesID;
		m_currentMusicalGroupID = currentMusicalGroupID;
	}
	
	/// <summary>
	/// Completion callback for the icon load. It only hides a child named LoadingIcon, and only
	/// when the texture has one.
	/// </summary>
	public void OnFinishedLoadTex(UITexture tex_)
	{
		Transform t = tex_.transform.FindChild("LoadingIcon");
		if (t != null) {
			t.gameObject.SetActive(false);
		}
	}

	// パラメータのアップデート
	public void UpdateParameter()
	{
		new TextureAssetCallBack( ref m_guiData.m_SpriteMainCharaIcon , m_friendData.m_mainCard.fileIconS, OnFinishedLoadTex );
		
		string leaderSkillName;
		string leaderSkillFlavor;
		// Only the first leader skill is shown; a card without an enabled leader skill gets fixed
		// placeholder text.
		if( m_friendData.m_mainCard.isLeaderSkillEnable )
		{
			leaderSkillName = m_friendData.m_mainCard.leaderSkill[ 0 ].name;
			leaderSkillFlavor = m_friendData.m_mainCard.leaderSkill[ 0 ].text;
		}
		else
		{
			leaderSkillName = "無";
			leaderSkillFlavor = "---";
		}
		
		// ラベル
		m_guiData.m_LabelFriendName.text = m_friendData.m_name;
		m_guiData.m_LabelFriendRank.text = m_friendData.m_rank.ToString();
		m_guiData.m_LabelLeaderSkillName.text =  leaderSkillName;
		m_guiData.m_LabelLeaderSkillFlavor.text = leaderSkillFlavor;

		// カード属性
		m_guiData.m_SpriteMainCharaPanel.spriteName = MusicalGameUtill.ElementType2FriendSprName(m_friendData.m_mainCard.attribute);

		//ハートエフェクト
		m_guiData.m_SpriteEffect.SetActive(m_currentAttribute == m_friendData.m_mainCard.attribute);

		//きせかえ
		if(m_friendData.m_mainCard.awake > 0)
		{
			// Awake above 0 selects the second costume marker. The visibility of the parent effect
			// is set just below by the series check.
			m_guiData.m_SpriteEffect2.transform.FindChild("Fitcostume1").gameObject.SetActive(false);
			m_guiData.m_SpriteEffect2.transform.FindChild("Fitcostume2").gameObject.SetActive(true);
		}
		else
		{
			m_guiData.m_SpriteEffect2.transform.FindChild("Fitcostume1").gameObject.SetActive(true);
			m_guiData.m_SpriteEffect2.transform.FindChild("Fitcostume2").gameObject.SetActive(false);

		}

		//トップシリーズエフェクト
		m_guiData.m_SpriteEffect2.SetActive(m_currentSeriesID != 0 && m_currentSeriesID == m_friendData.m_mainCard.seriesMstId);

		//グループエフェクト
		m_guiData.m_SpriteEffect3.SetActive(false);

		// フレンド判定アイコン
		m_guiData.m_SpriteFriendIcon.gameObject.SetActive(m_friendData.m_isFriend);

		// 限界
		CardMainCalcUtil.ShowLimitBreakStatus(m_friendData.m_mainCard, m_guiData.m_LimitBreakBase.transform, true);

		int point = 0;
		// Uses the same series rule the list applies when sorting by performance, so the number
		// shown matches the sort key: 5000 performance plus 800 bonus displays 5800.
		if( m_currentSeriesID != 0 && m_currentSeriesID == m_friendData.m_mainCard.seriesMstId )
		{
			point = m_friendData.m_mainCard.seriesBonus;
		}

		// プリセットした時間を表示する
		string odThau;
		Utility.GetElapTime(m_friendData.m_time, out odThau);

		// GetElapTime writes the stored preset time as text into its out parameter.
		m_guiData.m_LabelGetPoint.text = odThau +"前";

		// カードのステータスを表示していく
		CardMainCalcUtil.SetLevelLabelColor(m_guiData.m_LabelMainCharaLevel, false, LevelLabelColorSetting);

		// Each case string must equal an entry of the list's sort texts. Rarity and attribute
		// sorts show Lv. and the card level. Performance and toughness sorts show an icon with
		// that stat.
		switch(m_currentParam)
		{
		case "稀有度":
			m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive(false);
			m_guiData.m_LabelMainCharaParaText.gameObject.SetActive(true);
			
			m_guiData.m_LabelMainCharaParaText.text = "Lv.";
			m_guiData.m_LabelMainCharaLevel.text = m_friendData.m_mainCard.levelNum.ToString();
			CardMainCalcUtil.SetLevelLabelColor(m_guiData.m_LabelMainCharaLevel, m_friendData.m_mainCard.IsLvLimitOver(), LevelLabelColorSetting);
			break;
		case "演技":
			m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive(true);
			m_guiData.m_LabelMainCharaParaSprite.spriteName = "icon_sense";
			m_guiData.m_LabelMainCharaParaText.gameObject.SetActive(false);

			m_guiData.m_LabelMainCharaLevel.text = (m_friendData.m_mainCard.performance + point).ToString();
			break;
		case "韌性":
			m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive(true);
			m_guiData.m_LabelMainCharaParaSprite.spriteName = "icon_toughness";
			m_guiData.m_LabelMainCharaParaText.gameObject.SetActive(false);

			m_guiData.m_LabelMainCharaLevel.text = m_friendData.m_mainCard.toughness.ToString();
			break;
		case "屬性":
			m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive(false);
			m_guiData.m_LabelMainCharaParaText.gameObject.SetActive(true);
			m_guiData.m_LabelMainCharaParaText.text = "Lv.";
			
			m_guiData.m_LabelMainCharaLevel.text = m_friendData.m_mainCard.levelNum.ToString();
			CardMainCalcUtil.SetLevelLabelColor(m_guiData.m_LabelMainCharaLevel, m_friendData.m_mainCard.IsLvLimitOver(), LevelLabelColorSetting);
			break;
		}

		m_guiData.m_SpriteGachaLabelNum.text = m_friendData.m_getPoint.ToString();

		Color32 color = new Color32();
		// Zero points shows the grey badge and any other value the blue one; the number and the
		// plus sign share the colour.
		if(m_friendData.m_getPoint == 0)
		{
			m_guiData.m_SpriteGachaBase.spriteName = "musical_gachap_0";
			color = new Color32(142, 142, 142, 255);
		}
		else
		{
			m_guiData.m_SpriteGachaBase.spriteName = "musical_gachap_1";
			color = new Color32(0, 172, 245, 255);
		}
		m_guiData.m_SpriteGachaLabelNum.color = color;
		m_guiData.m_SpriteGachaLabelPlus.color = color;
    }

	// イベント クラスの初期化
	void Start () {
		UpdateParameter();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Exposes the panel's button so the list can attach click and long-press delegates. It reads
	/// m_guiData, so Awake must have run first.
	/// </summary>
	public UIButtonCustom m_button
	{
		get
		{
			return m_guiData.m_ButtonFriend;
		}
	}
}

/*
 * Fills one user row of an event matching or result screen built from NGUI widgets. Setting is the
 * entry point. On its first call it resolves every child widget under this transform through the
 * nested panel class and keeps them. It then writes the user's name, rank, own or other icon,
 * declaration plate, leader card icon, rarity background, and either the event point line or the
 * score and combo lines. DecorationAgree is static and takes its widgets by reference, so it needs
 * no instance state.
 */
using UnityEngine;
using Rhythm;

public class EventMatchingUserInfoController : MonoBehaviour
{
	//Label , sprite 
	PanelEventMatchingUserInfo m_guiData;

	void Awake()
	{
    }

	// Update is called once per frame
	void Update() {
	}
	
	/// <summary>
	/// Both tables are indexed by the declaration's rarity, so agree.rarity 2 picks the silver
	/// plate sprite and the second tint. A rarity outside 0 to 3 would throw
	/// IndexOutOfRangeException.
	/// </summary>
	static readonly string[] agreeBaseName = new string[] { "", "common_plate_copper", "common_plate_silver", "common_plate_gold" };
	/// <summary>
	/// Outline colours applied as label.effectColor, paired one to one with the plate names above.
	/// </summary>
	static private readonly Color[] agreeLabelEffectColor = new Color[]
	{
		new Color(),
		new Color32(243, 214, 196, 255),
		new Color32(250, 255, 255, 255),
		new Color32(255, 253, 145, 255),
	};

	/// <summary>
	/// Looks the id up in MasterStatus. When a record exists, the plate sprite, text and outline
	/// colour all come from that one record.
	/// </summary>
	public static void DecorationAgree(ref UILabel label, ref UISprite baseSpr, int agreeMstId)
	{
        // 宣言文がなかったら表示しない
        MasterData.UserAgree agree = Singleton<MasterStatus>.GetInstance().GetUserAgree(agreeMstId);
        if (agree != null)
		{
			baseSpr.spriteName = agreeBaseName[agree.rarity];
			label.text = agree.name;
			label.effectColor = agreeLabelEffectColor[agree.rarity];
		}
        else
        {
            baseSpr.gameObject.SetActive(false);
            label.gameObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// Type 0 gives the event point layout and type 1 the result layout. Any other value still
	/// fills the shared fields but skips both layout switches. Awake does nothing, so the first
	/// Setting call pays for all the FindChild lookups.
	/// </summary>
	public void Setting(RhythmEventMatchingUserInfo info, int type)
	{
		if( m_guiData == null )
			m_guiData = new PanelEventMatchingUserInfo( this.transform );
		
		m_guiData.m_LabelName.text = info.name.ToString();
		m_guiData.m_LabelRankNum.text = info.level.ToString();
		
		// The icon for other users and the icon for the local user are mutually exclusive, so
		// exactly one is shown.
		m_guiData.m_SpriteIcon.gameObject.SetActive( info.isMine == false );
		m_guiData.m_SpriteIconMine.gameObject.SetActive( info.isMine == true );
		
		m_guiData.m_SpriteFrameMine.SetActive(info.isMine);
		
		// info.order is 1-based: order 3 becomes index 2 and the sprite name ending _3rd. Only
		// orders 1 to 4 have a suffix.
		if( type == 1 )
		{
			string[] orderStr = new string[] { "_1st" , "_2nd" , "_3rd" , "_4th" };
			m_guiData.m_SpriteOrder.spriteName = "event_result_ranking" + orderStr[ info.order - 1 ];
		}
		
		// Passes the cached fields by ref to the static helper, so a missing declaration hides
		// this row's plate and label.
		DecorationAgree( ref m_guiData.m_Label, ref m_guiData.m_SpriteAgree, info.agreeMstId );
		
		CardDetailDisp.UpdateCardInfoIcon(m_guiData.m_SpriteRare, m_guiData.m_SpriteRareSub, m_guiData.m_SpriteAttr, info.leaderCard, false);
		m_guiData.m_LabelLevel.text = "Lv." + info.leaderCard.levelNum.ToString();
		
		// Rarities other than N, R, SR and UR match no case and leave the background and stripe as
		// they were. The stripe alpha is (int)(255 * 0.4f) = 102, so the tint is about 40 percent
		// opaque.
		switch( info.leaderCard.rarity )
		{
		case CardData.RARITY.N:
			m_guiData.m_SpriteBg.spriteName = "event_musical_bg_n";
			m_guiData.m_SpriteStripe.color = new Color32(241, 188, 155, (int)( 255 * 0.4f ) );
			break;
		case CardData.RARITY.R:
			m_guiData.m_SpriteBg.spriteName = "event_musical_bg_r";
			m_guiData.m_SpriteStripe.color = new Color32(244, 251, 255, (int)( 255 * 0.4f ) );
			break;
		case CardData.RARITY.SR:
			m_guiData.m_SpriteBg.spriteName = "event_musical_bg_sr";
			m_guiData.m_SpriteStripe.color = new Color32(255, 240, 0, (int)( 255 * 0.4f ) );
			break;
		case CardData.RARITY.UR:
			m_guiData.m_SpriteBg.spriteName = "event_musical_bg_ur";
			m_guiData.m_SpriteStripe.color = new Color32(255, 255, 255, (int)( 255 * 0.4f ) );
			break;
		}
		
		switch( type )
		{
		// Event point layout: the second info row and the ranking sprite are hidden, so only the
		// cumulative points line is visible.
		case 0:
			m_guiData.m_SpriteBaseInfo[1].gameObject.SetActive( false );
			m_guiData.m_SpriteOrder.gameObject.SetActive( false );
			
			//イベントpt
			m_guiData.m_LabelTitle[0].text = "累計活動 pt:";
			m_guiData.m_LabelNum[0].text = info.totalEventPoint.ToString();
			m_guiData.m_LabelNum[0].color = Utility.ColorEventPointOnBlack;
			break;
		// Result layout: both info rows and the ranking sprite are shown, with score on the first
		// row and combo on the second.
		case 1:
			m_guiData.m_SpriteBaseInfo[1].gameObject.SetActive( true );
			m_guiData.m_SpriteOrder.gameObject.SetActive( true );
			
			//スコア
			m_guiData.m_LabelTitle[0].text = "SCORE:";
			m_guiData.m_LabelNum[0].text = info.resultScore.ToString();
			m_guiData.m_LabelNum[0].color = Utility.ColorMainPink;
			
			//コンボ
			m_guiData.m_LabelTitle[1].text = "COMBO:";
			m_guiData.m_LabelNum[1].text = info.resultCombo.ToString();
			m_guiData.m_LabelNum[1].color = Utility.ColorMainPink;
			break;
		}
		
		// Starts loading the leader card's cut-in art into the character texture; no completion
		// callback is passed.
		new TextureAssetCallBack( ref m_guiData.m_TextureChara , info.leaderCard.fileCutin, null );
	}
	
	/// <summary>
	/// Holds the row's widgets so Setting can write to them without searching the hierarchy each
	/// time. Every path is relative to the row's root transform. A missing child leaves FindChild
	/// returning null, and the chained GetComponent call then throws NullReferenceException.
	/// </summary>
	private class PanelEventMatchingUserInfo
	{
		public UISprite m_SpriteBg;
		public UISprite m_SpriteStripe;
		public UISprite m_SpriteFrame;
		public UISprite m_SpriteAgree;
		public UILabel m_Label;
		
		public UISprite[] m_SpriteBaseInfo = new UISprite[2];
		public UILabel[] m_LabelTitle = new UILabel[2];
		public UILabel[] m_LabelNum = new UILabel[2];
		
		public UISprite m_SpriteOrder;
		public UISprite m_SpriteIcon;
		public UISprite m_SpriteIconMine;
		public UILabel m_LabelName;
		public UISprite m_SpriteRank;
		public UILabel m_LabelRankNum;
		public UISprite m_SpriteRare;
		public UISprite m_SpriteRareSub;
		public UISprite m_SpriteAttr;
		public UILabel m_LabelLevel;
		public UITexture m_TextureChara;
		
		/// <summary>
		/// Kept as a GameObject rather than a component because Setting only toggles it on and off.
		/// </summary>
		public GameObject m_SpriteFrameMine;
		
		public PanelEventMatchingUserInfo( Transform tr )
		{
			m_SpriteBg = tr.FindChild("ContainerBase/SpriteBg").GetComponent<UISprite>();
			m_SpriteStripe = tr.FindChild("ContainerBase/SpriteStripe").GetComponent<UISprite>();
			m_SpriteFrame = tr.FindChild("ContainerBase/SpriteFrame").GetComponent<UISprite>();
			m_SpriteAgree = tr.FindChild("SpriteAgree").GetComponent<UISprite>();
            m_Label = tr.FindChild("SpriteAgree/Label")      .GetComponent<UILabel>(); ;
			
			m_SpriteBaseInfo[0] = tr.FindChild("SpriteBaseInfo00").GetComponent<UISprite>();
			m_SpriteBaseInfo[1] = tr.FindChild("SpriteBaseInfo01").GetComponent<UISprite>();
			
			m_LabelTitle[0] = tr.FindChild("SpriteBaseInfo00/LabelTitle").GetComponent<UILabel>();
			m_LabelTitle[1] = tr.FindChild("SpriteBaseInfo01/LabelTitle").GetComponent<UILabel>();
			
			m_LabelNum[0] = tr.FindChild("SpriteBaseInfo00/LabelNum").GetComponent<UILabel>();
			m_LabelNum[1] = tr.FindChild("SpriteBaseInfo01/LabelNum").GetComponent<UILabel>();
			
			m_SpriteOrder = tr.FindChild("ContainerUser/SpriteOrder"  ).GetComponent<UISprite>();
			m_SpriteIcon  = tr.FindChild("ContainerUser/SpriteIcon"   ).GetComponent<UISprite>();
			m_SpriteIconMine= tr.FindChild("ContainerUser/SpriteIconMine"   ).GetComponent<UISprite>();
			m_LabelName   = tr.FindChild("ContainerUser/LabelName"    ).GetComponent<UILabel>();
			m_SpriteRank  = tr.FindChild("ContainerUser/SpriteRank"   ).GetComponent<UISprite>();
			m_LabelRankNum= tr.FindChild("ContainerUser/SpriteRank/LabelRankNum").GetComponent<UILabel>();
			m_SpriteRare  = tr.FindChild("ContainerCard/SpriteRare"   ).GetComponent<UISprite>();
			m_SpriteRareSub = tr.FindChild("ContainerCard/SpriteRare/SpriteRareSub").GetComponent<UISprite>();
			m_SpriteAttr  = tr.FindChild("ContainerCard/SpriteAttr"   ).GetComponent<UISprite>();
			m_LabelLevel  = tr.FindChild("ContainerCard/LabelLevel"   ).GetComponent<UILabel>();
			m_TextureChara= tr.FindChild("ContainerCard/TextureChara" ).GetComponent<UITexture>();
			
			m_SpriteFrameMine = tr.FindChild("ContainerBase/SpriteFrameMine").gameObject;
		}
	}
}

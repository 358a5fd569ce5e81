/*
 * Drives the colored background of the card introduction shown after a gacha: two textured panels
 * whose tint depends on the card's character, and which slide in and out with position tweens.
 * SetCardData must run first, because it stores the card that Open, Close and every color step
 * read. Open and Close both call Setting. On first use Setting looks up the child objects and
 * starts the texture loads, and the load callbacks apply the tint; on later uses it tints at once.
 * Setting also fills the name labels and passes the card id to the sibling voice controller.
 */
using UnityEngine;
using Rhythm;

// ガシャ後に出るカードの紹介演出（背景）
public class CardDispExtraBaseMain : MonoBehaviour
{
	// キャラに対する基礎色
	Color32[] _baseColor = new Color32[]
	{
		new Color32(0xf3, 0x4d, 0x80, 0xff),
		new Color32(0x42, 0xa8, 0xff, 0xff),
		new Color32(0x32, 0xCC, 0xD6, 0xff),
		new Color32(0xef, 0xc8, 0x13, 0xff),
		new Color32(0xf4, 0xa1, 0x0f, 0xff), 
		new Color32(0xb7, 0x56, 0xc2, 0xff), 
		new Color32(0x6e, 0xc4, 0x23, 0xff), 
		new Color32(0xc3, 0xc3, 0xc3, 0xff), 
	};
	
	// キャラに対するキラ演出用色
	Color32[] _kira1Color = new Color32[]
	{
		new Color32(0xff, 0x67, 0x96, 0x64),
		new Color32(0x67, 0xb6, 0xff, 0x64),
		new Color32(0x67, 0xE8, 0xff, 0x64),
		new Color32(0xff, 0xd9, 0x67, 0x64),
		new Color32(0xff, 0xab, 0x67, 0x64), 
		new Color32(0xf2, 0x67, 0xff, 0x64), 
		new Color32(0x8e, 0xff, 0x67, 0x64), 
		new Color32(0xea, 0xea, 0xea, 0x64), 
	};

	/// <summary>
	/// Applied to children named kira2. Like every palette here it has eight entries: indexes 0–6
	/// serve character ids 1–7, and index 7 serves any other id.
	/// </summary>
	Color32[] _kira2Color = new Color32[]
	{
		new Color32(0xff, 0x9E, 0xBD, 0x50),
		new Color32(0x9E, 0xD0, 0xFF, 0x50),
		new Color32(0x9E, 0xFC, 0xFF, 0x50),
		new Color32(0xff, 0xEC, 0x9E, 0x50),
		new Color32(0xff, 0xD9, 0x9E, 0x50), 
		new Color32(0xd9, 0x9e, 0xff, 0x50), 
		new Color32(0xbc, 0xff, 0x9e, 0x50), 
		new Color32(0xed, 0xed, 0xed, 0x50), 
	};

	/// <summary>
	/// Shared by the four children named kira_light_1 to kira_light_4.
	/// </summary>
	Color32[] _kiraLightColor = new Color32[]
	{
		new Color32(0xff, 0xAC, 0xC6, 0x78),
		new Color32(0xBA, 0xCD, 0xFF, 0x78),
		new Color32(0xD4, 0xFB, 0xFF, 0x78),
		new Color32(0xff, 0xF9, 0xD4, 0x78),
		new Color32(0xff, 0xE6, 0xD4, 0x78), 
		new Color32(0xEF, 0xA3, 0xFF, 0x78), 
		new Color32(0xBE, 0xFF, 0x96, 0x78), 
		new Color32(0xff, 0xff, 0xff, 0x78), 
	};

	// キャラに対する影演出用色
	Color32[] _shadow1Color = new Color32[]
	{
		new Color32(0x56, 0x8, 0x24, 0xff),
		new Color32(0x8, 0x27, 0x56, 0xff),
		new Color32(0x8, 0x50, 0x56, 0xff),
		new Color32(0x56, 0x41, 0x8, 0xff),
		new Color32(0x56, 0x38, 0x8, 0xff), 
		new Color32(0x4e, 0x8, 0x56, 0xff), 
		new Color32(0x32, 0x56, 0x8, 0xff), 
		new Color32(0x4d, 0x4d, 0x4d, 0xff), 
	};

	/// <summary>
	/// Same RGB as _shadow1Color at each index but with a lower alpha; used for children named
	/// shadow2.
	/// </summary>
	Color32[] _shadow2Color = new Color32[]
	{
		new Color32(0x56, 0x8, 0x24, 0xa0),
		new Color32(0x8, 0x27, 0x56, 0xa0),
		new Color32(0x8, 0x50, 0x56, 0xa0),
		new Color32(0x56, 0x41, 0x8, 0xa0),
		new Color32(0x56, 0x38, 0x8, 0xa0), 
		new Color32(0x4e, 0x8, 0x56, 0xa0), 
		new Color32(0x32, 0x56, 0x8, 0xa0), 
		new Color32(0x4d, 0x4d, 0x4d, 0xa0), 
	};

	string[] _nameList = new string[]
	{
		"shadow1", "shadow2",
		"kira_light_1", "kira_light_2", "kira_light_3", "kira_light_4",
		"kira1", "kira2",
	};
	
	/// <summary>
	/// Top panel; its null state also tells Setting whether the one-time lookup and texture loads
	/// still have to be done.
	/// </summary>
	UITexture m_topTex;

	UITexture m_btmTex;
	
	UILabel m_subNameLabel;

	UILabel m_subShadowLabel;

	UILabel m_nameLabel;

	UILabel m_shadowLabel;

	/// <summary>
	/// Tween on the top panel's transform; its onFinished handler is switched between
	/// OnFinishedOpen and OnFinishedClose.
	/// </summary>
	TweenPosition m_topTw;

	/// <summary>
	/// Bottom panel tween; it has no finish handler, so only the top tween's end decides when the
	/// object is hidden.
	/// </summary>
	TweenPosition m_btmTw;

	/// <summary>
	/// Null until SetCardData runs, and Open does nothing while it is null.
	/// </summary>
	CardData m_tgtCardData = null;
	
	/// <summary>
	/// Found on this same GameObject; Setting passes it the card master id.
	/// </summary>
	CardDispExtraVoiceCtrl m_voiceCtrl;

	void Setting()
	{
		// First call only: children are resolved by path, so the prefab must keep TopTex and
		// BtmTex with FrontPanel labels below them.
		if( m_topTex == null ) {
			m_topTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( transform, "TopTex" ));
			m_topTw = Extensions.GetSafeComponent<TweenPosition>( m_topTex.transform );
			m_subNameLabel = Extensions.GetSafeComponent<UILabel>( Extensions.SafeFind( m_topTex.transform, "FrontPanel/SubNameLabel" ));
			m_subShadowLabel = Extensions.GetSafeComponent<UILabel>( Extensions.SafeFind( m_topTex.transform, "FrontPanel/SubShadowLabel" ));

			m_btmTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( transform, "BtmTex" ));
			m_btmTw = Extensions.GetSafeComponent<TweenPosition>( m_btmTex.transform );
			m_nameLabel = Extensions.GetSafeComponent<UILabel>( Extensions.SafeFind( m_btmTex.transform, "FrontPanel/NameLabel" ));
			m_shadowLabel = Extensions.GetSafeComponent<UILabel>( Extensions.SafeFind( m_btmTex.transform, "FrontPanel/ShadowLabel" ));
			
			m_voiceCtrl = Extensions.GetSafeComponent<CardDispExtraVoiceCtrl>( transform );

			// リズムベース情報の初期化
			// 各キラ演出画像切り替え
			UITexture kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_a/kira1" ));
			// Every kira slot under both panels gets one of two shared textures: kira1 slots take
			// info_kira_01_extra, while kira2 slots and all four kira_light slots take
			// info_kira_02_extra. These loads pass no callback, so their tint comes from
			// SetRhythmBaseInfoColor, which the base-texture callbacks run.
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_a/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_b/kira1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_b/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_c/kira1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_c/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_d/kira1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_d/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_e/kira1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_e/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_light/kira_light_1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_light/kira_light_2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_light/kira_light_3" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_topTex.transform, "rhythm_base_info_top_extra/rhythm_base/kira_light/kira_light_4" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );

			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_a/kira1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_a/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_b/kira1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_b/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_c/kira1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_c/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_d/kira1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_d/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_e/kira1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_01_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_e/kira2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_light/kira_light_1" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_light/kira_light_2" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_light/kira_light_3" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );
			kiraTex = Extensions.GetSafeComponent<UITexture>( Extensions.SafeFind( m_btmTex.transform, "rhythm_base_info_bottom_extra/rhythm_base/kira_light/kira_light_4" ));
			new TextureAssetCallBack( ref kiraTex, "info_kira_02_extra", null );

			// The base texture is loaded into the panel itself, and its completion callback tints
			// the panel and its rhythm base children.
			new TextureAssetCallBack( ref m_topTex, "chara_base_top_s", OnFinishedLoadTopTex ); // これを最後に置いて、優先的に実行するようにする
			new TextureAssetCallBack( ref m_btmTex, "chara_base_top_s", OnFinishedLoadBtmTex ); // これを最後に置いて、優先的に実行するようにする
		}
		else {
			// On later calls the textures are already loaded, so the tint is reapplied directly;
			// this matters when SetCardData has switched to a card of another character.
			OnFinishedLoadTopTex( m_topTex );
			OnFinishedLoadBtmTex( m_btmTex );
		}
		// The [i]…[/i] wrap is NGUI italic markup. The name and shadow labels get the same text:
		// the bottom pair shows the main name and the top pair shows the sub name.
		m_nameLabel.text = "[i]" + m_tgtCardData.nameMain + "[/i]";
		m_shadowLabel.text = "[i]" + m_tgtCardData.nameMain + "[/i]";
		m_subNameLabel.text = "[i]" + m_tgtCardData.nameSub + "[/i]";
		m_subShadowLabel.text = "[i]" + m_tgtCardData.nameSub + "[/i]";

		// This runs on every Setting call, so Open and Close each run the voice controller's Setup
		// again for the current card.
		m_voiceCtrl.Setup( m_tgtCardData.mstId );
	}

	/// <summary>
	/// Tints the rhythm base children under base_ by matching each UITexture's GameObject name; a
	/// texture with any other name keeps its color.
	/// </summary>
	void SetRhythmBaseInfoColor( Transform base_ )
	{
		// キャラクターごと設定の変更
		int id = 0;
		// Maps character ids 1–7 to indexes 0–6 and every other id to the last index, 7. For
		// example, id 3 gives index 2, and id 0 or 8 gives 7.
		if( m_tgtCardData.characterId >= 1 && m_tgtCardData.characterId <= 7 )
		{
			id = m_tgtCardData.characterId - 1;
		}
		else
		{
			id = 7;
		}
		
		// GetComponentsInChildren without includeInactive skips inactive objects, and it also
		// returns a UITexture on base_ itself if one is there.
		UITexture[] wList = base_.GetComponentsInChildren<UITexture>();
		foreach( UITexture ws in wList )
		{
			switch( ws.transform.name )
			{
			case "shadow1":
				ws.color = _shadow1Color[ id ];
				break;
			case "shadow2":
				ws.color = _shadow2Color[ id ];
				break;
			case "kira_light_1":
			case "kira_light_2":
			case "kira_light_3":
			case "kira_light_4":
				ws.color = _kiraLightColor[ id ];
				break;
			case "kira1":
				ws.color = _kira1Color[ id ];
				break;
			case "kira2":
				ws.color = _kira2Color[ id ];
				break;
			}
		}
	}

	void OnFinishedLoadTopTex( UITexture tex_ )
	{
		// Same id mapping as in SetRhythmBaseInfoColor; both must stay in step with the
		// eight-entry palettes.
		if( m_tgtCardData.characterId >= 1 && m_tgtCardData.characterId <= 7 ) {
			tex_.color = _baseColor[ m_tgtCardData.characterId - 1 ];
		}
		else {
			tex_.color = _baseColor[ 7 ];
		}
		
		// The child path differs between the panels: rhythm_base_info_top_extra here, and
		// rhythm_base_info_bottom_extra for the bottom panel.
		SetRhythmBaseInfoColor( Extensions.SafeFind( tex_.transform, "rhythm_base_info_top_extra" ));
	}

	void OnFinishedLoadBtmTex( UITexture tex_ )
	{
		if( m_tgtCardData.characterId >= 1 && m_tgtCardData.characterId <= 7 ) {
			tex_.color = _baseColor[ m_tgtCardData.characterId - 1 ];
		}
		else {
			tex_.color = _baseColor[ 7 ];
		}
		
		SetRhythmBaseInfoColor( Extensions.SafeFind( tex_.transform, "rhythm_base_info_bottom_extra" ));
	}
	
	public void SetCardData( CardData data_ )
	{
		// The argument is used only for its mstId. The stored card is the pictorial-table entry
		// for that id, so totalNum and the names come from the user's collection data, not from
		// data_.
		m_tgtCardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[ data_.mstId ];
	}

	public void Open()
	{
		if( m_tgtCardData == null ) {
			return;
		}

		// A card whose pictorial totalNum is zero or less is not shown; Close applies the same
		// test.
		if( m_tgtCardData.totalNum <= 0 ) {
			return;
		}
		
		// The object is activated before Setting, so its children are active when
		// SetRhythmBaseInfoColor collects them.
		gameObject.SetActive( true );
		Setting();

		// EventDelegate.Set replaces whatever handler the previous Open or Close left on the top
		// tween.
		EventDelegate.Set( m_topTw.onFinished, OnFinishedOpen );
		// The tween is reset before from/to change so it restarts at its beginning. The top panel
		// moves on x from -754 to -568 and the bottom one from 570 to 390, the reverse of Close.
		m_topTw.ResetToBeginning();
		m_topTw.from = new Vector3( -754.0f, 0.0f, 0.0f );
		m_topTw.to = new Vector3( -568.0f, 0.0f, 0.0f );
		m_topTw.PlayForward();
		
		m_btmTw.ResetToBeginning();
		m_btmTw.from = new Vector3( 570.0f, 0.0f, 0.0f );
		m_btmTw.to = new Vector3( 390.0f, 0.0f, 0.0f );
		m_btmTw.PlayForward();
	}

	void OnFinishedOpen()
	{
		// Removes the handler so a later replay of the tween does not call it again.
		m_topTw.onFinished.Clear();
	}

	public void Close()
	{
		if( m_tgtCardData.totalNum <= 0 ) {
			return;
		}

		// Setting runs here too, so the colors and labels are reapplied from the current card
		// before the panels slide out.
		Setting();
		
		EventDelegate.Set( m_topTw.onFinished, OnFinishedClose );
		m_topTw.ResetToBeginning();
		m_topTw.from = new Vector3( -568.0f, 0.0f, 0.0f );
		m_topTw.to = new Vector3( -754.0f, 0.0f, 0.0f );
		m_topTw.PlayForward();
		
		m_btmTw.ResetToBeginning();
		m_btmTw.from = new Vector3( 390.0f, 0.0f, 0.0f );
		m_btmTw.to = new Vector3( 570.0f, 0.0f, 0.0f );
		m_btmTw.PlayForward();
	}

	void OnFinishedClose()
	{
		m_topTw.onFinished.Clear();
		
		// Hides the whole object once the top panel's slide-out ends; the bottom tween is not
		// waited on.
		gameObject.SetActive( false );
	}
}

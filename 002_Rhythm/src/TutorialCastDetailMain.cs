/*
 * Shows a looping seven-page profile viewer for the main characters. Init builds every page's
 * labels and card textures once. After that, ChangePage (called by code) and Update (after the
 * user scrolls) bring the page indicator, the card and the two arrow icons in line with the scroll
 * panel's page. Both paths compare m_nowPage, the last page applied, with
 * ScrollViewLoopCtrl.GetPageNo and return early when they match. Init must run before Update,
 * which dereferences m_scrollPanel; later Init calls only change the page.
 */
using UnityEngine;

public class TutorialCastDetailMain : MonoBehaviour {
	// メインキャラ数
	private const int MAIN_CHARA_MAX = 7;

	/// <summary>
	/// Both arrays are indexed by page 0 to MAIN_CHARA_MAX-1, so each needs seven entries; this one
	/// holds the arrow icons for the pages on either side of the current one.
	/// </summary>
	string[] scrollBtnCharaSpriteNameList = new string[]{"charaprof_next_kyo","charaprof_next_iori","charaprof_next_sousei","charaprof_next_hinata","charaprof_next_takuto","charaprof_next_amane","charaprof_next_subaru"};
	string[] cardTextureList              = new string[]{"card_l_20001","card_l_20019","card_l_20037","card_l_20055","card_l_20073","card_l_20091","card_l_20109"};

	PagePositionFrameCtrl	m_pagePositionCtrl;

	ScrollViewLoopCtrl		m_scrollPanel;
	UISprite[]				m_scrollBtnCharaIcon;
	int						m_nowPage;
	bool					m_prevSpotLightActive;

	CardFlipCtrl			m_cardFlipCtrl;

	public void Init( int page_ )
	{
		// 2度目以降は、ページを変更するだけ
		if( m_scrollPanel != null ){
			ChangePage( page_ );
			return;
		}

		/// メインパネル取得
		m_scrollPanel = transform.SafeFind("ScrollPanel").GetSafeComponent<ScrollViewLoopCtrl>();

		// Index 0 is the left arrow, which shows the previous page; index 1 is the right arrow,
		// which shows the next.
		m_scrollBtnCharaIcon = new UISprite[2];
		m_scrollBtnCharaIcon[0] = transform.SafeFind("GUIPanel/AllowBtnCharaL/Image/CharaIcon").GetSafeComponent<UISprite>();
		m_scrollBtnCharaIcon[1] = transform.SafeFind("GUIPanel/AllowBtnCharaR/Image/CharaIcon").GetSafeComponent<UISprite>();

		m_cardFlipCtrl = transform.SafeFind("GUIPanel/CardBase").GetSafeComponent<CardFlipCtrl>();

		m_pagePositionCtrl = transform.SafeFind("GUIPanel/PagePositionCharaFrame").GetSafeComponent<PagePositionFrameCtrl>();

		// カード画像読み込み
		for( int i=0; i<MAIN_CHARA_MAX; i++ ){
			UITexture	card = transform.SafeFind("GUIPanel/CardBase/Card_"+i).GetSafeComponent<UITexture>();
			new TextureAssetCallBack( ref card, cardTextureList[i] );
		}
		
		// UserStatusから、持ってるキャラデータを作る
		if( Singleton<UserStatus>.GetInstance().characterList != null ){
			// キャラ分のデータ作成
			for( int i=0; i<MAIN_CHARA_MAX; i++ ){
				// List index i pairs with profile ID i+1, e.g. index 0 with ID 1, and
				// characterList must hold at least seven entries.
				CharacterData				chara			= Singleton<UserStatus>.GetInstance().characterList[i];
				CharacterDataProfileTable.CharacterDataMainProfile	profile		= Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile( (CharacterData.ID)(i+1) );

				// Page i's labels sit under ContaintsBase{i}/Containts{i}, e.g.
				// ContaintsBase3/Containts3.
				Transform	containtsBase	= transform.SafeFind("ScrollPanel/ContaintsBase" + i + "/Containts" + i);
				Transform	profInfoBase	= containtsBase.SafeFind("ProfileInfoBase");

				// 名前/名前の読み/声優
				profInfoBase.SafeFind("NameBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= chara.name + "（"+ profile.furigana + "）／CV." + profile.cv;
				profInfoBase.SafeFind("BirthBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= profile.birthday;
				profInfoBase.SafeFind("ConstellationBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= profile.constellation;
				profInfoBase.SafeFind("BloodGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text	= profile.BloodTypeString;
				profInfoBase.SafeFind("HomeGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text	= profile.hometown;
				profInfoBase.SafeFind("HeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= profile.HeightString;
				profInfoBase.SafeFind("WeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= profile.WeightString;
				profInfoBase.SafeFind("FavoriteBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= profile.favorite;
				profInfoBase.SafeFind("HateBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text			= profile.hate;
			}
		}
		else{
			// キャラ分のデータ作成
			for( int i=0; i<MAIN_CHARA_MAX; i++ ){
				// With no characterList, every label on every page gets the same fixed text.
				Transform	containtsBase	= transform.SafeFind("ScrollPanel/ContaintsBase" + i + "/Containts" + i);
				Transform	profInfoBase	= containtsBase.SafeFind("ProfileInfoBase");

				// 名前/名前の読み/声優
				profInfoBase.SafeFind("NameBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= "Local test";
				profInfoBase.SafeFind("BirthBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= "Local test";
				profInfoBase.SafeFind("ConstellationBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= "Local test";
				profInfoBase.SafeFind("BloodGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text	= "Local test";
				profInfoBase.SafeFind("HomeGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text	= "Local test";
				profInfoBase.SafeFind("HeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= "Local test";
				profInfoBase.SafeFind("WeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= "Local test";
				profInfoBase.SafeFind("FavoriteBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text		= "Local test";
				profInfoBase.SafeFind("HateBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text			= "Local test";
			}
		}
	
		// ループ用のInit
		m_scrollPanel.Init( page_ );
		// Reset to -1 so that ChangePage below always sees a difference and refreshes the arrows and card.
		m_nowPage = -1;
		// With m_nowPage at -1, the SetActivePagePoint call below matches no index, so all
		// indicators start at 0.7 until ChangePage enlarges the current one.
		m_pagePositionCtrl.Setting(MAIN_CHARA_MAX);

		// ページを表示するよ
		SetActivePagePoint(m_nowPage);

		// スポットライトの設定
		m_prevSpotLightActive = false;

		// ページを指定にする
		ChangePage( page_ );
		// Arms the scroll sound for the first frame the panel starts moving.
		m_isSePlay = true;
	}

	// 現在のページを返す
	public int GetNowPage(){
		return m_nowPage;
	}

	/// ページ変更
	public void ChangePage( int page_ )
	{
		// The comparison reads the page back from the panel rather than using page_, so both paths
		// agree on the page the panel reports.
		m_scrollPanel.SetPageNo(page_);

		if( m_nowPage == m_scrollPanel.GetPageNo() )
		{
			// すでに変わってるなら、何もしない
			return;
		}

		// ページ更新
		m_nowPage = m_scrollPanel.GetPageNo();

		// ページを表示するよ
		SetActivePagePoint(m_nowPage);

		m_cardFlipCtrl.ChangeNoEffect( m_nowPage );

		// Neighbours wrap around: page 0 gives prev 6 and next 1, and page 6 gives prev 5 and next
		// 0.
		int		prev_page	= m_nowPage - 1 >= 0				? m_nowPage - 1 : MAIN_CHARA_MAX-1;
		int		next_page	= (m_nowPage + 1) < MAIN_CHARA_MAX	? m_nowPage + 1 : 0;
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[0], scrollBtnCharaSpriteNameList[ prev_page ] );
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[1], scrollBtnCharaSpriteNameList[ next_page ] );
	}

	/// ページを表示
	private void SetActivePagePoint(int idx_)
	{
		// Scale 1 marks the current page and 0.7 the rest; an index outside the list, such as -1,
		// leaves all of them at 0.7.
		UISprite[]	sprite_list	= m_pagePositionCtrl.GetSpriteList();
		for( int i=0; i<sprite_list.Length; i++ ){
			if( i == idx_ ){
				sprite_list[i].transform.localScale		= new Vector3(1, 1, 1);
			}
			else{
				sprite_list[i].transform.localScale		= new Vector3(0.7f, 0.7f, 0.7f);
			}
		}
	}

	/// ページ変更チェック
	private void CheckPageChange()
	{
		// Re-armed on every idle frame, so each new scroll motion plays the sound once.
		m_isSePlay = true;
		if (m_nowPage == m_scrollPanel.GetPageNo())
		{
			// すでに変わってるなら、何もしない
			return;
		}

		// ページ更新
		m_nowPage = m_scrollPanel.GetPageNo();
		
		// ページを表示するよ
		SetActivePagePoint(m_nowPage);

		// Pages reached by scrolling use Change, while ChangePage uses ChangeNoEffect.
		m_cardFlipCtrl.Change( m_nowPage );
		
		int		prev_page	= m_nowPage - 1 >= 0				? m_nowPage - 1 : MAIN_CHARA_MAX-1;
		int		next_page	= (m_nowPage + 1) < MAIN_CHARA_MAX	? m_nowPage + 1 : 0;
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[0], scrollBtnCharaSpriteNameList[ prev_page ] );
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[1], scrollBtnCharaSpriteNameList[ next_page ] );
	}

	bool	m_isSePlay;
	// Update
	void Update()
	{
		// Page changes are applied only while the panel is idle. While it moves, the first moving
		// frame plays the sound, and clearing m_isSePlay blocks repeats until the panel stops.
		if( !m_scrollPanel.IsWorking() )
		{
			// ページ変更が終了しているか？
			CheckPageChange();
		}
		else{
			if( m_isSePlay ){
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_08", AdxSoundManager.CueSheetType.COMMON_SE );
				m_isSePlay = false;
			}
		}
	}
}

/*
 * Test driver that turns popup-list choices into gacha effect data and plays it through the anime
 * controller, or spawns a new-cast animation. Both paths hide the popups' parent panel;
 * FinishAnime or a click after the new-cast animation ends shows it again.
 */
using UnityEngine;

public class GachaTestController : MonoBehaviour {

	public GachaAnimeController m_animeCtrl;

	public GameObject m_newCastAnimePrefab;

	public UIPopupList[] m_popupList;

	public Texture dispTexture;

	GameObject m_newCastAnime;

	public void StartGacha () {
		GachaEffectData data = new GachaEffectData();

		CardData.RARITY[] rarity = new CardData.RARITY[2];
		bool isoutside = false;
		// Popup 0 sets the two per-card rarities; "Random" rolls each card instead, and any other
		// value leaves both at the enum's zero value.
		switch(m_popupList[0].value )
		{
		case "UR": rarity[0] = CardData.RARITY.UR; rarity[1] = CardData.RARITY.R; break;
		case "SR": rarity[0] = CardData.RARITY.SR; rarity[1] = CardData.RARITY.R; break;
		case "R": rarity[0] = CardData.RARITY.R; rarity[1] = CardData.RARITY.R; break;
		case "N&R": rarity[0] = CardData.RARITY.R; rarity[1] = CardData.RARITY.N; break;
		case "N": rarity[0] = CardData.RARITY.N; rarity[1] = CardData.RARITY.N; break;
		case "Random": isoutside = true; break; 
		}
		switch( m_popupList[5].value )
		{
		case "Free": data.effectType = GachaEffectData.EffectType.All; break;
		case "Jewel": data.effectType = GachaEffectData.EffectType.Solo; break;
		}
		
		data.isBoardHighColor = ( m_popupList[1].value == "Board-ON" )? true : false;
		// int.Parse throws if popups 2 or 4 hold non-numeric text.
		data.mekuriEffectType = int.Parse( m_popupList[2].value );

		int cardNum = int.Parse( m_popupList[4].value );
		for( int j = 0; j < cardNum; ++j )
		{
			bool is_ssr = ( j == (cardNum/2) )? true : false;
			is_ssr = true;
			CardData.RARITY rar = CardData.RARITY.N;
			// The int overload of Random.Range excludes its maximum, so random cards get 1 to 4
			// cast to RARITY.
			if( isoutside  )
			{ rar = (CardData.RARITY)UnityEngine.Random.Range( 1, 5 ); }
			else
			{ rar = ( is_ssr ) ? rarity[0] : rarity[1]; }
			// The first argument counts down, so five cards pass 5, 4, 3, 2, 1; the flag needs a
			// non-random Solo run with popup 3 at "Spot-ON".
			data.cardEffectData.Add( GachaCardEffectData.GetDummy( (cardNum-j),rar, !isoutside && is_ssr && data.effectType == GachaEffectData.EffectType.Solo && m_popupList[3].value == "Spot-ON" ) );
		}

		// FinishAnime is the completion callback that reshows the panel hidden below.
		StartCoroutine( m_animeCtrl.PlayGacha( data, FinishAnime , null) );

		m_popupList[0].transform.parent.gameObject.SetActive(false);
	}

	void FinishAnime()
	{
		m_popupList[0].transform.parent.gameObject.SetActive(true);
	}

	public void StartNewCast()
	{
		m_newCastAnime = Instantiate(m_newCastAnimePrefab) as GameObject;
		m_newCastAnime.transform.parent = this.transform;
		m_newCastAnime.transform.localPosition = Vector3.zero;
		m_newCastAnime.transform.localScale = Vector3.one;

		m_newCastAnime.transform.Find("CharaN").GetComponent<UITexture>().mainTexture = dispTexture;
		m_newCastAnime.transform.Find("CharaB").GetComponent<UITexture>().mainTexture = dispTexture;
		m_newCastAnime.gameObject.SetActive( true );

		m_popupList[0].transform.parent.gameObject.SetActive(false);
	}

	void Update(){
		// The null check ignores clicks before StartNewCast; a click only removes the instance
		// once its animation has stopped.
		if( Input.GetMouseButtonDown(0) && m_newCastAnime != null && !m_newCastAnime.animation.isPlaying )
		{
			Destroy( m_newCastAnime );
			m_popupList[0].transform.parent.gameObject.SetActive(true);
		}
	}
}

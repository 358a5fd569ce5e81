/*
 * Lazily builds one album-mode card detail window from the prefab on the first OrderCardDetailDisp
 * call; SetCardDetailDispActive only toggles that window and does nothing before it exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumBaseMain : MonoBehaviour {
	
	public CardDetailDisp CardDetailDispPrefab;
	
	private CardDetailDisp m_cardDetailCtrl = null;

	void Awake () {
	}

	/**
	 *  各種カード詳細WDを開く.
	 * 
	 * @param  list_ : フォトショット(カード)リスト表試示データのリスト
	 * @param  idx_  : 起動するカードリストのインデックス
	 */
	public void OrderCardDetailDisp( List< CardData > list_, int idx_ ) {

		// While the window exists, later calls are ignored, so their list and index are never
		// applied.
		if ( m_cardDetailCtrl == null ) {
			m_cardDetailCtrl = (CardDetailDisp)Instantiate( CardDetailDispPrefab );

			m_cardDetailCtrl.Init( CardDetailDisp.DetailType.ALBUM );

			m_cardDetailCtrl.Setting( list_, idx_, null );
		}
	}

	public void SetCardDetailDispActive(bool isActive){
		if(m_cardDetailCtrl != null){
			m_cardDetailCtrl.gameObject.SetActive(isActive);
		}
	}

}

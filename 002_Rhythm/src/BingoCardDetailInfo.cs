using UnityEngine;

public class BingoCardDetailInfo : MonoBehaviour {

	public enum Category{
		None		= -1,
		Other		= 0,
		Visit,
		Backstage,
		Perform,
		Merge	= 5,
	};
	
	//表示用シーン名
	string[] nextSceneBtnName		= { "未知檔案"	//ERROR
										, "往劇場"		//FREELIVE
										, "往休息室"	//SELECT_LIVE
										, "往音樂劇"	//ONSTAGE_LIVE
										, "往劇情"
										, "往演員"
										, "往轉蛋" };

	BingoCard bingoCard;
	BingoCardData bingoCardData;
	int sceneId;
	int musicalId;

	public void Initialize( BingoCardData.BingoCardStatus _bingoCardStatus, BingoCard _bingoCard, BingoCardData _bingoCardData ){
		bingoCard = _bingoCard;
		bingoCardData = _bingoCardData;
		// Initialize does not set musicalId; it stays at its default until ChangeInfo sees a
		// MUSICAL scene, which BingoCard's default press triggers right afterwards.
		sceneId = _bingoCardStatus.scene_id;

		//背景表示変更
		switch( bingoCardData.type ){
		case (int)BingoCardData.BINGO_CARD_TYPE.NORMAL:
			this.gameObject.GetComponent< UISprite >().spriteName = "bingo_nomal_detail_bg";
			break;

		case (int)BingoCardData.BINGO_CARD_TYPE.EVENT:
			this.gameObject.GetComponent< UISprite >().spriteName = "bingo_event_detail_bg";
			break;
		}
		
		//移動先シーン名
		this.gameObject.transform.FindChild( "SceneButton" ).FindChild( "SceneButtonLabel" ).GetComponent<UILabel>().text = nextSceneBtnName[sceneId];
		
		//ビンゴカードの情報表記
		this.gameObject.transform.FindChild( "InfoLabel" ).GetComponent<UILabel>().text = _bingoCardStatus.target;
		
		//ビンゴカードの達成状況表記
		this.gameObject.transform.FindChild( "ProgressLabel" ).GetComponent<UILabel>().text = _bingoCardStatus.progress_str;

		//ボタン登録
		EventDelegate.Add( this.gameObject.transform.FindChild( "SceneButton" ).gameObject.GetComponent< UIButtonCustom >().onClick, OnClickDetailPositive );
	}

	/// <summary>
	/// ビンゴカード情報の変更
	/// </summary>
	/// <param name="_bingoCardStatus">Bingo card status.</param>
	public void ChangeInfo( BingoCardData.BingoCardStatus _bingoCardStatus ){
		sceneId = _bingoCardStatus.scene_id;
		
		//移動先シーン名
		this.gameObject.transform.FindChild( "SceneButton" ).FindChild( "SceneButtonLabel" ).GetComponent<UILabel>().text = nextSceneBtnName[sceneId];
		
		//ビンゴカードの情報表記
		this.gameObject.transform.FindChild( "InfoLabel" ).GetComponent<UILabel>().text = _bingoCardStatus.target;
		
		//ビンゴカードの達成状況表記
		this.gameObject.transform.FindChild( "ProgressLabel" ).GetComponent<UILabel>().text = _bingoCardStatus.progress_str;

		// For other scenes musicalId keeps its earlier value, which OnClickDetailPositive only
		// reads when sceneId is MUSICAL.
		if( sceneId == (int)BingoCardData.SCENE_ID.MUSICAL ) {	// ライブの場合はmusical_idを入れる
			musicalId = _bingoCardStatus.musical_id;
		}
	}
#region DelegateFunction
	void OnClickDetailPositive(){
		//移動先がライブの場合はmusical_idを渡してシーン遷移する
		if( sceneId == (int)BingoCardData.SCENE_ID.MUSICAL ){
			// Stored before the SendMessage call, so the scene-move handler up the chain already
			// sees the chosen musical id.
			Singleton<Rhythm.RhythmRamData>.GetInstance().playMusicalId = musicalId;
		}
		//各移動先のシーンの種類を送る
		bingoCard.gameObject.SendMessage( "OnPressMoveSceneButton", sceneId );
	}
#endregion
}

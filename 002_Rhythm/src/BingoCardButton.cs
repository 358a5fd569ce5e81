/*
 * Drives one cell of the bingo card. Initialize stores the owning card, data and status. SetButton
 * then picks the category sprite and type-themed backgrounds, shows the clear background in
 * GetReward, and hooks OnPressButton to the button's click. A press moves the "Selected" marker to
 * this cell and, for most states, sends the status to the owning BingoCard, which shows it in the
 * detail panel. BingoCard.UpdateButton later pushes refreshed statuses through ChangeInfoState.
 */
using UnityEngine;

public class BingoCardButton : MonoBehaviour {
	//SE名
	const string	DEFAULT_BUTTON_SE	= "yt_01";		//通常ボタンのSE
	const string	MISSION_COMPLETE_BUTTON_SE	= "yt_80";	//達成時ボタンのSE

	/// <summary>
	/// Implicit values follow the previous member: Other 0, Perform 1, Visit 2, Backstage 3, then
	/// Merge is set to 4 explicitly.
	/// </summary>
	public enum Category
	{
		None		= -1,
		Other		= 0,
		Perform,
		Visit,		// ミーグリ　ビジュアル　いちゃいちゃ
		Backstage,	// ライブ前後　レッスン　個別会話
		Merge		= 4,
	};

	//表示している情報
	public enum InfoState{
		None,
		Close,	//閉じている（何も表示していない）状態
		Open,	//発見している状態（条件を表示）
		MissionComplete,	//達成している状態（条件を表示）
		/// <summary>
		/// Wait is not handled by OnPressButton's switch, so pressing a waiting cell only moves the
		/// selection marker.
		/// </summary>
		Wait,	// 到達可能だが開示待ちの状態(!条件ではなく通常表示状態と同じ）
		GetReward,	//受け取った状態
		Max
	}

	//ボタンの種類
	public enum ButtonType{
		None		= 0,
		Title,
		Mission,
		LineComplete,
		ColumnComplete,
		AllComplete,
		Max,
	}

	public BingoCard bingoCard;				//ビンゴカード
	public BingoCardData bingoCardData;		//ビンゴテーブルのデータ情報

	public InfoState infoState;				//ボタンの状態

	//疑似プロパティ
	public UISprite categoryBase;
	public UITexture itemTexture;
	public UILabel titleName;
	public UILabel buttonName;

	public BingoCardData.BingoCardStatus bingoCardStatus;	//ビンゴボタンのステータス情報
	Transform button;


	/// <summary>
	/// Status must be assigned before SetButton, which reads its category and InfoState.
	/// </summary>
	public void Initialize( BingoCardData.BingoCardStatus _bingoCardStatus, BingoCard _bingoCard, BingoCardData _bingoCardData ){
		bingoCard = _bingoCard;
		bingoCardData = _bingoCardData;
		infoState = InfoState.None;
		button = this.gameObject.transform;				// For Unity5
		bingoCardStatus = _bingoCardStatus;
		//ボタン情報のセット
		SetButton();
	}
	
	/// <summary>
	/// ビンゴカードボタンのステータスを変更（UIボタン側のステータス名とリンクする）
	/// </summary>
	/// <param name="_bingoCardStatus">Bingo card status.</param>
	public void ChangeInfoState( BingoCardData.BingoCardStatus _bingoCardStatus ){
		// An unchanged state returns at once, so the stored status is not replaced even if its
		// other fields differ.
		if( infoState == _bingoCardStatus.InfoState ) return;

		infoState = _bingoCardStatus.InfoState;
		if( _bingoCardStatus != null ) {
			bingoCardStatus = _bingoCardStatus;
		}
		// Only a change into GetReward restyles the cell; other transitions update the fields but
		// leave the visuals as they were.
		if( infoState == InfoState.GetReward ){
			//ビンゴカードボタンの更新
			SetButton();
		}
	}

	/// <summary>
	/// Sets the sprite and then resizes the widget to the atlas sprite's native width and height.
	/// </summary>
	void ChangeSprite( UISprite _spr, string _name )
	{
		_spr.spriteName = _name;
		UISpriteData data = _spr.GetAtlasSprite();
		_spr.width = data.width;
		_spr.height = data.height;
	}

	/// <summary>
	/// ボタンが押された際の処理
	/// </summary>
	public void OnPressButton(){
		//ビンゴカードボタンテーブル情報取得
		GameObject bingoButtonTableObj = this.gameObject.transform.parent.gameObject;
		
		//ビンゴカードの選択状態を返す
		bingoCardData.status_list.ForEach( (data)=>{
			// Every cell named in status_list is looked up among this cell's siblings and its
			// "Selected" marker is hidden, so exactly this cell ends up marked.
			GameObject buttonObj = bingoButtonTableObj.transform.FindChild( "Line" + data.index_line.ToString() + "_Index" + data.index_column.ToString() ).gameObject;
			buttonObj.transform.FindChild( "Selected" ).gameObject.SetActive( false );
		});

		this.gameObject.transform.FindChild( "Selected" ).gameObject.SetActive( true );
		
		//ボタンがおされた際の処理
		switch( infoState ){
		case InfoState.None:
			break;

		case InfoState.Close:
		case InfoState.Open:
		case InfoState.MissionComplete:
		case InfoState.GetReward:
			bingoCard.gameObject.SendMessage( "OnPressBingoCardButton", bingoCardStatus );
			break;
		}
	}
#region Private Function
	/// <summary>
	/// ボタンの見た目を現状の状態に合わせて変更する
	/// </summary>
	void SetButton(){
		this.gameObject.transform.GetComponent< UIButtonCustom >().adxCueNameByOnClick = DEFAULT_BUTTON_SE;
		UISprite categoryName = this.gameObject.transform.FindChild( "CategoryName" ).gameObject.GetComponent< UISprite >();
		// The category number is appended after "_0", e.g. category 2 gives
		// "bingo_common_bingocard_text_02".
		categoryName.spriteName = "bingo_common_bingocard_text_0" + bingoCardStatus.category.ToString();
		switch( bingoCardData.type ){
		case (int)BingoCardData.BINGO_CARD_TYPE.NORMAL:
			this.gameObject.GetComponent< UISprite >().spriteName = "bingo_nomal_bingocard_square_01";
			this.gameObject.transform.FindChild( "ClearBG" ).gameObject.GetComponent< UISprite >().spriteName = "bingo_nomal_bingocard_square_02";
			this.gameObject.transform.FindChild( "CategoryName" ).gameObject.GetComponent< UISprite >().color = new Color(0.929f,0.365f,0.576f);				//色をセットする
			break;

		case (int)BingoCardData.BINGO_CARD_TYPE.EVENT:
			this.gameObject.GetComponent< UISprite >().spriteName = "bingo_event_bingocard_square_01";
			this.gameObject.transform.FindChild( "ClearBG" ).gameObject.GetComponent< UISprite >().spriteName = "bingo_event_bingocard_square_02";
			this.gameObject.transform.FindChild( "CategoryName" ).gameObject.GetComponent< UISprite >().color = new Color(0.31f,0.671f,0f);				//色をセットする
			break;
		}
		
		//ボタンを現状の状態に合わせて更新する
		infoState = bingoCardStatus.InfoState;
		switch( infoState ){
		case InfoState.None:
			break;

		case InfoState.Close:
			break;

		case InfoState.Open:
			break;

		case InfoState.MissionComplete:
			break;
			
		case InfoState.GetReward:
			//背景追加
			this.gameObject.transform.FindChild( "ClearBG" ).gameObject.SetActive( true );

			break;
		}

		//ボタンのイベント登録
		EventDelegate.Add( this.gameObject.transform.GetComponent< UIButtonCustom >().onClick, OnPressButton );
	}
#endregion
}

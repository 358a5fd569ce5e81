/*
 * Controls one line-reward button beside the bingo grid. SetButton first resets the look:
 * theme-coloured line, plain 60×61 reward sprite, hidden cover and no glow tween. It then applies
 * the state: Clear switches to a 76×76 get sprite, starts the glow tween and turns on
 * "BingoEffect" on every cell in the line. GetReward shows the cover. The button lives under the
 * card's LineRewardTable, so parent.parent is the card transform that holds BingoButtonTable. A
 * click sends lineReward to the card, which forwards it to its parent object.
 */
using UnityEngine;

public class BingoCardLineRewardButton : MonoBehaviour {

	public enum InfoState{
		None,
		Open,		//報酬未達成状態
		Clear,		//報酬達成状態
		GetReward,	//報酬を受け取った状態
		Max
	}

	public BingoCard bingoCard;						//ビンゴカード
	public BingoCardData bingoCardData;				//ビンゴカードデータ
	public BingoCardData.RewardBingoCardLine lineReward;		//ライン報酬情報

	public InfoState infoState;						//ボタンの状態

	/// <summary>
	/// lineReward and bingoCardData must be set before SetButton, which reads the reward's state
	/// and the card type.
	/// </summary>
	public void Initialize( BingoCardData.RewardBingoCardLine _lineReward, BingoCard _bingoCard, BingoCardData _bingoCardData ){
		lineReward = _lineReward;
		infoState = InfoState.None;
		bingoCard = _bingoCard;
		bingoCardData = _bingoCardData;
		
		//ボタン情報のセット
		SetButton();
	}
	
	/// <summary>
	/// ライン報酬ボタンのステータスを変更（UIボタン側のステータス名とリンクする）
	/// </summary>
	/// <param name="_lineReward">Line reward.</param>
	public void ChangeInfoState( BingoCardData.RewardBingoCardLine _lineReward ){
		// Adopts the new reward and fully restyles, including the click registration in SetButton.
		infoState = _lineReward.InfoState;
		lineReward = _lineReward;
		
		//ライン報酬ボタンの更新
		SetButton();
	}
	
	/// <summary>
	/// ライン報酬ボタンのステータスを部分的に変更（Clear情報が更新されている場合はGetRewardをくっつける）
	/// </summary>
	/// <param name="_lineReward">Line reward.</param>
	public void UpdateInfoStateClearToGetReward( BingoCardData.RewardBingoCardLine _lineReward ){
		// Only a Clear reward moves the field to GetReward; any other state is ignored, and no
		// visuals are redrawn here.
		if( _lineReward.InfoState != InfoState.Clear ) return;
		infoState = InfoState.GetReward;
	}

	public void ResetButton( BingoCardData.RewardBingoCardLine _lineReward ){
		//ビンゴカードボタンテーブル情報取得
		GameObject bingoButtonTableObj = this.gameObject.transform.parent.parent.FindChild( "BingoButtonTable" ).gameObject;
		
		// Stays black when the card type is neither NORMAL nor EVENT.
		Color themeColor = new Color(0f,0f,0f);

		//ボタンを現状の状態に合わせて更新する
		infoState = lineReward.InfoState;

		switch( bingoCardData.type ){
		case (int)BingoCardData.BINGO_CARD_TYPE.NORMAL:
			themeColor = new Color(0.929f,0.365f,0.576f);
			break;

		case (int)BingoCardData.BINGO_CARD_TYPE.EVENT:
			themeColor = new Color(0.31f,0.671f,0f);
			break;
		}

		this.gameObject.transform.FindChild( "Grid_Line" ).GetComponent< UISprite >().color = themeColor;	//色をセットする
		this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UISprite >().spriteName = "bingo_common_btn_rewarddetail";
		this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UISprite >().height = 61;
		this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UISprite >().width = 60;

		this.gameObject.transform.FindChild( "CoverBg" ).gameObject.SetActive( false );	//中抜きの箇所を非表示にする
		this.gameObject.transform.FindChild( "Grid_Line" ).GetComponent< TweenColor >().from = themeColor;				//色をセットする
		this.gameObject.transform.FindChild( "Grid_Line" ).GetComponent< TweenColor >().enabled = false;	//光らせない
		
		bingoButtonTableObj = this.gameObject.transform.parent.parent.FindChild( "BingoButtonTable" ).gameObject;
		// Turns "BingoEffect" off on each cell of the given line, undoing what the Clear case in
		// SetButton turns on.
		_lineReward.index_data.ForEach( (data)=>{
			// index_column is concatenated without ToString, which gives the same name, e.g.
			// "Line1_Index3".
			GameObject buttonObj = bingoButtonTableObj.transform.FindChild( "Line" + data.index_line.ToString() + "_Index" + data.index_column ).gameObject;
			buttonObj.transform.FindChild( "BingoEffect" ).gameObject.SetActive(false);
		});
	}

#region Private Function
	/// <summary>
	/// ボタンの見た目を現状の状態に合わせて変更する
	/// </summary>
	void SetButton(){
		//ビンゴカードボタンテーブル情報取得
		GameObject bingoButtonTableObj = this.gameObject.transform.parent.parent.FindChild( "BingoButtonTable" ).gameObject;
		
		//ボタンの見た目を現状の状態に合わせて変更する
		Color themeColor = new Color(0f,0f,0f);

		//ボタンを現状の状態に合わせて更新する
		infoState = lineReward.InfoState;

		switch( bingoCardData.type ){
		case (int)BingoCardData.BINGO_CARD_TYPE.NORMAL:
			themeColor = new Color(0.929f,0.365f,0.576f);
			break;

		case (int)BingoCardData.BINGO_CARD_TYPE.EVENT:
			themeColor = new Color(0.31f,0.671f,0f);
			break;
		}

		// Every call first restores the default look, so a button moving from Clear to GetReward
		// loses the large sprite and the glow. The cells' BingoEffect stays on until ResetButton
		// clears it.
		this.gameObject.transform.FindChild( "Grid_Line" ).GetComponent< UISprite >().color = themeColor;	//色をセットする
		this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UISprite >().spriteName = "bingo_common_btn_rewarddetail";
		this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UISprite >().height = 61;
		this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UISprite >().width = 60;

		this.gameObject.transform.FindChild( "CoverBg" ).gameObject.SetActive( false );	//中抜きの箇所を非表示にする
		this.gameObject.transform.FindChild( "Grid_Line" ).GetComponent< TweenColor >().from = themeColor;				//色をセットする
		this.gameObject.transform.FindChild( "Grid_Line" ).GetComponent< TweenColor >().enabled = false;	//光らせない

		switch( infoState ){
		case InfoState.None:
			break;

		case InfoState.Open:		//何もセットしない
			break;
			
		case InfoState.Clear:
			// The enlarged 76×76 sprite and the running TweenColor mark a reward that is ready to
			// collect.
			this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UISprite >().spriteName = "bingo_btn_get";	//光ってるリボンにする
			this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UISprite >().height = 76;
			this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UISprite >().width = 76;
			this.gameObject.transform.FindChild( "Grid_Line" ).GetComponent< TweenColor >().enabled = true;							//光らせる

			// Every cell listed in the reward's index_data gets its effect shown, highlighting the
			// completed line on the grid.
			lineReward.index_data.ForEach( (data)=>{
				GameObject buttonObj = bingoButtonTableObj.transform.FindChild( "Line" + data.index_line.ToString() + "_Index" + data.index_column ).gameObject;
				buttonObj.transform.FindChild( "BingoEffect" ).gameObject.SetActive(true);
			});
			break;

		case InfoState.GetReward:
			// The cover is shown over the button once the reward has been received.
			this.gameObject.transform.FindChild( "CoverBg" ).gameObject.SetActive( true );	//中抜きの箇所を表示する
			break;
		}

		//ボタンのイベント登録
		EventDelegate.Add( this.gameObject.transform.FindChild( "RewardButton" ).gameObject.GetComponent< UIButtonCustom >().onClick, OnPressButton );
	}
#endregion

#region DelegateFunction
	void OnPressButton(){
		//ボタンがついているビンゴリストのギミックを動かす
		bingoCard.gameObject.SendMessage( "OnPressLineRewardButton", lineReward );
	}
#endregion
}

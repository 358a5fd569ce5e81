/*
 * Builds one bingo card view from a BingoCardInfo/BingoCardData pair. CreateCard styles the
 * background and banner (texture, deadline, complete-reward text, theme colours by card type). It
 * binds each status entry to a pre-placed child cell named "Line{line}_Index{column}" and each
 * line reward to a child named "LineType{type}_Index{index}". Cells and reward buttons report
 * presses back through SendMessage to the OnPress* methods here. Scene and line-reward presses are
 * forwarded again to parentObject. CreateCard must run before anything else, since IsComplete,
 * ManagerMstId and UpdateButton dereference the stored info and data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BingoCard : MonoBehaviour {

	const int LAYOUT_LINE_MAX	= 3;
	const int LAYOUT_COLUMN_MAX	= 3;

	public GameObject	parentObject;

	public UILabel		titleName;
	public UITable		bingoButtonTable;
	public UITable		bingoLineRewardTable;
	public UITable		bingoColumnRewardTable;

	public GameObject	prefabButton;
	public GameObject	prefabLineReward;
	public GameObject	prefabColumnReward;

	BingoCardInfo bingoCardInfo = null;
	BingoCardData bingoCardData = null;
	string bingo_type_str = null;
	/// <summary>
	/// Null until CreateCard sets it from BingoCardPanel.GetBingoTypeStr; it is then spliced into
	/// sprite names such as "bingo_" + type + "_bingocard_bg".
	/// </summary>
	public string BingoTypeStr {
		get{ return bingo_type_str; }
	}

	UISprite bgSprite;

	/// <summary>
	/// Filled in the same order as buttonList, one entry per status_list item; UpdateButton walks
	/// this list and replaces entries with refreshed statuses.
	/// </summary>
	List< BingoCardData.BingoCardStatus > statusList = new List< BingoCardData.BingoCardStatus >();
	List< BingoCardButton > buttonList = new List< BingoCardButton >();
	List< BingoCardLineRewardButton > rewardList = new List< BingoCardLineRewardButton >();

	// ビンゴ完了しているかどうか
	public bool IsComplete {
		// Only is_clear == 1 counts as complete; 0, 2 or any other value reads as false.
		get{ return bingoCardData.is_clear == 1 ? true : false; }
	}

	public int ManagerMstId {
		get { return bingoCardInfo.manager_mst_id; }
	}

	//ビンゴカードを作成する
	public void CreateCard( BingoCardInfo _bingoCardInfo, BingoCardData _bingoCardData, GameObject _parent ){
		bingoCardInfo = _bingoCardInfo;
		bingoCardData = _bingoCardData;
		parentObject = _parent;

		bingo_type_str = BingoCardPanel.GetBingoTypeStr( bingoCardInfo.type );

		// ビンゴボタン背景取得
		bgSprite = this.gameObject.GetComponent< UISprite >();
		if( bgSprite != null ){
			bgSprite.spriteName = "bingo_" + BingoTypeStr + "_bingocard_bg";
		}

		//BannerBase情報取得
		GameObject bannerBase = this.gameObject.transform.FindChild( "BannerBase" ).gameObject;

		//バナーをセットする
		UITexture bannerTex = bannerBase.transform.FindChild( "BannerButton/BannerTex" ).GetComponent< UITexture >();
		// The banner texture is handed by ref together with the data's banner_name; no completion
		// callback is passed.
		new TextureAssetCallBack(ref bannerTex, bingoCardData.banner_name, null);

		//期限表記
		UILabel periodTime = bannerBase.transform.FindChild("PeriodText").FindChild("PeriodLabel").GetComponent<UILabel>();
		DateTime dt = bingoCardInfo.GetDateTime(bingoCardInfo.terms_end);
		// Characters that are not date/time specifiers are copied literally, so an end time of
		// March 5, 14:07 prints as "03/05 14:07" followed by the suffix.
		periodTime.text = dt.ToString("MM/dd HH:mm為止");

		//報酬概要表記
		if( bingoCardData.is_clear == 1 ){
			bannerBase.transform.FindChild("CompleteText").FindChild("CompleteLabel").GetComponent<UILabel>().text = "已獲得";
		}else{		
			string completeRewardText = string.Empty;
			// Each asset appends "name×count " with a trailing space, e.g. two assets A×3 and B×1
			// give "A×3 B×1 "; an empty list leaves the label empty.
			_bingoCardData.complete_reward.ForEach( (data) => {
				completeRewardText = completeRewardText + data.assetName + "×" + data.assetNum + " ";
			} );
			bannerBase.transform.FindChild("CompleteText").FindChild("CompleteLabel").GetComponent<UILabel>().text = completeRewardText;
		}
		
		//タイプ別のテーマカラーの指定
		switch( bingoCardData.type ){
		case (int)BingoCardData.BINGO_CARD_TYPE.NORMAL:
			bannerBase.transform.FindChild("Grid").gameObject.GetComponent<UISprite>().color = new Color(0.929f,0.365f,0.576f);				//色をセットする
			bannerBase.transform.FindChild("Grid_Line").gameObject.GetComponent<UISprite>().color = new Color(0.929f,0.365f,0.576f);			//色をセットする
			bannerBase.transform.FindChild("PeriodText").FindChild("PeriodLabel").GetComponent<UILabel>().color = new Color(0.929f,0.365f,0.576f);	//色をセットする
			bannerBase.transform.FindChild("CompleteText").FindChild("CompleteLabel").GetComponent<UILabel>().color = new Color(0.929f,0.365f,0.576f);	//色をセットする
			bannerBase.transform.FindChild("PeriodText").GetComponent<UISprite>().spriteName = "bingo_nomal_text_period";		//見出しをセットする
			bannerBase.transform.FindChild("CompleteText").GetComponent<UISprite>().spriteName = "bingo_nomal_text_reward";	//見出しをセットする
			break;

		case (int)BingoCardData.BINGO_CARD_TYPE.EVENT:
			bannerBase.transform.FindChild("Grid").gameObject.GetComponent<UISprite>().color = new Color(0.31f,0.671f,0f);				//色をセットする
			bannerBase.transform.FindChild("Grid_Line").gameObject.GetComponent<UISprite>().color = new Color(0.31f,0.671f,0f);		//色をセットする
			bannerBase.transform.FindChild("PeriodText").FindChild("PeriodLabel").GetComponent<UILabel>().color = new Color(0.31f,0.671f,0f);	//色をセットする
			bannerBase.transform.FindChild("CompleteText").FindChild("CompleteLabel").GetComponent<UILabel>().color = new Color(0.31f,0.671f,0f);	//色をセットする
			bannerBase.transform.FindChild("PeriodText").GetComponent<UISprite>().spriteName = "bingo_event_text_period";	//見出しをセットする
			bannerBase.transform.FindChild("CompleteText").GetComponent<UISprite>().spriteName = "bingo_event_text_reward";	//見出しをセットする
			break;
		}

		//ビンゴボタンテーブル情報取得
		GameObject bingoButtonTableObj = this.gameObject.transform.FindChild("BingoButtonTable").gameObject;

		//ビンゴボタン達成状況リストをもとに表示ボタンを配置する
		bingoCardData.status_list.ForEach( (data)=>{
			//ボタンセット
			GameObject buttonObj = bingoButtonTableObj.transform.FindChild( "Line" + data.index_line.ToString() + "_Index" + data.index_column.ToString() ).gameObject;
			BingoCardButton button = buttonObj.GetComponent<BingoCardButton>();
			button.Initialize( data, this, bingoCardData );
			statusList.Add( data );
			buttonList.Add( button );
			//ビンゴデータの左上1列目をデフォルト選択する
			if( data.index_line == 1 && data.index_column == 1 ){
				GameObject infoBase = this.gameObject.transform.FindChild( "InfoBase" ).gameObject;
				infoBase.GetComponent< BingoCardDetailInfo >().Initialize( data, this, _bingoCardData );
				button.OnPressButton();
			}
		});
		
		//ライン報酬情報取得
		GameObject lineRewardTableObj = this.gameObject.transform.FindChild( "LineRewardTable" ).gameObject;
		
		//達成報酬リストをもとに表示ボタンを配置する
		bingoCardData.line_data_list.ForEach( (data)=>{
			//ボタンセット
			GameObject rewardObj = lineRewardTableObj.transform.FindChild( "LineType" + data.index_type.ToString() + "_Index" + data.index.ToString() ).gameObject;
			BingoCardLineRewardButton reward = rewardObj.GetComponent<BingoCardLineRewardButton>();
			reward.Initialize( data, this, bingoCardData );
			rewardList.Add( reward );
		});
	}

	/// <summary>
	/// Returns the data's own list instance, so changes made by a caller show up in bingoCardData.
	/// </summary>
	public List<AssetData.Asset> GetCompleteRewards() {
		return bingoCardData.complete_reward;
	}

	/// <summary>
	/// ビンゴカードボタンの情報を取得
	/// </summary>
	/// <returns>The bingo card button.</returns>
	/// <param name="_index_line">Index float y.</param>
	/// <param name="_index_column">Index float x.</param>
	/// <param name="_button">Button.</param>
	public bool GetBingoCardButton( int _index_line, int _index_column, ref BingoCardButton _button ){
		// Linear search that returns the first cell whose status matches both indices; on false,
		// _button is left as the caller passed it.
		foreach( BingoCardButton button in buttonList ){
			if( button.bingoCardStatus.index_line == _index_line && button.bingoCardStatus.index_column == _index_column ){
				_button = button;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// ビンゴカードの報酬ボタンの情報を取得
	/// </summary>
	/// <returns>The bingo card line reward button.</returns>
	/// <param name="_index_type">Index type.</param>
	/// <param name="_index">Index.</param>
	/// <param name="_reward">Reward.</param>
	public bool GetBingoCardLineRewardButton( int _index_type, int _index, ref BingoCardLineRewardButton _reward ){
		// Same first-match search over reward buttons by type and index; _reward is left untouched
		// when nothing matches.
		foreach( BingoCardLineRewardButton reward in rewardList ){
			if( reward.lineReward.index_type == _index_type && reward.lineReward.index == _index ){
				_reward = reward;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	///　作成したオブジェクトの削除を全て行う
	/// </summary>
	void DeleteObjectAll(){
		//作成したボタンを削除
		int count1 = buttonList.Count;
		// Destroys the cell and reward game objects from last to first and then empties the lists;
		// statusList is not cleared here.
		if( count1 > 0 ){
			for( int i = count1 - 1 ; i >= 0 ; i-- ){
				BingoCardButton button = buttonList[i];
				DestroyObject( button.gameObject );
			}
			buttonList.Clear();
		}
		
		//作成したラインの報酬を削除
		int count2 = rewardList.Count;
		if( count2 > 0 ){
			for( int i = count2 - 1 ; i >= 0 ; i-- ){
				BingoCardLineRewardButton reward = rewardList[i];
				DestroyObject( reward.gameObject );
			}
			rewardList.Clear();
		}
	}

	// 解放時の処理
	void OnDestroy(){
		// Runs when this card is destroyed, so the cells and reward buttons bound in CreateCard go
		// with it.
		DeleteObjectAll();
	}
#region BingoAction
	/// <summary>
	/// Swaps in new card data, then refreshes each stored status by its ButtonType. Title cells,
	/// null entries and types other than Mission and AllComplete are left as they are.
	/// </summary>
	public void UpdateButton( BingoCardData _bingoCardData ) {
		bingoCardData = _bingoCardData;

		// 達成率更新の確認
		for( int i = statusList.Count , idx = 0 ; idx < i ; idx++ ){
			var status = statusList[ idx ];
			if( status != null ){
				switch( status.ButtonType ){
					case BingoCardButton.ButtonType.Title:
						break;

					case BingoCardButton.ButtonType.Mission:
						// The lookup takes column first, then line; on success, status is replaced
						// by the data's current entry, which is pushed to the cell and stored
						// back.
						if( bingoCardData.GetBingoCardStatus( status.index_column , status.index_line , ref status ) ){
							UpdateBingoButton( status );
							statusList[ idx ] = status;	

						}
						break;

					case BingoCardButton.ButtonType.AllComplete:
						// AllComplete cells take their refreshed status from the complete-reward
						// data instead of the per-cell lookup.
						if( bingoCardData.GetBingoCardStatusFromCompleteReward( ref status ) ){
							UpdateBingoButton( status );
							statusList[ idx ] = status;	
						}
						break;
				}
			}			
		}
	}

	/// <summary>
	/// ビンゴカードボタンの表示状態を更新
	/// </summary>
	/// <param name="_bingoCardStatus">Bingo card status.</param>
	void UpdateBingoButton( BingoCardData.BingoCardStatus _bingoCardStatus ){
		// Matches the cell by line and column; if no cell matches, nothing is changed.
		BingoCardButton button = buttonList.Find( (data) => {
			return data.bingoCardStatus.index_line == _bingoCardStatus.index_line && data.bingoCardStatus.index_column == _bingoCardStatus.index_column;
		} );
		if( button != null ){
			var state = _bingoCardStatus.InfoState;
			button.ChangeInfoState( _bingoCardStatus );
		}
	}
#endregion

#region DelegateFunction
	/// <summary>
	/// 押されたビンゴカードの詳細情報を表示する
	/// </summary>
	/// <param name="_bingoCardStatus">Bingo card status.</param>
	void OnPressBingoCardButton( BingoCardData.BingoCardStatus _bingoCardStatus ){
		// Receiver of BingoCardButton.OnPressButton's SendMessage; InfoBase is looked up again on
		// every press.
		GameObject infoBase = this.gameObject.transform.FindChild( "InfoBase" ).gameObject;
		infoBase.GetComponent< BingoCardDetailInfo >().ChangeInfo( _bingoCardStatus );
	}
	
	void OnPressLineRewardButton( BingoCardData.RewardBingoCardLine _lineReward ){
		// Re-sent under the same method name, so parentObject needs a matching receiver for the
		// reward press to be handled.
		parentObject.SendMessage( "OnPressLineRewardButton" , _lineReward );
	}
	void OnPressMoveSceneButton( BingoCardData.SCENE_ID _sceneId ){
		// Reached from BingoCardDetailInfo's scene button and passed upward unchanged.
		parentObject.SendMessage( "OnPressMoveSceneButton" , _sceneId );
	}
#endregion
}

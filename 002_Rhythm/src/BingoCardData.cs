/*
 * Models one bingo card page: a grid of mission cells with progress, flags and rewards, plus
 * rewards for completing a row or column and for clearing the whole card. The Get methods copy a
 * matching cell or line into an object the caller supplies. The Update methods merge newer data
 * into the stored lists, matching cells by line and column and lines by index type and index.
 * Strings are copied through CopyString. Reward lists are copied into new lists that still share
 * their Asset objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class BingoCardData {
	public enum BINGO_CARD_TYPE {
		NONE,
		NORMAL,
		EVENT,
		MAX,
	}
 
	//列(ライン)タイプ
	public enum INDEX_TYPE {
		NONE,
		LINE,
		COLUMN,
		MAX,
	}
 
	//遷移先シーン
	public enum SCENE_ID {
		NONE,
		THEATRE,
		BACKSTAGE,
		MUSICAL,
		STORY,
		CAST,
		GACHA,
		MAX,
	}

	// ビンゴカード詳細の情報
	public class BingoCardStatus {
		
		/// <summary>
		/// ButtonType and BingoCardType both read the same private type field, so setting one
		/// changes the other.
		/// </summary>
		public BingoCardButton.ButtonType       ButtonType {
			get { return (BingoCardButton.ButtonType)type;}
			set { type = (int)value; }
		}
		/// <summary>
		/// The checks run in order. Not cleared, not taken and open gives Open. Cleared and not
		/// taken gives MissionComplete. Cleared and taken gives GetReward. Anything else gives
		/// Close, for example is_open 0 with nothing cleared, or taken without being cleared.
		/// </summary>
		public BingoCardButton.InfoState        InfoState{
			get {
				if( is_clear == 0 && is_get == 0 && is_open == 1 ){
					return BingoCardButton.InfoState.Open;
				}
				
				if( is_clear != 0 && is_get==0 ){
					return BingoCardButton.InfoState.MissionComplete;
				}

				if( is_clear != 0 && is_get !=0){
					return BingoCardButton.InfoState.GetReward;
				}
				
				return BingoCardButton.InfoState.Close;
			}
		}
		public SCENE_ID                         SceneId {get { return (SCENE_ID)scene_id;}}
		public BINGO_CARD_TYPE            BingoCardType {get { return  (BINGO_CARD_TYPE)type;}}
		public int                                Category {get { return category;	}}
		public string                          ButtonText {
			get { return button_text;}
			set { button_text = value;}
		}
		public int                                CardMasterId {
			get { return mst_id;}
			set{ mst_id = value;}
		} 
		
		public int                              index_line;
		public int                              index_column;
		public int                              category;
		public int                              musical_id; 
		public string                           target;
		public int                              scene_id;
		public string                           progress_str;
		public int                              is_clear;
		public int                              is_get;
		public int                              is_open;
		public List<AssetData.Asset>            reward = new List<AssetData.Asset>();
		public string				term_text;
		
		private int mst_id;
		private int type; 
		private string button_text; 

		public BingoCardStatus(){}
		
		/// <summary>
		/// Copies the public progress and reward fields. mst_id, type, button_text and musical_id
		/// keep their current values. Always returns true.
		/// </summary>
		public bool UpdateStatus( BingoCardData.BingoCardStatus _bingoCardStatus )
		{
			index_line = _bingoCardStatus.index_line;
			index_column = _bingoCardStatus.index_column;
			category = _bingoCardStatus.category;
			target = _bingoCardStatus.target;
			term_text = BingoCardData.CopyString( _bingoCardStatus.term_text );
			scene_id = _bingoCardStatus.scene_id;
			progress_str = _bingoCardStatus.progress_str;
			is_clear = _bingoCardStatus.is_clear;
			is_get = _bingoCardStatus.is_get;
			is_open = _bingoCardStatus.is_open;
			reward = new List<AssetData.Asset>( _bingoCardStatus.reward );
			return true;
		}
	}
 
	public class RewardBingoCardLine {
		//列,ラインが完成した際に受け取る情報
		public int  index_type;
		public int  index;							//何行目
		public string  text;
		public List<BingoCardData.RewardBingoCardLineIndex> index_data = new List<BingoCardData.RewardBingoCardLineIndex>();
		public int  is_get;							//0 is not obtained / 1 is obtained
		public List<AssetData.Asset> reward = new List<AssetData.Asset>();

		public RewardBingoCardLine(){}

		/// <summary>
		/// While the reward is not taken, a line is Clear only when every index_data cell has
		/// is_clear above 0. With cell (0,0) cleared and (0,1) at 0 it stays Open, and an empty
		/// index_data list counts as Clear. Once is_get is nonzero it is GetReward regardless of
		/// the cells.
		/// </summary>
		public BingoCardLineRewardButton.InfoState InfoState{
			get {
				if( this.is_get == 0 ) {

					int check = 1;

					index_data.ForEach((data)=>{
						if( check >=1 && data.is_clear <= 0 ){
							check = 0;
						}
					});

					if( check >= 1 ) {
						return BingoCardLineRewardButton.InfoState.Clear;
					} else {
						return BingoCardLineRewardButton.InfoState.Open;
					}

				} else {
					return BingoCardLineRewardButton.InfoState.GetReward;
				}
			}
		}
		public BingoCardData.INDEX_TYPE IndexType{
			get { return (BingoCardData.INDEX_TYPE)index_type;}
		}

		/// <summary>
		/// Refreshes this line's index fields, text, taken flag and rewards. Its index_data list is
		/// left as it was.
		/// </summary>
		public bool UpdateLineReward( BingoCardData.RewardBingoCardLine _bingoCardLineReward )
		{
			index_type = _bingoCardLineReward.index_type;
			index = _bingoCardLineReward.index;

			text = BingoCardData.CopyString( _bingoCardLineReward.text );
				
			is_get = _bingoCardLineReward.is_get;
			reward = new List<AssetData.Asset>( _bingoCardLineReward.reward );
			return true;
		}
	}
 
 
	//列,ラインが完成した際に受け取る情報
	public class RewardBingoCardLineIndex {
		public int  index_line;			//何行目
		public int  index_column;		//何列目
		public int  is_clear;			// 0:I haven't cleared./ 1:completion
		public RewardBingoCardLineIndex(){}
	}
	
	/// <summary>
	/// Turns null into an empty string, so every text field copied through here ends up non-null.
	/// </summary>
	private static string CopyString( string str ){
        if( str == null ) {
        	return string.Empty;
        }
		return string.Copy( str );
	}
	
	public int                  manager_mst_id;              
	public string               name;
	public string               banner_name;
	public string               flavor_text;
	public int                  is_next_bingocard;
	public string 				next_flavor_text;
	public int 					type;
	public int 					now_cardnum;
	public int 					max_cardnum;
	public int 					info_id;
	
	public int 					is_clear;
	public string 				complete_text;
	public List<AssetData.Asset>complete_reward = new List<AssetData.Asset>();
	
	public int 					line_max;
	public int 					column_max;

	public List<BingoCardStatus>status_list = new List<BingoCardStatus>();
	public List<RewardBingoCardLine> line_data_list = new List<RewardBingoCardLine>();
	
	public BingoCardData(){}

	public int    PageNow  {
		get{ return now_cardnum;}
	}

	public int    PageMax  {
		get{ return max_cardnum;}
	}

	public int    InfoId  {
		get{ return info_id;}
	}

	/// <summary>
	/// The argument order is column, then line. Only the first cell matching both indexes is copied
	/// into the caller's object. If none matches, the method returns false and the object is
	/// untouched.
	/// </summary>
	public bool GetBingoCardStatus
	(	int _column,
		int _line,
		ref BingoCardData.BingoCardStatus _bingoCardStatus
	){
		foreach( BingoCardData.BingoCardStatus item in status_list ) {
			if( item.index_line == _line && item.index_column == _column ) {
				return _bingoCardStatus.UpdateStatus( item );
			}
		}
		return false;
	}

	/// <summary>
	/// This copy also takes a new list of the line's cell indexes, so the caller's object can
	/// compute its own InfoState.
	/// </summary>
	public bool GetLineReward
	(	BingoCardData.INDEX_TYPE _type,
		int _index ,
		ref BingoCardData.RewardBingoCardLine _lineReward
	){
		foreach( BingoCardData.RewardBingoCardLine item in line_data_list ) {
			if( item.IndexType == _type && item.index == _index ) {
				
				_lineReward.index_type      = item.index_type;
				_lineReward.index           = item.index;
				_lineReward.is_get          = item.is_get;
				_lineReward.text = BingoCardData.CopyString( item.text );

				_lineReward.index_data = new List<BingoCardData.RewardBingoCardLineIndex>( item.index_data );
				_lineReward.reward = new List<AssetData.Asset>( item.reward );

				return true;
			}
		}
		return false;
	}
	

	/// <summary>
	/// Reuses a cell object to present the whole-card completion. Only is_clear, term_text and
	/// reward are overwritten, and the result is always true.
	/// </summary>
	public bool GetBingoCardStatusFromCompleteReward
	( 
		ref BingoCardData.BingoCardStatus _bingoCardStatus
	){
		 _bingoCardStatus.is_clear		= this.is_clear	;
		 _bingoCardStatus.term_text		= BingoCardData.CopyString( this.complete_text );
		 _bingoCardStatus.reward		= new List<AssetData.Asset>( this.complete_reward );
		return true;
	}
	
	
	/// <summary>
	/// Merges into the first stored cell with the same line and column. Returns false when no
	/// stored cell matches.
	/// </summary>
	private bool UpdateBingoCardStatus( BingoCardData.BingoCardStatus _bingoCardStatus )
	{
		int max = status_list.Count;
		for( int i = 0 ; i < max ; i++ ) {
			BingoCardData.BingoCardStatus temp = status_list[i];
			if( temp.index_line == _bingoCardStatus.index_line && temp.index_column == _bingoCardStatus.index_column ) {
				if( temp.UpdateStatus( _bingoCardStatus ) ) {
					status_list[i] = temp;
					return true;
				}
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Returns true only when the number of incoming cells that matched a stored cell equals the
	/// stored count. With 9 stored cells and an incoming list that matches 8 of them, it returns
	/// false even though those 8 were updated. Incoming cells with no match are skipped.
	/// </summary>
	public bool UpdateBingoCardStatusAll( BingoCardData _bingoCardData )
	{
		int _max = this.status_list.Count;
		int ok_no = 0;
		foreach( BingoCardData.BingoCardStatus item in _bingoCardData.status_list ) {
			if( UpdateBingoCardStatus( item ) ) {
				++ok_no;
			}
		}
		if( ok_no == _max ) {
				return true;
		}

		return false;
	}
	
	
	/// <summary>
	/// Matches on the raw index_type int and index, and updates only the first match.
	/// </summary>
	public bool UpdateRewardBingoCardLine( BingoCardData.RewardBingoCardLine _rewardBingoCardLine )
	{
		int _max = this.line_data_list.Count;
		for( int i = 0 ; i < _max ; i++ ) {
			BingoCardData.RewardBingoCardLine item = this.line_data_list[i];
			if( item.index_type == _rewardBingoCardLine.index_type && item.index == _rewardBingoCardLine.index ) {
				if( item.UpdateLineReward( _rewardBingoCardLine ) ) {
					return true;
				}
			}
		}
		return false;
	}

	
	public bool UpdateRewardBingoCardLineAll( BingoCardData _bingoCardData )
	{
		int _max = this.line_data_list.Count;
		int ok_no = 0;
		foreach( BingoCardData.RewardBingoCardLine item in _bingoCardData.line_data_list ) {
			if( UpdateRewardBingoCardLine( item ) ) {
				++ok_no;
			}
		}
		if( ok_no == _max ) {
				return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Copies the card's header text and completion fields first. It then merges the cells, and
	/// merges line rewards only if every cell matched. A false result can therefore leave the
	/// header already updated. type, the page counts, info_id and the grid sizes are not copied.
	/// </summary>
	public bool UpdateAllData( BingoCardData _bingoCardData )
	{
		bool check = false;
		
		this.manager_mst_id                 = _bingoCardData.manager_mst_id;            
		this.name                           = BingoCardData.CopyString( _bingoCardData.name );                       
		this.banner_name                    = BingoCardData.CopyString( _bingoCardData.banner_name );                
		this.flavor_text                    = BingoCardData.CopyString( _bingoCardData.flavor_text );                
		this.is_next_bingocard              = _bingoCardData.is_next_bingocard;         
		this.next_flavor_text				= BingoCardData.CopyString( _bingoCardData.next_flavor_text );

		this.is_clear                       = _bingoCardData.is_clear;
		this.complete_text                  = BingoCardData.CopyString( _bingoCardData.complete_text );
		this.complete_reward                = new List<AssetData.Asset>( _bingoCardData.complete_reward );

		if( UpdateBingoCardStatusAll( _bingoCardData ) ) {
			if( UpdateRewardBingoCardLineAll( _bingoCardData ) ) {
				check = true;
			}
		}
		
		return check;
	}
	
	/// <summary>
	/// Applies the outcome of taking a reward. The content cell is merged, each reported line is
	/// merged without affecting the result, and a non-empty complete_reward marks the card cleared.
	/// The result is true only when the content cell was found and updated. A null argument is
	/// logged and returns false.
	/// </summary>
	public bool UpdateBingoCardReward( OrderData.BingoCardRewardData _bingoCardRewardData )
	{
		bool check = false;
		
		if( _bingoCardRewardData == null ) {
			Debug.Log("Error : UpdateBingoCardReward");
			return check;
		}
		//指定した内容と報酬の内容を更新する
		if( _bingoCardRewardData.content_reward != null ) {
			if( UpdateBingoCardStatus( _bingoCardRewardData.content_reward ) ) {
				check = true;
			}
		}
		if( _bingoCardRewardData.line_reward_list != null ) {
			foreach( BingoCardData.RewardBingoCardLine item in _bingoCardRewardData.line_reward_list ) {
				UpdateRewardBingoCardLine( item );
			}
		}
		if( _bingoCardRewardData.complete_reward != null ) {
			if( _bingoCardRewardData.complete_reward.Count > 0 ) {
				this.is_clear = 1;
			}
		}
		
		return check;
	}
}

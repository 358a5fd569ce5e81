/*
 * Holds values that another screen sets before the rhythm game starts, as fields on a shared
 * singleton. It also derives, from the main-quest clear list, the musical group ids that newly
 * unlocked performances belong to.
 */
using System.Collections.Generic;

namespace Rhythm
{
	// 別画面から>Rhythmの画面ゲームに値を渡すためのクラス
	public partial class RhythmRamData : Singleton<RhythmRamData>
	{
		// プレイする楽譜ID
		public int playMusicalId;
		
		// 使用するデッキのインデックス
		public int selectDeckIndex;
		
		// 選択したお友だちID
		public ulong selectFriendId;
		
		public bool useTensionPoint;
		public bool useEventItem;
		
		// baseOffsetに足すoffset値
		public long saveOffset = 0;
		
		// 起動時のデッキ操作可・不可
		public bool isMainDeckSetting = true;
		
		// 再プレイ状態で音楽劇一画面に戻ってきた時、楽譜リストを更新するかどうか
		public bool isMusicalListUpdateSkip = false;
		
		// 選択したお友だちのソート方法
		public int selectFriendSortIndex;
		
		// 選択している楽譜の情報リスト
		public List<MusicalGameData> openMusicalDataList = new List<MusicalGameData>();

		public int tutorialType = 0;
		
		public int calibrationType = 0;
		
		// メインクエストのクリア情報
		public List<PlayerData.MainQuestInfo> m_mainQuestClearInfoList = null;
		
		// メインクエストのクリア情報があるか（公演、階層解放）
		public bool hasMainQuestClearInfo
		{
			get{
				// False both when the list was never set and when it is empty.
				return m_mainQuestClearInfoList != null && m_mainQuestClearInfoList.Count > 0;
			}
		}
		
		public List<int> ExclusionGroupIdList
		{
			get
			{
				// Built anew on every read, so changing the returned list does not change this
				// object.
				List<int> _list = new List<int>();
				if(hasMainQuestClearInfo)
				{
					foreach(PlayerData.MainQuestInfo info in m_mainQuestClearInfoList)
					{
						if(info != null && info.rewardType == PlayerData.MainQuestInfo.RewardType.UNLOCK_PERFORM_PUBLICLY)
						{
							MasterData.PerformMst performMst = Singleton<MasterStatus>.GetInstance().GetPerformMst(info.rewardItemID);
							// IndexOf keeps each group id once even when several unlocked
							// performances share it. Rewards whose performance is missing from
							// master data are skipped.
							if(performMst!=null && _list.IndexOf(performMst.perform_publicly_musical_group_mst_id)==-1)
								_list.Add(performMst.perform_publicly_musical_group_mst_id);
						}
					}
				}
				return _list;
			}
		}
		
		public static PlayerData.TutorialMainID RhythmTutorialType2TutorialMainID( int _tutorialType)
		{
			// Only types 1 to 3 have a tutorial. 0, which is the default of tutorialType, and any
			// other value map to NONE.
			switch(_tutorialType)
			{
			case 1:
				return PlayerData.TutorialMainID.MAIN002;
			case 2:
				return PlayerData.TutorialMainID.MAIN006;
			case 3:
				return PlayerData.TutorialMainID.MAIN009;
			default:
				// NONEだが関係なし
				return PlayerData.TutorialMainID.NONE;
			}
		}
	}
}

using UnityEngine;
using System.Collections;

namespace Rhythm
{
	public partial class SelRhythmMusicalController
	{
		/// <summary>
		/// 楽曲データの整合チェック（デバッグ用）
		/// Compares every musical the player holds with its perform master row and logs each
		/// mismatch of group, type, rank or segment; one musical per frame.
		/// </summary>
		public static IEnumerator CheckConsistency(SelMusicalManager manager_)
		{
			int errorNum = 0;
			foreach (MusicalGameData mgd in Singleton<UserStatus>.GetInstance().musicalGameDataList)
			{
				MasterData.PerformMst mst = Singleton<MasterStatus>.GetInstance().GetPerformMst(mgd.mm_mstID);
				if (mst == null)
				{
					Debug.LogError("CheckConsistency: no perform master " + mgd.mm_mstID);
					errorNum++;
				}
				else if (mst.perform_publicly_musical_group_mst_id != mgd.mm_groupID
					|| mst.type != (int)mgd.mm_type
					|| mst.rank != (int)mgd.mm_rank
					|| mst.segment != (int)mgd.mm_segment)
				{
					Debug.LogError("CheckConsistency: " + mgd.mm_mstID + " group " + mgd.mm_groupID + "/" + mst.perform_publicly_musical_group_mst_id
						+ " type " + (int)mgd.mm_type + "/" + mst.type
						+ " rank " + (int)mgd.mm_rank + "/" + mst.rank
						+ " segment " + (int)mgd.mm_segment + "/" + mst.segment);
					errorNum++;
				}
				yield return null;
			}
			Debug.Log("CheckConsistency: " + Singleton<UserStatus>.GetInstance().musicalGameDataList.Count + " musicals, " + errorNum + " errors (" + manager_.name + ")");
		}
	}
}

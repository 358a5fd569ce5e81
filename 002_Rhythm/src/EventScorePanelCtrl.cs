/*
 * Fills an event ranking panel from the shared ranking data on `UserStatus` and shows it, or hides
 * the panel when told not to display it. Label and container lookups happen only on the first call
 * that displays the panel and are cached for later calls.
 */
using UnityEngine;

public class EventScorePanelCtrl : MonoBehaviour {
	//ランク表示ラベル現在
	private	UILabel m_nowRankLabel = null;
	//ランク表示スコア現在
	private	UILabel m_nowScoreLabel = null;
	//ランク表示ラベル次回
	private	UILabel m_nextRankLabel = null;
	//ランク表示スコア次回
	private	UILabel m_nextScoreLabel = null;
	//スコア更新時間
	private	UILabel m_renewTimeLabel = null;
	//表示の出し方
	private GameObject m_nextScoreBase = null;
	private GameObject m_nextInfoBase = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public void SetDisp( bool isDisp_ ) {
		//表示がOFFだったら非表示にしてリターン
		if( isDisp_ == false ) {
			// Returning here skips the lookups as well, so hidden calls never touch the child
			// objects.
			gameObject.SetActive(false);
			return;
		}

		//ラベルたちを取得
		if( m_nowRankLabel == null )
		{
			// Only the first label is tested, so all seven references are found together on the
			// first displayed call and reused afterwards.
			m_nowRankLabel = transform.SafeFind("NowRewardBase/ScoreBase/RankLabel").GetSafeComponent<UILabel>();
			m_nowScoreLabel = transform.SafeFind("NowRewardBase/ScoreBase/ScoreLabel").GetSafeComponent<UILabel>();
			m_nextRankLabel = transform.SafeFind("NextRewardBase/ScoreBase/RankLabel").GetSafeComponent<UILabel>();
			m_nextScoreLabel = transform.SafeFind("NextRewardBase/ScoreBase/ScoreLabel").GetSafeComponent<UILabel>();
			m_renewTimeLabel = transform.SafeFind("RenewTimeLabel").GetSafeComponent<UILabel>();
			m_nextScoreBase = transform.SafeFind("NextRewardBase/ScoreBase").gameObject;
			m_nextInfoBase = transform.SafeFind("NextRewardBase/InfoBase").gameObject;
		}

		//データ反映
		//更新時間
		m_renewTimeLabel.text = Singleton<UserStatus>.GetInstance().rankingData.aggregate_date + "更新";

		//ランク名
		if( Singleton<UserStatus>.GetInstance().rankingData.user_score != 0 )
		{
			// A score of zero shows "-" as the rank name, but the score label below still shows
			// "0".
			m_nowRankLabel.text = Singleton<UserStatus>.GetInstance().rankingData.user_rank_name;
		}
		else
		{
			m_nowRankLabel.text = "-";
		}
		m_nowScoreLabel.text = Singleton<UserStatus>.GetInstance().rankingData.user_score.ToString();

		//次ランク
		if( Singleton<UserStatus>.GetInstance().rankingData.next_range_score != 0 )
		{
			// A nonzero `next_range_score` means there is a next rank to show. For example, 5000
			// fills the next rank name and score and shows the score base instead of the info
			// base.
			m_nextRankLabel.text = Singleton<UserStatus>.GetInstance().rankingData.next_range_name;
			m_nextScoreLabel.text = Singleton<UserStatus>.GetInstance().rankingData.next_range_score.ToString();
			m_nextScoreBase.SetActive(true);
			m_nextInfoBase.SetActive(false);
		}
		else
		{
			// A zero next score hides the score base and shows the info base instead.
			m_nextScoreBase.SetActive(false);
			m_nextInfoBase.SetActive(true);
		}

		//表示をONにする
		gameObject.SetActive(true);
	}


}

/*
 * Ranking payload classes for a song: the ranking entries, friend entries, and a summary of the
 * player's own standing.
 */
using System.Collections.Generic;


public class MusicalRankingList
{
	public List<MusicalRankingData> rankingList;

	public List<MusicalRankingData> rankingFriendData;

	public MusicalRankingClassData rankingData;
}

public class MusicalRankingData
{
	public int m_rank = 0;//すでにランキングに食い込んでいるならその情報。なければ0
	public int m_user_id = 0;
	public int m_score = 0;
	public int m_combo = 0;//フルコンボしていなかった場合の最大連続コンボ数
	public int m_deck_index_1 = 0;
	public int m_deck_index_2 = 0;
	public int m_deck_index_3 = 0;
	public int m_deck_index_4 = 0;
	public int m_deck_index_5 = 0;
	public int m_deck_index_6 = 0;
	public int m_deck_index_7 = 0;
	public int m_friend_card = 0;

	public PlayerData.Friend Friend;//スコアランキングのみ値を持っている。スコアランキングのみ
	
	/// <summary>
	/// Maps indexes 0 to 6 onto the seven deck fields, so index 0 returns m_deck_index_1. Any other
	/// index throws because the array has seven entries.
	/// </summary>
	public int deckCardMstId( int _index )
	{
		int[] deckCardMstIdList = new int[]{m_deck_index_1, m_deck_index_2, m_deck_index_3, m_deck_index_4, m_deck_index_5, m_deck_index_6, m_deck_index_7};
		return deckCardMstIdList[_index];
	}
}

public class MusicalRankingClassData
{
	public string aggregate_date;			//未挑戦
	public string user_rank_name;			//未挑戦
	public int user_score = 0;				//未挑戦
	public int next_range_score = 0;		//未挑戦
	public string next_range_name;	//未挑戦
}

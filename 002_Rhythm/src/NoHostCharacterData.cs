/*
 * Supplies a fixed list of seven character records, each carrying the same fourteen theatre talk
 * lines. GetDataTableList walks the static table in order and gives every entry its own newly
 * built talk list from GetTalkList before returning the entries.
 */
using System.Collections.Generic;

public class NoHostCharacterData : Singleton<NoHostCharacterData>
{
	private static CharacterData[] DataTable = new CharacterData[]
	{
		new CharacterData(1, "朝日奈　響也", "", "", "", 0, 1, 100, null),
		new CharacterData(2, "藤村　伊織", "", "", "", 0, 1, 100, null),
		new CharacterData(3, "橘　蒼星", "", "", "", 0, 1, 100, null),
		new CharacterData(4, "櫻木　陽向", "", "", "", 0, 1, 100, null),
		new CharacterData(5, "新堂　海斗", "", "", "", 0, 1, 100, null),
		new CharacterData(6, "雨宮　仁", "", "", "", 0, 1, 100, null),
		new CharacterData(7, "城崎　昴", "", "", "", 0, 1, 100, null)
	};

	/// <summary>
	/// These strings hold a literal backslash followed by n, not a newline character, because the
	/// backslash is escaped.
	/// </summary>
	private static string[] TalkSet = new string[]
	{
		"你換了擺設？\\n很棒呢！",
		"這個舞台\\n真棒呢！",
		"恭喜獲得樂曲\\nＳ Rank！",
		"恭喜獲得樂曲\\nFull combo！",
		"剛才的公演\\n是至今為止成績最好的！",
		"恭喜劇場\\nRank UP！",
		"獲得超稀有卡片！\\n恭喜！",
		"有新的ＮＥＷＳ喔。\\n去確認一下吧！",
		"有新的好友申請囉\\n去確認一下吧！",
		"早安。",
		"午安！",
		"晚上好！",
		"晚安。",
		"謝謝你今天也來見我！"
	};

	public List<CharacterData> GetDataTableList()
	{
		List<CharacterData> list = new List<CharacterData>();
		// The result follows table order, so ids come out 1 to 7.
		for (int i = 0; i < NoHostCharacterData.DataTable.Length; i++)
		{
			CharacterData item = NoHostCharacterData.DataTable[i];
			// GetTalkList builds a new list on each call, so no two entries share a talk list, and
			// each call to this method replaces the lists set by the call before.
			item.theatreTalk = this.GetTalkList();
			list.Add(item);
		}
		return list;
	}

	public List<CharacterData.TheatreTalkInfo> GetTalkList()
	{
		List<CharacterData.TheatreTalkInfo> list = new List<CharacterData.TheatreTalkInfo>();
		for (int i = 0; i < NoHostCharacterData.TalkSet.Length; i++)
		{
			CharacterData.TheatreTalkInfo theatreTalkInfo = new CharacterData.TheatreTalkInfo();
			theatreTalkInfo.talkText = NoHostCharacterData.TalkSet[i];
			// Every talk line gets the same voice key and face type 1, so entries differ only in
			// their text.
			theatreTalkInfo.voice = "sv_01101";
			theatreTalkInfo.faceType = 1;
			list.Add(theatreTalkInfo);
		}
		return list;
	}
}

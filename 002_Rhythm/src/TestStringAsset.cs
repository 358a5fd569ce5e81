/*
 * Keeps fixed display strings in public arrays and offers two lookups over them. GetIdolComment
 * picks one of three comment arrays by idol id and indexes into it by comment id.
 * GetTheaterIdolMessage builds a new ArrayList from the first entry of each one-line situational
 * array, followed by every common message.
 */
using System.Collections;

public class TestStringAsset : Singleton<TestStringAsset>
{
	/// <summary>
	/// Each comment array holds exactly three entries, which bounds the valid comment ids to 0 to
	/// 2.
	/// </summary>
	public string[] IdolComment_0 = new string[]
	{
		"是我啦！\n能拿的東西我什麼都收喔。",
		"幹嘛啦。\n真的什麼都可以喔？",
		"你說有東西想給我？\n你還滿懂的嘛！"
	};

	public string[] IdolComment_1 = new string[]
	{
		"今天的練習超累的……\n總覺得想吃點甜的東西呢。",
		"喂喂喂，你要去哪？\n這該不會是為了我去買回來的吧？",
		"買來了嗎？\n總之先進來吧。"
	};

	public string[] IdolComment_2 = new string[]
	{
		"是我喔？\n如果是手錶的話我也不是不能收下啦？",
		"有時間再來找我吧。\n我會等你的。",
		"謝謝。你能來我很高興喔。\n然後呢，手錶咧？"
	};

	public string[] IdolName = new string[]
	{
		"自己？",
		"朝日奈 響也",
		"藤村 伊織",
		"橘 蒼星",
		"櫻木 陽向",
		"新堂 海斗",
		"雨宮 仁",
		"城崎 昴"
	};

	public string[] MusicName = new string[]
	{
		"飄飄然時間",
		"Cagayake!GIRLS",
		"GO! GO! MANIAC"
	};

	/// <summary>
	/// Unlike the character data strings, the \n in these strings is a real newline.
	/// </summary>
	public string[] TheaterIdolMessage_0_Cmn = new string[]
	{
		"謝謝你來！\n你明天也會來嗎？",
		"我今天狀況超讚的\n別轉開視線喔？",
		"我試著改變了一下髮型呢\n很帥吧？",
		"偶爾也來休息室\n見我吧",
		"最近沒什麼機會出現\n是我的錯覺嗎？"
	};

	public string[] TheaterIdolMessage_0_Avator = new string[]
	{
		"那邊那個檯燈\n是我設計的喔"
	};

	public string[] TheaterIdolMessage_0_SRank = new string[]
	{
		"是最棒的舞台呢\n你也這麼想的吧？"
	};

	public string[] TheaterIdolMessage_0_FullCombo = new string[]
	{
		"這次的舞台上\n我完全抓到節奏了"
	};

	public string[] TheaterIdolMessage_0_Perfect = new string[]
	{
		"很完美呢\n心情超棒的・・・"
	};

	public string[] TheaterIdolMessage_0_TRankUp = new string[]
	{
		"觀眾增加了呢\n就照這個步調繼續加油吧"
	};

	public string[] TheaterIdolMessage_0_LoveUp = new string[]
	{
		"好害羞呢・・・\n被你這麼盯著"
	};

	public string[] TheaterIdolMessage_0_SRGet = new string[]
	{
		"有不錯的成員\n加入了呢？"
	};

	public string[] TheaterIdolMessage_0_Info = new string[]
	{
		"好像有新通知\n來了喔？"
	};

	public string[] TheaterIdolMessage_0_Friend = new string[]
	{
		"有個想跟你當朋友\n的人來了呢"
	};

	public string GetIdolComment(int idolId_, int cmtId_)
	{
		switch (idolId_)
		{
		case 0:
			// For ids 0 to 2, cmtId_ must be between 0 and 2; any other value throws
			// IndexOutOfRangeException from the array access.
			return this.IdolComment_0[cmtId_];
		case 1:
			return this.IdolComment_1[cmtId_];
		case 2:
			return this.IdolComment_2[cmtId_];
		// Idol ids outside 0 to 2 return null instead of throwing, so callers must check for null.
		default:
			return null;
		}
	}

	public ArrayList GetTheaterIdolMessage(int idolNo_)
	{
		// The result holds fourteen entries. The nine situational messages come first, in the
		// fixed order avatar, S rank, full combo, perfect, theatre rank up, love up, SR get, info
		// and friend, followed by the five common messages.
		ArrayList arrayList = new ArrayList();
		arrayList.Add(this.TheaterIdolMessage_0_Avator[0]);
		arrayList.Add(this.TheaterIdolMessage_0_SRank[0]);
		arrayList.Add(this.TheaterIdolMessage_0_FullCombo[0]);
		arrayList.Add(this.TheaterIdolMessage_0_Perfect[0]);
		arrayList.Add(this.TheaterIdolMessage_0_TRankUp[0]);
		arrayList.Add(this.TheaterIdolMessage_0_LoveUp[0]);
		arrayList.Add(this.TheaterIdolMessage_0_SRGet[0]);
		arrayList.Add(this.TheaterIdolMessage_0_Info[0]);
		arrayList.Add(this.TheaterIdolMessage_0_Friend[0]);
		// The common messages are appended in array order after the situational ones, so they
		// occupy indices 9 to 13.
		for (int i = 0; i < this.TheaterIdolMessage_0_Cmn.Length; i++)
		{
			arrayList.Add(this.TheaterIdolMessage_0_Cmn[i]);
		}
		return arrayList;
	}
}

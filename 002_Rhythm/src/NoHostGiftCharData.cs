/*
 * Holds seven fixed gift-character entries, built through a nested subclass of GiftData.GiftChar
 * whose constructor fills the inherited id, message and voice fields. GetDataList returns a new
 * list holding only the first three of them.
 */
using System.Collections.Generic;

public class NoHostGiftCharData : Singleton<NoHostGiftCharData>
{
	public class GiftCharData : GiftData.GiftChar
	{
		public GiftCharData(int characterId_, string message_, string voice_)
		{
			this.characterId = characterId_;
			this.message = message_;
			this.voice = voice_;
		}
	}

	/// <summary>
	/// Each message starts with a bracketed face tag and holds a literal backslash-n sequence. The
	/// face numbers run 1 to 5 and restart at the sixth entry, and every voice is empty.
	/// </summary>
	private static NoHostGiftCharData.GiftCharData[] DataList = new NoHostGiftCharData.GiftCharData[]
	{
		new NoHostGiftCharData.GiftCharData(1, "[face:1]我是朝日奈　響也。\\n請多指教。", string.Empty),
		new NoHostGiftCharData.GiftCharData(2, "[face:2]我是藤村　伊織。\\n請多指教。", string.Empty),
		new NoHostGiftCharData.GiftCharData(3, "[face:3]我是橘　蒼星。\\n請多指教。", string.Empty),
		new NoHostGiftCharData.GiftCharData(4, "[face:4]我是櫻木　陽向。\\n請多指教。", string.Empty),
		new NoHostGiftCharData.GiftCharData(5, "[face:5]我是新堂　海斗。\\n請多指教。", string.Empty),
		new NoHostGiftCharData.GiftCharData(6, "[face:1]我是雨宮　仁。\\n請多指教。", string.Empty),
		new NoHostGiftCharData.GiftCharData(7, "[face:2]我是城崎　昴。\\n請多指教。", string.Empty)
	};

	public List<GiftData.GiftChar> GetDataList()
	{
		// Only indices 0 to 2 are placed in the list, in order. Each call builds a new list around
		// the same static entry objects.
		return new List<GiftData.GiftChar>
		{
			NoHostGiftCharData.DataList[0],
			NoHostGiftCharData.DataList[1],
			NoHostGiftCharData.DataList[2]
		};
	}
}

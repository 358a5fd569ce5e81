/// <summary>
/// Holds fixed sample records for friends and other players, plus a thirty-slot boolean table, all
/// exposed as public fields with no methods. FriendData takes its name and message from its
/// constructor. The friend list has eight entries and the other list twenty-six; both are instance
/// fields. The enable table is static and so shared across all instances.
/// </summary>
public class TestFriendData : Singleton<TestFriendData>
{
	public class FriendData
	{
		/// <summary>
		/// The constructor sets only name and msg, so index, uid and the three asset fields stay at
		/// their defaults (0) until something assigns them.
		/// </summary>
		public int index;

		public ulong uid;

		public string name;

		public string msg;

		public int assetType;

		public int assetId;

		public int assetNum;

		public FriendData(string name_, string msg_)
		{
			this.name = name_;
			this.msg = msg_;
		}
	}

	/// <summary>
	/// Both constants are 6, while the friend and other lists hold 8 and 26 entries.
	/// </summary>
	public const int FRIEND_VISITOR_NUM = 6;

	public const int OTHER_VISITOR_NUM = 6;

	/// <summary>
	/// Thirty flags, twelve of them true. The array is static, so a change to any element is seen
	/// everywhere it is read.
	/// </summary>
	public static bool[] FriendVisitorEnableTable = new bool[]
	{
		true,
		false,
		true,
		false,
		true,
		false,
		false,
		true,
		false,
		false,
		false,
		true,
		false,
		true,
		false,
		false,
		true,
		false,
		true,
		false,
		true,
		false,
		false,
		false,
		false,
		true,
		false,
		true,
		false,
		true
	};

	/// <summary>
	/// As an instance field, each TestFriendData instance gets its own eight FriendData objects.
	/// </summary>
	public TestFriendData.FriendData[] friendList = new TestFriendData.FriendData[]
	{
		new TestFriendData.FriendData("Amy Rose", "跟我結婚吧！！"),
		new TestFriendData.FriendData("真宮寺 櫻", "大正櫻花配上浪漫的風暴！"),
		new TestFriendData.FriendData("Alicia", "辛苦了！"),
		new TestFriendData.FriendData("Pai Chan", "功夫下得還不夠！"),
		new TestFriendData.FriendData("Arisa", "・・・・・・・"),
		new TestFriendData.FriendData("Amity", "Fever！！"),
		new TestFriendData.FriendData("TAO", "我會加油戰鬥的"),
		new TestFriendData.FriendData("Urara", "ChuChu！！")
	};

	/// <summary>
	/// Twenty-six entries. From the eighth entry onward, they all share one message.
	/// </summary>
	public TestFriendData.FriendData[] otherList = new TestFriendData.FriendData[]
	{
		new TestFriendData.FriendData("路人Ａ", "請多指教喔！"),
		new TestFriendData.FriendData("路人Ｂ", "活動加油喔！"),
		new TestFriendData.FriendData("路人Ｃ", "ＥＰ不夠了！"),
		new TestFriendData.FriendData("路人Ｄ", "恭喜獲得ＳＲ！"),
		new TestFriendData.FriendData("路人Ｅ", "好友募集中！"),
		new TestFriendData.FriendData("路人Ｆ", "好想要ＳＲ！"),
		new TestFriendData.FriendData("路人Ｇ", "打擾了"),
		new TestFriendData.FriendData("路人Ｈ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｉ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｊ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｋ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｌ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｍ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｎ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｏ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｐ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｑ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｒ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｓ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｔ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｕ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｖ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｗ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｘ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｙ", "募集認真玩家中！"),
		new TestFriendData.FriendData("路人Ｚ", "募集認真玩家中！")
	};
}

/*
 * Holds an in-memory theater state built from random values and fixed tables: one room layout,
 * per-idol friendship and love points, a random present drop, and lists of management notices,
 * friend messages and presents. Each Load method rebuilds one of these pieces and the matching Get
 * method returns it by reference, so callers share and mutate the same objects. Before its Load
 * runs, GetData and GetPresentDropData return null, GetIdolStat logs an error and returns null,
 * and the three list getters return the empty ArrayList created with the instance.
 * LoadFriendMessageInfo reads the TestFriendData singleton, and PresentDropData reads the static
 * TestPresentDataList.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Through Singleton, all state below lives in one shared instance, so a Load call replaces what
/// every other caller sees through the getters.
/// </summary>
public class TestTheaterData : Singleton<TestTheaterData>
{
	/// <summary>
	/// Two float arrays that start null; nothing in this class allocates or fills them.
	/// </summary>
	public class SkillBonus
	{
		public float[] skill = null;
		public float[] series = null;
	}

	public const int AVATOR_HAVE_MAX = 1;
	public const int INTERIOR_HAVE_MAX = 8;
	/// <summary>
	/// Caps for counters; within this class only MAX_PRESENT_NUM is read, by the PresentNum setter.
	/// </summary>
	public const int MAX_EP = 999999;
	public const int MAX_STONE = 9999;
	public const int MAX_TP = 1000;
	public const int MAX_PRESENT_NUM = 99;

	public const int FRUIT_MAX_BORN_SEC = 150;

	public const int IDOL_NUM_MAX = 8;

	/// <summary>
	/// IdolStat writes 9900 and 100 as literals instead of reading these constants, so editing the
	/// constants alone leaves the clamp and level math unchanged.
	/// </summary>
	public const int FRIEND_PT_MAX = 9900;
	public const int FRIEND_LV_PT = 100;

	public const int LOVE_PT_MAX = 9900;
	public const int LOVE_LV_PT = 100;

	/// <summary>
	/// One room layout: four scalar ids plus an array of interior slots. A Data made by the empty
	/// constructor has a null interiorId until Setting or Copy runs, and Clone or Copy on such an
	/// object throws.
	/// </summary>
	public class Data
	{
		public int stageId = 0;
		public int wallId = 0;
		public int floorId = 0;
		public int chairId = 0;
		public int[] interiorId = null;
		
		public Data(){}

		/// <summary>
		/// Resets every id to 0 and allocates a fresh 12-slot interior array, dropping any array
		/// another holder still references.
		/// </summary>
		public void Setting()
		{
			stageId = 0;
			wallId = 0;
			floorId = 0;
			chairId = 0;
			// The slot count is fixed here at 12; Clone and Copy size their arrays from the
			// source, so they carry whatever length is present.
			interiorId = new int[12];
			for(int i = 0; i < interiorId.Length; i++)
			{
				// Every slot starts at -1, which keeps it apart from the id 0 used by the scalar
				// fields.
				interiorId[i] = -1;
			}
		}

		/// <summary>
		/// Returns a deep copy: the scalars are copied and interiorId gets a new array, so edits to
		/// the clone never reach this object or the shared instance from GetData.
		/// </summary>
		public Data Clone()
		{
			Data newData = new Data();
			
			newData.stageId = this.stageId;
			newData.wallId = this.wallId;
			newData.floorId = this.floorId;
			newData.chairId = this.chairId;
			newData.interiorId = new int[this.interiorId.Length];
			
			for(int i = 0; i < this.interiorId.Length; i++)
			{
				newData.interiorId[i] = this.interiorId[i];
			}
			
			return newData;
		}

		/// <summary>
		/// The reverse of Clone, overwriting this object from data_ and giving it a new array, so
		/// this object and data_ share no array afterwards. data_ and its interiorId must be
		/// non-null.
		/// </summary>
		public void Copy(Data data_)
		{
			stageId = data_.stageId;
			wallId = data_.wallId;
			floorId = data_.floorId;
			chairId = data_.chairId;
			interiorId = new int[data_.interiorId.Length];
			for(int i = 0; i < data_.interiorId.Length; i++)
			{
				interiorId[i] = data_.interiorId[i];
			}
		}
	}
	/// <summary>
	/// Created only by Load, and returned by GetData as the same reference, not a copy.
	/// </summary>
	private Data m_theaterData = null;

	/// <summary>
	/// Per-idol points with clamped setters. Each level is the points divided by 100 using integer
	/// division, so levels run from 0 to 99.
	/// </summary>
	public class IdolStat
	{
		private int m_friendPt = 0;
		private int m_lovePt = 0;

		public IdolStat(){}

		public int FriendPt
		{
			get
			{
				return m_friendPt; 
			}
			set
			{ 
				// Out-of-range input is clamped, not rejected: -5 stores 0 and 12000 stores 9900.
				m_friendPt = Mathf.Clamp(value, 0, 9900);
			}
		}

		/// <summary>
		/// Integer division truncates, e.g. 250 points give level 2 and 99 points give level 0.
		/// </summary>
		public int GetFriendLv()
		{
			return FriendPt/100;
		}

		public int LovePt
		{
			get
			{
				return m_lovePt; 
			}
			set
			{ 
				// Same clamp as FriendPt, 0 to 9900.
				m_lovePt = Mathf.Clamp(value, 0, 9900);
			}
		}

		public int GetLoveLv()
		{
			return LovePt/100;
		}

	}
	/// <summary>
	/// Length IDOL_NUM_MAX once LoadIdolStat has run; slot 0 is never filled.
	/// </summary>
	private IdolStat[] idolStatList = null;

	public class PresentDropData
	{
		public const int GET_PRESENT_MAX = 2;

		public string[] nameList = null;
		public string[] assetList = null;

		public PresentDropData()
		{
		}

		/// <summary>
		/// Rolls a fresh drop each call and replaces both arrays, which always have the same length
		/// and matching indexes: nameList[i] and assetList[i] come from the same
		/// TestPresentDataList entry.
		/// </summary>
		public void Load()
		{
			// The integer Random.Range excludes its upper bound, so num is 1 or 2.
			int num = UnityEngine.Random.Range(1, 3);

			nameList = new string[num];
			assetList = new string[num];

			for(int i = 0; i < num; i++)
			{
				int pipId = UnityEngine.Random.Range(0, 2);	//pip0とpip1しか落とさないｗ
				
				// pipId is 0 or 1, and both are valid indexes because the static table has exactly
				// two entries; shrinking that table would break this lookup.
				TestPresentData fakeData = TestPresentDataList[pipId];
				nameList[i] = fakeData.name;
				assetList[i] = fakeData.asset;
			}
		}
	}
	private PresentDropData m_presentDropData = null;

	public enum INFORMATION_TYPE
	{
		MESSAGE = 0,
		EVENT,
	}

	/// <summary>
	/// One notice row. The constructor stamps the creation time as text and starts every row
	/// closed.
	/// </summary>
	public class ManagementInfo
	{
		public INFORMATION_TYPE type;
		public string time;
		public string title;
		public string message;
		public int reserve;
		public bool isOpen;

		public ManagementInfo(INFORMATION_TYPE type_, string title_, string message_, int reserve_)
		{
			type 	= type_;
			// The local clock is read once, at construction, in a 24-hour year-first format, e.g.
			// 2000/01/02 13:04:05.
			time 	= System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			title	= title_;
			message	= message_;
			reserve = reserve_;
			isOpen	= false;
		}
	}
	/// <summary>
	/// Public and replaced wholesale by LoadManagementInfo, so any reference taken earlier keeps
	/// pointing at the old list.
	/// </summary>
	public ArrayList m_manageInfoList = new ArrayList();
	/// <summary>
	/// This instance-field initializer runs when the instance is created, so every entry gets
	/// nearly the same time stamp, and the same objects are reused by each LoadManagementInfo call.
	/// </summary>
	ManagementInfo[] m_testManageInfo = new ManagementInfo[]{
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "正式上線！", "夢色劇團(暫定)終於開演了！" +
		                                       					"\n紀念開演將贈送給所有下載遊戲的各位玩家禮物１個寶石！" +
		                                       					"\n", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "目前已確認有不易連線至伺服器的狀況。" +
		                                       					"\n現在正在分析原因及擬定相關處理措施。" +
		                                       					"\n很抱歉造成各位玩家的困擾， " +
		                                       					"\n還請稍待並給予營運團隊處理的時間。" +
		                                       					"\n", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "問題修復公告", "目前已修正伺服器連線的問題。" +
		                                       					"\n很抱歉造成各位玩家的困擾，" +
		                                       					"\n接下來將發送１個寶石作為補償。" +
		                                       					"\n今後也請玩家們持續支持夢色劇團(暫定)。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "突破１００萬ＤＬ！", "託各位玩家的福，本日夢色劇團(暫定)的累積下載數已" +
		                                       					"\n突破１００萬次！" +
		                                       					"\n將贈送所有玩家１個寶石以茲紀念。" +
		                                       					"\n今後也請玩家們持續支持夢色劇團(暫定)。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "遊戲內有許多已知問題", 0),
		new ManagementInfo(INFORMATION_TYPE.MESSAGE, "已知遊戲內問題公告", "修正了許多問題。\n也發送獎勵石頭了。", 1)};

	/// <summary>
	/// One friend-list message. isOrder separates the two kinds LoadFriendMessageInfo builds: false
	/// for entries from friendList and true for entries from otherList.
	/// </summary>
	public class FriendMessageInfo
	{
		public string name;
		public string message;
		public bool isOrder;
		public bool isOpen;

		public FriendMessageInfo()
		{
			name = null;
			message = null;
			isOrder = false;
			isOpen = false;
		}

		/// <summary>
		/// isOpen always starts false; only name, message and isOrder come from the caller.
		/// </summary>
		public FriendMessageInfo(string name_, string message_, bool isOrder_)
		{
			name = name_;
			message = message_;
			isOrder = isOrder_;
			isOpen = false;
		}
	}
	ArrayList m_friendMessageInfoList = new ArrayList();

	/// <summary>
	/// One present row. As with ManagementInfo, the time is set at construction and the row starts
	/// closed.
	/// </summary>
	public class PresentInfo
	{
		public string asset;
		public string name;
		public int num;
		public string getType;
		public string time;
		public bool isOpen;

		public PresentInfo(string asset_, string name_, int num_, string getType_)
		{
			asset		= asset_;
			name 		= name_;
			getType 	= getType_;
			num 		= num_;
			time 		= System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			isOpen		= false;
		}
	}
	ArrayList m_presentInfoList = new ArrayList();
	/// <summary>
	/// Created with the instance and never rebuilt, so LoadPresentInfoList reuses these same
	/// objects every time.
	/// </summary>
	public PresentInfo[] testPresentInfoList = new PresentInfo[] { 
		new PresentInfo("item_cast", 	"美好的禮物０", 	3, 		"登入獎勵"), 
		new PresentInfo("item_cast", 	"小惡魔Stage", 	1, 		"營運團隊"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"SR偶像", 			1, 		"Premiere轉蛋"), 
		new PresentInfo("item_cast", 	"N偶像", 		3, 		"活動排行榜獎勵"), 
		new PresentInfo("item_cast", 	"AP回恢復藥", 	3, 		"活動參加獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
		new PresentInfo("item_cast", 	"10000EP", 			1, 		"活動獎勵"), 
	};

	private int m_presentNum = 0;
	public int PresentNum
	{
		get
		{
			return m_presentNum; 
		}
		set
		{ 
			// Setting 150 stores 99 and setting -1 stores 0.
			m_presentNum = UnityEngine.Mathf.Clamp(value, 0, MAX_PRESENT_NUM);
		}
	}

	public class TestPresentData
	{
		public string name;
		public string asset;

		public TestPresentData(string name_, string asset_)
		{
			name = name_;
			asset = asset_;
		}
	}
	/// <summary>
	/// Static, so it is shared across instances and exists before any Load call;
	/// PresentDropData.Load indexes it directly.
	/// </summary>
	public static TestPresentData[] TestPresentDataList = new TestPresentData[]{
		new TestPresentData("美好的禮物０", "icon_present_1"),
		new TestPresentData("美好的禮物１", "icon_present_2"), 
	};

	private int m_fruitTime = 0;
	/// <summary>
	/// Unlike the other setters, this one stores any value without clamping; FRUIT_MAX_BORN_SEC is
	/// not applied here.
	/// </summary>
	public int FruitTime
	{
		get
		{
			return m_fruitTime; 
		}
		set
		{ 
			m_fruitTime = value;
		}
	}

	/// <summary>
	/// Replaces the layout with a new default one, so references to the previous Data from GetData
	/// stop tracking this instance.
	/// </summary>
	public void Load()
	{
		m_theaterData = new Data();
		m_theaterData.Setting();
	}

	/// <summary>
	/// Returns the live object, so changes made through it are shared; use Clone for an independent
	/// working copy.
	/// </summary>
	public Data GetData()
	{
		return m_theaterData;
	}

	public void LoadIdolStat()
	{
		// Eight entries, matching IDOL_NUM_MAX, which GetIdolStat uses as its upper bound.
		idolStatList = new IdolStat[8];
		
		// Both loops start at 1, so idolStatList[0] stays null and GetIdolStat(0) returns null
		// without logging.
		for(int i = 1; i < idolStatList.Length; i++)
		{
			idolStatList[i] = new IdolStat();
		}

		for(int i = 1; i < idolStatList.Length; i++)
		{
			// The integer Range excludes 9900, so random points run from 0 to 9899 (levels 0 to
			// 98) and the clamp never changes them.
			idolStatList[i].FriendPt = UnityEngine.Random.Range(0, 9900);
			idolStatList[i].LovePt = UnityEngine.Random.Range(0, 9900);
		}
	}

	public IdolStat GetIdolStat(int id_)
	{
		// Rejects ids at or above 8 and a list that LoadIdolStat has not built yet; every other id
		// is passed straight to the array index.
		if(IDOL_NUM_MAX <= id_ || idolStatList == null)
		{
			Singleton<LogCatcher>.GetInstance().LogError("unknown idol id  or  list no init : " + id_);
			return null;
		}
		
		return idolStatList[id_];
	}

	/// <summary>
	/// Each call rolls a new drop and discards the previous PresentDropData object.
	/// </summary>
	public void LoadPresentDropData()
	{
		m_presentDropData = new PresentDropData();
		m_presentDropData.Load();
	}

	public PresentDropData GetPresentDropData()
	{
		return m_presentDropData;
	}

	public void LoadManagementInfo()
	{
		// A new ArrayList each call, but filled with the same ManagementInfo objects, so isOpen
		// flags set earlier survive a reload.
		m_manageInfoList = new ArrayList();

		for(int i = m_testManageInfo.Length-1; i >= 0; i--)	//時系列が新しい順にしたいので逆順
			m_manageInfoList.Add(m_testManageInfo[i]);
	}

	public ArrayList GetManagementInfo()
	{
		return m_manageInfoList;
	}

	/// <summary>
	/// Builds exactly 100 messages. Each iteration flips a coin: heads picks a random friendList
	/// entry with a non-order message, tails picks a random otherList entry with an order message.
	/// </summary>
	public void LoadFriendMessageInfo()
	{
		m_friendMessageInfoList = new ArrayList();
		
		for(int i = 0; i < 100; i++)
		{
			if(UnityEngine.Random.Range(0, 2) == 0)
			{
				// Random.Range(0, 0) returns 0, so an empty friendList or otherList makes the
				// following index throw; both lists must be non-empty when this runs.
				int fremdId = UnityEngine.Random.Range(0, Singleton<TestFriendData>.GetInstance().friendList.Length);
				TestFriendData.FriendData friendInfo = Singleton<TestFriendData>.GetInstance().friendList[fremdId];

				FriendMessageInfo info = new FriendMessageInfo(friendInfo.name, "活動！", false);
				m_friendMessageInfoList.Add(info);
			}
			else
			{
				int fremdId = UnityEngine.Random.Range(0, Singleton<TestFriendData>.GetInstance().otherList.Length);
				TestFriendData.FriendData otherInfo = Singleton<TestFriendData>.GetInstance().otherList[fremdId];

				// Only this branch sets isOrder to true.
				FriendMessageInfo info = new FriendMessageInfo(otherInfo.name, "請當我的朋友吧！", true);
				m_friendMessageInfoList.Add(info);
			}
		}
	}

	public ArrayList GetFriendMessageInfo()
	{
		return m_friendMessageInfoList;
	}

	/// <summary>
	/// Copies references in table order without reversing, unlike LoadManagementInfo, so open flags
	/// on the shared PresentInfo objects carry over between loads.
	/// </summary>
	public void LoadPresentInfoList()
	{
		m_presentInfoList = new ArrayList();

		for(int i = 0; i < testPresentInfoList.Length; i++)
			m_presentInfoList.Add(testPresentInfoList[i]);
	}

	/// <summary>
	/// Returns the live list; items added or removed by callers stay until the next
	/// LoadPresentInfoList call.
	/// </summary>
	public ArrayList GetPresentInfoList()
	{
		return m_presentInfoList;
	}
}

/*
 * Application logger in which every call records the message in the AppLog singleton and then
 * prints it to the Unity console only if the current level is high enough. e prints at ERROR and
 * above, w at WARNING and above, i at INFO and above, d at DEBUG and above, and v only at VERBOSE.
 * The level starts at NONE, so nothing is printed until level is called. lockLv can freeze the
 * level.
 */
using UnityEngine;

namespace Dorbetor
{
	public class Log
	{
		public enum LEVEL
		{
			NONE=0,
			ERROR=1,
			WARNING=2,
			INFO=3,
			DEBUG=4,
			VERBOSE=5
		}

		/// <summary>
		/// Static enum fields start at 0, so the level is NONE until level sets it.
		/// </summary>
		private static LEVEL mLevel;
		private static bool mLvLock = false;

		/// <summary>
		/// Has no effect while lockLv(true) is in force.
		/// </summary>
		public static void level(LEVEL l)
		{
			if (mLvLock == false)
			{
				mLevel = l;
			}
		}

        public static void lockLv(bool is_lock)
        {
            mLvLock = is_lock;
        }

		/// <summary>
		/// AppLog records the message even at level NONE. Only the console print depends on the
		/// level.
		/// </summary>
		public static void e(object mes, params object[] args)
		{
            Singleton<AppLog>.GetInstance().Set(mes,false,AppLog.TYPE.ERROR);
			switch (mLevel)
			{
			case LEVEL.NONE:
				break;
			case LEVEL.ERROR:
			case LEVEL.WARNING:
			case LEVEL.INFO:
			case LEVEL.DEBUG:
			case LEVEL.VERBOSE:
				Debug.Log("err:" + mes + getInfo());
				break;
			}
		}

		public static void w(object mes, params object[] args)
		{
            Singleton<AppLog>.GetInstance().Set(mes,false,AppLog.TYPE.WARNING);
			switch (mLevel)
			{
			case LEVEL.NONE:
			case LEVEL.ERROR:
				break;
			case LEVEL.WARNING:
			case LEVEL.INFO:
			case LEVEL.DEBUG:
			case LEVEL.VERBOSE:
				Debug.LogWarning(mes + getInfo());
				break;
			}
		}

		public static void i(object mes, params object[] args)
		{
            Singleton<AppLog>.GetInstance().Set(mes,false,AppLog.TYPE.INFO);
			switch (mLevel)
			{
			case LEVEL.NONE:
			case LEVEL.ERROR:
			case LEVEL.WARNING:
				break;
			case LEVEL.INFO:
			case LEVEL.DEBUG:
			case LEVEL.VERBOSE:
				Debug.Log(mes + getInfo());
				break;
			}
			
		}

		public static void d(object mes, params object[] args)
		{
            // Stored in AppLog with type INFO, the same type i uses.
            Singleton<AppLog>.GetInstance().Set(mes,false,AppLog.TYPE.INFO);
			switch (mLevel)
			{
			case LEVEL.NONE:
			case LEVEL.ERROR:
			case LEVEL.WARNING:
			case LEVEL.INFO:
				break;
			case LEVEL.DEBUG:
			case LEVEL.VERBOSE:
				Debug.Log(mes + getInfo());
				break;
			}
		}

		public static void v(object mes)
		{
            Singleton<AppLog>.GetInstance().Set(mes,false,AppLog.TYPE.INFO);
			switch (mLevel)
			{
			case LEVEL.NONE:
			case LEVEL.ERROR:
			case LEVEL.WARNING:
			case LEVEL.INFO:
			case LEVEL.DEBUG:
				break;
			case LEVEL.VERBOSE:
				Debug.Log(mes + getInfo());
				break;
			}
		}

		/// <summary>
		/// Appended to every printed message; it is currently empty.
		/// </summary>
		private static string getInfo()
		{
			return string.Empty;
		}
	}
}

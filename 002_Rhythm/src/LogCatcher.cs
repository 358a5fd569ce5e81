/// <summary>
/// Catches the game's trace (requests, scene modes, sound errors) into the app log (AppLog), the list the
/// in-game log viewer shows; Log, LogWarning and LogError also write it to the Unity log.
/// </summary>
public class LogCatcher : Singleton<LogCatcher>
{
	public void Log(string log)
	{
		Singleton<AppLog>.GetInstance().Log(log, AppLog.TYPE.INFO);
	}

	public void LogWarning(string log)
	{
		Singleton<AppLog>.GetInstance().Log(log, AppLog.TYPE.WARNING);
	}

	public void LogError(string log)
	{
		Singleton<AppLog>.GetInstance().Log(log, AppLog.TYPE.ERROR);
	}

	/// <summary>
	/// Only adds the error to the app log.
	/// </summary>
	public void AddLogError(string log)
	{
		Singleton<AppLog>.GetInstance().Set(log, false, AppLog.TYPE.ERROR);
	}
}

/*
 * Keeps an in-memory list of at most 200 log entries, each pairing a message object with a
 * severity, and can also echo an entry to the Unity console. Set does all the work, and Log, Info,
 * Warning and Error are shorthands that always echo. AppLogGUI reads the list through LogList.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppLog : Singleton<AppLog> {
	public enum TYPE {
		INFO,
		WARNING,
		ERROR,
	}

	private const int LOG_MAX = 200;

	public class APP_LOG_INFO {
		public object log;
		public TYPE type;

		public APP_LOG_INFO( object log_, TYPE type_ )  {
			log = log_;
			type = type_;
		}
	}

	private object m_prevLog;
	private List< APP_LOG_INFO > m_logList = new List< APP_LOG_INFO >();

	public List< APP_LOG_INFO > LogList { get {return m_logList;} }

	public void Clear() {
		// A new list replaces the old one rather than emptying it, so a list reference taken
		// earlier from LogList keeps its old entries.
		m_logList = new List< APP_LOG_INFO >();
	}

	public void Set( object log_, bool isDebugLog_=false, TYPE type_=TYPE.INFO ) {
		// When the list is full the oldest entry is dropped first, so the 201st call removes index
		// 0 and the count stays at 200.
		if( m_logList.Count >= LOG_MAX ) {
			m_logList.RemoveAt( 0 );
		}
		APP_LOG_INFO alInfo = new APP_LOG_INFO( log_, type_ );
		m_logList.Add( alInfo );
		if( isDebugLog_ ) {
			switch( type_ ) {
			case TYPE.INFO:    Debug.Log( log_ );        break;
			case TYPE.WARNING: Debug.LogWarning( log_ ); break;
			case TYPE.ERROR:   Debug.LogError( log_ );   break;
			}
		}
	}

	public void Log(object log_, TYPE type_=TYPE.INFO) {
		Set( log_, true, type_ );
	}

	public void Info(object log_) { 
		Set( log_, true, TYPE.INFO );
	}

	public void Warning(object log_) { 
		Set( log_, true, TYPE.WARNING );
	}

	public void Error(object log_) { 
		Set( log_, true, TYPE.ERROR );
	}
}

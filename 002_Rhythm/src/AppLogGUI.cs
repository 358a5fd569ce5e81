/*
 * Draws the AppLog entries as an immediate-mode overlay with two modes: a scrolling list with one
 * button per entry, colored by severity, and a full-screen view of one chosen entry. Tapping a
 * list row stores its index and switches to the detail view, and tapping the detail switches back.
 * Both draws change the shared GUI.skin button style and then restore it, using the font size
 * captured in OnEnable, so other GUI code keeps its look.
 */
using UnityEngine;

public class AppLogGUI : MonoBehaviour {
	private enum LOG_MODE {
		LIST,
		DETAIL,
	}

	private const int FONT_SIZE = 32;
	private const int DETAIL_FONT_SIZE = 42;

	private Vector2 m_scrViewVector = new Vector2();

	private LOG_MODE m_logMode = LOG_MODE.LIST;
	private int m_detailNo = -1;

	private int m_defFontSize = 0;

	void OnEnable() {
		m_logMode  = LOG_MODE.LIST;
		m_detailNo = -1;
		// The default button font size is read from a fresh GUISkin so that the shared skin can be
		// reset after each draw.
		m_defFontSize = (new GUISkin()).button.fontSize;
	}

	// GUI
	void OnGUI() {
		if( m_logMode == LOG_MODE.LIST ) {
			OnGUIDispLogList();
		} else {
			OnGUIDispDetail();
		}
	}

	void OnGUIDispLogList() {
		Rect btVec = new Rect( 10f, FONT_SIZE, Screen.width * 0.95f, FONT_SIZE );

		Rect scrRct = new Rect( btVec.x, btVec.y, Screen.width*0.98f, (Screen.height-btVec.y) );
		// The content height is one FONT_SIZE row per entry, so 50 entries give a 1600-pixel view
		// to scroll through.
		Rect viewRct = new Rect( 0f, 0f, Screen.width, btVec.height*Singleton<AppLog>.GetInstance().LogList.Count );
		m_scrViewVector = GUI.BeginScrollView( scrRct, m_scrViewVector, viewRct );

		GUI.skin.button.fontSize = FONT_SIZE;
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;

		for( int i=0; i<Singleton<AppLog>.GetInstance().LogList.Count; i++ ) {
			AppLog.APP_LOG_INFO alInfo = Singleton<AppLog>.GetInstance().LogList[ i ];
			// Only string messages are shown, and any other object, including null, is displayed
			// as "no message".
			string disp = alInfo.log as string;   if( disp == null ) disp = "no message";
			switch( alInfo.type ) {
			case AppLog.TYPE.INFO:    GUI.skin.button.normal.textColor = Color.white;  break;
			case AppLog.TYPE.WARNING: GUI.skin.button.normal.textColor = Color.yellow; break;
			case AppLog.TYPE.ERROR:   GUI.skin.button.normal.textColor = Color.red;    break;
			}

			// The clicked row's index is kept, and the next OnGUI call draws the detail view for
			// that entry.
			if( GUI.Button(btVec, disp) ) {
				m_detailNo = i;
				m_logMode = LOG_MODE.DETAIL;
			}
			btVec.y += FONT_SIZE;
		}

		GUI.skin.button.fontSize = m_defFontSize;
		GUI.skin.button.normal.textColor = Color.white;
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;

		GUI.EndScrollView();

		// CLEARボタン
		if( GUI.Button(new Rect(0f,0f,100f,30f), "CLEAR") ) {
			Singleton<AppLog>.GetInstance().Clear();
		}
	}

	void OnGUIDispDetail() {
		// ログ表示.
		GUI.skin.button.fontSize = FONT_SIZE;
		GUI.skin.button.alignment = TextAnchor.UpperLeft;
		GUI.skin.button.wordWrap = true;

		// The entry is looked up by the index saved from the list view.
		switch( Singleton<AppLog>.GetInstance().LogList[ m_detailNo ].type ) {
		case AppLog.TYPE.INFO:    GUI.skin.button.normal.textColor = Color.white;  break;
		case AppLog.TYPE.WARNING: GUI.skin.button.normal.textColor = Color.yellow; break;
		case AppLog.TYPE.ERROR:   GUI.skin.button.normal.textColor = Color.red;    break;
		}

		string detail = Singleton<AppLog>.GetInstance().LogList[ m_detailNo ].log as string;   if( detail == null ) detail = "no message";
		if( GUI.Button(new Rect(0,0,Screen.width,Screen.height*0.95f), detail) ) {
			m_logMode = LOG_MODE.LIST;
		}

		// メール.
		if (GUI.Button (new Rect (0, Screen.height * 0.95f, Screen.width, Screen.height * 0.05f), "Send Mail")) {
			// The detail text becomes the mail body, escaped with EscapeDataString so that line
			// breaks and symbols survive inside the mailto link.
			var to = "bugreport@studio.example";
			var subject = "Bug Report from AppLog";
			var body = detail;
			body = System.Uri.EscapeDataString (body);
			Application.OpenURL ("mailto:" + to + "?subject=" + subject + "&body=" + body);
		}

		// The skin is put back to its defaults, in the same way as at the end of the list view.
		GUI.skin.button.fontSize = m_defFontSize;
		GUI.skin.button.normal.textColor = Color.white;
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.wordWrap = false;
	}
}

/*
 * A sound test screen built on NGUI widgets and a CriAtomSource. Awake builds the sound file list
 * and spawns one button per entry. Picking a file and then pressing the setting button runs
 * SetupSoundFileData, which picks a server address, checks, downloads and binds the cpk through
 * AdxFileManager where needed, registers the cue sheet and appends one SoundData per cue to
 * m_soundDataList. m_currentSeSelectIndex indexes that list and is wrapped into range by the
 * cursor and list handlers. The scroll handler, Update and the wrap content callback together keep
 * the scrolling cue list in step with the scrollbar.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class SoundTest2Controller : MonoBehaviour {
	public GameObject m_FileSelectList = null;
	public UIGrid m_FileSelectListGrid;
	public GameObject m_SESelectList = null;
	public UIGrid m_SESelectListGrid;
	public UILabel m_currentSeLabel = null;
	public UIPanel m_SEPanel = null;
	public GameObject m_SelectListPrefab;
	public UIWrapContent BaseWrapContent = null;
	public GameObject m_SelectTab = null;

	public GameObject m_maskObj;
	public UILabel m_infoLabel;
	public UIInput m_inputCpk;
	public UIInput m_inputAwb;
	public UIPopupList m_popupListIP;

	private int m_currentSeSelectIndex = 0;
	/// <summary>
	/// -1 means no file has been picked yet; OnClickSettingCpk returns while it is negative.
	/// </summary>
	private int m_currentFileSelectIndex = -1;
	/// <summary>
	/// Set by OnValueChangeScroll; while true, WpOnInitializeItem leaves row labels alone and
	/// Update rewinds the wrap content.
	/// </summary>
	private bool m_requestOffset = false;
	private List<SoundFileData> m_soundFileList = new List<SoundFileData>();
	/// <summary>
	/// The title doubles as the cue sheet name; an empty cpkName marks entries that are used
	/// without any cpk download.
	/// </summary>
	private class SoundFileData
	{
		public string title;
		public string cpkName;
		public string awbPath;
		public SoundFileData( string t, string c, string a )
		{
			title = t;
			cpkName = c;
			awbPath = a;
		}
	}

	public CriAtomSource m_CriAtomSource;
	private List<SoundData> m_soundDataList = new List<SoundData>();
	private class SoundData
	{
		public string cueSheet;
		public string m_cueName;
		public string m_labelName;
	}



	void Awake()
	{
		// Built-in defaults, replaced entirely when the JSON file below exists.
		m_soundFileList = new List<SoundFileData>(){
			new SoundFileData( "DramaVoice000", "DramaData000", "drama/voice/DramaVoice000" ),
			new SoundFileData( "DramaVoice001", "DramaData001", "drama/voice/DramaVoice001" ),
			new SoundFileData( "SystemVoice000", "SystemVoice000", "SystemVoice000" ),
			new SoundFileData( "SoloVoice601_000", "SoloVoice601_000", "SoloVoice601" ),
			new SoundFileData( "SoloVoice701_000", "SoloVoice701_000", "SoloVoice701" )
		};
		if( File.Exists( Application.persistentDataPath + "/MusicalTest/SoundTest.json" ) )
		{
			m_soundFileList = new List<SoundFileData>();
			string sr = "";
			string[] files = new string[]{ Application.persistentDataPath + "/MusicalTest/SoundTest.json" };
			foreach ( string f in files ) {
				sr = File.ReadAllText(f);
			}
			// The file must hold a "DataList" array of objects with title, cpkName and awbPath; a
			// missing key gives a null Hashtable value, so ToString throws.
			var json = Dorbetor.NewJSON.JsonDecode(sr) as Hashtable;
			var datalist = (ArrayList)json["DataList"];
			for (int i=0; i < datalist.Count; i++ ) {
				var data = datalist[i] as Hashtable;
				var sfd = new SoundFileData( data["title"].ToString(), data["cpkName"].ToString(), data["awbPath"].ToString() );
				m_soundFileList.Add( sfd );
			}
		}
		// BGM is inserted first and then Common, so the final order is Common, BGM, then the
		// loaded entries.
		m_soundFileList.Insert( 0, new SoundFileData( "BGM", string.Empty, string.Empty ) );
		m_soundFileList.Insert( 0, new SoundFileData( "Common", string.Empty, string.Empty ) );

		for( var i = 0; i < m_soundFileList.Count; i++ )
		{
			GameObject obj = (GameObject)GameObject.Instantiate ( m_SelectListPrefab );
			obj.transform.parent = m_FileSelectListGrid.transform;
			obj.transform.localPosition = new Vector3 (0, 0, 0);
			obj.transform.localScale = new Vector3 (1, 1, 1);
			// The button name is its list index, which OnClickCpkFileList parses back into
			// m_currentFileSelectIndex.
			obj.transform.name = i.ToString ();
			obj.transform.FindChild ("Label").GetComponent<UILabel>().text = m_soundFileList[i].title;
			obj.transform.GetComponent<UIButton>().onClick.Add(new EventDelegate( OnClickCpkFileList ));

			//スクロールビューの参照を取得。
			obj.transform.GetComponent<UIDragScrollView> ().scrollView = obj.transform.parent.parent.GetComponent<UIScrollView> ();
			obj.SetActive( true );
		}

		m_FileSelectListGrid.repositionNow = true;

		BaseWrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(WpOnInitializeItem);
	}

	// WrapContent用コールバック.
	void WpOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if( !m_requestOffset )
		{
			// Negates realIndex and wraps it into range: with 5 cues, realIndex 7 gives -7 % 5 =
			// -2, then 5 - 2 = 3.
			int idx = (realIndex * -1) % m_soundDataList.Count;
			if( idx < 0 )
			{
				idx = m_soundDataList.Count + idx;
			}
			go.transform.FindChild ("Label").GetComponent<UILabel>().text = m_soundDataList[idx].m_labelName;
		}
	}

	void Update()
	{
		if( m_requestOffset )
		{
			int count = 0;
			// Calls WrapContent up to 1000 times, stopping as soon as m_SelectTab is active, then
			// clears the flag and wraps once more so the labels are refreshed.
			for( count = 0; count < 1000; count++ )
			{
				if( m_SelectTab.activeSelf )
				{
					break;
				}
				BaseWrapContent.WrapContent();
			}

			m_requestOffset = false;
			BaseWrapContent.WrapContent();
		}
	}


	public void OnClickDispCpkFileList()
	{
		m_FileSelectList.SetActive( true );
	}

	public void OnClickCpkFileList()
	{
		m_currentFileSelectIndex = int.Parse (UIButton.current.transform.name);	
		// Entries without a cpk put their title into both inputs.
		if( m_soundFileList[m_currentFileSelectIndex].cpkName != string.Empty )
		{
			m_inputCpk.value = m_soundFileList[m_currentFileSelectIndex].cpkName;
			m_inputAwb.value = m_soundFileList[m_currentFileSelectIndex].awbPath;
		}
		else
		{
			m_inputCpk.value = m_soundFileList[m_currentFileSelectIndex].title;
			m_inputAwb.value = m_soundFileList[m_currentFileSelectIndex].title;
		}
		m_FileSelectList.SetActive( false );
	}

	public void OnClickDispSeList()
	{
		// The list opens only when cues are loaded, and selection restarts at the first cue.
		if( 0 < m_soundDataList.Count )
		{
			m_currentSeSelectIndex = 0;
			m_SESelectList.SetActive( true );
			m_currentSeLabel.text = m_soundDataList[m_currentSeSelectIndex].m_labelName;

			var scrollView = m_SESelectList.transform.FindChild ("Panel").GetComponent<UIScrollView>();
			scrollView.ResetPosition();
			scrollView.UpdateScrollbars();
		}
	}

	public void OnClickCloseSeList()
	{
		m_SESelectList.SetActive( false );
	}

	public void OnClickSeList()
	{
		var name = UIButton.current.transform.name;
		// Uses the same negate-and-wrap as WpOnInitializeItem, so a button named n selects the
		// entry that the callback showed for realIndex n; with 5 cues, "-3" becomes 3.
		m_currentSeSelectIndex = int.Parse (name);
		m_currentSeSelectIndex *= -1;
		m_currentSeSelectIndex %= m_soundDataList.Count;
		if( m_currentSeSelectIndex < 0 )
		{
			m_currentSeSelectIndex += m_soundDataList.Count;
		}

		m_CriAtomSource.cueSheet = m_soundDataList[m_currentSeSelectIndex].cueSheet;
		m_CriAtomSource.cueName = m_soundDataList[m_currentSeSelectIndex].m_cueName;
		m_currentSeLabel.text = m_soundDataList[m_currentSeSelectIndex].m_labelName;
		m_CriAtomSource.Play();

	}




	public void OnClickPlay()
	{
		m_CriAtomSource.cueSheet = m_soundDataList[m_currentSeSelectIndex].cueSheet;
		m_CriAtomSource.cueName = m_soundDataList[m_currentSeSelectIndex].m_cueName;
		m_CriAtomSource.Play();
	}

	public void OnClickStop()
	{
		m_CriAtomSource.Stop();
	}

	public void OnClickCursorL()
	{
		OnClickCursorInternal(-1);
	}

	public void OnClickCursorR()
	{
		OnClickCursorInternal(1);
	}

	private void OnClickCursorInternal( int vec )
	{
		// Wraps both ways: with 5 cues, index 0 and vec -1 give -1 % 5 = -1, then -1 + 5 = 4.
		m_currentSeSelectIndex =  (m_currentSeSelectIndex + vec) % m_soundDataList.Count;
		if( m_currentSeSelectIndex < 0 )
		{
			m_currentSeSelectIndex += m_soundDataList.Count;
		}
		m_CriAtomSource.cueSheet = m_soundDataList[m_currentSeSelectIndex].cueSheet;
		m_CriAtomSource.cueName = m_soundDataList[m_currentSeSelectIndex].m_cueName;
		m_currentSeLabel.text = m_soundDataList[m_currentSeSelectIndex].m_labelName;
		m_CriAtomSource.Play();
	}


	public void OnClickSettingCpk()
	{
		if( m_currentFileSelectIndex < 0 )
		{
			return;
		}
		if( m_soundFileList.Count == 0 )
		{
			return;
		}

		// If cues from this file's title are already in the list, nothing is loaded, which keeps
		// its cues from being added twice; OnClickClearSeList allows loading them again.
		var find = m_soundDataList.Find( (SoundData item ) => {
			return item.cueSheet == m_soundFileList[m_currentFileSelectIndex].title;
		} );
		if( find != null )
		{
			return;
		}

		StartCoroutine( SetupSoundFileData(m_soundFileList[m_currentFileSelectIndex]) );
	}

	public void OnClickClearSeList()
	{
		m_soundDataList.Clear();
	}

	public void OnValueChangeScroll()
	{
		// With 12 cues the range is (12 - 8) * 60 = 240; a bar value of 0.5 moves the panel by 120
		// and the clip offset by -120. Fewer than 8 cues give 0, so the panel stays put.
		var motion = (m_soundDataList.Count - 8) * 60;
		if( motion < 0 )
		{
			motion = 0;
		}
		var va = UIProgressBar.current.value * motion;
		m_SEPanel.transform.localPosition = new Vector3( -200, va, 0 );
		m_SEPanel.clipOffset = new Vector2( 0, -va );
		m_requestOffset = true;
	}


	private IEnumerator SetupSoundFileData(SoundFileData sfd)
	{
		// Popup indexes 0 to 3 pick an address; any other index leaves Boot.ip_addr unchanged.
		switch( m_popupListIP.items.IndexOf( m_popupListIP.value ) )
		{
		case 0:
			Boot.ip_addr = Boot.intra_ip_addr;
			break;
		case 1:
			Boot.ip_addr = Boot.intra_2_ip_addr;
			break;
		case 2:
			Boot.ip_addr = Boot.cloud_ip_addr;
			break;
		case 3:
			Boot.ip_addr = Boot.qa_ip_addr;
			break;
		}

		AdxFileManager.GetInstance(true).SetupIP( Boot.ip_addr );
		m_maskObj.SetActive(true);
		m_infoLabel.text = "資料讀取中\n（如果超過5分鐘的話大概不是錯誤就是設定有問題）";
		var cpkName = sfd.cpkName;
		if( cpkName != string.Empty )
		{
			AdxFileManager.GetInstance(true).CheckExistCpkFile(cpkName);
			// Each wait polls once per frame until AdxFileManager reports the step finished.
			while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll()) {
				yield return null;
			}
			if (!AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkName)) {
				AdxFileManager.GetInstance(true).StartDownLoadCpkFile(cpkName);
				while (!AdxFileManager.GetInstance(true).IsFinishInstallCpkFileAll()) {
					yield return null;
				}
			}

			AdxFileManager.GetInstance(true).BindCpkFile(cpkName, 0);
			while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll()) {
				yield return null;
			}
			CriAtom.AddCueSheet( sfd.title, sfd.awbPath + ".acb", sfd.awbPath + ".awb", AdxFileManager.GetInstance(true).GetBinder() );
		}
		// With an empty cpkName nothing is downloaded or bound, so this finds a cue sheet only if
		// one is already registered under the title.
		var cacs = CriAtom.GetCueSheet(sfd.title);
		if( cacs != null && cacs.acb != null ) {
			foreach ( var cueInfo in cacs.acb.GetCueInfoList() ) {
				var sd = new SoundData();
				sd.cueSheet = sfd.title;
				var labelName = sfd.title + "-" + cueInfo.name;
				sd.m_cueName = cueInfo.name;
				sd.m_labelName = labelName;
				m_soundDataList.Add( sd );
			}
			m_SESelectListGrid.repositionNow = true;
			yield return null;
		}
		else{
			m_infoLabel.text = "資料讀取失敗";
			yield return new WaitForSeconds(2);
		}
		// The mask is hidden on both paths; after a failure it waits 2 seconds first.
		m_maskObj.SetActive(false);
	}


}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Story list of the story scene: the top list of story kinds (StoryListBase) and the episode list
/// of one kind (EpSelectMain). A tap on an episode asks the server to start it and hands it to the
/// controller for playback.
/// </summary>
public class StoryMain : MenuPanelBase {
	public GameObject m_EpFramePrefab;
	public float m_EpFrameHeight = 140.0f;

	class EpisodeInfo {
		public DramaData.STORY_TYPE type;
		public DramaData.EpisodeData data;
	}

	private StoryMainController		m_controller;
	private GameObject				m_storyListBase;
	private GameObject				m_epSelectMain;
	private Transform				m_epList;
	private List<GameObject>		m_epFrameList = new List<GameObject>();
	private List<EpisodeInfo>		m_epInfoList = new List<EpisodeInfo>();
	/// <summary>
	/// The list mode of the episode list on show; NO while the top list is shown.
	/// </summary>
	private StoryMainController.MODE	m_listMode = StoryMainController.MODE.NO;

	//////////////////////////////////////////////////////////////////////
	/// <summary>
	/// The list may be set up before it was ever active (the controller hides it in its Awake), so
	/// the references are taken on first use.
	/// </summary>
	void Setting()
	{
		if( m_controller != null ) {
			return;
		}
		m_controller = (StoryMainController)FindObjectOfType(typeof(StoryMainController));
		m_storyListBase = transform.SafeFind("StoryListBase").gameObject;
		m_epSelectMain = transform.SafeFind("EpSelectMain").gameObject;
		m_epList = m_epSelectMain.transform.SafeFind("EpList");
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Back from a story: the list is built again so the read marks are current.
		if( m_listMode != StoryMainController.MODE.NO ) {
			SetupEpList(m_listMode);
		}
	}

	//////////////////////////////////////////////////////////////////////
	// List.

	/// <summary>
	/// 一覧のトップ（ストーリーの種類）を表示する
	/// </summary>
	public void InitStoryListBase()
	{
		Setting();
		m_listMode = StoryMainController.MODE.NO;
		DeleteEpList();
		m_storyListBase.SetActive(true);
		m_epSelectMain.SetActive(false);
	}

	/// <summary>
	/// メインストーリーのエピソード一覧を作り直す（新しく解放された時）
	/// </summary>
	public void RestMainEpList()
	{
		if( m_listMode == StoryMainController.MODE.story_MAIN_MAIN_LIST ) {
			SetupEpList(m_listMode);
		}
	}

	/// <summary>
	/// 戻る：エピソード一覧からトップに戻った時 true
	/// </summary>
	public bool GetIsReturn()
	{
		if( m_isDecide || m_listMode == StoryMainController.MODE.NO ) {
			return false;
		}
		InitStoryListBase();
		m_controller.Mode = StoryMainController.MODE.story_MAIN_TOP;
		return true;
	}

	public void OnClickMainStory()			{ OpenEpList(StoryMainController.MODE.story_MAIN_MAIN_LIST); }
	public void OnClickExtStory()			{ OpenEpList(StoryMainController.MODE.story_MAIN_EXT_LIST); }
	public void OnClickCharaStory()			{ OpenEpList(StoryMainController.MODE.story_MAIN_CHARA); }
	public void OnClickOtherStory()			{ OpenEpList(StoryMainController.MODE.story_MAIN_OTHER); }
	public void OnClickCollectionStory()	{ OpenEpList(StoryMainController.MODE.story_MAIN_DCT); }

	void OpenEpList(StoryMainController.MODE _mode)
	{
		if( m_isDecide ) {
			return;
		}
		SetupEpList(_mode);
		// The controller picks the title and header for the list mode.
		m_controller.Mode = _mode;
	}

	/// <summary>
	/// エピソードを選んだ：開始を通信してから再生へ
	/// </summary>
	public void EpisodeOnClickID(int _id)
	{
		if( m_isDecide ) {
			return;
		}
		m_isDecide = true;
		Setting();
		EpisodeInfo info = m_epInfoList[_id];
		// The start reply carries the first-read rewards the playback shows.
		MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(info.type, info.data.id, false, true, false);
		m_controller.StoryType = info.type;
		m_controller.StoryID = info.data.id;
		m_controller.StoryFileName = DramaData.GetScriptFileName(info.type, info.data.id);
		m_controller.Mode = StoryMainController.MODE.story_SCENE;
	}

	void SetupEpList(StoryMainController.MODE _mode)
	{
		Setting();
		m_listMode = _mode;
		DeleteEpList();

		DramaData drama = Singleton<UserStatus>.GetInstance().dramaList;
		if( drama != null ) {
			switch( _mode ) {
			case StoryMainController.MODE.story_MAIN_MAIN_LIST:
				AddChapters(drama.MainDrama, DramaData.STORY_TYPE.MAIN);
				break;
			case StoryMainController.MODE.story_MAIN_EXT_LIST:
				AddChapters(drama.EventDrama, DramaData.STORY_TYPE.EVENT);
				break;
			case StoryMainController.MODE.story_MAIN_CHARA:
				if( drama.MainCharaDrama != null ) {
					foreach( DramaData.CharaList chara in drama.MainCharaDrama ) {
						AddCharaList(chara);
					}
				}
				break;
			case StoryMainController.MODE.story_MAIN_OTHER:
				AddCharaList(drama.OtherCharaDrama);
				break;
			case StoryMainController.MODE.story_MAIN_DCT:
				AddEpisodes(drama.CollectionDrama, DramaData.STORY_TYPE.COLLECTION);
				break;
			}
		}

		for( int i = 0; i < m_epInfoList.Count; i++ ) {
			m_epFrameList.Add(CreateEpFrame(m_epInfoList[i].data, i));
		}
		m_storyListBase.SetActive(false);
		m_epSelectMain.SetActive(true);
	}

	void AddChapters(List<DramaData.ChapterData> _chapters, DramaData.STORY_TYPE _type)
	{
		if( _chapters == null ) {
			return;
		}
		foreach( DramaData.ChapterData chapter in _chapters ) {
			AddEpisodes(chapter.Episode, _type);
		}
	}

	void AddCharaList(DramaData.CharaList _chara)
	{
		if( _chara == null ) {
			return;
		}
		AddEpisodes(_chara.MainEpisode, DramaData.STORY_TYPE.LOVELY);
		AddEpisodes(_chara.SubEpisode, DramaData.STORY_TYPE.MEMBER);
		AddEpisodes(_chara.ExtEpisode, DramaData.STORY_TYPE.MEMBER);
	}

	void AddEpisodes(List<DramaData.EpisodeData> _episodes, DramaData.STORY_TYPE _type)
	{
		if( _episodes == null ) {
			return;
		}
		foreach( DramaData.EpisodeData episode in _episodes ) {
			EpisodeInfo info = new EpisodeInfo();
			// A collection entry may be another kind of story (one opened with a serial code).
			info.type = episode.override_story_type != 0 ? (DramaData.STORY_TYPE)episode.override_story_type : _type;
			info.data = episode;
			m_epInfoList.Add(info);
		}
	}

	GameObject CreateEpFrame(DramaData.EpisodeData _episode, int _id)
	{
		GameObject frame = (GameObject)Instantiate(m_EpFramePrefab);
		frame.transform.parent = m_epList;
		frame.transform.localScale = Vector3.one;
		frame.transform.localPosition = new Vector3(0.0f, -m_EpFrameHeight * _id, 0.0f);
		frame.name = "EpFrame" + _id;
		frame.SetActive(true);

		frame.transform.FindChild("LabelTitle").GetSafeComponent<UILabel>().text = _episode.title;
		frame.transform.FindChild("LabelSubTitle").GetSafeComponent<UILabel>().text = _episode.subtitle;
		frame.transform.FindChild("NewIcon").gameObject.SetActive(!_episode.alRead);

		BtnMessageOnClickID trigger = frame.GetSafeComponent<BtnMessageOnClickID>();
		trigger.ID = _id;
		trigger.OnClickNotify = gameObject;
		trigger.FunctionName = "EpisodeOnClickID";
		return frame;
	}

	void DeleteEpList()
	{
		foreach( GameObject frame in m_epFrameList ) {
			Destroy(frame);
		}
		m_epFrameList.Clear();
		m_epInfoList.Clear();
	}
}

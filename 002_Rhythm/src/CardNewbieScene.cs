/*
 * Plays a card's intro cut-in animation, then hands over to a story script, reporting start and
 * finish to an optional listener. AnimationCallback adds an event at the end of its clip, so the
 * finished clip calls back with its AnimId. CardNewbieScene moves through STATUS. Init builds the
 * views and starts loading. Both the load finish and CallStartScene must happen before the card
 * animation plays. A tap on the card in CARD_WAIT opens the script, and StorySceneEnd or the skip
 * button closes everything.
 */
using UnityEngine;

public interface AnimationCallbackInterface {
	void OnAnimationClipFinish(int _animId);
}

public class AnimationCallback : MonoBehaviour
{
	public	int	AnimId;
	private	AnimationCallbackInterface mInterface;
	
	public	void	SetAnimationCallbackInterface(AnimationCallbackInterface _interface) {
		mInterface = _interface;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// With isAddCallBack true, the end event is attached before playing. The object is activated
	/// first so that its Animation component can play.
	/// </summary>
	public void PlayAnim(string _animName = null, bool isAddCallBack = true)
	{
		if (isAddCallBack)
		{
			SetAnimClip(_animName);
		}
		gameObject.SetActive(true);
		gameObject.animation.Play();
	}

	/// <summary>
	/// A null name uses the component's default clip; otherwise the clip of the named animation
	/// state is used. The event sits at time = clip length, so it fires when the clip ends. Each
	/// call adds one more event to that clip.
	/// </summary>
	public void SetAnimClip(string _animName = null)
	{
		var _anim = gameObject.animation;
		var _myClip = (_animName == null) ? gameObject.animation.clip : gameObject.animation[_animName].clip;
		
		var _ev = new AnimationEvent();
		_ev.time = _myClip.length;
		_ev.intParameter = 0;
		// Unity finds the receiver by this name, so it must match OnEndAnimation exactly.
		_ev.functionName = "OnEndAnimation";
		
		_myClip.AddEvent(_ev);
		_anim.clip = _myClip;
	}
	
	/// <summary>
	/// The int parameter is ignored; the listener is given this component's AnimId instead.
	/// </summary>
	public void OnEndAnimation(int intParam)
	{
		if (mInterface != null)
			mInterface.OnAnimationClipFinish(AnimId);
	}
}

public class CardNewbieScene : MonoBehaviour, AnimationCallbackInterface {

	private const int LOAD_ASSET_DATA_LENGTH = 3;

	public GameObject			CardNewbieAnimePrefab;
	public GameObject			StorySceneViewPrefab;
	public Transform			TransParent;
	
	private AnimationCallback	m_CardAnimeView;
	private StorySceneMain		m_StorySceneMain;
	
	/// <summary>
	/// Drives the sequence LOAD_START → LOAD_FINISH → CARD_ANIME → CARD_WAIT → SCRIPT. Input
	/// handlers check it before acting.
	/// </summary>
	private STATUS				kStatus;
	private int					kLoadAssetCompleteCount;
	private bool				bStartOperation;
	
	private CardNewbieSceneInterface mInterface;

	enum STATUS{
		NONE,
		LOAD_START,
		LOAD_FINISH,
		CARD_ANIME,
		CARD_WAIT,
		SCRIPT,
		FINISH,
	}
	
	public void SetCardNewbieSceneInterface(CardNewbieSceneInterface _interface){
		mInterface = _interface;
	}

	private int m_read_story_id;
	public bool IsBadgeUpdate = true;

	public void Init(CardData _cardData){
		// A card with no intro story skips everything and goes straight to the end handling,
		// listener call included.
		if (_cardData.storyNewbieMstId == 0)
		{
			StorySceneEnd();
			return;
		}
		kStatus = STATUS.LOAD_START;
		bStartOperation = false;
		//オブジェのインスタンス.
		GameObject _obj = null;
		
		//カードビューの処理.
		if (m_CardAnimeView != null)
		{
			Destroy(m_CardAnimeView.gameObject);
			m_CardAnimeView = null;
		}

		_obj = (GameObject)Instantiate(CardNewbieAnimePrefab);
		_obj.transform.parent = TransParent;
		_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_obj.transform.localPosition = Vector3.zero;
		_obj.transform.localRotation =  Quaternion.identity;

		UITweener[] uITweeners = _obj.GetComponentsInChildren<UITweener>(true);
		foreach (var i in uITweeners)
		{
			i.isNoControllStartTween = true;
		}

		m_CardAnimeView = _obj.GetComponent<AnimationCallback>();
		m_CardAnimeView.SetAnimationCallbackInterface(this);
		
		Transform _trCharaN = m_CardAnimeView.transform.Find("CharaN");
		Transform _trCharaB = m_CardAnimeView.transform.Find("CharaB");

		var _tex = _trCharaN.GetComponent<UITexture>();
		// Both character textures load the same cut-in file, and each reports to
		// OnLoadAssetBundleComplete.
		new TextureAssetCallBack(ref _tex, _cardData.fileCutin, this.OnLoadAssetBundleComplete);
		_tex = _trCharaB.GetComponent<UITexture>();
		new TextureAssetCallBack(ref _tex, _cardData.fileCutin, this.OnLoadAssetBundleComplete);
		
		var _trCard = _obj.transform.FindChild("BgCard");
		UIButtonCustom _btn = _trCard.GetComponent<UIButtonCustom>();
		EventDelegate _ed = new EventDelegate();
		// The card background button calls PressEndAnimation by name, which only acts once the
		// animation has ended.
		_ed.Set(this, "PressEndAnimation");
		_btn.onClick.Add(_ed);

		// Stays hidden until OnStartScene plays the animation, which reactivates it.
		m_CardAnimeView.gameObject.SetActive(false);

		//シナリオビューの処理.
		if (m_StorySceneMain == null)
		{
			_obj = (GameObject)Instantiate(StorySceneViewPrefab);
			_obj.transform.parent = TransParent;
			_obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			_obj.transform.localPosition = Vector3.zero;
			_obj.transform.localRotation =  Quaternion.identity;
			
			m_StorySceneMain = _obj.GetComponent<StorySceneMain>();
			m_StorySceneMain.SetSceneEndCallback(StorySceneEnd);
		}

		m_read_story_id = _cardData.storyNewbieMstId;
		
		if(_cardData.storyNewbieMstId == 0) {
			Debug.LogError("error: storyNewbieMstId null");
		}else{
			MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(
				DramaData.STORY_TYPE.NEWBIE, _cardData.storyNewbieMstId, false, true, false);
		}
		
		m_StorySceneMain.LoadScriptPreset(DramaData.GetScriptFileName(DramaData.STORY_TYPE.NEWBIE, _cardData.storyNewbieMstId));
		m_StorySceneMain.gameObject.SetActive(false);
		
		// Moves the status to LOAD_FINISH without waiting for the texture callbacks. Any callback
		// that arrives later returns at the status guard.
		OnLoadAssetBundleComplete(null);
		
		//演出キャンセル(スキップ)ボタンの有効化.
		SkipButton.SetActive(true);
	}
	
	public GameObject SkipButton;
	
	//スキップボタンを押した場合の処理.
	public void OnClickSkipButton()
	{
		// Unlike StorySceneEnd, skipping sends no finish-story request. It only hides the views
		// and notifies the listener, or hides itself when there is no listener.
		SkipButton.SetActive(false);

		if (m_StorySceneMain != null) {
			m_StorySceneMain.gameObject.SetActive(false);
		}
		if (mInterface != null)
		{
			mInterface.OnStorySceneFinish();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	
	public void OnLoadAssetBundleComplete(UITexture _tex) {
		// Only the first call made while in LOAD_START counts. The scene starts here only if
		// CallStartScene has already been called.
		if(kStatus != STATUS.LOAD_START)	return;
			kStatus = STATUS.LOAD_FINISH;
			if(bStartOperation == true){
				OnStartScene();
			}
	}

	public void CallStartScene() {
		// A handshake with the load callback: whichever of the two comes last starts the scene.
		// Example: if CallStartScene runs while still LOAD_START, only the flag is set, and
		// OnLoadAssetBundleComplete starts the scene later.
		bStartOperation = true;
		if(kStatus == STATUS.LOAD_FINISH){
			OnStartScene();
		}
	}
	
	private void OnStartScene() {
		kStatus = STATUS.CARD_ANIME;
		m_CardAnimeView.PlayAnim(null, true);
	}
	
	public void OnAnimationClipFinish(int _animId) {
		kStatus = STATUS.CARD_WAIT;
	}

	private void OnFinishAnimation() {

	}
	
	public void PressEndAnimation() {
		// Taps are ignored until the end-of-clip event has moved the status to CARD_WAIT.
		if(kStatus != STATUS.CARD_WAIT)	return;
		SkipButton.SetActive(false); //PressEndAnimation通ったらスキップできないように。決定ボタンからでも。
		PressSkipAnimetion();
	}

	public void PressSkipAnimetion()
	{
		// No status check here, so calling this directly jumps to the script from any state.
		kStatus = STATUS.SCRIPT;
		m_CardAnimeView.gameObject.SetActive(false);
		m_StorySceneMain.gameObject.SetActive(true);
		
		if (mInterface != null)
			mInterface.OnStorySceneStart();
	}

	public void StorySceneEnd()
	{
		if (m_StorySceneMain != null) {
			m_StorySceneMain.gameObject.SetActive(false);
		}
		
		if(m_read_story_id != 0) {
			MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(
				DramaData.STORY_TYPE.NEWBIE, m_read_story_id, false, true, false, IsBadgeUpdate);
		}

		if (mInterface != null)
		{
			mInterface.OnStorySceneFinish();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}

/*
 * Plays a story script one scene at a time. SetScript parses TSV or CSV text into numbered scenes
 * of command rows. It also queues texture, effect and cue-sheet loads through callback objects.
 * Once IsPreLoadFinshed reports ready, PreStartScene moves the loaded assets into lookup
 * dictionaries and shows the first scene's background. StartScene then runs scene 0. For each
 * scene, SetScene executes every row, driving backgrounds, Live2D or card characters, voices, SE,
 * a two-source BGM crossfade, effects, tweens, fades and the text window. Update animates
 * text-driven lips and counts down timed waits each frame, and SetNextScene advances until
 * scene_max. Script names "takuto" and "amane" are rewritten to "kaito" and "jin" before character
 * lookups.
 */
using System.Security.Permissions;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ストーリーシーン再生クラス
/// </summary>
public partial class StorySceneView : MonoBehaviour
{
	/// <summary>
	/// Chosen by SetScript; InitSceneData uses it to pick ParseTSV or ParseCSV.
	/// </summary>
	public enum SCRIPTDATATYPE
	{
		_CSV,
		_TSV,
	}
	/// <summary>
	/// _IN tweens the mask alpha from 1 to 0 and hides the mask when done; _OUT tweens from 0 to 1
	/// and leaves the mask shown.
	/// </summary>
	public enum FADETYPE
	{
		_IN,
		_OUT
	}
	/// <summary>
	/// Chosen in SetScene from the speaker column: "ore" gives _MINE, an empty column gives _MONO
	/// (separate frame, white text head), and any other value gives _OTHER (name plate tinted by
	/// character).
	/// </summary>
	public enum TEXTTYPE
	{
		_OTHER,
		_MINE,
		_MONO,
	}
	/// <summary>
	/// Index order matches chara_color and the IDs returned by GetCharaID, with index 0 being
	/// "ore".
	/// </summary>
	private static string[] chara_name = {"ore", "kyo", "iori", "sosei", "hinata", "kaito", "jin", "subaru"};
	/// <summary>
	/// Indexed by the ID from GetCharaID; OpenTextArea uses it to tint the name plate for _OTHER
	/// speakers.
	/// </summary>
	private static Color[] chara_color ={
		new Color32(255,255,255,255),	// ore
		new Color32(243, 77, 128,255),	// kyo
		new Color32(66, 168,255,255),	// iori
		new Color32(50,204,214,255),	// sosei
		new Color32(239,200, 19,255),	// hinata
		new Color32(244,161, 15,255),	// takuto
		new Color32(183, 86,194,255),	// amane
		new Color32(110,196, 35,255),	// subaru
	};
	/// <summary>
	/// Name plate tint for speakers whose GetCharaID result is -1, such as "other" or any unlisted
	/// name.
	/// </summary>
	private static Color other_chara_color = new Color32(140,140,140,255);

	public GameObject L2DPanel;
	public GameObject L2DCanvasPrefab;
	public GameObject L2DGazeTargetPrefab;
	/// <summary>
	/// Keyed by the rewritten character name. Holds both Live2D models from charaL2D rows and card
	/// cut-ins from chara rows. Entries are created on first use and torn down in InitSceneData and
	/// Dispose.
	/// </summary>
	private Dictionary <string,LAppModelTheatreBase > L2DCanvasList = new Dictionary<string, LAppModelTheatreBase>();
	/// <summary>
	/// Keyed by "gaze_" plus the character name, with one gaze target created alongside each
	/// canvas; paramL2D gaze and GetTargetObject use that prefixed key.
	/// </summary>
	private Dictionary <string,L2DGazeTarget > L2DGazeList = new Dictionary<string, L2DGazeTarget>();
	/// <summary>
	/// Plays voices whose target has no canvas in L2DCanvasList.
	/// </summary>
	private CriAtomSource otherVoice;
	/// <summary>
	/// Two looping sources let SetBgmPlay crossfade: bgm_current_source marks the live one, and
	/// storyBGMTween[i] drives storyBGM[i]'s volume.
	/// </summary>
	private CriAtomSource[] storyBGM;
	private TweenAdxVolume[] storyBGMTween;
	private	int bgm_current_source = 0;
	private CriAtomSource storySE;
	public GameObject BgBase;
	public GameObject BgFront;
	public GameObject BgRear;
	public GameObject FadeMask;
	public GameObject EffectFront;
	public GameObject EffectRear;
	public GameObject EffectBg;
	public GameObject MemoirFrame;
	public GameObject MemoirFrameTB;
	public GameObject MemoirFrameLR;
	public GameObject FrontMask;
	public UITexture FrontMaskTex;

	/// <summary>
	/// Null means no script is loaded; IsPreLoadFinshed returns false until SetScript sets it.
	/// </summary>
	public string ScriptData = null;
	public SCRIPTDATATYPE ScriptDataType = SCRIPTDATATYPE._TSV;
	/// <summary>
	/// Index of the scene being shown; SetNextScene increments it past scene_max at the end, which
	/// isSceneAllEnd relies on.
	/// </summary>
	private int scene_num = 0;
	private int scene_max = 0;
	/// <summary>
	/// Gates everything in Update; set by StartScene and cleared by Init.
	/// </summary>
	private bool start_scene = false;
	/// <summary>
	/// True means the next SetBgTexture writes BgFront. The method flips the flag on every
	/// successful call, so the flag also tells GetBgFrontObject which layer was written last.
	/// </summary>
	private bool BgFlip = true;
	/// <summary>
	/// Filled by SetPreLoadData and keyed by background asset name. It is never cleared here, so
	/// textures already present are not queued again by a later InitSceneData.
	/// </summary>
	private Dictionary <string , UITexture >  BgTexture = new Dictionary<string, UITexture>();
	private Dictionary <string , GameObject >  EffectPrefab = new Dictionary<string, GameObject>();
	/// <summary>
	/// Substituted for "[PLAYER]" and "[player]" in both the name and the text of text rows.
	/// </summary>
	public string PlayerNameCalled = string.Empty;

	public GameObject TextAreaBase;
	public LabelTextAnim TextAreaAnim;
	public GameObject TextRet;
	public UILabel TextName;
	/// <summary>
	/// One entry is appended per scene that has a text row. If a scene has several text rows, the
	/// entry holds the last name and text. voices collects every cue name played by vo rows in that
	/// scene.
	/// </summary>
	public class TextLogData {
		public string name = string.Empty;
		public string text = string.Empty;
		public List<string> voices = new List<string>();
	}
	public List<TextLogData > TextLogDataList = new List<TextLogData>();
	private TEXTTYPE text_type = TEXTTYPE._OTHER;
	private GameObject TextAreaFrame;
	private GameObject TextAreaFrameMono;
	private GameObject TextAreaName;
	private UISprite TextAreaNameSprite;
	private GameObject TextAreaNameMine;
	private TweenAlpha TextAreaTweenAlpha;
	private TweenScale TextAreaTweenScale;
	/// <summary>
	/// Visibility saved by DispTextArea(false), so DispTextArea(true) restores it; it defaults to
	/// false.
	/// </summary>
	private bool text_area_active;

	/// <summary>
	/// Characters whose mouths are animated from text progress instead of audio. All of them share
	/// one counter, volume and bias, which UpdateTextLip advances each frame.
	/// </summary>
	private List <string> textlip_target = new List<string>();
	/// <summary>
	/// Set when SetFadeMask gets a delay of 999 or more; Update then reactivates the mask once the
	/// text finishes animating.
	/// </summary>
	private bool m_bTextEndFade = false;
	private bool m_bUseTextLip = false;
	private float textlip_vol = 0;
	private float textlip_bias = 0;
	private float textlip_count = 0;
	/// <summary>
	/// Set when SetBgmFade gets a delay of 999 or more; Update then starts the prepared volume
	/// tween once the text finishes.
	/// </summary>
	private	bool m_bTextEndFadeBGM = false;

	/// <summary>
	/// One list per scene, and each row is the column array of one script line. Because of the
	/// parser's appended delimiter, each array ends with an empty column.
	/// </summary>
	private	List <List<string []> > SceneData = new List<List<string []> > ();
	/// <summary>
	/// Reset to true at the start of every SetScene; a "wait … notap" row clears it. While false,
	/// Update keeps the continue mark hidden and deferred fades do not fire.
	/// </summary>
	private bool m_bTapSkipEnable = true;
	/// <summary>
	/// Hidden holder objects for textures that are still loading; destroyed on the next
	/// InitSceneData or on Dispose.
	/// </summary>
	private List <GameObject> tmpTexList = new List<GameObject>();
	private bool auto_skip = false;
	private float auto_skip_time = 0f;

	/// <summary>
	/// Pending load callbacks. IsPreLoadFinshed polls them, and SetPreLoadData moves the ready
	/// results out and clears these dictionaries. CharaTexCbList is only polled and is left
	/// untouched by SetPreLoadData.
	/// </summary>
	private Dictionary< string, TextureAssetCallBack > BgTexCbList = new Dictionary<string, TextureAssetCallBack>();
	private Dictionary< string, TextureAdxCallBack > BgTexAdxCbList = new Dictionary<string, TextureAdxCallBack>();
	private Dictionary< string, AssetBundleAdxCallBack > EffAssetAdxCbList = new Dictionary<string, AssetBundleAdxCallBack>();
	private List< TextureAssetCallBack > CharaTexCbList = new List<TextureAssetCallBack>();

	public int SceneNum
	{
		get
		{
			return scene_num;
		}
	}
	public int SceneNumMax
	{
		get
		{
			return scene_max;
		}
	}

	// キャラ名取得
	public static string GetCharaNameID(int _id){
		// _id must be 0 to 7. The -1 that GetCharaID returns for unknown speakers is out of range
		// here, which is why OpenTextArea tests for it before calling GetCharaColor.
		return chara_name[_id];
	}
	// キャラカラー取得
	public static Color GetCharaColor(int _id){
		return chara_color[_id];
	}
	/// <summary>
	/// Maps a speaker name to an index into chara_name and chara_color. An empty name and "ore"
	/// both give 0. Index 5 is reached from "takuto" or "kaito", and index 6 from "amane" or "jin".
	/// "other" and any name not listed give -1.
	/// </summary>
	public static int GetCharaID(string _name)
	{
		int ret = -1;

		switch(_name)
		{
		case "other":
			ret = -1;
			break;
		case "":
		case "ore":
			ret = 0;
			break;
		case "kyo":
			ret = 1;
			break;
		case "iori":
			ret = 2;
			break;
		case "sosei":
			ret = 3;
			break;
		case "hinata":
			ret = 4;
			break;
		case "takuto":
		case "kaito":
			ret = 5;
			break;
		case "amane":
		case "jin":
			ret = 6;
			break;
		case "subaru":
			ret = 7;
			break;
		}

		return ret;
	}
	/// <summary>
	/// Creates every audio source and BGM volume tween on this GameObject at runtime. Text-area
	/// children are looked up first so later calls can use them. The tweens start disabled so they
	/// do not run until SetBgmPlay or SetBgmFade configures them.
	/// </summary>
	void Awake()
	{
		scene_num = 0;
		start_scene = false;

		CriAtom.SetBusAnalyzer(true);

		AwakeTextArea();

		// One source plays voices without a canvas, two looping sources carry BGM, and a
		// non-looping source plays SE. None of them use 3D positioning.
		otherVoice = this.gameObject.AddComponent<CriAtomSource>();
		storyBGM = new CriAtomSource[2];
		storyBGM[0] = this.gameObject.AddComponent<CriAtomSource>();
		storyBGM[0].loop = true;
		storyBGM[0].use3dPositioning = false;
		storyBGM[1] = this.gameObject.AddComponent<CriAtomSource>();
		storyBGM[1].loop = true;
		storyBGM[1].use3dPositioning = false;
		storyBGMTween = new TweenAdxVolume[2];
		storyBGMTween[0] = this.gameObject.AddComponent<TweenAdxVolume>();
		storyBGMTween[0].audioSource = storyBGM[0];
		storyBGMTween[0].enabled = false;
		storyBGMTween[1] = this.gameObject.AddComponent<TweenAdxVolume>();
		storyBGMTween[1].audioSource = storyBGM[1];
		storyBGMTween[1].enabled = false;
		bgm_current_source = 0;

		storySE = this.gameObject.AddComponent<CriAtomSource>();
		storySE.loop = false;
		storySE.use3dPositioning = false;
	}
	/// <summary>
	/// Runs only after StartScene. Each frame the lip animation is advanced, then the wait
	/// countdown, then the continue mark and any deferred fades are updated.
	/// </summary>
	void Update()
	{
		if(start_scene == true)
		{
			UpdateTextLip();

			if(auto_skip == true)
			{
				// Time.deltaTime is scaled, so a wait follows Time.timeScale. Example: "wait 2.5"
				// advances after about 2.5 scaled seconds. SkipScene clears auto_skip before
				// SetNextScene runs, and a wait row in the next scene arms it again.
				auto_skip_time -= Time.deltaTime;
				if(auto_skip_time <= 0f)
				{
					SkipScene();
					SetNextScene();
				}
			}

			// The continue mark shows only when the text animation has finished and tap skipping
			// is allowed. Deferred fades fire at the same moment, once each, because their flags
			// are cleared here.
			if(TextAreaAnim.isFinished() == true && m_bTapSkipEnable == true)
			{
				TextRet.SetActive(true);

				if(m_bTextEndFade == true){
					// SetFadeMask already reset and played the tween and then hid the mask.
					// Activating the object lets that prepared tween run from its start.
					FadeMask.SetActive(true);
					m_bTextEndFade = false;
				}

				if(m_bTextEndFadeBGM == true){
					// SetBgmFade left this tween configured but disabled; PlayForward starts it
					// now that the text is done.
					storyBGMTween[bgm_current_source].PlayForward();
					m_bTextEndFadeBGM = false;
				}
			}
			else
			{
				TextRet.SetActive(false);
			}
		}
	}


	//	テキスト
	public void AwakeTextArea()
	{
		// Children are found by fixed names. FindChild returns null for a missing name, so
		// .gameObject would then throw, which means the prefab must contain these children. Awake
		// calls this before any other text method.
		TextAreaFrame = TextAreaBase.transform.FindChild("TextAreaFrame").gameObject;
		TextAreaFrameMono = TextAreaBase.transform.FindChild("TextAreaFrameMono").gameObject;
		TextAreaName = TextAreaFrame.transform.FindChild("Name").gameObject;
		TextAreaNameSprite = TextAreaName.GetSafeComponent<UISprite>();
		TextAreaNameMine = TextAreaFrame.transform.FindChild("NameMine").gameObject;
		TextAreaTweenAlpha = TextAreaBase.GetSafeComponent<TweenAlpha>();
		TextAreaTweenScale = TextAreaBase.GetSafeComponent<TweenScale>();
	}
	/// <summary>
	/// Hides every part of the window, restores the continue mark to its non-auto state and empties
	/// the text log. OpenTextArea will therefore replay its open tween on the next text row.
	/// </summary>
	public void InitTextArea()
	{
		TextAreaAnim.Clear();
		TextAreaBase.SetActive(false);
		TextRet.SetActive(false);
		SetTextAutoEnable (false);
		TextAreaFrame.SetActive(false);
		TextAreaFrameMono.SetActive(false);
		TextAreaName.SetActive(false);
		TextAreaNameMine.SetActive(false);
		TextLogDataList.Clear();
		text_type = TEXTTYPE._OTHER;
	}
	public void OpenTextArea(TEXTTYPE _type, string _tgt = "")
	{
		// The frame is rebuilt and the open tween replayed only when the window is hidden or the
		// text type changes. Consecutive lines of the same type skip both and only retint the name
		// plate. _MONO uses the alpha tween; the other types use the scale tween.
		if ((TextAreaBase.activeSelf == false) ||
			(text_type != _type)) {
			text_type = _type;
			TextAreaBase.SetActive (true);
			TextRet.SetActive (false);

			if (_type == TEXTTYPE._OTHER) {
				TextAreaFrame.SetActive (true);
				TextAreaFrameMono.SetActive (false);
				TextAreaName.SetActive (true);
				TextAreaNameMine.SetActive (false);
				TextAreaTweenScale.ResetToBeginning ();
				TextAreaTweenScale.PlayForward ();
			} else if (_type == TEXTTYPE._MINE) {
				TextAreaFrame.SetActive (true);
				TextAreaFrameMono.SetActive (false);
				TextAreaName.SetActive (false);
				TextAreaNameMine.SetActive (true);
				TextAreaTweenScale.ResetToBeginning ();
				TextAreaTweenScale.PlayForward ();
			} else {
				TextAreaFrame.SetActive (false);
				TextAreaFrameMono.SetActive (true);
				TextAreaTweenAlpha.ResetToBeginning ();
				TextAreaTweenAlpha.PlayForward ();
			}
		}

		// The tint is refreshed on every _OTHER call, so a change of speaker recolors the plate
		// even when the frame is not reopened.
		if (_type == TEXTTYPE._OTHER) {
			int id = GetCharaID (_tgt);
			if (id < 0) {
				TextAreaNameSprite.color = other_chara_color;
			} else {
				TextAreaNameSprite.color = GetCharaColor (id);
			}
		}
	}
	public void CloseTextArea()
	{
		TextAreaBase.SetActive(false);
		TextRet.SetActive(false);
	}
	/// <summary>
	/// The defaults, speed 0.05 and font size 42, are the same fallbacks SetScene uses when a text
	/// row omits them. The continue mark is hidden until Update sees the animation finish.
	/// </summary>
	public void SetTextArea(string _name, string _txt, float _spd = 0.05f, int _fontsize = 42)
	{
		TextName.text = _name;
		TextAreaAnim.fontsize = _fontsize;
		TextAreaAnim.SetText(_txt);
		TextAreaAnim.speed = _spd;
		TextRet.SetActive(false);
	}
	public void SkipText()
	{
		TextAreaAnim.Skip();
	}
	/// <summary>
	/// Hiding saves the current visibility, and showing restores that saved value only if the
	/// window is currently hidden. Example: if the window was closed when DispTextArea(false) ran,
	/// DispTextArea(true) keeps it closed.
	/// </summary>
	public void DispTextArea(bool _flg)
	{
		if(_flg == true)
		{
			if(TextAreaBase.activeSelf  == false)
			{
				TextAreaBase.SetActive(text_area_active);
			}
		}
		else
		{
			text_area_active = TextAreaBase.activeSelf;
			TextAreaBase.SetActive(false);
		}
	}
	/// <summary>
	/// Swaps the continue mark between its "Auto" child and its "Mark" child; InitTextArea resets
	/// it to "Mark".
	/// </summary>
	public void SetTextAutoEnable(bool _flg)
	{
		if(_flg == true)
		{
			TextRet.transform.FindChild("Auto").gameObject.SetActive(true);
			TextRet.transform.FindChild("Mark").gameObject.SetActive(false);
		}
		else
		{
			TextRet.transform.FindChild("Auto").gameObject.SetActive(false);
			TextRet.transform.FindChild("Mark").gameObject.SetActive(true);
		}
	}

	//	Live2D
	private LAppModelTheatreBase SetLive2DParam(string _name, string _pose, string _face, Vector3 _pos, float _scale, Dictionary<string,float> _layout)
	{
		// A canvas is created on the first call for a name and reused after that; position and
		// uniform scale are applied every time. Pose, face, lip-sync reset and layout are applied
		// only once the model reports initialized, so a call made before that moves the object
		// without posing it.
		GameObject obj;
		LAppModelTheatreBase component;
		if(L2DCanvasList.ContainsKey(_name) == false)
		{
			obj = (GameObject)Instantiate(L2DCanvasPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation);
			obj.transform.parent = L2DPanel.transform;
			obj.transform.localScale = new Vector3(1f,1f,1f);
			obj.name = "L2DCanvas_" + _name;

			component = obj.GetComponent<LAppModelTheatreBase>();
			component.SetModel(_name);

			// The "jin" model gets part PARTS_01_HAT set to opacity 0 when its canvas is created.
			if(_name == "jin")
			{
				component.GetModel().SetPartsOpacityList("PARTS_01_HAT", 0f);
			}

			L2DCanvasList.Add(_name, component);

			GameObject gazeobj = (GameObject)Instantiate(L2DGazeTargetPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation);
			gazeobj.transform.parent = L2DPanel.transform;
			gazeobj.transform.localScale = new Vector3(1f,1f,1f);
			gazeobj.transform.localPosition = new Vector3(0f,0f,0f);
			gazeobj.name = "L2DGazeTarget_" + _name;
			L2DGazeTarget gazecomponent = gazeobj.GetComponent<L2DGazeTarget>();
			gazecomponent.target = component;
			gazecomponent.enable = false;

			// Every canvas gets a gaze target parented to L2DPanel at the origin and disabled
			// until a paramL2D gaze row enables it.
			L2DGazeList.Add("gaze_"+_name, gazecomponent);
		}
		else
		{
			component = L2DCanvasList[_name];
			obj = component.gameObject;
		}

		obj.transform.localPosition = _pos;
		obj.transform.localScale = new Vector3(_scale,_scale,_scale);
		if(component.GetModel().isInitialized() == true)
		{
			component.GetModel().StartMotionGroup(_pose);
			component.GetModel().SetExpression(_face);
			component.GetModel().setLipSync(false);
			if(_layout != null)
			{
				component.GetModel().SetModelLayout(_layout);
			}
		}
		return component;
	}
	/// <summary>
	/// Uses the same create-or-reuse pattern as SetLive2DParam, but loads a card cut through
	/// SetCardCut. It has no initialization check, so lip sync and layout are applied right away.
	/// SetScene always passes a null layout.
	/// </summary>
	private LAppModelTheatreBase SetCharaParam(string _name, Vector3 _pos, float _scale, Dictionary<string,float> _layout)
	{
		GameObject obj;
		LAppModelTheatreBase component;
		if(L2DCanvasList.ContainsKey(_name) == false)
		{
			obj = (GameObject)Instantiate(L2DCanvasPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation);
			obj.transform.parent = L2DPanel.transform;
			obj.transform.localScale = new Vector3(1f,1f,1f);
			obj.name = "L2DCanvas_" + _name;
			component = obj.GetComponent<LAppModelTheatreBase>();
			component.SetCardCut(_name);
			L2DCanvasList.Add(_name, component);

			GameObject gazeobj = (GameObject)Instantiate(L2DGazeTargetPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation);
			gazeobj.transform.parent = L2DPanel.transform;
			gazeobj.transform.localScale = new Vector3(1f,1f,1f);
			gazeobj.transform.localPosition = new Vector3(0f,0f,0f);
			gazeobj.name = "L2DGazeTarget_" + _name;
			L2DGazeTarget gazecomponent = gazeobj.GetComponent<L2DGazeTarget>();
			gazecomponent.target = component;
			gazecomponent.enable = false;

			L2DGazeList.Add("gaze_"+_name, gazecomponent);
		}
		else
		{
			component = L2DCanvasList[_name];
			obj = component.gameObject;
		}

		obj.transform.localPosition = _pos;
		obj.transform.localScale = new Vector3(_scale,_scale,_scale);
		component.GetModel().setLipSync(false);
		if(_layout != null)
		{
			component.GetModel().SetModelLayout(_layout);
		}
		return component;
	}
	/// <summary>
	/// Returns null when no canvas exists for the name. SetScene's charaL2D and chara branches fall
	/// back to zero position and scale 1 in that case.
	/// </summary>
	private LAppModelTheatreBase GetLive2DCanvas(string _name)
	{
		if(L2DCanvasList.ContainsKey(_name) == true)
		{
			return L2DCanvasList[_name];
		}
		return null;
	}

	// 背景表示
	private void SetBgTexture(string _name, Vector2 _pos, bool _fade)
	{
		// The texture must already be in BgTexture from SetPreLoadData. A missing name logs an
		// error and returns before BgFlip changes, so the layers keep their roles.
		if(BgTexture.ContainsKey(_name) == false)
		{
			Debug.LogError("SetBgTexture:cant find preload texture:" + _name);
			return;
		}

		GameObject set_obj;
		GameObject not_set_obj;

		// The two layers alternate, so the new image goes on the layer not used last time. Depths
		// 5 and 4 then put it above the old one, and the fade-in covers the previous background.
		if(BgFlip == true)
		{
			set_obj = BgFront;
			not_set_obj = BgRear;
			BgFlip = false;
		}
		else
		{
			set_obj = BgRear;
			not_set_obj = BgFront;
			BgFlip = true;
		}

		// EffectBg is moved under the new layer, so background effects stay with whichever image
		// is current.
		EffectBg.transform.parent = set_obj.transform;
		EffectBg.transform.localScale = Vector3.one;
		EffectBg.transform.localPosition = Vector3.zero;

		set_obj.SetActive(true);
		UITexture tex = set_obj.GetSafeComponent<UITexture>();
		tex.mainTexture = BgTexture[_name].mainTexture;
		tex.shader = BgTexture[_name].shader;

		// "card_" images and textures smaller than 1156×660 are stretched to exactly 1156×660;
		// larger textures keep their native pixel size.
		if(_name.IndexOf("card_") >= 0)
		{
			tex.width = 1156;
			tex.height = 660;
		}
		else if(tex.mainTexture.width < 1156 || tex.mainTexture.height < 660)
		{
			tex.width = 1156;
			tex.height = 660;
		}
		else
		{
			tex.MakePixelPerfect();
		}

		// x is clamped to ±(width−1156)/2. Example: a 2000-wide texture allows ±422, so the 4096
		// used for "L" becomes 422 and the −4096 for "R" becomes −422. At width 1156 the limit is
		// 0, which forces centering. y is not clamped.
		if(_pos.x > ((int)tex.width - 1156) * 0.5f){
			_pos.x = ((int)tex.width - 1156) * 0.5f;
		}
		if(_pos.x < ((int)tex.width - 1156) * -0.5f){
			_pos.x = ((int)tex.width - 1156) * -0.5f;
		}

		set_obj.transform.localScale = Vector3.one;
		set_obj.transform.localPosition = new Vector3(_pos.x, _pos.y, set_obj.transform.localPosition.z);

		if(_fade == true)
		{
			UITweener tweener = set_obj.GetSafeComponent<UITweener>();
			tweener.ResetToBeginning();
			tweener.Play(true);
		}

		// The new layer gets depth 5 and the other gets 4, so the latest background always draws
		// on top.
		UIWidget wst = set_obj.GetSafeComponent<UIWidget>();
		wst.depth = 5;
		UIWidget wsts = not_set_obj.GetSafeComponent<UIWidget>();
		wsts.depth = 4;
	}
	/// <summary>
	/// SetBgTexture flips BgFlip after writing, so true means BgRear was written last. Before any
	/// background is set this returns the inactive BgRear.
	/// </summary>
	private GameObject GetBgFrontObject()
	{
		if(BgFlip == true)
		{
			return BgRear;
		}
		return BgFront;
	}

	// フェードマスク表示
	public void SetFadeMask(FADETYPE _type, float _delay, float _time, Color _color)
	{
		// For _IN, a one-shot onFinished delegate calls FadeMaskEnd to hide the mask. It is bound
		// by the method name string, so renaming FadeMaskEnd breaks it.
		FadeMask.SetActive(true);
		FadeMask.GetSafeComponent<UIWidget>().color = _color;

		TweenAlpha tweener = FadeMask.GetSafeComponent<TweenAlpha>();

		if(_type == FADETYPE._IN)
		{
			tweener.from = 1f;
			tweener.to = 0f;
			EventDelegate dlg = new EventDelegate ();
			dlg.Set (this, "FadeMaskEnd");
			EventDelegate.Add (tweener.onFinished, dlg, true);
		}
		else
		{
			tweener.from = 0f;
			tweener.to = 1f;
		}
		tweener.ResetToBeginning();

		// A delay of 999 or more means "after the text finishes". The tween is reset and played
		// with no delay, then the mask is hidden so the tween waits. Update reactivates it when
		// the text animation ends.
		if(_delay >= 999f)
		{
			tweener.delay = 0f;
			tweener.duration = _time;
			tweener.Play(true);
			FadeMask.SetActive(false);
			m_bTextEndFade = true;
		}
		else
		{
			tweener.delay = _delay;
			tweener.duration = _time;
			tweener.Play(true);
		}
	}

	public void FadeMaskEnd()
	{
		FadeMask.SetActive(false);
	}

	/// <summary>
	/// Reports whether the mask's alpha tween component is still enabled, which is used as a sign
	/// that the fade is running.
	/// </summary>
	public bool isFadeMaskActive()
	{
		return FadeMask.GetSafeComponent<TweenAlpha>().enabled;
	}

	// エフェクト表示

	private void SetEffect(string _name, GameObject _target, Vector3 _pos, float scale)
	{
		// The prefab must have been preloaded into EffectPrefab. The instance is named after the
		// effect, which is what DelEffect, StopEffect, GetTargetObject and isEffectActive match
		// on. The scale multiplies the prefab's own local scale. Names without "_loop" get
		// ParticleAutodestruct.
		if(EffectPrefab.ContainsKey(_name) == false)
		{
			Debug.LogError("SetEffect:cant find preload asseet:" + _name);
			return;
		}
		GameObject obj = (GameObject)Instantiate(EffectPrefab[_name]);
		obj.name = _name;
		obj.transform.parent = _target.transform;

		Vector3 size = EffectPrefab[_name].transform.localScale;
		obj.transform.localScale = new Vector3(size.x * scale, size.y * scale, size.z * scale);

		obj.transform.localPosition = _pos;

		if(_name.IndexOf("_loop") < 0)
		{
			obj.AddComponent<ParticleAutodestruct>();
		}
		obj.SetActive(true);
	}
	private void DelEffect(string _name, GameObject _target)
	{
		// Removes every child of _target named _name. Destroy runs at the end of the frame, so
		// iterating the transform while calling it does not disturb the loop.
		foreach (Transform t in _target.transform) {
			if(t.name == _name)
			{
				Destroy(t.gameObject);
			}
		}
	}
	private void StopEffect(string _name, GameObject _target)
	{
		// Stops every particle system under the matching children but keeps the objects, so they
		// still count for isEffectActive unless their name has "_loop".
		foreach (Transform t in _target.transform) {
			if(t.name == _name)
			{
				var q = t.gameObject.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem obj in q)
				{
					obj.Stop();
				}
			}
		}
	}


	// ボイス再生
	private void SetVoice(string _target, string _sheet, string _name, float _lipbias = 0.5f, float _vol = 1f)
	{
		// A target that has a canvas plays through its model, and any other target plays through
		// otherVoice. The sheet name "CommonSE", in any case, is replaced by an empty cue sheet. A
		// negative lip bias turns lip sync off; otherwise sync starts from 0 with that bias.
		// Text-driven lips are turned off for the model either way.
		if(L2DCanvasList.ContainsKey(_target) == true)
		{
			if(string.Compare(_sheet, "CommonSE", true) != 0)
			{
				L2DCanvasList[_target].GetModel().SetVoice(_sheet, _name, _vol);
			}
			else
			{
				L2DCanvasList[_target].GetModel().SetVoice(string.Empty, _name, _vol);
			}
			if(_lipbias >= 0f)
			{
				L2DCanvasList[_target].GetModel().lipsyncBias = _lipbias;
				L2DCanvasList[_target].GetModel().setLipSync(true);
				L2DCanvasList[_target].GetModel().setLipSyncValue(0f);
			}
			else
			{
				L2DCanvasList[_target].GetModel().setLipSync(false);
			}
			L2DCanvasList[_target].GetModel().setTextLipSync(false);
			L2DCanvasList[_target].GetModel().PlayVoice();
		}
		else
		{
			if(string.Compare(_sheet, "CommonSE", true) != 0)
			{
				otherVoice.cueSheet = _sheet;
			}
			else
			{
				otherVoice.cueSheet = string.Empty;
			}
			otherVoice.cueName = _name;
			otherVoice.volume = _vol;
			otherVoice.Play();
		}
	}
	private void SetVoiceText(string _target, float _lipbias = 0.5f)
	{
		// Only works for characters with a canvas. The shared counter and volume restart at 0, and
		// a new random bias between 0.3 and 1 is picked; the model's own lipsyncBias scales the
		// result per character in UpdateTextLip.
		if(L2DCanvasList.ContainsKey(_target) == true)
		{
			m_bUseTextLip = true;
			textlip_target.Add(_target);
			textlip_count = 0;
			textlip_vol = 0;
			textlip_bias = UnityEngine.Random.Range(0.3f, 1f);
			L2DCanvasList[_target].GetModel().lipsyncBias = _lipbias;
			L2DCanvasList[_target].GetModel().setTextLipSync(true);
		}
	}
	private void ResetVoiceText()
	{
		// Called at the start of every SetScene, so text-driven lips last only for the scene that
		// set them.
		if(m_bUseTextLip == true)
		{
			foreach (string target in textlip_target) {
				if(L2DCanvasList.ContainsKey(target) == true)
				{
					L2DCanvasList[target].GetModel().setTextLipSync(false);
				}
			}
		}
		textlip_target.Clear();
		m_bUseTextLip = false;
	}

	private void UpdateTextLip()
	{
		// The counter rises by (1/speed)×0.2 per second. Example: speed 0.05 gives 4 per second,
		// so it wraps every 0.25 s and picks a new random bias each time. Volume is
		// |sin(count×π)|×bias, one mouth open-close per cycle. Once the text stops animating, the
		// volume drops to 0.
		if(m_bUseTextLip == true)
		{
			if(isTextActive() == true)
			{
				textlip_count += (1f / TextAreaAnim.speed) * 0.2f * Time.deltaTime;
				if(textlip_count > 1f)
				{
					textlip_count = textlip_count % 1f;
					textlip_bias = UnityEngine.Random.Range(0.3f, 1f);
				}
				textlip_vol = Mathf.Abs(Mathf.Sin(textlip_count * Mathf.PI) * textlip_bias);
			} else
			{
				textlip_count = 0f;
				textlip_vol = 0f;
			}

			foreach (string target in textlip_target) {
				if(L2DCanvasList.ContainsKey(target) == true)
				{
					float value = textlip_vol * L2DCanvasList[target].GetModel().lipsyncBias;
					L2DCanvasList[target].GetModel().setLipSyncValue(value);
				}
			}
		}
	}

	//	SE再生
	private void SetSePlay(string _sheet, string _name)
	{
		// No SE is played while Time.timeScale is above 10. As elsewhere, "CommonSE" maps to an
		// empty cue sheet.
		if(Time.timeScale > 10f){
			return;
		}
		if(string.Compare(_sheet, "CommonSE", true) != 0)
		{
			storySE.cueSheet = _sheet;
		}
		else
		{
			storySE.cueSheet = string.Empty;
		}
		storySE.cueName = _name;
		storySE.Play();
	}
	// BGM再生
	private void SetBgmPlay(string _sheet, string _name, float _fadetime, float _vol)
	{
		// Crossfades to the other source. Example: source 0 is playing, fade is 2 and vol is 0.8.
		// Source 0 tweens from its current volume to 0 over 2 s and then stops itself through
		// onFinished. Source 1 becomes current and tweens from 0 to 0.8 over 2 s. With fade 0, the
		// old source stops at once and the new one starts at vol.
		m_bTextEndFadeBGM = false;
		TweenAdxVolume nowVoltweener = storyBGMTween[bgm_current_source];
		CriAtomSource nowBgm = storyBGM[bgm_current_source];
		if(nowBgm.status == CriAtomSource.Status.Playing || nowBgm.status == CriAtomSource.Status.Prep)
		{
			if(_fadetime > 0f)
			{
				nowVoltweener.SetStartToCurrentValue();
				nowVoltweener.to = 0f;
				nowVoltweener.delay = 0f;
				nowVoltweener.duration = _fadetime;
				nowVoltweener.onFinished.Clear();
				EventDelegate.Add(nowVoltweener.onFinished, new EventDelegate.Callback(nowVoltweener.StopAudioSource), true);
				nowVoltweener.PlayForward();
			}
			else
			{
				nowVoltweener.enabled = false;
				nowVoltweener.onFinished.Clear();
				nowBgm.Stop();
			}
		}
		else
		{
			nowVoltweener.enabled = false;
			nowVoltweener.onFinished.Clear();
		}

		// Toggles between 0 and 1; the new current source is the one that was idle or fading out.
		bgm_current_source = (bgm_current_source+1) % 2;

		TweenAdxVolume tweener = storyBGMTween[bgm_current_source];
		CriAtomSource bgm = storyBGM[bgm_current_source];
		// The new source may still be playing from an earlier fade-out that has not finished, so
		// it is stopped before it is reused.
		if(bgm.status == CriAtomSource.Status.Playing || bgm.status == CriAtomSource.Status.Prep)
		{
			bgm.Stop();
		}
		if(_fadetime > 0f)
		{
			tweener.from = 0f;
			tweener.to = _vol;
			tweener.delay = 0f;
			tweener.duration = _fadetime;
			tweener.onFinished.Clear();
			tweener.PlayForward();
		}
		else
		{
			tweener.enabled = false;
			tweener.onFinished.Clear();
			bgm.volume = _vol;
		}

		if(string.Compare(_sheet, "CommonSE", true) != 0)
		{
			bgm.cueSheet = _sheet;
		}
		else
		{
			bgm.cueSheet = string.Empty;
		}
		bgm.cueName = _name;
		bgm.Play();
	}
	/// <summary>
	/// Acts only on the current source, and only while it is playing or preparing. A vol of 0 adds
	/// a one-shot stop when the tween finishes. A delay of 999 or more leaves the tween disabled
	/// for Update to start when the text ends. Zero fade and zero delay apply the volume, or stop
	/// the source, at once.
	/// </summary>
	private void SetBgmFade(float _delay, float _fadetime, float _vol)
	{
		m_bTextEndFadeBGM = false;
		TweenAdxVolume tweener = storyBGMTween[bgm_current_source];
		CriAtomSource bgm = storyBGM[bgm_current_source];
		if(bgm.status == CriAtomSource.Status.Playing || bgm.status == CriAtomSource.Status.Prep)
		{
			if(_fadetime > 0f || _delay > 0f)
			{
				tweener.SetStartToCurrentValue();
				tweener.to = _vol;
				tweener.duration = _fadetime;
				tweener.onFinished.Clear();
				// A positive target volume leaves the source playing at that level, so no stop
				// delegate is added.
				if(_vol > 0f){
				}
				else
				{
					EventDelegate.Add(tweener.onFinished, new EventDelegate.Callback(tweener.StopAudioSource), true);
				}
				if(_delay >= 999f)
				{
					tweener.delay = 0f;
					tweener.enabled = false;
					m_bTextEndFadeBGM = true;
				}
				else
				{
					tweener.delay = _delay;
					tweener.PlayForward();
				}
			}
			else
			{
				tweener.enabled = false;
				tweener.onFinished.Clear();
				if(_vol > 0f)
				{
					bgm.volume = _vol;
				}
				else
				{
					bgm.Stop();
				}
			}
		}
	}
	/// <summary>
	/// Stops both sources and disables both tweens, and cancels any deferred BGM fade, so no
	/// pending onFinished can act later.
	/// </summary>
	private void SetBgmStop()
	{
		storyBGMTween[0].enabled = false;
		storyBGM[0].Stop();
		storyBGMTween[1].enabled = false;
		storyBGM[1].Stop();
		m_bTextEndFadeBGM = false;
	}
	/// <summary>
	/// Pauses or resumes only the current source; a source still fading out keeps playing.
	/// </summary>
	private void SetBgmPause(bool _flag)
	{
		storyBGM[bgm_current_source].Pause(_flag);
	}

	//	データ読み込み
	public List <string []> GetSceneScript(int _num)
	{
		// No range check; _num must be below SceneNumMax.
		return SceneData [_num];
	}
	/// <summary>
	/// Splits only on CRLF. A line whose first column parses as an integer starts a new scene; the
	/// number itself is discarded, and scenes are numbered by order. Any other line becomes a row
	/// of the current scene, so the first line must be a number. Example: "1", then "bg\tpark\tC"
	/// gives a scene with row ["bg","park","C",""].
	/// </summary>
	private void ParseTSV(string _csv)
	{
		SceneData.Clear();
		string[] elements = _csv.Split(new string[] {"\r\n"}, StringSplitOptions.None);
		List<string []> list = null;
		for(int i=0; i<elements.Length; i++)
		{
			// The appended tab adds an empty last column. A blank line then becomes [""], which
			// SetScene skips without a warning.
			elements[i] += "\t";
			string[] p = elements[i].Split('\t');
			int outint;
			if (Int32.TryParse (p [0], out outint) == true) {
				if(list != null){
					SceneData.Add(list);
				}
				list = new List <string []>();
			} else {
				list.Add (p);
			}
		}
		if(list != null){
			SceneData.Add(list);
		}
		scene_max = SceneData.Count;
	}
	/// <summary>
	/// Same scene rules as ParseTSV, with commas as separators. Commas are not escaped, so any
	/// comma inside text splits the column.
	/// </summary>
	private void ParseCSV(string _csv)
	{
		SceneData.Clear();
		string[] elements = _csv.Split(new string[] {"\r\n"}, StringSplitOptions.None);
		List<string []> list = null;
		for(int i=0; i<elements.Length; i++)
		{
			elements[i] += ",";
			string[] p = elements[i].Split(',');
			int outint;
			if (Int32.TryParse (p [0], out outint) == true) {
				if(list != null){
					SceneData.Add(list);
				}
				list = new List <string []>();
			} else {
				list.Add (p);
			}
		}
		if(list != null){
			SceneData.Add(list);
		}
		scene_max = SceneData.Count;
	}

	//	シーン制御
	//	事前捕捉
	public void PreStartScene()
	{
		// Call only after IsPreLoadFinshed returns true. Loads that are not ready are dropped when
		// SetPreLoadData clears the pending lists. The first scene's background is then shown
		// without a fade.
		SetPreLoadData();
		PresetFirstScene();
	}

	public void StartScene()
	{
		// Runs the scene at scene_num, which is 0 after SetScript, and only then enables Update.
		InitTextArea();
		SetScene(scene_num);
		start_scene = true;
	}

	public void EndScene()
	{
		// Stops SE, both BGM sources and every model voice; otherVoice is not stopped here.
		storySE.Stop();
		SetBgmStop();
		foreach (LAppModelTheatreBase obj in L2DCanvasList.Values) {
			obj.GetModel().StopVoice();
		}
	}

	public void Dispose()
	{
		// Performs the same teardown as InitSceneData. BgTexture and EffectPrefab are not cleared,
		// so those assets stay available to a later script.
		foreach (GameObject tex in tmpTexList) {
			Destroy(tex);
		}
		tmpTexList.Clear();

		BgTexCbList.Clear();
		BgTexAdxCbList.Clear();
		CharaTexCbList.Clear();

		foreach (LAppModelTheatreBase model in L2DCanvasList.Values) {
			Destroy(model.gameObject);
		}
		L2DCanvasList.Clear();

		foreach (L2DGazeTarget name in L2DGazeList.Values) {
			Destroy(name.gameObject);
		}
		L2DGazeList.Clear();

		foreach (Transform t in EffectFront.transform) {
			Destroy(t.gameObject);
		}
		foreach (Transform t in EffectRear.transform) {
			Destroy(t.gameObject);
		}
		foreach (Transform t in EffectBg.transform) {
			Destroy(t.gameObject);
		}
	}

	public bool isTapSkipEnable()
	{
		return m_bTapSkipEnable;
	}

	//シーン再生
	public void SetScene(int _num)
	{
		// Runs every row of the scene in order, with the first column naming the command. Most
		// names match case-insensitively. "text" is matched as a prefix, and the bgm subcommands
		// and effect names are matched case-sensitively. Columns are read by fixed index without
		// length checks, so each row must have every column its command reads, counting the empty
		// one the parser appends.
		List <string[]> Scene = SceneData [_num];
		m_bTapSkipEnable = true;

		//前のシーンのテキストリップレフレックス解除
		ResetVoiceText();
		// Decides at the end whether the window closes or a log entry is added; voices from vo
		// rows go into ntld even when the scene has no text.
		bool isSetText = false;
		TextLogData ntld = new TextLogData ();
		foreach (string[] order in Scene) {
			// Anything after "text" is the font size. Example: "text36" gives 36. A bare "text"
			// leaves an empty string, which fails to parse and falls back to 42.
			if (order [0].IndexOf ("text", StringComparison.OrdinalIgnoreCase) == 0) {
				int fontsize;
				if (Int32.TryParse (order [0].Remove (0, 4), out fontsize) == false) {
					fontsize = 42;
				}
				// The first column after the command is the speaker ID that sets the text type and
				// name-plate tint. The name actually shown comes from a later column.
				string changeName = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
				TEXTTYPE textType = TEXTTYPE._OTHER;
				if (changeName == "ore") {
					textType = TEXTTYPE._MINE;
				} else if (changeName == string.Empty) {
					textType = TEXTTYPE._MONO;
				}
				float changeSpeed;
				string name;
				string text;
				// The speed column is optional. When column 2 parses as a number it is the speed,
				// and the name and text shift one column right. Example: text, kyo, 0.1, shown
				// name, line.
				if (Single.TryParse (order [2], out changeSpeed) == true) {
					name = order [3];
					text = order [4];
				} else {
					changeSpeed = 0.05f;
					name = order [2];
					text = order [3];
				}
				string ret = PlayerNameCalled;
				// Four bracket tags and the two-character sequence backslash-n all become real
				// newlines.
				text = text.Replace ("\\n", "\n")
					.Replace ("[CR]", "\n")
					.Replace ("[cr]", "\n")
					.Replace ("[BR]", "\n")
					.Replace ("[br]", "\n");
				name = name.Replace ("[PLAYER]", ret).Replace ("[player]", ret);
				text = text.Replace ("[PLAYER]", ret).Replace ("[player]", ret);
				if (textType == TEXTTYPE._MONO) {
					// Sets the leading NGUI color tag: white text on the mono frame, black
					// otherwise.
					TextAreaAnim.head = "[ffffff]";
				} else {
					TextAreaAnim.head = "[000000]";
				}
				// The text is set before OpenTextArea, so reopening the frame does not reset it.
				SetTextArea (name, text, changeSpeed, fontsize);
				ntld.name = name;
				ntld.text = text;
				OpenTextArea (textType, changeName);
				isSetText = true;
			} else if (string.Compare (order [0], "charaL2D", true) == 0) {
				// Columns: name, optional fadein/fadeout, optional size S/M/XL, pose, face,
				// optional position, optional scale. Each optional token advances count only when
				// it matches.
				string name = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
				int count = 2;
				bool isFadeIn = false;
				bool isFadeOut = false;
				if (string.Compare (order [count], "fadein", true) == 0) {
					isFadeIn = true;
					count++;
				} else if (string.Compare (order [count], "fadeout", true) == 0) {
					isFadeOut = true;
					count++;
				}
				// Each size picks a fixed height and center; with no size token, the default
				// layout is used and count does not move, so that column is read as the pose.
				Dictionary<string,float> layout = null;
				if (string.Compare (order [count], "S", true) == 0) {
					layout = new Dictionary<string, float> ();
					layout.Add ("height", 1.88f);
					layout.Add ("center_x", 0f);
					layout.Add ("center_y", -0.40f);
					count++;
				} else if (string.Compare (order [count], "M", true) == 0) {
					layout = new Dictionary<string, float> ();
					layout.Add ("height", 2.82f);
					layout.Add ("center_x", 0f);
					layout.Add ("center_y", -0.77f);
					count++;
				} else if (string.Compare (order [count], "XL", true) == 0) {
					layout = new Dictionary<string, float> ();
					layout.Add ("height", 9.02f);
					layout.Add ("center_x", 0f);
					layout.Add ("center_y", -2.75f);
					count++;
				} else {
					layout = new Dictionary<string, float> ();
					layout.Add ("height", 2.26f);
					layout.Add ("center_x", 0f);
					layout.Add ("center_y", -0.58f);
				}
				string pose = order [count];
				count++;
				string face = order [count];
				count++;
				Vector3 pos;
				// When no position is given, an existing canvas keeps its position and a new one
				// starts at the origin; scale falls back the same way to the current x scale or 1.
				if (TryParsePos (order, ref count, out pos) == false) {
					LAppModelTheatreBase target = GetLive2DCanvas (name);
					if (target != null) {
						pos = target.transform.localPosition;
					} else {
						pos = Vector3.zero;
					}
				}
				float scale;
				if (Single.TryParse (order [count], out scale) == false) {
					LAppModelTheatreBase target = GetLive2DCanvas (name);
					if (target != null) {
						scale = target.transform.localScale.x;
					} else {
						scale = 1f;
					}
				}
				LAppModelTheatreBase model = SetLive2DParam (name, pose, face, pos, scale, layout);
				if (isFadeIn == true) {
					model.GetModel ().SetFadeIn ();
				} else if (isFadeOut == true) {
					model.GetModel ().SetFadeOut ();
				} else {
					model.GetModel ().SetFadeNone ();
				}
			} else if (string.Compare (order [0], "paramL2D", true) == 0) {
				// Subcommands are gaze, body, face, cheek, parts, param and bress. Every
				// subcommand except gaze looks up the canvas with GetLive2DCanvas and uses the
				// result directly, so the character must already have a canvas.
				if (string.Compare (order [2], "gaze", true) == 0) {
					string target = "gaze_" + order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
					if (L2DGazeList.ContainsKey (target)) {
						L2DGazeTarget targetL2D = L2DGazeList [target];
						if (string.Compare (order [3], "off", true) == 0) {
							targetL2D.enable = false;
						} else {
							Vector3 pos;
							int count = 3;
							// A failed position parse is logged, and the parsed value is still
							// applied and the gaze enabled.
							if (ParsePos (order, ref count, out pos) == false) {
								Debug.LogError ("Script Error:[paramL2D.gaze.pos] scene_" + _num);
							}
							targetL2D.gameObject.transform.localPosition = pos;
							targetL2D.enable = true;
						}
					} else {
						Debug.LogError ("Script Error:[paramL2D.gaze.tgt] scene_" + _num);
					}
				} else if (string.Compare (order [2], "body", true) == 0) {
					string target = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
					LAppModelTheatreBase targetL2D = GetLive2DCanvas (target);
					// "off" resets the body angle to (0, 0); otherwise two values are read from
					// column 3 on.
					if (string.Compare (order [3], "off", true) == 0) {
						targetL2D.GetModel ().SetBodyAngle (0f, 0f);
					} else {
						Vector2 ang;
						int count = 3;
						if (ParseXY (order, ref count, out ang) == false) {
							Debug.LogError ("Script Error:[paramL2D.body.ang] scene_" + _num);
						}
						targetL2D.GetModel ().SetBodyAngle (ang.x, ang.y);
					}
				} else if (string.Compare (order [2], "face", true) == 0) {
					string target = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
					LAppModelTheatreBase targetL2D = GetLive2DCanvas (target);
					if (string.Compare (order [3], "off", true) == 0) {
						targetL2D.GetModel ().SetFaceAngle (0, 0, 0);
					} else {
						Vector3 ang;
						int count = 3;
						if (ParseXYZ (order, ref count, out ang) == false) {
							Debug.LogError ("Script Error:[paramL2D.face.ang] scene_" + _num);
						}
						targetL2D.GetModel ().SetFaceAngle (ang.x, ang.y, ang.z);
					}
				} else if (string.Compare (order [2], "cheek", true) == 0) {
					string target = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
					LAppModelTheatreBase targetL2D = GetLive2DCanvas (target);
					if (string.Compare (order [3], "off", true) == 0) {
						// "off" stores −1 as the cheek value; otherwise column 3 must be a number,
						// and a non-number only logs.
						targetL2D.GetModel ().cheekParam = -1f;
					} else {
						float step;
						if (Single.TryParse (order [3], out step) == true) {
							targetL2D.GetModel ().cheekParam = step;
						} else {
							Debug.LogError ("Script Error:[paramL2D.cheek] scene_" + _num);
						}
					}
				} else if (string.Compare (order [2], "parts", true) == 0) {
					string target = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
					LAppModelTheatreBase targetL2D = GetLive2DCanvas (target);
					string partsName = order [3];
					if (partsName == string.Empty) {
						Debug.LogError ("Script Error:[paramL2D.parts] scene_" + _num);
					}
					float opacity;
					// The opacity token "off" gives 0 and "on" gives 1. Any other token is parsed
					// as a number, and anything unparseable becomes 1.
					if (string.Compare (order [4], "off", true) == 0) {
						opacity = 0;
					} else if (string.Compare (order [4], "on", true) == 0) {
						opacity = 1;
					} else if (Single.TryParse (order [4], out opacity) == false) {
						opacity = 1;
					}
					targetL2D.GetModel ().SetPartsOpacityList (partsName, opacity);
				} else if (string.Compare (order [2], "param", true) == 0) {
					string target = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
					LAppModelTheatreBase targetL2D = GetLive2DCanvas (target);
					string paramName = order [3];
					if (paramName == string.Empty) {
						Debug.LogError ("Script Error:[paramL2D.param.name] scene_" + _num);
					}
					LAppModelTheatre.PARAM_TYPE paramType;
					// Modes are set, add, mul and del. An unknown mode logs and falls back to set,
					// and a missing or non-numeric value becomes 0.
					if (string.Compare (order [4], "set", true) == 0) {
						paramType = LAppModelTheatre.PARAM_TYPE.SET;
					} else if (string.Compare (order [4], "add", true) == 0) {
						paramType = LAppModelTheatre.PARAM_TYPE.ADD;
					} else if (string.Compare (order [4], "mul", true) == 0) {
						paramType = LAppModelTheatre.PARAM_TYPE.MUL;
					} else if (string.Compare (order [4], "del", true) == 0) {
						paramType = LAppModelTheatre.PARAM_TYPE.DEL;
					} else {
						paramType = LAppModelTheatre.PARAM_TYPE.SET;
						Debug.LogError ("Script Error:[paramL2D.param.type] scene_" + _num);
					}
					float paramValue;
					if (Single.TryParse (order [5], out paramValue) == false) {
						paramValue = 0;
					}
					targetL2D.GetModel ().SetParamValueList (paramName, paramType, paramValue);
				} else if (string.Compare (order [2], "bress", true) == 0) {
					string target = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
					LAppModelTheatreBase targetL2D = GetLive2DCanvas (target);
					if (string.Compare (order [3], "off", true) == 0) {
						targetL2D.GetModel ().bressBias = 0;
					} else {
						float param;
						if (Single.TryParse (order [3], out param) == true) {
							targetL2D.GetModel ().bressBias = param;
						} else {
							Debug.LogError ("Script Error:[paramL2D.bress] scene_" + _num);
						}
					}
				}
			} else if (string.Compare (order [0], "chara", true) == 0) {
				// Card cut-in. With no fade token, a character that has no canvas yet fades in
				// automatically. InitSceneData only preloads textures for chara rows, so the first
				// chara row for a name creates the canvas here.
				string name = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
				int count = 2;
				bool isFadeIn = false;
				bool isFadeOut = false;
				if (string.Compare (order [count], "fadein", true) == 0) {
					isFadeIn = true;
					count++;
				} else if (string.Compare (order [count], "fadeout", true) == 0) {
					isFadeOut = true;
					count++;
				} else if (L2DCanvasList.ContainsKey (name) == false) {
					isFadeIn = true;
				}
				Dictionary<string,float> layout = null;
				Vector3 pos;
				if (TryParsePos (order, ref count, out pos) == false) {
					LAppModelTheatreBase target = GetLive2DCanvas (name);
					if (target != null) {
						pos = target.transform.localPosition;
					} else {
						pos = Vector3.zero;
					}
				}
				float scale;
				if (Single.TryParse (order [count], out scale) == false) {
					LAppModelTheatreBase target = GetLive2DCanvas (name);
					if (target != null) {
						scale = target.transform.localScale.x;
					} else {
						scale = 1f;
					}
				}
				LAppModelTheatreBase model = SetCharaParam (name, pos, scale, layout);
				if (isFadeIn == true) {
					model.GetModel ().SetFadeIn ();
				} else if (isFadeOut == true) {
					model.GetModel ().SetFadeOut ();
				} else {
					model.GetModel ().SetFadeNone ();
				}
			} else if (string.Compare (order [0], "bg", true) == 0) {
				// "C" centers the image. "L" and "R" use ±4096, which SetBgTexture clamps to the
				// widest allowed offset, so they show the image's left or right edge. Anything
				// else is read as x and y in columns 2 and 3, with (0, 0) if either fails to
				// parse.
				Vector2 pos;
				if (string.Compare (order [2], "C", true) == 0) {
					pos = new Vector2(0, 0);
				} else if (string.Compare (order [2], "L", true) == 0) {
					pos = new Vector2(4096, 0);
				} else if (string.Compare (order [2], "R", true) == 0) {
					pos = new Vector2(-4096, 0);
				} else {
					float x,y;
					if (Single.TryParse (order [2], out x) == true && Single.TryParse (order [3], out y) == true) {
						pos = new Vector2 (x, y);
					} else {
						pos = new Vector2 (0, 0);
					}
				}
				SetBgTexture (order [1], pos, true);
			} else if (string.Compare (order [0], "vo", true) == 0) {
				string target = order [1].Replace ("takuto", "kaito").Replace ("amane", "jin");
				// "vo name text [bias]" animates lips from the text. Otherwise the row is "vo name
				// sheet cue [vol] [bias]". A missing vol gives 1 and bias 0.5, and only the cue is
				// logged in ntld.
				if (string.Compare (order [2], "text", true) == 0) {
					float lipbias;
					if (Single.TryParse (order [3], out lipbias) == false) {
						lipbias = 0.5f;
					}
					SetVoiceText (target, lipbias);
				} else {
					float vol;
					float lipbias;
					if (Single.TryParse (order [4], out vol) == false) {
						vol = 1f;
						lipbias = 0.5f;
					} else if (Single.TryParse (order [5], out lipbias) == false) {
						lipbias = 0.5f;
					}
					SetVoice (target, order [2], order [3], lipbias, vol);
					ntld.voices.Add (order [3]);
				}
			} else if (string.Compare (order [0], "se", true) == 0) {
				string sheet = order [1];
				string name = order [2];
				SetSePlay (sheet, name);
			} else if (string.Compare (order [0], "bgm", true) == 0) {
				string _command = order [1];
				// play: sheet, cue, optional fade and vol, each defaulting to 1. Example: "bgm
				// play sheet cue 0" gives fade 0 and vol 1, a hard cut at full volume.
				if (_command == "play") {
					string sheet = order [2];
					string name = order [3];
					float vol;
					float fade;
					if (Single.TryParse (order [4], out fade) == false) {
						vol = 1;
						fade = 1;
					} else if (Single.TryParse (order [5], out vol) == false) {
						vol = 1;
					}
					SetBgmPlay (sheet, name, fade, vol);
				} else if (_command == "fade") {
					float vol;
					float fade;
					float delay;
					// fade: delay, fade, vol, defaulting to 0, 1 and 0. A bare "bgm fade"
					// therefore fades the current BGM out over 1 s and stops it.
					if (Single.TryParse (order [2], out delay) == false) {
						vol = 0;
						fade = 1;
						delay = 0;
					} else if (Single.TryParse (order [3], out fade) == false) {
						vol = 0;
						fade = 1;
					} else if (Single.TryParse (order [4], out vol) == false) {
						vol = 0;
					}
					SetBgmFade (delay, fade, vol);
				} else if (_command == "stop") {
					SetBgmStop ();
				} else if (_command == "pause") {
					SetBgmPause (true);
				} else if (_command == "resume") {
					SetBgmPause (false);
				} else {
					Debug.LogError ("Script Error:[bgm.command] command - " + _command);
				}
			} else if (string.Compare (order [0], "effect", true) == 0) {
				string name = order [1];
				// frame, frameTB, frameLR and mask are toggled, with "del" hiding them. For other
				// names, column 2 is del, stop, or the layer (rear, bg, anything else means
				// front). Placement then reads position from column 3 and an optional scale,
				// default 1.
				if (name == "frame") {
					if (string.Compare (order [2], "del", true) == 0) {
						MemoirFrame.SetActive (false);
					} else {
						MemoirFrame.SetActive (true);
					}
				} else if (name == "frameTB") {
					if (string.Compare (order [2], "del", true) == 0) {
						MemoirFrameTB.SetActive (false);
					} else {
						MemoirFrameTB.SetActive (true);
					}
				} else if (name == "frameLR") {
					if (string.Compare (order [2], "del", true) == 0) {
						MemoirFrameLR.SetActive (false);
					} else {
						MemoirFrameLR.SetActive (true);
					}
				} else if (name == "mask") {
					if (string.Compare (order [2], "del", true) == 0) {
						FrontMask.SetActive (false);
					} else {
						FrontMask.SetActive (true);
						// The mask color is read from column 2, then an optional alpha. Example:
						// "effect mask black 0.5" gives black at alpha 0.5, and a missing alpha
						// gives 1.
						int count = 2;
						UnityEngine.Color color = ParseColor (order, ref count);
						float step;
						if (Single.TryParse (order [count], out step) == false) {
							step = 1;
						}
						FrontMaskTex.color = color;
						FrontMaskTex.alpha = step;
					}
				} else if (string.Compare (order [2], "del", true) == 0) {
					DelEffect (name, EffectFront);
					DelEffect (name, EffectRear);
					DelEffect (name, EffectBg);
				} else if (string.Compare (order [2], "stop", true) == 0) {
					StopEffect (name, EffectFront);
					StopEffect (name, EffectRear);
					StopEffect (name, EffectBg);
				} else {
					GameObject target;
					if (string.Compare (order [2], "rear", true) == 0) {
						target = EffectRear;
					} else if (string.Compare (order [2], "bg", true) == 0) {
						target = EffectBg;
					} else {
						target = EffectFront;
					}
					int count = 3;
					Vector3 pos;
					if (ParsePos (order, ref count, out pos) == false) {
						Debug.LogError ("Script Error:[effect.pos] scene_" + _num);
					}
					float scale;
					if (Single.TryParse (order [count], out scale) == false) {
						scale = 1f;
					}
					SetEffect (name, target, pos, scale);
				}
			} else if (string.Compare (order [0], "move", true) == 0) {
				// Columns: target, optional easing, delay, time, then one or two positions; bg
				// targets use ParsePosBG. With two positions the target jumps to the first and
				// tweens to the second. With one, it tweens from where it is to that position.
				GameObject target = GetTargetObject (order [1]);
				int count = 2;
				UITweener.Method type = ParseMethod (order, ref count);
				float delay;
				if (Single.TryParse (order [count], out delay) == true) {
					count++;
				} else {
					Debug.LogError ("Script Error:[move.delay] scene_" + _num);
				}
				float time;
				if (Single.TryParse (order [count], out time) == true) {
					count++;
				} else {
					Debug.LogError (	"Script Error:[move.time] scene_" + _num);
				}
				Vector3 from;
				Vector3 to;
				if (order [1] == "bg") {
					if (ParsePosBG (order, ref count, out from) == false) {
						Debug.LogError (	"Script Error:[move.from(to)] scene_" + _num);
					}
					if (order [count] != string.Empty) {
						if (ParsePosBG (order, ref count, out to) == false) {
							Debug.LogError (	"Script Error:[move.to] scene_" + _num);
						}
						target.transform.localPosition = from;
					} else {
						to = from;
					}
				} else {
					if (ParsePos (order, ref count, out from) == false) {
						Debug.LogError (	"Script Error:[move.from(to)] scene_" + _num);
					}
					if (order [count] != string.Empty) {
						if (ParsePos (order, ref count, out to) == false) {
							Debug.LogError (	"Script Error:[move.to] scene_" + _num);
						}
						target.transform.localPosition = from;
					} else {
						to = from;
					}
				}
				// The tween follows Time.timeScale and removes its own component when finished, so
				// a lingering tween under L2DPanel means the move is still running for
				// isAnimActive.
				TweenPositionExt tweener = TweenPositionExt.Begin (target, time, to);
				tweener.delay = delay;
				tweener.method = type;
				tweener.ignoreTimeScale = false;
				EventDelegate.Add (tweener.onFinished, new EventDelegate.Callback (tweener.DestroyComponent), true);
			} else if (string.Compare (order [0], "scale", true) == 0) {
				GameObject target = GetTargetObject (order [1]);
				int count = 2;
				UITweener.Method type = ParseMethod (order, ref count);
				float delay;
				if (Single.TryParse (order [count], out delay) == true) {
					count++;
				} else {
					Debug.LogError ("Script Error:[scale.delay] scene_" + _num);
				}
				float time;
				if (Single.TryParse (order [count], out time) == true) {
					count++;
				} else {
					Debug.LogError (	"Script Error:[scale.time] scene_" + _num);
				}
				// If two numbers follow, the first is a start scale applied immediately and the
				// second is the target. If one follows, it is the target, reached from the current
				// scale. z stays at 1.
				float to;
				if (Single.TryParse (order [count + 1], out to)) {
					float scale = float.Parse (order [count]);
					target.transform.localScale = new Vector3 (scale, scale, 1);
				} else if (Single.TryParse (order [count], out to) == false) {
					Debug.LogError (	"Script Error:[scale.to] scene_" + _num);
				}
				TweenScaleExt tweener = TweenScaleExt.Begin (target, time, new Vector3 (to, to, 1));
				tweener.delay = delay;
				tweener.method = type;
				tweener.ignoreTimeScale = false;
				EventDelegate.Add (tweener.onFinished, new EventDelegate.Callback (tweener.DestroyComponent), true);
			} else if (string.Compare (order [0], "alpha", true) == 0) {
				GameObject target = GetTargetObject (order [1]);
				int count = 2;
				UITweener.Method type = ParseMethod (order, ref count);
				float delay;
				if (Single.TryParse (order [count], out delay) == true) {
					count++;
				} else {
					Debug.LogError ("Script Error:[alpha.delay] scene_" + _num);
				}
				float time;
				if (Single.TryParse (order [count], out time) == true) {
					count++;
				} else {
					Debug.LogError (	"Script Error:[alpha.time] scene_" + _num);
				}
				float from;
				// Both the start and end alpha are required; missing ones are logged and the tween
				// still starts.
				if (Single.TryParse (order [count], out from) == true) {
					count++;
				} else {
					Debug.LogError (	"Script Error:[alpha.from] scene_" + _num);
				}
				float to;
				if (Single.TryParse (order [count], out to) == true) {
					count++;
				} else {
					Debug.LogError (	"Script Error:[alpha.to] scene_" + _num);
				}
				TweenAlphaExt tweener = TweenAlphaExt.Begin (target, time, from, to);
				tweener.delay = delay;
				tweener.method = type;
				tweener.ignoreTimeScale = false;
				EventDelegate.Add (tweener.onFinished, new EventDelegate.Callback (tweener.DestroyComponent), true);
			} else if (string.Compare (order [0], "shake", true) == 0) {
				GameObject target = GetTargetObject (order [1]);
				// Columns: target, delay, time, speed, then from and to as three values each; the
				// shake uses random offsets.
				float delay;
				if (Single.TryParse (order [2], out delay) == false) {
					Debug.LogError ("Script Error:[shake.delay] scene_" + _num);
				}
				float time;
				if (Single.TryParse (order [3], out time) == false) {
					Debug.LogError (	"Script Error:[shake.time] scene_" + _num);
				}
				float speed;
				if (Single.TryParse (order [4], out speed) == false) {
					Debug.LogError (	"Script Error:[shake.spd] scene_" + _num);
				}
				int count = 5;
				Vector3 from;
				if (ParseXYZ (order, ref count, out from) == false) {
					Debug.LogError (	"Script Error:[shake.from] scene_" + _num);
				}
				Vector3 to;
				if (ParseXYZ (order, ref count, out to) == false) {
					Debug.LogError (	"Script Error:[shake.to] scene_" + _num);
				}
				TweenShake tweener = TweenShake.Begin (target, time, speed, from, to, TweenShake.SHAKE_TYPE.RANDOM);
				tweener.delay = delay;
				tweener.ignoreTimeScale = false;
				EventDelegate.Add (tweener.onFinished, new EventDelegate.Callback (tweener.DestroyComponent), true);
			} else if (string.Compare (order [0], "wave", true) == 0) {
				GameObject target = GetTargetObject (order [1]);
				float delay;
				// Same columns as shake, but the motion uses the wave type.
				if (Single.TryParse (order [2], out delay) == false) {
					Debug.LogError ("Script Error:[wave.delay] scene_" + _num);
				}
				float time;
				if (Single.TryParse (order [3], out time) == false) {
					Debug.LogError (	"Script Error:[wave.time] scene_" + _num);
				}
				float speed;
				if (Single.TryParse (order [4], out speed) == false) {
					Debug.LogError (	"Script Error:[wave.spd] scene_" + _num);
				}
				int count = 5;
				Vector3 from;
				if (ParseXYZ (order, ref count, out from) == false) {
					Debug.LogError (	"Script Error:[wave.from] scene_" + _num);
				}
				Vector3 to;
				if (ParseXYZ (order, ref count, out to) == false) {
					Debug.LogError (	"Script Error:[wave.to] scene_" + _num);
				}
				TweenShake tweener = TweenShake.Begin (target, time, speed, from, to, TweenShake.SHAKE_TYPE.WAVE);
				tweener.delay = delay;
				tweener.ignoreTimeScale = false;
				EventDelegate.Add (tweener.onFinished, new EventDelegate.Callback (tweener.DestroyComponent), true);
			} else if (string.Compare (order [0], "fadein", true) == 0) {
				// Columns: delay, time, then a color from column 3, where an empty column gives
				// white. Delay and time use float.Parse, so they must be numbers. A delay of 999
				// waits for the text to finish.
				int count = 3;
				UnityEngine.Color color = ParseColor (order, ref count);
				SetFadeMask (StorySceneView.FADETYPE._IN, float.Parse (order [1]), float.Parse (order [2]), color);
			} else if (string.Compare (order [0], "fadeout", true) == 0) {
				int count = 3;
				UnityEngine.Color color = ParseColor (order, ref count);
				SetFadeMask (StorySceneView.FADETYPE._OUT, float.Parse (order [1]), float.Parse (order [2]), color);
			} else if (string.Compare (order [0], "wait", true) == 0) {
				// Advances after the given seconds. "notap" in column 2 keeps the continue mark
				// hidden and deferred fades pending for the rest of this scene.
				SetAutoSkip (float.Parse (order [1]));
				if (string.Compare (order [2], "notap", true) == 0) {
					m_bTapSkipEnable = false;
				}
			} else {
				// Rows with an empty first column, such as blank lines, are skipped without a
				// warning.
				if (order [0] != string.Empty) {
					Debug.LogWarning ("Script Warning: unknown command" + order [0]);
				}
			}
		}	

		// A scene with no text row closes the window; one with text adds this scene's log entry.
		if(isSetText == false)
		{
			CloseTextArea();
		}
		else
		{
			TextLogDataList.Add(ntld);
		}
	}

	/// <summary>
	/// Optional easing token. A match consumes the column; otherwise EaseInOut is returned and the
	/// column is left for the next field. Example: "move kyo 0 1 …" has no easing, so the 0 is read
	/// as the delay.
	/// </summary>
	private UITweener.Method ParseMethod(string[] _s, ref int _count)
	{
		if(string.Compare(_s[_count], "linear", true) == 0)
		{
			_count+=1;
			return UITweener.Method.Linear;
		}
		if(string.Compare(_s[_count], "easein", true) == 0)
		{
			_count+=1;
			return UITweener.Method.EaseIn;
		}
		if(string.Compare(_s[_count], "easeout", true) == 0)
		{
			_count+=1;
			return UITweener.Method.EaseOut;
		}
		if(string.Compare(_s[_count], "easeinout", true) == 0)
		{
			_count+=1;
			return UITweener.Method.EaseInOut;
		}
		if(string.Compare(_s[_count], "bouncein", true) == 0)
		{
			_count+=1;
			return UITweener.Method.BounceIn;
		}
		if(string.Compare(_s[_count], "bounceout", true) == 0)
		{
			_count+=1;
			return UITweener.Method.BounceOut;
		}
		return UITweener.Method.EaseInOut;
	}
	/// <summary>
	/// Named colors consume one column. An empty column gives white without consuming it. Otherwise
	/// three numbers are read as r, g, b (0–1, alpha 1) and consume three columns; on failure the
	/// result is white, an error is logged and nothing is consumed.
	/// </summary>
	private Color ParseColor(string[] _s, ref int _count)
	{
		Color ret;
		if(string.Compare(_s[_count], "black", true) == 0)
		{
			ret = Color.black;
			_count+=1;
		}
		else if(string.Compare(_s[_count], "blue", true) == 0)
		{
			ret = Color.blue;
			_count+=1;
		}
		else if(string.Compare(_s[_count], "red", true) == 0)
		{
			ret = Color.red;
			_count+=1;
		}
		else if(string.Compare(_s[_count], "yellow", true) == 0)
		{
			ret = Color.yellow;
			_count+=1;
		}
		else if(string.Compare(_s[_count], "green", true) == 0)
		{
			ret = Color.green;
			_count+=1;
		}
		else if(string.Compare(_s[_count], "grey", true) == 0 || string.Compare(_s[_count], "gray", true) == 0)
		{
			ret = Color.grey;
			_count+=1;
		}
		else if(string.Compare(_s[_count], "magenta", true) == 0)
		{
			ret = Color.magenta;
			_count+=1;
		}
		else if(string.Compare(_s[_count], "cyan", true) == 0)
		{
			ret = Color.cyan;
			_count+=1;
		}
		else if(string.Compare(_s[_count], "white", true) == 0)
		{
			ret = Color.white;
			_count+=1;
		}
		else if(_s[_count] == string.Empty)
		{
			ret = Color.white;
		}
		else
		{
			float r,g,b;
			if(Single.TryParse(_s[_count],out r) && Single.TryParse(_s[_count+1],out g) && Single.TryParse(_s[_count+2],out b))
			{
				ret = new Color(r, g, b, 1);
				_count += 3;
			}
			else
			{
				ret = Color.white;
				Debug.LogError("Script Error:[*.color]");
			}
		}
		return ret;
	}
	/// <summary>
	/// Fixed names are checked first. Then come character canvases, then gaze targets, which need
	/// the full "gaze_" key. Then effect instances, matched by their unrewritten name under the
	/// front, rear and bg layers in that order. Anything else logs and returns null.
	/// </summary>
	private GameObject GetTargetObject(string _name)
	{
		if(_name == "bg")
		{
			return GetBgFrontObject();
		}
		else if(_name == "text")
		{
			return TextAreaBase;
		}
		else if(_name == "frame")
		{
			return MemoirFrame;
		}
		else if(_name == "frameTB")
		{
			return MemoirFrameTB;
		}
		else if(_name == "frameLR")
		{
			return MemoirFrameLR;
		}
		else if(_name == "mask")
		{
			return FrontMask;
		}
		string changeName = _name.Replace("takuto", "kaito").Replace("amane", "jin");
		if(L2DCanvasList.ContainsKey(changeName) == true)
		{
			return L2DCanvasList[changeName].gameObject;
		}
		if(L2DGazeList.ContainsKey(changeName) == true)
		{
			return L2DGazeList[changeName].gameObject;
		}
		Transform t = EffectFront.transform.FindChild(_name);
		if(t != null)
		{
			return t.gameObject;
		}
		t = EffectRear.transform.FindChild(_name);
		if(t != null)
		{
			return t.gameObject;
		}
		t = EffectBg.transform.FindChild(_name);
		if(t != null)
		{
			return t.gameObject;
		}
		Debug.LogError("Script Error:[*.target] unknown target - " + _name);
		return null;
	}

	/// <summary>
	/// Update counts this down and then skips and advances; SkipScene and StopAutoSkip cancel it.
	/// </summary>
	public void SetAutoSkip(float _time)
	{
		auto_skip = true;
		auto_skip_time = _time;
	}

	public void StopAutoSkip()
	{
		auto_skip = false;
		auto_skip_time = 0f;
	}

	/// <summary>
	/// Stops all voices and SE and cancels a pending wait. BGM, tweens and effects keep running.
	/// </summary>
	public void SkipScene()
	{
		foreach (LAppModelTheatreBase l2dmodel in L2DCanvasList.Values) {
			l2dmodel.GetModel().StopVoice();
		}

		otherVoice.Stop();

		storySE.Stop();

		auto_skip = false;
		auto_skip_time = 0f;
	}

	public bool SetNextScene()
	{
		//次のシーンがあれば準備する
		scene_num++;
		// scene_num goes up even past the end, so isSceneAllEnd turns true. At the end, tap skip
		// is re-enabled, so isTapSkipEnable reports true after a final "notap" scene.
		if(scene_num < scene_max)
		{
			SetScene(scene_num);
			return true;
		}

		m_bTapSkipEnable = true;
		return false;
	}

	/// <summary>
	/// A model counts as soon as it reports a voice playing; otherVoice counts only in Playing
	/// status, not Prep.
	/// </summary>
	public bool isVoiceActive()
	{
		foreach (LAppModelTheatreBase obj in L2DCanvasList.Values) {
			if(obj.GetModel().isVoicePlaying() == true)
			{
				return true;
			}
		}

		if(otherVoice.status == CriAtomSource.Status.Playing)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only while the window is shown and the text is still animating.
	/// </summary>
	public bool isTextActive()
	{
		return TextAreaBase.activeSelf == true && TextAreaAnim.isFinished() == false;
	}

	/// <summary>
	/// Any tweener component under L2DPanel counts, enabled or not, because script tweens remove
	/// themselves when done. Backgrounds and the text window keep their tweeners, so for those only
	/// enabled ones count.
	/// </summary>
	public bool isAnimActive()
	{
		UITweener[] tweeners = null;

		tweeners = L2DPanel.GetComponentsInChildren<UITweener>();
		if(tweeners.Length > 0)
		{
			return true;
		}

		tweeners = BgFront.GetComponents<UITweener>();
		foreach (UITweener tweener in tweeners) {
			if(tweener.enabled == true)
			{
				return true;
			}
		}
		tweeners = BgRear.GetComponents<UITweener>();
		foreach (UITweener tweener in tweeners) {
			if(tweener.enabled == true)
			{
				return true;
			}
		}
		tweeners = TextAreaBase.GetComponents<UITweener>();
		foreach (UITweener tweener in tweeners) {
			if(tweener.enabled == true)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Effects without "_loop" in their name count as active for as long as they exist; looping
	/// effects never count.
	/// </summary>
	public bool isEffectActive()
	{
		foreach (Transform t in EffectFront.transform) {
			if(t.name.IndexOf("_loop") < 0)
			{
				return true;
			}
		}
		foreach (Transform t in EffectRear.transform) {
			if(t.name.IndexOf("_loop") < 0)
			{
				return true;
			}
		}
		foreach (Transform t in EffectBg.transform) {
			if(t.name.IndexOf("_loop") < 0)
			{
				return true;
			}
		}
		return false;
	}

	public bool isSceneAllEnd()
	{
		return scene_num >= scene_max;
	}

	/// <summary>
	/// Stops Update, drops the script so IsPreLoadFinshed reports false, and hides the text window
	/// and fade mask.
	/// </summary>
	public void Init()
	{
		start_scene = false;
		ScriptData = null;
		TextAreaBase.SetActive(false);
		FadeMask.SetActive(false);
	}

	/// <summary>
	/// Parsing, teardown and load queuing all happen immediately here, so the preload callbacks
	/// start before PreStartScene.
	/// </summary>
	public void SetScript(string _script, SCRIPTDATATYPE _type = SCRIPTDATATYPE._TSV)
	{
		ScriptData = _script;
		ScriptDataType = _type;
		InitSceneData();
	}

	/// <summary>
	/// Every pending callback must be ready and every canvas model initialized. This includes the
	/// canvases created during preload for charaL2D rows.
	/// </summary>
	public bool IsPreLoadFinshed()
	{
		if(ScriptData == null)
		{
			return false;
		}
		foreach (TextureAssetCallBack tac in BgTexCbList.Values) {
			if(tac.IsReady == false)
			{
				return false;
			}
		}
		foreach (TextureAdxCallBack tac in BgTexAdxCbList.Values) {
			if(tac.IsReady == false)
			{
				return false;
			}
		}
		foreach (AssetBundleAdxCallBack asac in EffAssetAdxCbList.Values) {
			if(asac.IsReady == false)
			{
				return false;
			}
		}
		foreach (TextureAssetCallBack tac in CharaTexCbList) {
			if(tac.IsReady == false)
			{
				return false;
			}
		}
		foreach(LAppModelTheatreBase model in L2DCanvasList.Values)
		{
			if(model.GetModel().isInitialized() == false)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Ready results are moved into BgTexture and EffectPrefab, and each pending list is then
	/// cleared whether or not all its items were ready. An effect keeps its bundle's main asset,
	/// and the bundle is unloaded with false, which leaves the loaded objects alive.
	/// </summary>
	public void SetPreLoadData()
	{
		foreach (TextureAssetCallBack tac in BgTexCbList.Values) {
			if(tac.IsReady == true)
			{
				BgTexture.Add(tac.AssetName, tac.GetUITexture());
			}
		}
		BgTexCbList.Clear();
		foreach (TextureAdxCallBack tac in BgTexAdxCbList.Values) {
			if(tac.IsReady == true)
			{
				BgTexture.Add(tac.AssetName, tac.GetUITexture());
			}
		}
		BgTexAdxCbList.Clear();
		foreach (AssetBundleAdxCallBack asac in EffAssetAdxCbList.Values) {
			if(asac.IsReady == true)
			{
				GameObject obj = (GameObject)asac.GetAssetBundle().mainAsset;
				EffectPrefab.Add(asac.AssetName, obj);
				asac.GetAssetBundle().Unload(false);
			}
		}
		EffAssetAdxCbList.Clear();
	}

	/// <summary>
	/// Parses the script, tears down the previous script's objects and audio, and hides the frames.
	/// It then scans every row of every scene to queue loads, and finally resets the background
	/// layers and the scene index.
	/// </summary>
	private void InitSceneData()
	{
		if(ScriptDataType == SCRIPTDATATYPE._TSV)
		{
			ParseTSV (ScriptData);
		}
		else
		{
			ParseCSV (ScriptData);
		}

		foreach (GameObject tex in tmpTexList) {
			Destroy(tex);
		}
		tmpTexList.Clear();

		BgTexCbList.Clear();
		BgTexAdxCbList.Clear();
		CharaTexCbList.Clear();

		foreach (LAppModelTheatreBase model in L2DCanvasList.Values) {
			// Canvases are removed at once rather than at the end of the frame, as Destroy would
			// do, before the charaL2D scan below creates new ones.
			DestroyImmediate(model.gameObject);
		}
		L2DCanvasList.Clear();

		foreach (L2DGazeTarget name in L2DGazeList.Values) {
			Destroy(name.gameObject);
		}
		L2DGazeList.Clear();

		foreach (Transform t in EffectFront.transform) {
			Destroy(t.gameObject);
		}
		foreach (Transform t in EffectRear.transform) {
			Destroy(t.gameObject);
		}
		foreach (Transform t in EffectBg.transform) {
			Destroy(t.gameObject);
		}

		storySE.Stop();
		SetBgmStop();

		MemoirFrame.SetActive(false);
		MemoirFrameTB.SetActive(false);
		MemoirFrameLR.SetActive(false);

		foreach (List <string[]> list in SceneData) {
			foreach (string[] element in list) {
				if(string.Compare(element [0], "bg", true) == 0)
				{
					string bgname = element [1];
					// Textures already loaded or already pending are skipped, so a background used
					// in many scenes is requested once.
					if(BgTexture.ContainsKey(bgname) == false && BgTexCbList.ContainsKey(bgname) == false && BgTexAdxCbList.ContainsKey(bgname) == false)
					{
						// "card_" backgrounds load through TextureAssetCallBack with a chroma
						// shader. Others load through TextureAdxCallBack from
						// "drama/BG/<name>.jpg".
						if(bgname.IndexOf("card_") >= 0)
						{
							GameObject obj = new GameObject("tmptex");
							UITexture tex = obj.AddComponent<UITexture>();
							obj.transform.parent = this.transform;
							obj.SetActive(false);
							tmpTexList.Add(obj);
							tex.shader = Shader.Find("Unlit/ChromaPack Opaque");

							TextureAssetCallBack tac = null;
							tac = new TextureAssetCallBack(ref tex, bgname, null);
							BgTexCbList.Add(bgname, tac);
						}
						else
						{
							GameObject obj = new GameObject("tmptex");
							UITexture tex = obj.AddComponent<UITexture>();
							obj.transform.parent = this.transform;
							obj.SetActive(false);
							tmpTexList.Add(obj);

							TextureAdxCallBack tac = null;
							tac = new TextureAdxCallBack(ref tex, bgname, "drama/BG/" + bgname +".jpg", null);
							BgTexAdxCbList.Add(bgname, tac);
						}
					}
				}
				else if(string.Compare(element [0], "vo", true) == 0)
				{
					// Sheets not already registered are added. Names containing "Drama" load from
					// "drama/voice/" through the file manager's binder, and other names except
					// "CommonSE" load as local acb/awb files.
					if(string.Compare(element [2], "text", true) != 0)
					{
						if(CriAtom.GetCueSheet(element [2]) == null)
						{
							if(element [2].IndexOf("Drama") >= 0)
							{
								CriAtom.AddCueSheet(element [2], "drama/voice/" + element [2] +".acb", "drama/voice/" + element [2] +".awb", AdxFileManager.GetInstance(true).GetBinder());
							}
							else if(string.Compare(element [2], "CommonSE", true) != 0)
							{
								Utility.CriAtomAddCueSheetByLocal(element [2], element [2] +".acb", element [2] +".awb", null);
							}
						}
					}
				}
				else if(string.Compare(element [0], "se", true) == 0)
				{
					// Follows the vo rules, except that it does not first check whether the cue
					// sheet is already registered.
					if(element [1].IndexOf("Drama") >= 0)
					{
						CriAtom.AddCueSheet(element [1], "drama/voice/" + element [1] +".acb", "drama/voice/" + element [1] +".awb", AdxFileManager.GetInstance(true).GetBinder());
					}
					else if(string.Compare (element [1], "CommonSE", true) != 0)
					{
						Utility.CriAtomAddCueSheetByLocal(element [1], element [1] +".acb", element [1] +".awb", null);
					}
				}
				else if(string.Compare(element [0], "bgm", true) == 0)
				{
					// Only "play" rows register sheets, and the sheet name excluded from local
					// loading here is "BGM", not "CommonSE".
					if(string.Compare(element [1], "play", true) == 0){
						if(CriAtom.GetCueSheet(element [2]) == null)
						{
							if(element [2].IndexOf("Drama") >= 0)
							{
								CriAtom.AddCueSheet(element [2], "drama/voice/" + element [2] +".acb", "drama/voice/" + element [2] +".awb", AdxFileManager.GetInstance(true).GetBinder());
							}
							else if(string.Compare (element [2], "BGM", true) != 0)
							{
								Utility.CriAtomAddCueSheetByLocal(element [2], element [2] +".acb", element [2] +".awb", null);
							}
						}
					}
				}
				else if(string.Compare(element [0], "effect", true) == 0)
				{
					string name = element [1];
					// Frame and mask names are built-in objects, not bundles; any other effect
					// name gets one bundle load from "drama/effect/Android/<name>.unity3d".
					if(name != "frame" && name != "frameTB" && name != "frameLR" && name != "mask")
					{
						if(EffectPrefab.ContainsKey(name) == false && EffAssetAdxCbList.ContainsKey(name) == false)
						{
							AssetBundle ab = new AssetBundle();
							AssetBundleAdxCallBack asac = null;
							asac = new AssetBundleAdxCallBack(ref ab, name, "drama/effect/Android/" + name +".unity3d", null);
							EffAssetAdxCbList.Add(name, asac);
						}
					}
				}
				else if(string.Compare(element [0], "charaL2D", true) == 0)
				{
					string name = element [1].Replace("takuto", "kaito").Replace("amane", "jin");
					if(L2DCanvasList.ContainsKey(name) == false)
					{
						// Creates the canvas off-screen at x −1200 with idle pose and normal face,
						// so the model loads during preload and IsPreLoadFinshed waits for it.
						SetLive2DParam(name, "idle", "normal", new Vector3(-1200f, 0f, 0f), 1f, null);
					}
				}
				else if(string.Compare(element [0], "chara", true) == 0)
				{
					// Every chara row queues its own texture callback, even for a repeated name.
					// Only its readiness is used, through IsPreLoadFinshed.
					string name = element [1].Replace("takuto", "kaito").Replace("amane", "jin");
					GameObject obj = new GameObject("tmptex");
					UITexture tex = obj.AddComponent<UITexture>();
					obj.transform.parent = this.transform;
					obj.SetActive(false);
					tmpTexList.Add(obj);
					TextureAssetCallBack tac = null;
					tac = new TextureAssetCallBack(ref tex, name, null);

					CharaTexCbList.Add(tac);
				}
			}
		}

		//表示物リセット
		BgFlip = true;
		// With BgFlip true, the next background goes to BgFront.
		BgFront.SetActive(false);
		BgRear.SetActive(false);

		//シーン初期化
		scene_num = 0;
	}

	private void PresetFirstScene()
	{
		//BGだけ初期化しとく
		foreach (string[] element in SceneData[0]) {
			// Only bg rows of scene 0 are applied, without a fade, so the background is visible
			// before StartScene. StartScene then runs those rows again with a fade onto the other
			// layer. SceneData must not be empty.
			if(string.Compare(element [0], "bg", true) == 0)
			{
				Vector2 pos;
				if (string.Compare (element [2], "C", true) == 0) {
					pos = new Vector2 (0, 0);
				} else if (string.Compare (element [2], "L", true) == 0) {
					pos = new Vector2 (4096, 0);
				} else if (string.Compare (element [2], "R", true) == 0) {
					pos = new Vector2 (-4096, 0);
				} else {
					float x, y;
					if (Single.TryParse (element [2], out x) == true && Single.TryParse (element [3], out y) == true) {
						pos = new Vector2 (x, y);
					} else {
						pos = new Vector2 (0, 0);
					}
				}
				SetBgTexture (element [1], pos, false);
			}
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using live2d;
using live2d.framework;

/// <summary>
/// The game's Live2D model. Loads a model from Resources "Live2D/&lt;name&gt;/&lt;name&gt;.model"
/// (the Cubism model setting JSON and the files it names), plays motion groups and expressions,
/// looks at a point, breathes, moves its mouth with the voice or text, and every frame applies
/// on top of the motion the parameter and part values the story scripts set.
/// </summary>
public class LAppModelTheatre : L2DBaseModel
{
	/// <summary>
	/// How a script parameter value is applied; DEL removes the parameter's override.
	/// </summary>
	public enum PARAM_TYPE
	{
		SET,
		ADD,
		MUL,
		DEL,
	}

	private const int PRIORITY_NORMAL = 2;
	private const int MOTION_FADE_MS = 500;
	private const float FADE_TIME = 0.5f;
	private const float BREATH_CYCLE = 3.2f;

	private const string PARAM_ANGLE_X = "PARAM_ANGLE_X";
	private const string PARAM_ANGLE_Y = "PARAM_ANGLE_Y";
	private const string PARAM_ANGLE_Z = "PARAM_ANGLE_Z";
	private const string PARAM_BODY_ANGLE_X = "PARAM_BODY_ANGLE_X";
	private const string PARAM_BODY_ANGLE_Y = "PARAM_BODY_ANGLE_Y";
	private const string PARAM_BODY_ANGLE_Z = "PARAM_BODY_ANGLE_Z";
	private const string PARAM_EYE_BALL_X = "PARAM_EYE_BALL_X";
	private const string PARAM_EYE_BALL_Y = "PARAM_EYE_BALL_Y";
	private const string PARAM_BREATH = "PARAM_BREATH";
	private const string PARAM_MOUTH_OPEN_Y = "PARAM_MOUTH_OPEN_Y";
	private const string PARAM_CHEEK = "PARAM_CHEEK";

	/// <summary>
	/// Mouth opening per unit of lip sync value (the voice's own bias).
	/// </summary>
	public float lipsyncBias = 1f;

	/// <summary>
	/// Breathing strength; 0 stops it.
	/// </summary>
	public float bressBias = 1f;

	/// <summary>
	/// Blush value; below 0 the motion's own value is kept.
	/// </summary>
	public float cheekParam = -1f;

	private string m_dir;
	private Live2DModelUnity m_unityModel;
	private Dictionary<string, List<AMotion>> m_motionGroup = new Dictionary<string, List<AMotion>>();
	private Dictionary<string, AMotion> m_expression = new Dictionary<string, AMotion>();
	// Voice cue of a motion, from the "sound" of its entry.
	private Dictionary<AMotion, string> m_motionSound = new Dictionary<AMotion, string>();

	// Script values, applied after the motion every frame.
	private Dictionary<string, KeyValuePair<PARAM_TYPE, float>> m_paramValueList = new Dictionary<string, KeyValuePair<PARAM_TYPE, float>>();
	private Dictionary<string, float> m_partsOpacityList = new Dictionary<string, float>();
	private Vector2 m_bodyAngle = Vector2.zero;
	private Vector3 m_faceAngle = Vector3.zero;

	private bool m_isTextLipSync = false;
	private Vector2 m_lookTarget = Vector2.zero;
	private Vector2 m_look = Vector2.zero;
	private float m_alpha = 1f;
	private float m_alphaTarget = 1f;
	private float m_time = 0f;

	private CriAtomSource m_voice;

	public LAppModelTheatre(CriAtomSource voice_)
	{
		m_voice = voice_;
	}

	//--------------------------------------------------------------------
	// 読み込み

	/// <summary>
	/// Loads the model setting "dir_ + name_ + .model" and the files it lists. When texture_ is
	/// given it replaces texture 0 (a card cut shows a card picture on the common model).
	/// </summary>
	public bool Load(string dir_, string name_, Texture2D texture_)
	{
		m_dir = dir_;
		TextAsset settingText = Resources.Load(m_dir + name_ + ".model") as TextAsset;
		if (settingText == null)
		{
			Debug.LogError("LAppModelTheatre: no model " + m_dir + name_);
			return false;
		}
		Hashtable setting = Dorbetor.NewJSON.JsonDecode(settingText.text) as Hashtable;

		m_unityModel = Live2DModelUnity.loadModel(LoadBytes((string)setting["model"]));
		ArrayList textures = (ArrayList)setting["textures"];
		for (int i = 0; i < textures.Count; i++)
		{
			Texture2D tex = (i == 0 && texture_ != null) ? texture_ : Resources.Load<Texture2D>(ResourcePath((string)textures[i]));
			m_unityModel.setTexture(i, tex);
		}
		live2DModel = m_unityModel;
		modelMatrix = new L2DModelMatrix(live2DModel.getCanvasWidth(), live2DModel.getCanvasHeight());

		Hashtable motions = setting["motions"] as Hashtable;
		if (motions != null)
		{
			foreach (DictionaryEntry group in motions)
			{
				List<AMotion> list = new List<AMotion>();
				foreach (Hashtable entry in (ArrayList)group.Value)
				{
					AMotion motion = Live2DMotion.loadMotion(LoadBytes((string)entry["file"]));
					motion.setFadeIn(MOTION_FADE_MS);
					motion.setFadeOut(MOTION_FADE_MS);
					if (entry["sound"] != null)
					{
						m_motionSound[motion] = (string)entry["sound"];
					}
					list.Add(motion);
				}
				m_motionGroup[(string)group.Key] = list;
			}
		}

		ArrayList expressions = setting["expressions"] as ArrayList;
		if (expressions != null)
		{
			foreach (Hashtable entry in expressions)
			{
				m_expression[(string)entry["name"]] = L2DExpressionMotion.loadJson(LoadBytes((string)entry["file"]));
			}
		}

		if (setting["physics"] != null)
		{
			physics = L2DPhysics.load(LoadBytes((string)setting["physics"]));
		}
		if (setting["pose"] != null)
		{
			pose = L2DPose.load(LoadBytes((string)setting["pose"]));
		}
		eyeBlink = new L2DEyeBlink();

		initialized = true;
		return true;
	}

	/// <summary>
	/// A resource path drops the file's last extension, e.g. "motions/idle.mtn" is the TextAsset
	/// "motions/idle.mtn.bytes".
	/// </summary>
	private string ResourcePath(string file_)
	{
		int dot = file_.LastIndexOf('.');
		return m_dir + (dot > file_.LastIndexOf('/') ? file_.Substring(0, dot) : file_);
	}

	private byte[] LoadBytes(string file_)
	{
		TextAsset asset = Resources.Load(file_.EndsWith(".json") ? ResourcePath(file_) : m_dir + file_) as TextAsset;
		return asset.bytes;
	}

	//--------------------------------------------------------------------
	// モーション・表情

	/// <summary>
	/// Starts a motion of the group at random, with its voice if it has one; an unknown group keeps
	/// the current motion.
	/// </summary>
	public void StartMotionGroup(string group_)
	{
		List<AMotion> list;
		if (!m_motionGroup.TryGetValue(group_, out list) || list.Count == 0)
		{
			Debug.LogWarning("LAppModelTheatre: no motion group " + group_);
			return;
		}
		AMotion motion = list[Random.Range(0, list.Count)];
		mainMotionManager.startMotionPrio(motion, PRIORITY_NORMAL);
		string sound;
		if (m_motionSound.TryGetValue(motion, out sound))
		{
			PlayLipSyncVoice(AdxSoundManager.CueSheetName[(int)AdxSoundManager.CueSheetType.VOICE], sound, 1f);
		}
	}

	public bool IsMotionFinished()
	{
		return mainMotionManager.isFinished();
	}

	public void SetExpression(string name_)
	{
		AMotion expression;
		if (!m_expression.TryGetValue(name_, out expression))
		{
			Debug.LogWarning("LAppModelTheatre: no expression " + name_);
			return;
		}
		expressionManager.startMotion(expression, false);
	}

	//--------------------------------------------------------------------
	// スクリプトからの指定

	public void SetParamValueList(string name_, PARAM_TYPE type_, float value_)
	{
		if (type_ == PARAM_TYPE.DEL)
		{
			m_paramValueList.Remove(name_);
			return;
		}
		m_paramValueList[name_] = new KeyValuePair<PARAM_TYPE, float>(type_, value_);
	}

	public void SetPartsOpacityList(string name_, float opacity_)
	{
		m_partsOpacityList[name_] = opacity_;
	}

	public void SetBodyAngle(float x_, float y_)
	{
		m_bodyAngle = new Vector2(x_, y_);
	}

	public void SetFaceAngle(float x_, float y_, float z_)
	{
		m_faceAngle = new Vector3(x_, y_, z_);
	}

	/// <summary>
	/// Layout keys as in the model setting: width, height, x, y, center_x, center_y, ...
	/// </summary>
	public void SetModelLayout(Dictionary<string, float> layout_)
	{
		modelMatrix.setupLayout(layout_);
	}

	public void SetFadeIn()
	{
		m_alpha = 0f;
		m_alphaTarget = 1f;
	}

	public void SetFadeOut()
	{
		m_alphaTarget = 0f;
	}

	public void SetFadeNone()
	{
		m_alpha = 1f;
		m_alphaTarget = 1f;
	}

	/// <summary>
	/// Looks at a screen point, in pixels.
	/// </summary>
	public void SetLookAtScreen(float x_, float y_)
	{
		m_lookTarget = new Vector2(Mathf.Clamp(x_ / Screen.width * 2f - 1f, -1f, 1f), Mathf.Clamp(y_ / Screen.height * 2f - 1f, -1f, 1f));
	}

	/// <summary>
	/// Looks straight ahead.
	/// </summary>
	public void SetLookAtScreen()
	{
		m_lookTarget = Vector2.zero;
	}

	/// <summary>
	/// While on, the mouth follows the lip sync value the text display sets.
	/// </summary>
	public void setTextLipSync(bool flag_)
	{
		m_isTextLipSync = flag_;
	}

	//--------------------------------------------------------------------
	// ボイス

	public void SetVoice(string cueSheet_, string cueName_, float volume_)
	{
		m_voice.cueSheet = cueSheet_;
		m_voice.cueName = cueName_;
		m_voice.volume = volume_;
	}

	public void PlayVoice()
	{
		m_voice.Play();
	}

	/// <summary>
	/// Plays a voice with the mouth following it from closed.
	/// </summary>
	public void PlayLipSyncVoice(string cueSheet_, string cueName_, float volume_)
	{
		SetVoice(cueSheet_, cueName_, volume_);
		setLipSync(true);
		setLipSyncValue(0f);
		PlayVoice();
	}

	public void StopVoice()
	{
		m_voice.Stop();
	}

	public bool isVoicePlaying()
	{
		return m_voice.status == CriAtomSource.Status.Prep || m_voice.status == CriAtomSource.Status.Playing;
	}

	//--------------------------------------------------------------------
	// 更新・描画

	public void Update(float deltaTime_)
	{
		if (!isInitialized())
		{
			return;
		}
		m_time += deltaTime_;

		live2DModel.loadParam();
		bool update = mainMotionManager.updateParam(live2DModel);
		// Blinking only while no motion drives the eyes.
		if (!update)
		{
			eyeBlink.updateParam(live2DModel);
		}
		live2DModel.saveParam();
		expressionManager.updateParam(live2DModel);

		// Look-at point, eased.
		m_look += (m_lookTarget - m_look) * Mathf.Min(1f, deltaTime_ * 6f);
		live2DModel.addToParamFloat(PARAM_ANGLE_X, m_look.x * 30f + m_faceAngle.x, 1f);
		live2DModel.addToParamFloat(PARAM_ANGLE_Y, m_look.y * 30f + m_faceAngle.y, 1f);
		live2DModel.addToParamFloat(PARAM_ANGLE_Z, m_look.x * m_look.y * -30f + m_faceAngle.z + accelX * 90f, 1f);
		live2DModel.addToParamFloat(PARAM_BODY_ANGLE_X, m_look.x * 10f + m_bodyAngle.x, 1f);
		live2DModel.addToParamFloat(PARAM_BODY_ANGLE_Y, m_bodyAngle.y, 1f);
		live2DModel.addToParamFloat(PARAM_BODY_ANGLE_Z, accelX * 10f, 1f);
		live2DModel.addToParamFloat(PARAM_EYE_BALL_X, m_look.x, 1f);
		live2DModel.addToParamFloat(PARAM_EYE_BALL_Y, m_look.y, 1f);

		live2DModel.setParamFloat(PARAM_BREATH, (0.5f + 0.5f * Mathf.Sin(m_time * 2f * Mathf.PI / BREATH_CYCLE)) * bressBias, 1f);

		if (lipSync || m_isTextLipSync)
		{
			live2DModel.setParamFloat(PARAM_MOUTH_OPEN_Y, lipSyncValue, 0.8f);
		}
		if (cheekParam >= 0f)
		{
			live2DModel.setParamFloat(PARAM_CHEEK, cheekParam, 1f);
		}

		foreach (KeyValuePair<string, KeyValuePair<PARAM_TYPE, float>> param in m_paramValueList)
		{
			switch (param.Value.Key)
			{
			case PARAM_TYPE.SET:
				live2DModel.setParamFloat(param.Key, param.Value.Value, 1f);
				break;
			case PARAM_TYPE.ADD:
				live2DModel.addToParamFloat(param.Key, param.Value.Value, 1f);
				break;
			case PARAM_TYPE.MUL:
				live2DModel.multParamFloat(param.Key, param.Value.Value, 1f);
				break;
			}
		}

		if (physics != null)
		{
			physics.updateParam(live2DModel);
		}
		if (pose != null)
		{
			pose.updateParam(live2DModel);
		}
		foreach (KeyValuePair<string, float> parts in m_partsOpacityList)
		{
			live2DModel.setPartsOpacity(parts.Key, parts.Value);
		}

		m_alpha = Mathf.MoveTowards(m_alpha, m_alphaTarget, deltaTime_ / FADE_TIME);
		live2DModel.update();
	}

	public void Draw(Matrix4x4 localToWorld_)
	{
		// Faded out models are not drawn.
		if (!isInitialized() || m_alpha <= 0f)
		{
			return;
		}
		m_unityModel.setMatrix(localToWorld_ * modelMatrix.getMatrix());
		m_unityModel.draw();
	}

	public void Dispose()
	{
		StopVoice();
		if (m_unityModel != null)
		{
			m_unityModel.releaseModel();
		}
		m_unityModel = null;
		live2DModel = null;
		initialized = false;
	}
}

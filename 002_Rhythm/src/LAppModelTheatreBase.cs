using UnityEngine;
using live2d;

/// <summary>
/// Live2D canvas: the object that holds, updates and draws one LAppModelTheatre. A model is a
/// character's own model (SetModel) or a card cut, a card picture on the common card model
/// (SetCardCut). The voice plays from a CriAtomSource on this object.
/// </summary>
public class LAppModelTheatreBase : MonoBehaviour
{
	private const string RESOURCE_DIR = "Live2D/";
	private const string CARD_CUT_MODEL = "cardcut";
	private const string PROF_MOTION_GROUP = "prof";

	private static bool s_isLive2DInit = false;

	private LAppModelTheatre m_model = null;

	private CriAtomSource m_voice = null;

	/// <summary>
	/// True from PlayProfAnimation until its motion and voice have ended.
	/// </summary>
	private bool m_isPlayProf = false;

	public LAppModelTheatre GetModel()
	{
		return m_model;
	}

	public bool isInitialized()
	{
		return m_model != null && m_model.isInitialized();
	}

	/// <summary>
	/// Loads the model of the character name_ ("kyo", "iori", ...) in place of the current one.
	/// </summary>
	public void SetModel(string name_)
	{
		CreateModel();
		m_model.Load(RESOURCE_DIR + name_ + "/", name_, null);
	}

	/// <summary>
	/// Shows the card picture name_ on the common card model.
	/// </summary>
	public void SetCardCut(string name_)
	{
		CreateModel();
		LAppModelTheatre model = m_model;
		// The card picture comes from its asset bundle; the model counts as loaded once it is on.
		AssetbundleLoader.getInstance(false).Load(name_, (obj_) => {
			// A newer model may have replaced this one while the picture loaded.
			if (model == m_model)
			{
				model.Load(RESOURCE_DIR + CARD_CUT_MODEL + "/", CARD_CUT_MODEL, obj_ as Texture2D);
			}
		});
	}

	public void ModelDispose()
	{
		if (m_model != null)
		{
			m_model.Dispose();
		}
		m_model = null;
		m_isPlayProf = false;
	}

	/// <summary>
	/// The profile animation can start once the model is loaded and no profile animation runs.
	/// </summary>
	public bool CanPlayProfAnimation()
	{
		return isInitialized() && !m_isPlayProf;
	}

	public void PlayProfAnimation()
	{
		m_model.StartMotionGroup(PROF_MOTION_GROUP);
		m_isPlayProf = true;
	}

	/// <summary>
	/// Plays a voice with the mouth following it; lipsyncBias_ is how far the mouth opens.
	/// </summary>
	public void SetVoice(string cueSheet_, string cueName_, float volume_, float lipsyncBias_)
	{
		m_model.lipsyncBias = lipsyncBias_;
		m_model.PlayLipSyncVoice(cueSheet_, cueName_, volume_);
	}

	private void CreateModel()
	{
		if (!s_isLive2DInit)
		{
			Live2D.init();
			s_isLive2DInit = true;
		}
		if (m_voice == null)
		{
			m_voice = base.gameObject.AddComponent<CriAtomSource>();
		}
		ModelDispose();
		m_model = new LAppModelTheatre(m_voice);
	}

	private void Update()
	{
		if (m_model == null)
		{
			return;
		}
		m_model.Update(Time.deltaTime);
		if (m_isPlayProf && m_model.IsMotionFinished() && !m_model.isVoicePlaying())
		{
			m_isPlayProf = false;
		}
	}

	private void OnRenderObject()
	{
		if (m_model != null)
		{
			m_model.Draw(base.transform.localToWorldMatrix);
		}
	}

	private void OnDestroy()
	{
		ModelDispose();
	}
}

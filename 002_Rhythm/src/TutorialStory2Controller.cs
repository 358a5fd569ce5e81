/*
 * Awake loads the text, starts the story script with the menu button off and fades in at once.
 * When the story ends, the finish-story and tutorial-step requests are sent and a fade-out starts.
 * Update loads the next scene only after the fade has ended and no request is pending.
 */
using UnityEngine;

/// <summary>
/// TutorialStory2画面のコントローラ管理
/// チュートリアルの次のストーリーを再生し、終わったらキャスト選択へ進む
/// </summary>
public class TutorialStory2Controller : MonoBehaviour
{
	//======================================================================
	// variables
	//======================================================================
	// components
	public FadeCtrl						m_fadeFillter;		// フェードコントローラ
	public StorySceneMain				m_storySceneMain;	// ストーリー再生

	/// <summary>
	/// Set when the fade-out ends and cleared in Update just before a scene loads.
	/// </summary>
	private bool						m_isFinished;		// ストーリー終了、通信待ち

	//======================================================================
	// mono_behaviour
	//======================================================================
	private void Awake()
	{
		Boot.DebugInit( false );

		// text_resource
		Singleton<TextResourceManager>.GetInstance().Load();

		m_storySceneMain.gameObject.SetActive(true);
		m_storySceneMain.EnableMenuBtn(false);
		m_storySceneMain.SetSceneEndCallback(OnFinishedDrama);
		m_storySceneMain.LoadScript("md_0102");
		m_fadeFillter.In(null, 0.0f);
	}

	public void OnFinishedDrama()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(DramaData.STORY_TYPE.MAIN, 102, false, true, false, true);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN004, false, true, false);

		m_fadeFillter.Out(OnFinishedFadeOut);
	}

	public void OnFinishedFadeOut()
	{
		m_isFinished = true;
	}

	private void Update()
	{
		// 通信が終わってからキャスト選択へ(TitleのMAIN004と同じ選び方)
		if (!m_isFinished || MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
			return;
		}
		// Cleared first so the scene load is not started again on later frames while it runs.
		m_isFinished = false;
		// A non-empty cardStock picks the gacha scene; a null or empty one picks the select scene.
		if (Singleton<UserStatus>.GetInstance().cardStock != null && Singleton<UserStatus>.GetInstance().cardStock.Count > 0) {
			Application.LoadLevel("TutorialCastGachaOnly");
		}
		else {
			Application.LoadLevel("TutorialCastSelectOnly");
		}
	}
}

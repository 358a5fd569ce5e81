/*
 * Plays a new-card scene before the main scene. If a card was set through SetNewbieCard before
 * Start, a copy of the scene prefab is created, given the card and this object as its callback,
 * started and faded in. When the story finishes, the copy is destroyed and, after a white
 * fade-out, this object hides and the main scene is shown and faded in.
 */
using UnityEngine;

public class EventAllTopCardNewbieMain : SystemCtrlBase, CardNewbieSceneInterface
{
	public CardNewbieScene cardNewbieScenePrefab;
	private CardNewbieScene m_cardNewbieScene;
	CardData m_cardNewbie;

	public EventAllTopCardNewbieMain()
	{
	}

	public void SetNewbieCard(CardData data_)
	{
		m_cardNewbie = data_;
	}

	void Start()
	{
		if (m_cardNewbie != null)
		{
			SettingCardNewbie();
			BeginGuardFadeIn(0.2f, Color.white, null);
		}
	}

	void SettingCardNewbie()
	{
		GameObject obj = (GameObject)Instantiate(cardNewbieScenePrefab.gameObject);
		m_cardNewbieScene = obj.GetSafeComponent<CardNewbieScene>();
		m_cardNewbieScene.transform.parent = cardNewbieScenePrefab.transform.parent;
		m_cardNewbieScene.transform.localPosition = Vector3.zero;
		m_cardNewbieScene.transform.localScale = Vector3.one;
		m_cardNewbieScene.name = "CardNewbieScene";

		m_cardNewbieScene.Init(m_cardNewbie);
		m_cardNewbieScene.SetCardNewbieSceneInterface(this);
		m_cardNewbieScene.CallStartScene();

		m_cardNewbieScene.gameObject.SetActive(true);
	}

	public void OnStorySceneStart()
	{
	}

	public void OnStorySceneFinish()
	{
		Destroy(m_cardNewbieScene.gameObject);

		BeginGuardFadeOut(0.2f, Color.white, OnFinishedFadeToSceneMain);
	}

	void OnFinishedFadeToSceneMain()
	{
		this.gameObject.SetActive(false);
		this.SceneMain.gameObject.SetActive(true);
		BeginGuardFadeIn(0.2f, Color.white, null);
	}
}

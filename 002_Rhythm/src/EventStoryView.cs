/*
 * Plays the event story chosen by EventStoryViewController's static StoryType and StoryID. Awake
 * loads the script and, on a first read, attaches reward data. When the story ends, the finish is
 * reported, the screen fades out, and the controller is asked to switch to FINISH, which it
 * applies in its own Update.
 */
using UnityEngine;

public class EventStoryView : MonoBehaviour
{
    public EventStoryViewController m_controller;
    private FadeCtrl m_fadeFillter;

    private StorySceneMain m_storySceneMain;

    private void Awake()
    {
        // This relies on the controller's Awake having already assigned its fade control.
        this.m_fadeFillter = this.m_controller.GetFadeCtrl();

        this.m_storySceneMain = this.transform.SafeFind("StoryScenePrefab").GetSafeComponent<StorySceneMain>();
        this.m_storySceneMain.gameObject.SetActive(true);
        this.m_storySceneMain.EnableMenuBtn(true);

        this.m_storySceneMain.SetSceneEndCallback(this.OnFinishedFirstDrama);
        this.m_storySceneMain.LoadScript(DramaData.GetScriptFileName(EventStoryViewController.StoryType, EventStoryViewController.StoryID));

        // Set Reward Data
        OrderData.DramaStartData firstEventAsset = Singleton<UserStatus>.GetInstance().orderDramaStart;
        // Rewards are attached only when start-order data exists and its readNum is below 1,
        // meaning the story has not been read before.
        if (firstEventAsset != null && firstEventAsset.readNum < 1)
        {
            m_storySceneMain.SetRewardData(Singleton<UserStatus>.GetInstance().orderDramaStart.asset);
        }
    }

    public void OnFinishedFirstDrama()
    {
        RequestManager.GetInstance().RequestOrderFinishStory(EventStoryViewController.StoryType, EventStoryViewController.StoryID);
        // The finish request is sent before the fade starts; OnFinishedFadeOutEndDrama runs once
        // the fade completes.
        this.m_fadeFillter.Out(this.OnFinishedFadeOutEndDrama);
    }

    public void OnFinishedFadeOutEndDrama()
    {
        this.m_storySceneMain.gameObject.SetActive(false);
        // Setting SceneMode only queues FINISH; the controller chooses the exit scene later, in
        // UpdateSceneMode.
        this.m_controller.SceneMode = EventStoryViewController.SCENE_MODE.FINISH;
    }

    private void Update()
    {
    }
}

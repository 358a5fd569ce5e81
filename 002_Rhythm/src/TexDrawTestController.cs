/*
 * Scene controller that requests the player's basic data and state during boot, then, once the
 * scene request phase has finished, initialises button handling and starts the scene main. Each
 * scene update only ticks the shared YmCmnLib instance and returns false.
 */
using UnityEngine;

public class TexDrawTestController : SceneCtrlBase
{
    protected override void OnInitBoot()
    {
    }

    protected override void OnRequestBoot()
    {
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
    }

    protected override void OnFinishedRequestBoot()
    {
    }

    protected override void OnInitScene()
    {
    }

    protected override void OnRequestScene()
    {
    }

    protected override void OnFinishedRequestScene()
    {
        AllBtnControllSystem.Init();
        this.StartSceneMain();
    }

    protected override bool OnUpdateScene()
    {
        Singleton<YmCmnLib>.GetInstance().Update();

        return false;
    }
}

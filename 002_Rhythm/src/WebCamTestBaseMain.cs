/*
 * Shows the first camera's live feed on a UITexture and loads the leader card's cut-in image into
 * a scroll panel, fading in once that image is ready. It also takes screen captures on request.
 * Awake registers the camera task through AddTask, and InitWebCam opens the device. The snap
 * handlers hide the UI panel for the length of a capture coroutine, and the other buttons return
 * to Home or toggle the effect panel.
 */
using System;
using UnityEngine;
using static YmGameLib;

public class WebCamTestBaseMain : SystemCtrlBase
{
    /// <summary>
    /// File name handed to the capture; every snap sets the same name.
    /// </summary>
    public const string SAVE_FILE_NAME = "ARSO.ari";

    private WebCamTexture m_webCamTex;

    private UITexture m_showTex;

    private Capture m_captureCtrl;

    /// <summary>
    /// 初期化時
    /// </summary>
    private void Awake()
    {
        m_showTex = Extensions.GetSafeComponent<UITexture>(transform.SafeFind("ShowTex"));

        UITexture pTex = Extensions.GetSafeComponent<UITexture>(transform.SafeFind("ScrollPanel/CharaTex"));
        new TextureAssetCallBack(ref pTex, Singleton<DORVELIOCmnLib>.GetInstance().GetLeaderCardData().fileCutin, OnFinishedTexLoad);
        m_captureCtrl = new Capture();

        // UpdateWebCam does no per-frame work. The camera only needs InitWebCam to start it, and
        // the texture updates on its own while playing.
        AddTask(UpdateWebCam, InitWebCam, TermWebCam);
    }

    private void OnFinishedTexLoad(UITexture tex_)
    {
        BeginGuardFadeIn(0.5f, Color.white, null);
    }

    private bool InitWebCam(System.Object value_)
    {
        WebCamDevice[] devices = WebCamTexture.devices;
        // With no camera the init still returns true, but m_webCamTex stays null and ShowTex keeps
        // whatever texture it had.
        if(devices.Length <= 0)
        {
            return true;
        }
        
        // Unity treats the 1136×640 size and 24 fps as requests, and may pick the nearest mode the
        // device supports.
        m_webCamTex = new WebCamTexture(devices[0].name, 1136, 640, 24);
        m_showTex.mainTexture = m_webCamTex;
        
        m_webCamTex.Play();

        return true;
    }
    
    private bool UpdateWebCam(System.Object value_)
    {
        return false;
    }

    private bool TermWebCam(System.Object value_)
    {
        return true;
    }

    /// <summary>
    /// スナップショットをクリック
    /// </summary>
    public void OnClickSnap()
    {
        // The panel is hidden before the capture coroutine starts and shown again only in
        // OnFinishedSnap, so it stays hidden while the capture runs.
        transform.SafeFind("UIPanel").gameObject.SetActive(false);
        m_captureCtrl.Name = SAVE_FILE_NAME;

        m_captureCtrl.Callback = OnFinishedSnap;

        StartCoroutine(m_captureCtrl.CoroutineScreenCapture(true));
    }

    /// <summary>
    /// スナップショットが終了した
    /// </summary>
    private void OnFinishedSnap()
    {
        transform.SafeFind("UIPanel").gameObject.SetActive(true);
    }

    /// <summary>
    /// 戻るボタンをクリック
    /// </summary>
    public void OnClickReturn()
    {
        Application.LoadLevel("Home");
    }
    
    public void OnClickEfct()
    {
        bool isEnable = transform.SafeFind("EfctPanel").gameObject.activeSelf;

        // Toggles EfctPanel by inverting its own activeSelf flag. That flag ignores parent state,
        // so the toggle stays consistent even when a parent is inactive.
        transform.SafeFind("EfctPanel").gameObject.SetActive(!isEnable);
    }
}

/*
 * Loads a background texture by asset name and shows it next to a 512×512 texture created here,
 * which a task redraws as blocky grey noise at most every 1/50 second. Awake starts the load. The
 * load callback assigns both textures and registers the task. The task shares m_tex and m_time
 * with that callback.
 */
using System;
using UnityEngine;

public class TexEffectTestBaseMain : SystemCtrlBase
{
    private Texture2D m_tex;
    private Texture2D m_cloneTex;
    /// <summary>
    /// Seconds left before the next noise redraw. The callback sets it to 0 before registering the
    /// task, so the first tick draws at once.
    /// </summary>
    private float m_time;

    /// <summary>
    /// 初期化時
    /// </summary>
    private void Awake()
    {
        SearchBasicComponent(false);

        // 画像取得
        UITexture pTex = new UITexture();

        new TextureAssetCallBack(ref pTex, "treeasset_10001", OnFinishedLoadTex);
    }

    /// <summary>
    /// テクスチャの取得終了時(TextureAssetCallBack)
    /// </summary>
    private void OnFinishedLoadTex(UITexture tex_)
    {
        m_tex = new Texture2D(512, 512);

        AccessComponent<UITexture>("BgTex").mainTexture = tex_.mainTexture;
        AccessComponent<UITexture>("NoiseTex").mainTexture = m_tex;

        m_time = 0;
        AddTask(UpdateNoise, null, null);
    }

    /// <summary>
    /// ノイズ更新用
    /// </summary>
    private bool UpdateNoise(System.Object value_)
    {
        // While the countdown is still positive the tick returns early and keeps the previous
        // noise.
        m_time -= Time.deltaTime;
        if(m_time > 0.0f)
        {
            return false;
        }

        Color32[] pNoise = new Color32[512 * 512];

        // The image is split into 16×16 blocks of 32×32 pixels. Each block gets one alpha value
        // from the int overload of Random.Range(128, 255), so 128 to 254, over a fixed grey of 64.
        for(int xx = 0; xx < (512 / 32); xx++)
        {
            for(int yy = 0; yy < (512 / 32); yy++)
            {
                int mm = 0;

                byte v = (byte)UnityEngine.Random.Range(128, 255);

                for(int yy2 = 0; yy2 < 32; yy2++) {
                    for(int xx2 = 0; xx2 < 32; xx2++) {
                        // xx advances 32 whole rows and yy advances 32 columns, so xx=1, yy=2,
                        // yy2=0, xx2=0 gives 16384+64=16448, which is row 32, column 64.
                        mm = (xx * 512 * 32) + (yy * 32) + (yy2 * 512) + xx2;

                        pNoise[mm] = new Color32(64, 64, 64, v);
                    }
                }
            }
        }

        m_tex.SetPixels32(pNoise);
        m_tex.Apply();

        // Restarts the countdown at 0.02 s, so redraws happen no more than 50 times a second
        // however fast updates arrive.
        m_time = (1.0f / 50.0f);
        return false;
    }
}

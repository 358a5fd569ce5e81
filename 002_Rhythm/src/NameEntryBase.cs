/*
 * Loads a background and a heroine texture asynchronously and tracks completion with two flags
 * that StartLoadTexture clears and the load callbacks set. Callers wait on WaitForRequesting,
 * which polls both flags each frame, then call StartAnim to reveal the heroine.
 */
using System.Collections;
using UnityEngine;

public class NameEntryBase : MonoBehaviour
{
	public UIInput nameInput;
	public UITexture BgTexture;
    public GameObject HeroineBase;
    public UITexture[] HeroineTexList;

    bool m_bIsLoadedBgTex;
    bool m_bIsLoadedHeroTex;


    /// <summary>
    /// テクスチャをロード開始する
    /// </summary>
    public void StartLoadTexture()
    {
        m_bIsLoadedBgTex = false;
        new TextureAssetCallBack(ref BgTexture, "makeup_bg_bg1", OnFinishedLoadBgTex);

        m_bIsLoadedHeroTex = false;
        new TextureAssetCallBack(ref HeroineTexList[0], "entry_chara_heroine", OnFinishedLoadHeroTex);
    }

    public void OnFinishedLoadBgTex(UITexture tex_)
    {
        tex_.shader = Shader.Find("Unlit/ChromaPack Opaque");
        m_bIsLoadedBgTex = true;
    }

    public void OnFinishedLoadHeroTex(UITexture tex_)
    {
        // The one loaded texture is shared with every list entry that has none yet.
        foreach (UITexture tex in HeroineTexList) {
            if (tex.mainTexture == null) {
                tex.mainTexture = tex_.mainTexture;
            }
        }

        m_bIsLoadedHeroTex = true;
    }

	/// <summary>
	/// リクエスト完了まで待機する
	/// </summary>
	/// <returns></returns>
    public YieldInstruction WaitForRequesting(MonoBehaviour mb)
	{
		// Runs on the given MonoBehaviour, so its lifetime follows that object, not this one.
		return mb.StartCoroutine(CheckIsRequesting());
	}
    IEnumerator CheckIsRequesting()
	{
        while (!IsLoadedTexture()) {
            yield return null;
        }
	}

    public bool IsLoadedTexture()
    {
        return m_bIsLoadedBgTex && m_bIsLoadedHeroTex;
    }

	/// <summary>
	/// タイトル開始演出
	/// </summary>
	public void StartAnim()
	{
        // ヒロイン表示
        HeroineBase.SetActive(true);
	}
}

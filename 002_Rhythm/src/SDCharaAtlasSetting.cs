/*
 * Loads an atlas for a character id onto this object. Once it has loaded, the face sprite under
 * merge/body/head/face is reset and isInit is set. The id picks an asset name from
 * sdCharaAssetPath, or a non-empty ext_ replaces that name. With isAwakeInit set, Awake loads
 * initId straight away.
 */
using UnityEngine;

/**
* @brief		SDキャラのアトラス設定
*/
public class SDCharaAtlasSetting : MonoBehaviour
{
	#region デリゲート
	#endregion

	#region メンバ変数
	/** @brief		初期化にIDを使用する */
	public bool		isAwakeInit = false;
	/** @brief		初期化に用いるId */
	public int		initId;


	/** @brief		準備完了 */
	[HideInInspector]
	public bool		isInit = false;
	/** @brief		最後に指定したId */
	private int		m_id;
	/** @brief		最後に指定した拡張子 */
	private string	m_ext;
	/** @brief		スプライトリスト */
	private UISprite[]		m_spriteList;
	/** @brief		一時アトラス */
	private UIAtlas			m_tmpAtlas;
	#endregion

	#region プロパティ
	/// <summary>
	/// Indexed directly by id, so the id must lie from 0 to 7; any other id makes the array access
	/// throw IndexOutOfRangeException.
	/// </summary>
	private string[] sdCharaAssetPath =
	{
		string.Empty,
		"SDChara00Atlas",
		"SDChara01Atlas",
		"SDChara02Atlas",
		"SDChara03Atlas",
		"SDChara04Atlas",
		"SDChara05Atlas",
		"SDChara06Atlas"
	};	

	private string[] sdCharaNameList =
	{
		string.Empty,
		"kyoya",
		"iori",
		"sousei",
		"hinata",
		"kaito",
		"jin",
		"subaru"
	};
	#endregion
	
	#region パブリックメソッド

	/**
	* @brief 初期化
	*/
	private void Awake()
	{
		// 初期化にIDを使用する
		if(isAwakeInit)
		{
			SettingAtlas(initId);
		}
	}
	
	/**
	* @brief		アトラスを再設定
	*
	* @param[in]	id_		キャラのID
	* @param[in]	ext_	アトラスにつける識別子
	*/
	public void SettingAtlas(int id_, string ext_ = "")
	{
		m_id	= id_;
		m_ext	= ext_;

		string assetStr = sdCharaAssetPath[m_id];
		// テスト
		if(m_ext != string.Empty)
		{
			// A non-empty ext_ is used as the whole asset name in place of the id's entry, while
			// the id itself is still passed to the loader.
			assetStr = m_ext;
		}

		new AtlasAssetCallbackSDChara(gameObject, m_id, assetStr, OnFinishedAtlasLoad);

	}
	
	/*
	* @brief		アトラスの読み込みが完了した
	*/
	private void OnFinishedAtlasLoad()
	{
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(
			this.transform.SafeFind("merge/body/head/face").GetSafeComponent<UISprite>(), "face");
		// isInit turns true only after the face sprite is reset, so callers should wait for it
		// before using the sprites.
		isInit = true;
	}
	#endregion
}

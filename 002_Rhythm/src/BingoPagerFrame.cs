/// <summary>
/// BingoPagerFrame
/// </summary>
/// <description>
/// ビンゴ画面などで使用する、
/// スクロールページングインジケーター
/// </description>

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a row of page icons spaced BETWEEN_POS apart and centred on zero, and marks one icon as
/// active. Init must be called before change, which reads the list that Init creates.
/// </summary>
public class BingoPagerFrame : MonoBehaviour {

	private const	float					BETWEEN_POS					= 40f;
	private const	string					ACTIVE_SPRITE_NAME			= "cmn_list_active_white";
	private const	string					PASSIVE_SPRITE_NAME			= "cmn_list_passive_white";

	// フレームプレハブは別途指定
	public			GameObject				IconPrefab					= null;

	// 親フレーム
	public			Transform				ParentList					= null;

	// アクティブフレームの時の色味
	public			Color					activeColor;

	// パッシブフレームの時の色味
	public			Color					passiveColor;

	// SpriteList
	private List<UISprite>					mSpriteList					= null;
	
	// Listの大きさ
	private int								kListLength					= 0;

	// 現在のページ番号
	private int								kIndex						= 0;


	// Getter
	public int	Index{get{return kIndex;}}

	//----------------------------------------------------
	// Unityイベント
	//----------------------------------------------------
	
	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
	}

	void Update () {
	}
	
	//----------------------------------------------------
	// 初期化
	//----------------------------------------------------
	
	public void Delete()
	{
		// Destroys the icons made by the last Init and drops the list, so a later Init starts
		// fresh.
		if(mSpriteList != null)
		{
			for(int i = 0; i < kListLength; ++i)
			{
				Destroy(mSpriteList[i].gameObject);
			}
			mSpriteList = null;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="length">List数</param>
	public void Init(Transform _parent, int _length)
	{
		kIndex = 0;

		// 初期化されていたら初期化する
		if(mSpriteList != null)
		{
			Delete();
		}

		mSpriteList		= new List<UISprite>();

		kListLength		= _length;

		// Centres the row. For 5 icons the first sits at -(5/2)*40 = -80, giving -80 to 80; for 4
		// it is -80+20 = -60, giving -60, -20, 20 and 60.
		float addPos	= (_length % 2 == 1 ? (_length / 2) * BETWEEN_POS * -1f : (_length / 2) * BETWEEN_POS * -1f + 20f);
		


		//-- ページアイコンの作成
		for (int i = 0; i < _length; i++)
		{
			// Each icon is a clone of IconPrefab. The clones are activated explicitly because the
			// template is deactivated after the loop.
			GameObject obj	= (GameObject)GameObject.Instantiate(IconPrefab);
			obj.SetActive(true);

			//-- ゲームオブジェクトの名前をインデックスにする
			obj.name		= i.ToString();
			obj.transform.parent		= _parent;
			float pos_x					= addPos + BETWEEN_POS * i;
			obj.transform.localPosition	= new Vector3(pos_x,0f,0f);
			obj.transform.localScale	= new Vector3(1f,1f,1f);

			// UISpriteの取得
			UISprite spr	= obj.GetComponent<UISprite>();
			mSpriteList.Add(spr);
		}
		
		// The template is hidden once cloned, so it never shows as an extra icon.
		IconPrefab.SetActive(false);
	}


	/// <summary>
	/// 初期化（インスペクタに親フレーム指定があるver
	/// </summary>
	/// <param name="length">List数</param>
	public void Init(int _length)
	{
		Init(ParentList, _length);
	}

	/// <summary>
	/// ページ更新
	/// </summary>
	/// <param name="index">Index.</param>
	public void change(int _index)
	{
		// An out-of-range index only logs a warning and leaves the current highlight unchanged.
		if(_index < 0 || _index >= mSpriteList.Count)
		{
			Dorbetor.Log.w("[Warning] ArgumentOutOfRangeException - Index: " + _index);
			return;
		}

		kIndex	= _index;
		// All icons are set passive first and then the chosen one active, so exactly one is
		// highlighted.
		for(int i = 0; i < mSpriteList.Count; ++i) {
			ChangeSprite(mSpriteList[i], false);
		}
		ChangeSprite(mSpriteList[_index], true);
	}

	//----------------------------------------------------
	//Private
	//----------------------------------------------------
	
	/// <summary>
	/// リソース情報を書き換える
	/// </summary>
	/// <param name="_spr">扱うUISpriteリソース</param>
	private void ChangeSprite(UISprite _spr, bool _isActive)
	{
		// The size is taken from the atlas entry the sprite shows before the name swap below.
		UISpriteData data	= _spr.GetAtlasSprite();
		_spr.width			= data.width;
		_spr.height			= data.height;

		if(_isActive)
		{
			Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(_spr, ACTIVE_SPRITE_NAME);
			_spr.color			= activeColor;
		}
		else
		{
			Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(_spr, PASSIVE_SPRITE_NAME);
			_spr.color			= passiveColor;
		}
	}

}

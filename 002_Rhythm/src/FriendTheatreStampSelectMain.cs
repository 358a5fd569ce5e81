/*
 * Builds a horizontal row of stamp icons from the user's cheer stamp list, lets the player pick
 * one, and places the chosen stamp where the screen is tapped. Open calls Setting, which rebuilds
 * the row on every open, and slides the panel in. OnClickIcon moves the highlight and saves the
 * choice in PlayerPrefs. OnClickTapArea closes the menu, converts the tap to UI coordinates,
 * starts an asynchronous prefab load and records the stamp id and position. When the placed
 * stamp's animation finishes, the menu runs the cheer and the tap area is removed. OnClickIcon and
 * OnClickTapArea read state that Setting fills, so Open must come first.
 */
using UnityEngine;
using System.Collections.Generic;

//============================================
//フレンド劇場スタンプ選択メイン
//============================================
public class FriendTheatreStampSelectMain : SystemCtrlBase
{
	/// <summary>
	/// Result of one placement: the stamp's master id and the tap position in a 1136x640 UI space
	/// centred on zero. GetSetStampInfo returns it.
	/// </summary>
	public class SET_STAMP_INFO
	{
		public int stampId;
		public float posX;
		public float posY;
	}


	//============================================
	//公開変数
	//============================================
	public Transform stampPanel;
	public FriendTheatreMenuMain menuMain;

	//============================================
	//内部変数
	//============================================
	private const string SAVE_USE_STAMP_KEY = "use_stamp_key";
	private TweenPosition m_tweenDisp;
	/// <summary>
	/// Set at the end of the first Setting, so child objects are looked up only once; later calls
	/// only rebuild the icon row.
	/// </summary>
	private bool  m_isSetting;
	private HashGeneric m_stampHash;
	private UIPanel m_layoutPanel;
	private GameObject m_layoutFrame;
	private TheatreStampParam m_currentStampParam;
	private GameObject m_currentStampObject;
	/// <summary>
	/// Holds the converted tap position between OnClickTapArea and the asynchronous load callback
	/// that places the stamp.
	/// </summary>
	private Vector3 m_tmpStampPos;
	/// <summary>
	/// The instantiated stamp. IsSetStamp reports whether it exists, and Close destroys it.
	/// </summary>
	private GameObject m_currentStamp;
	private Transform m_stampTips;
	private bool m_isOpen;
	private Transform m_tapArea;
	/// <summary>
	/// Frames cloned by the last Setting, destroyed on the next call so that repeated opens do not
	/// stack rows.
	/// </summary>
	private List<GameObject> m_frameList = new List<GameObject>();

	/// <summary>
	/// Null until the first tap, then replaced on each tap.
	/// </summary>
	private SET_STAMP_INFO m_setStampInfo = null;

	//============================================
	//セッティング
	//============================================
	private void Setting()
	{
		if( !m_isSetting )
		{
			m_tweenDisp = this.transform.GetSafeComponent<TweenPosition>();
			m_layoutPanel = this.transform.SafeFind("LayoutPanel").GetSafeComponent<UIPanel>();
			m_layoutFrame = m_layoutPanel.transform.SafeFind("LayoutFrame").gameObject;
			m_tapArea = this.transform.SafeFind("TapArea");
			m_currentStampObject = null;
			m_currentStampParam = null;
			m_currentStamp = null;
		}

		// 0 means no saved choice, and the loop below replaces it with the first id it enumerates.
		int useStamp = 0;
		if( PlayerPrefs.HasKey(SAVE_USE_STAMP_KEY) )
		{
			useStamp = PlayerPrefs.GetInt(SAVE_USE_STAMP_KEY);
		}

		// Rebuilt on each call so the row matches the current cheerStampAssetList.
		m_stampHash = TheatreStampParam.CreateHash(
			Singleton<UserStatus>.GetInstance().cheerStampAssetList );
		// A saved stamp that is no longer in the list counts as no saved choice.
		if( !m_stampHash.ContainsKey( useStamp ) )
		{
			useStamp = 0;
		}
		int index = 0;
		foreach( GameObject oldFrame in m_frameList )
		{
			GameObject.Destroy( oldFrame );
		}
		m_frameList.Clear();
		// Cleared so the first-match check in the loop can pick a frame again.
		m_currentStampObject = null;
		m_currentStampParam = null;
		foreach( int id in m_stampHash.Keys )
		{
			TheatreStampParam data
				= m_stampHash.Get<TheatreStampParam>(id);

			// Clones the template frame under the same parent at 110-unit steps, so the icon at
			// index 2 sits at x=220.
			GameObject newLayoutFrame = GameObject.Instantiate(
				m_layoutFrame ) as GameObject;
			newLayoutFrame.transform.parent
				= m_layoutFrame.transform.parent;
			newLayoutFrame.transform.localPosition
				= new Vector3(index*110.0f,0.0f,0.0f);
			newLayoutFrame.transform.localScale
				= Vector3.one;
			// OnClickIcon parses this name back into the stamp id, so it must stay the numeric id.
			newLayoutFrame.name = id.ToString();
			m_frameList.Add( newLayoutFrame );
			newLayoutFrame.SetActive(true);
			UITexture avatorTex = newLayoutFrame.transform
				.SafeFind("AvatorTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref avatorTex,
				data.IconName,
				new TextureAssetCallBack.CallBack( OnFinishedIconLoad ) );

			// With no valid saved stamp, the first id enumerated becomes the selection.
			if( useStamp == 0 )
			{
				useStamp = id;
			}
			// The null check keeps the first match only.
			if( id == useStamp &&
				m_currentStampObject == null )
			{
				newLayoutFrame.transform.SafeFind("SelectFrame")
					.gameObject.SetActive(true);
				m_currentStampObject = newLayoutFrame;
				m_currentStampParam = data;
			}
			index ++;
		}

		// Centres the row: with 4 icons shiftPos is 220, the parent moves to x=-220 and the clip
		// offset becomes -30+220=190, the opposite way by the same shift.
		float shiftPos = (index*110.0f)/2;
		m_layoutFrame.transform.parent.localPosition
			= new Vector3(-shiftPos,-226.0f,0.0f);
		m_layoutFrame.transform.parent.GetSafeComponent<UIPanel>().clipOffset
			= new Vector2(-30.0f+shiftPos,0.0f);
		m_isSetting = true;
		m_isOpen = false;
	}

	public SET_STAMP_INFO GetSetStampInfo()
	{
		return m_setStampInfo;
	}

	//============================================
	//アイコンのロード完了
	//============================================
	private void OnFinishedIconLoad( UITexture tex_ )
	{
		// Hides the loading marker inside the icon's texture once its asset has arrived.
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	//============================================
	//スタンプができたか
	//============================================
	public bool IsSetStamp()
	{
		// True only after an asynchronous stamp load has finished and instantiated the prefab.
		return (m_currentStamp != null )
			? true :false;
	}

	//============================================
	//開いてるか
	//============================================
	public bool IsOpen()
	{
		return m_isOpen;
	}
	
	//============================================
	//開く
	//============================================
	public void Open()
	{
		// Setting runs on every open, re-reading the stamp list and the saved choice.
		Setting();
		m_isOpen = true;
		if( m_tapArea != null )
		{
			m_tapArea.gameObject.SetActive(true);
		}
		m_tweenDisp.PlayForward();
	}

	//============================================
	//閉じる
	//============================================
	public void Close()
	{
		// Removes any placed stamp as well as hiding the panel.
		GameObject.Destroy( m_currentStamp );
		m_isOpen = false;
		if( m_tapArea != null )
		{
			m_tapArea.gameObject.SetActive(false);
		}
		m_tweenDisp.PlayReverse();
	}

	//============================================
	//アイコンが押された時
	//============================================
	public void OnClickIcon()
	{
		// The clicked frame's name is the stamp id set in Setting; a non-numeric name would make
		// int.Parse throw.
		int useStamp
			= int.Parse(UIButton.current.name);

		m_currentStampParam
			= m_stampHash.Get<TheatreStampParam>(useStamp);

		// Expects a highlighted frame, which Setting provides whenever the list holds at least one
		// stamp.
		m_currentStampObject.transform.SafeFind("SelectFrame")
			.gameObject.SetActive(false);

		m_currentStampObject = UIButton.current.gameObject;
		m_currentStampObject.transform.SafeFind("SelectFrame")
			.gameObject.SetActive(true);

		// The next Setting reads this back as the preselected stamp.
		PlayerPrefs.SetInt( SAVE_USE_STAMP_KEY, useStamp );
	}

	//============================================
	//タップ
	//============================================
	public void OnClickTapArea()
	{
		// After a stamp's animation ends, m_tapArea is destroyed and set to null. Setting looks it
		// up only on its first run, so later taps return here.
		if( m_tapArea == null )
		{
			return;
		}

		m_tweenDisp.PlayReverse();

		menuMain.Close();
		m_tapArea.gameObject.SetActive(false);
		menuMain.EnableCheerCollider(false);

		Vector3 tapPoint = Singleton<YmCmnLib>
			.GetInstance().GetTapPoint();

		// Example with a 2272x1536 screen: ratio 0.5, scaled UI size 2272x1280, rectSizeY 0.5,
		// letterbox diff 128. A tap at (1136,768) then maps to x=-568+568=0 and y=-320+640*0.5=0,
		// the centre.
		float ratio = 1136.0f/Screen.width;
		float uiRatio = 640.0f/Screen.height;
		Vector2 uiSizeInDevice = new Vector2( 1136.0f/ratio, 640.0f/ratio );
		float rectSizeY = 640.0f/uiSizeInDevice.y;
		float diff = (Screen.height-uiSizeInDevice.y)/2;

		tapPoint.x = -568.0f+tapPoint.x*ratio;
		tapPoint.y = -320.0f+(tapPoint.y-diff)*rectSizeY;
		m_tmpStampPos = tapPoint;
		// The load is asynchronous, so m_tmpStampPos must be set before this call because the
		// callback reads it.
		CreateStamp();

		// Recorded at once, before the stamp prefab has loaded.
		m_setStampInfo = new SET_STAMP_INFO();
		m_setStampInfo.stampId = m_currentStampParam.mstId;
		m_setStampInfo.posX = tapPoint.x;
		m_setStampInfo.posY = tapPoint.y;
	}

	private void OnFinishedStampAnimation( GameObject tgt_ )
	{
		// The cheer starts when the stamp animation ends, then the stamp is hidden and the tap
		// area removed.
		menuMain.ExecCheer();
		tgt_.SetActive(false);

		Destroy( m_tapArea.gameObject );
		m_tapArea = null;
	}

	private void CreateStamp()
	{
		// Loads the bundle named assetName + "_prefab" and continues in OnFinishedAssetBundleLoad.
		new AssetBundleLoadCallback(
			m_currentStampParam.PrefabName,
			new AssetBundleLoadCallback.CallBack(OnFinishedAssetBundleLoad) );
	}

	private void OnFinishedAssetBundleLoad( UnityEngine.Object obj_ )
	{
		// A stamp from an earlier load is replaced rather than kept.
		if( m_currentStamp != null )
		{
			GameObject.Destroy( m_currentStamp );
		}

		m_currentStamp = GameObject.Instantiate( obj_ ) as GameObject;
		m_currentStamp.transform.parent = stampPanel;
		m_currentStamp.transform.localPosition = m_tmpStampPos;
		m_currentStamp.transform.localScale = Vector3.one;
		// The added component reports the end of the animation to OnFinishedStampAnimation.
		AnimationFinishCtrl finishCtrl = m_currentStamp.AddComponent<AnimationFinishCtrl>();
		finishCtrl.SetCallback( new AnimationFinishCtrl.Callback( this.OnFinishedStampAnimation ) );
		m_currentStamp.SetActive(true);
	}
}

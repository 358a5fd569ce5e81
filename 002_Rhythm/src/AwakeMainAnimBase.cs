/*
 * Plays the awakening or limit-break cut-in for a card and then hands control back to the card
 * screen. Setting or SettingLocal must run before the object is enabled, because OnEnable reads
 * the mode and card data to build the matching prefab and to request its textures. The animation
 * starts only when the textures report back, and Update then watches it: a skip jumps ahead to a
 * fixed frame, and the end of the clip starts a white fade either after a delay or at once on
 * skip. OnFinishedFadeToResult then switches the controller's mode and destroys the instance.
 */
using UnityEngine;
using System.Collections;

//-------------------------------------------------------------
//覚醒アニメーションの再生クラス
//-------------------------------------------------------------
public class AwakeMainAnimBase : MonoBehaviour 
{
	//------------------------------------------
	//定数
	//------------------------------------------
	/// <summary>
	/// 覚醒アニメーション名 
	/// </summary>
	const string AwakeAnimationName = "CastAwakening";

	/// <summary>
	/// エボルブアニメーション名
	/// </summary>
	const string LimitBreakAnimationName = "CastGentotsu";

	/// <summary>
	/// 覚醒スキップするフレーム数
	/// </summary>
	const float awakeSkipTime = 380f;

	/// <summary>
	/// エボルブスキップするフレーム数
	/// </summary>
	const float limitBreakSkipTime = 240f;

    /// <summary>
    /// Seconds the finished animation stays on screen before OnFinishedAnimate starts the white
    /// fade on its own.
    /// </summary>
    const float AnimationFinishWaitTime = 5f;

	//------------------------------------------
	//メンバ変数
	//------------------------------------------
	//外部参照系
	public CardMainController controller;
	public AnimateMngr[] animateMngr;
	public TweenAlpha whiteFillter;
	public GameObject awakeAnimationPrefab;
	public GameObject limitBreakAnimationPrefab;

	//アニメーションの情報
	Animation targetAnimation;
	string targetAnimationName;
	TextureGroup targetTextureGroup;
	float targetSkipTime;
    /// <summary>
    /// Holds the delayed-fade coroutine so Update starts it only once and a skip can stop it.
    /// OnEnable clears it.
    /// </summary>
    Coroutine m_animFinishCoroutine;

	//テクスチャのパック
	[System.Serializable]
	public class TextureGroup
	{
		public UITexture CharaL_Base;
		public UITexture CharaL_Feed;
		public UITexture CharaC_Base;
		public UITexture CharaC_Feed;
		public UITexture CharaL_ResultBase;
		public UITexture CharaL_ResultBaseShadow;
		public UITexture CharaL_ResultBaseShadow2;
        public UITexture CharaC_ResultBase;
        public UITexture CharaC_ResultBaseShadow;
        public UITexture CharaC_ResultBaseShadow2;

		/// <summary>
		/// Each lookup is optional: a child missing from the given root leaves its field null. Both
		/// Shadow2 textures sit under their ResultBase node, not directly under Result.
		/// </summary>
		public TextureGroup(Transform _root)
        {
            Transform tfTex = null;
            tfTex = _root.FindChild("Container/ClipLeft/CharaL_Base");
            if (tfTex != null)
            {
                this.CharaL_Base = tfTex.GetComponent<UITexture>();
            }

            tfTex = _root.FindChild("Container/ClipRight/CharaL_Feed");
            if (tfTex != null)
            {
                this.CharaL_Feed = tfTex.GetComponent<UITexture>();
            }
            
            tfTex = _root.FindChild("Container/CharaC_Base");
            if (tfTex != null)
            {
                this.CharaC_Base = tfTex.GetComponent<UITexture>();
            }
            
            tfTex = _root.FindChild("Container/CharaC_Feed");
            if (tfTex != null)
            {
                this.CharaC_Feed = tfTex.GetComponent<UITexture>();
            }
            
            tfTex = _root.FindChild("Result/CharaL_ResultBase");
            if (tfTex != null)
            {
                this.CharaL_ResultBase = tfTex.GetComponent<UITexture>();
            }
            
            tfTex = _root.FindChild("Result/CharaL_ResultBaseShadow");
            if (tfTex != null)
            {
                this.CharaL_ResultBaseShadow = tfTex.GetComponent<UITexture>();
            }
             
            tfTex = _root.FindChild("Result/CharaL_ResultBase/CharaL_ResultBaseShadow2");
            if (tfTex != null)
            {
                this.CharaL_ResultBaseShadow2 = tfTex.GetComponent<UITexture>();
            }

            tfTex = _root.FindChild("Result/CharaC_ResultBase");
            if (tfTex != null)
            {
                this.CharaC_ResultBase = tfTex.GetComponent<UITexture>();
            }

            tfTex = _root.FindChild("Result/CharaC_ResultBaseShadow");
            if (tfTex != null)
            {
                this.CharaC_ResultBaseShadow = tfTex.GetComponent<UITexture>();
            }

            tfTex = _root.FindChild("Result/CharaC_ResultBase/CharaC_ResultBaseShadow2");
            if (tfTex != null)
            {
                this.CharaC_ResultBaseShadow2 = tfTex.GetComponent<UITexture>();
            }
		}
	}


	//インスタンスID
	public int debugId;

	//内部管理
	AnimateMngr m_currentAnimateMngr;

	UITexture m_mergMember = null;
	UITexture m_mergTarget = null;
	bool m_isFinishedTextureLoad = false;
	bool m_skipFlag = false;
	bool m_isAwake = false;
	OrderData.Awake.AWAKE_MODE mode;
	CardData m_BaseCardData;
	CardData m_MaterialCardData;
	CardData m_ResultCardData;

	/// <summary>
	/// Base and material cards are looked up by id in the user's owned cards, while the result card
	/// is passed in whole. Both mode and data must be set before OnEnable runs.
	/// </summary>
	public void Setting( ulong _baseCardDataId, ulong _materialCardDataId, CardData _resultCardData, OrderData.Awake.AWAKE_MODE _mode )
	{
		m_BaseCardData = Singleton<UserStatus>.GetInstance().GetCardData( _baseCardDataId );
		m_MaterialCardData = Singleton<UserStatus>.GetInstance().GetCardData( _materialCardDataId );
		m_ResultCardData = _resultCardData;
		this.mode = _mode;
	}

	/// <summary>
	/// Fills all three card slots with the same test card and forces the awakening mode.
	/// </summary>
	public void SettingLocal()
	{
		m_BaseCardData = CardData.getTestData( 0 );
		m_MaterialCardData = CardData.getTestData( 0 );
		m_ResultCardData = CardData.getTestData( 0 );
		this.mode = OrderData.Awake.AWAKE_MODE.AWAKE;
	}



	//------------------------------------------
	//関数
	//------------------------------------------
	public void OnEnable()
	{
		// Clears the state left from an earlier showing, so the object can be disabled and enabled
		// again for a new run.
		this.whiteFillter.gameObject.SetActive( false );
		this.m_skipFlag = false;
		this.m_isFinishedTextureLoad = false;
        this.m_animFinishCoroutine = null;

		//オブジェクトの生成
		switch( mode )
		{
		//覚醒の場合
		case OrderData.Awake.AWAKE_MODE.AWAKE:
			//オブジェクト生成
			GameObject awakeObj = (GameObject)Instantiate( this.awakeAnimationPrefab );
			awakeObj.transform.parent = this.transform;
			awakeObj.transform.localScale = Vector3.one;
			// The instance stays inactive until OnFinishedTextureLoad, so it is not seen before
			// its textures arrive.
			awakeObj.SetActive( false );
			
			//ターゲット情報セット
			this.targetAnimation = awakeObj.GetComponent<Animation>();
			this.targetAnimationName = AwakeAnimationName;
			this.targetTextureGroup = new TextureGroup( awakeObj.transform );
			this.targetSkipTime = awakeSkipTime;

			// Throws if the prefab has no TopPanel/SkipBtn with a UIButtonCustom, since the result
			// of FindChild is used without a check.
			EventDelegate.Add( awakeObj.transform.FindChild( "TopPanel/SkipBtn" ).GetComponent<UIButtonCustom>().onClick, OnClickSkip );

			UIPanel[] awakePanels = awakeObj.GetComponentsInChildren<UIPanel>( true );

			foreach( UIPanel panel in awakePanels )
			{
				// Raises every panel of the instance, inactive ones included, by 3500 depth, so it
				// draws above the rest of the card screen's panels.
				panel.depth += 3500;
			}

			m_isAwake = true;		

			break;

		//エボルブの場合
		case OrderData.Awake.AWAKE_MODE.LIMIT:
			//オブジェクト生成
			GameObject limitObj = (GameObject)Instantiate( this.limitBreakAnimationPrefab );
			limitObj.transform.parent = this.transform;
			limitObj.transform.localScale = Vector3.one;
			limitObj.SetActive( false );
			//ターゲット情報セット
			this.targetAnimation = limitObj.GetComponent<Animation>();
			this.targetAnimationName = LimitBreakAnimationName;
			this.targetTextureGroup = new TextureGroup( limitObj.transform );
			this.targetSkipTime = limitBreakSkipTime;

			EventDelegate.Add( limitObj.transform.FindChild( "TopPanel/SkipBtn" ).GetComponent<UIButtonCustom>().onClick, OnClickSkip );

			//テーブル反映
			Transform tfStatusBefore = limitObj.transform.FindChild( "InfoPanel/LimitBreak_Before" );
			// The before table is filled from the base card and the after table from the result
			// card. Each label shows that card's levelMax, so the two tables show the change side
			// by side.
			CardMainCalcUtil.ShowLimitBreakStatus( m_BaseCardData, tfStatusBefore, true );

			Transform tflabelLvLimitNumBefore = tfStatusBefore.FindChild( "Label_LvLimitNum" );
			tflabelLvLimitNumBefore.GetComponent<UILabel>().text = m_BaseCardData.levelMax.ToString();

			Transform tfStatusAfter = limitObj.transform.FindChild( "InfoPanel/LimitBreak_After" );
			CardMainCalcUtil.ShowLimitBreakStatus(  m_ResultCardData, tfStatusAfter, true );

			Transform tfLabelLvLimitNumAfter = tfStatusAfter.FindChild( "Label_LvLimitNum" );
			tfLabelLvLimitNumAfter.GetComponent<UILabel>().text = m_ResultCardData.levelMax.ToString();

			UIPanel[] limitBreakPanels = limitObj.GetComponentsInChildren<UIPanel>( true );

			foreach( UIPanel panel in limitBreakPanels )
			{
				panel.depth += 3500;
			}
			m_isAwake = false;

			break;
		}

		// Runs for both modes after the instance is built. The bool picks which texture set is
		// loaded.
		this.TextureSetting( this.targetTextureGroup, m_isAwake );
	}

	void Update()
	{
		// Does nothing until the last texture request calls back, because the animation is not
		// playing before that.
		if( !m_isFinishedTextureLoad )
		{
			return;
		}

		if( this.targetAnimation == null )
		{
			return;
		}

		//アニメーションのまだ終了していない場合
		if( this.targetAnimation.IsPlaying( this.targetAnimationName ) )
		{
			//スキップフラグがたっている場合
			if( this.m_skipFlag == true && this.targetAnimation[this.targetAnimationName].time < this.targetSkipTime / Application.targetFrameRate )
			{
				//スキップフラグを戻す
				this.m_skipFlag = false;

				// Stops the common sound effects still playing, so sounds from the skipped part do
				// not carry over after the jump.
				AdxSoundManager.GetInstance( true ).Stop( AdxSoundManager.CueSheetType.COMMON_SE );

				//ターゲットスキップ時間になるようにする
				this.targetAnimation[this.targetAnimationName].time = this.targetSkipTime / Application.targetFrameRate;
			}
		}
		//アニメーションが終了している場合
		else
		{
			//画面がタップされている場合
			if( TapFallThrough.IsMouseButtonDown )
			{
				// After the clip has ended, any tap counts as a skip, so the user can cut the 5
				// second wait short.
				m_skipFlag = true;
			}

			//終了時コルーチンを起動していない場合
			if( this.m_animFinishCoroutine == null )
			{
				// The null check makes sure the delayed fade starts only once per showing.
				this.m_animFinishCoroutine = StartCoroutine( this.OnFinishedAnimate() );
			}

			//画面が白くないかつ、スキップフラグが建っている場合
			if( !this.whiteFillter.gameObject.activeSelf && this.m_skipFlag == true )
			{
                //終了時コルーチンを強制終了
                StopCoroutine( this.m_animFinishCoroutine );
				//画面を白くさせる
				this.whiteFillter.ResetToBeginning();
				// Checking activeSelf first keeps later frames from restarting the fade once it is
				// running.
				this.whiteFillter.gameObject.SetActive( true );
                this.whiteFillter.PlayForward();
			}
		}
	}

	void TextureSetting( TextureGroup _texGroup, bool isAwake )
	{
        // Left and cut-in images come from the base and material cards, and all result images come
        // from the result card. The limit-break set leaves the first result shadows unset.
        if( isAwake )
		{
			new TextureAssetCallBack( ref _texGroup.CharaL_Base, m_BaseCardData.fileIconL );
			new TextureAssetCallBack( ref _texGroup.CharaL_Feed, m_MaterialCardData.fileIconL );
			new TextureAssetCallBack( ref _texGroup.CharaC_Base, m_BaseCardData.fileCutin );
			new TextureAssetCallBack( ref _texGroup.CharaC_Feed, m_MaterialCardData.fileCutin );

            new TextureAssetCallBack( ref _texGroup.CharaL_ResultBase, m_ResultCardData.fileIconL );
			new TextureAssetCallBack( ref _texGroup.CharaL_ResultBaseShadow, m_ResultCardData.fileIconL );
			new TextureAssetCallBack( ref _texGroup.CharaL_ResultBaseShadow2, m_ResultCardData.fileIconL );
            new TextureAssetCallBack( ref _texGroup.CharaC_ResultBase, m_ResultCardData.fileCutin );
			new TextureAssetCallBack( ref _texGroup.CharaC_ResultBaseShadow, m_ResultCardData.fileCutin );
			// Only this last request passes the callback, so the animation starts when this
			// texture reports back.
			new TextureAssetCallBack( ref _texGroup.CharaC_ResultBaseShadow2, m_ResultCardData.fileCutin, OnFinishedTextureLoad );
		}
        else
        {
            new TextureAssetCallBack( ref _texGroup.CharaL_Base, m_BaseCardData.fileIconL );
			new TextureAssetCallBack( ref _texGroup.CharaL_Feed, m_MaterialCardData.fileIconL );
			new TextureAssetCallBack( ref _texGroup.CharaC_Base, m_BaseCardData.fileCutin );
			new TextureAssetCallBack( ref _texGroup.CharaC_Feed, m_MaterialCardData.fileCutin );

			new TextureAssetCallBack( ref _texGroup.CharaL_ResultBase, m_ResultCardData.fileIconL );
            new TextureAssetCallBack( ref _texGroup.CharaL_ResultBaseShadow2, m_ResultCardData.fileIconL );
            new TextureAssetCallBack( ref _texGroup.CharaC_ResultBase, m_ResultCardData.fileCutin );
            // Here too only the last request in the limit-break set carries the callback that
            // starts the animation.
            new TextureAssetCallBack( ref _texGroup.CharaC_ResultBaseShadow2, m_ResultCardData.fileCutin, OnFinishedTextureLoad );
        }
	}

	void OnFinishedTextureLoad( UITexture _tex )
	{
		// Setting the flag lets Update start watching. The instance is activated before Play,
		// since an inactive object does not animate.
		this.m_isFinishedTextureLoad = true;
		this.targetAnimation.gameObject.SetActive( true );
		this.targetAnimation.Play( this.targetAnimationName );
	}

	//フェードイン終了後にカード詳細画面に戻す
	public void OnFinishedFadeToResult()
	{
		if( controller != null )
		{
			// Without a controller the component only hides itself. With one, the controller's
			// mode change decides what comes next.
			controller.Mode = CardMainController.MODE.AWAKE_RESULT;
		}
		else
		{
			this.gameObject.SetActive( false );
		}
		if( this.targetAnimation.gameObject != null )
		{
			// Destroys the instance built in OnEnable, so the next enable creates a fresh one.
			Destroy( this.targetAnimation.gameObject );
		}

		if( m_ResultCardData.isMainCharacter || 
			m_ResultCardData.isCollaboCharacter )
		{
			// A result voice plays only for main or collaboration characters. Other cards end
			// silently.
			AdxSoundManager.GetInstance( true ).PlayVoice( m_ResultCardData.characterId, 503, "sv_" );
		}
	}

    public IEnumerator OnFinishedAnimate()
    {
        // Runs only if no skip arrives during the wait, because Update stops this coroutine when
        // it starts the fade itself.
        yield return new WaitForSeconds( AnimationFinishWaitTime );

		//画面を白くさせる
		this.whiteFillter.ResetToBeginning();
		this.whiteFillter.gameObject.SetActive( true );
        this.whiteFillter.PlayForward();

        yield break;
    }

	public void OnClickSkip()
	{
		// Only sets the flag. Update acts on it on the next frame, whether the clip is still
		// playing or has ended.
		this.m_skipFlag = true;
	}
}

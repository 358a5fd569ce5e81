/*
 * Animates one note on a panel. Four corner light panels start pushed out from the panel's
 * vertices and slide to its centre as the hit time nears, and two horizontal shutter bars follow
 * them. Hold notes add lines, tails and tail bars that shrink while held. The constructor builds a
 * ControlObj from child objects found by fixed names, and StartAction resets the visuals for a
 * PutChipData and picks sprites. UpdateAction then advances one of three phases from the current
 * time; HoldAction and SlideAction switch phase, FinishAction hides everything, and GetHitLag
 * measures timing error from the last two update times.
 */
namespace Rhythm
{
	using UnityEngine;
	using System.Collections.Generic;

	//----------------------------------------
	// コンポーネントアクセサ
	//---------------------------------------- 
	public class GameObjectAccessor< T > where T : Component
	{
		/// <summary>
		/// Holds a component together with its GameObject and Transform, taken once in the
		/// constructor.
		/// </summary>
		public T baseObj;
		public GameObject gameObject;
		public Transform transform;

		//コンストラクタ
		public GameObjectAccessor( T comp )
		{
			baseObj = comp;
			gameObject = comp.gameObject;
			transform = comp.transform;
		}
	}

	public class RhythmChipControllerEx : ChipActionObserver
	{
		//------------------------------------------------------------------------------------------
		//
		//インスタンス生成時に一回だけ行う初期化系
		//
		//	構築時に初期化し、更新されない値とするもの
		//	毎フレーム初期化し、更新されるもの
		//
		//------------------------------------------------------------------------------------------
		public enum ElementType
		{
			HIT,
			DETACH,
			SLIDE
		}
		/// <summary>
		/// particleList[0] is the MainEff wrapper's renderer and particleList[1] the TAIL
		/// wrapper's, in the order the ControlObj constructor adds them.
		/// </summary>
		private class CornerObj{
			public GameObject lightPanel;
			public Transform lightPanelTF;
			public Vector3 lightPanelStartPos = new Vector3();
			public Vector3 lightPanelTargetPos = new Vector3();
			public GameObjectAccessor<SimpleLineRenderer> holdLine;
			public GameObjectAccessor<Transform> tailPanel;
			public GameObjectAccessor<SpriteRenderer> startEff;
			
			public List<ParticleSystemRenderer> particleList = new List<ParticleSystemRenderer>();
		}
		/// <summary>
		/// Corner index fixes the start offset sign used in SetUpByDefault: even indices +x, odd
		/// -x, indices 0 and 1 -y, 2 and 3 +y.
		/// </summary>
		private class ControlObj{
			public GameObject[] gageObj = new GameObject[4];
			public CornerObj[] cornerObj = new CornerObj[4];
			public GameObjectAccessor<SpriteRenderer>[] lineShutter = new GameObjectAccessor<SpriteRenderer>[2];
			public GameObjectAccessor<SpriteRenderer>[] lineTailShutter = new GameObjectAccessor<SpriteRenderer>[2];
			public GameObjectAccessor<LineRenderer>[] lineConnect = new GameObjectAccessor<LineRenderer>[2];
			public GameObjectAccessor<Transform> pressEffect;
			
			RhythmReferenceData m_reference;
			/// <summary>
			/// Each lookup uses its result directly, so every named child must exist or
			/// construction throws.
			/// </summary>
			public ControlObj( RhythmReferenceData reference, GameObject baseObj, int flipIdx, RhythmTextureController.VerticesInfo[] verticesInfo ){
				m_reference = reference;
				Transform p_gageParent = baseObj.transform.FindChild( "BackLayer" );
				Transform f_gageParent = baseObj.transform.FindChild( "FrontLayer" );
				
				gageObj[0] = p_gageParent.FindChild( "Gage0" ).gameObject;
				gageObj[1] = p_gageParent.FindChild( "Gage1" ).gameObject;
				gageObj[2] = f_gageParent.FindChild( "Gage2" ).gameObject;
				gageObj[3] = p_gageParent.FindChild ( "Gage3" ).gameObject;
				for (int ii = 0; ii < 2; ++ii){
					// ii 0 resolves GPL<flipIdx>/BarTop and ii 1 GPL<flipIdx>/BarBottom, so bar
					// index 0 is the top bar throughout.
					GameObject _LineObj = gageObj[3].transform.FindChild( "GPL"+flipIdx.ToString()+((ii == 0) ? "/BarTop" : "/BarBottom") ).gameObject;
					lineShutter[ii] = new GameObjectAccessor<SpriteRenderer>(_LineObj.transform.FindChild( "BarMain" ).GetComponent<SpriteRenderer>());
					lineTailShutter[ii] = new GameObjectAccessor<SpriteRenderer>(_LineObj.transform.FindChild( "BarTail" ).GetComponent<SpriteRenderer>());
					lineTailShutter[ii].baseObj.sprite = m_reference.m_spriteShutter[2];
					lineConnect[ii] = new GameObjectAccessor<LineRenderer>(_LineObj.transform.FindChild( "BarLine" ).GetComponent<LineRenderer>());
					lineConnect[ii].baseObj.SetColors( (Color)new Color32(27,242,255,128), (Color)new Color32(167,223,234,128) );
				}
				pressEffect = new GameObjectAccessor<Transform>( gageObj[2].transform.FindChild( "press" ).transform );
				// Below HIGH quality the press wrapper is disabled and its instantiated child,
				// named with Unity's (Clone) suffix, is hidden. HoldAction still activates
				// pressEffect itself.
				if (Singleton<OptionMenuData>.GetInstance().typeRhythmQuality != OptionMenuData.RhythmQuality.HIGH) {
					pressEffect.transform.GetComponent<ParticleWrapper>().enabled = false;
					pressEffect.transform.FindChild("press(Clone)").gameObject.SetActive(false);
				}


				for (int ii = 0; ii < cornerObj.Length; ++ii){
					cornerObj[ii] = new CornerObj();
					cornerObj[ii].lightPanel = gageObj[2].transform.FindChild ( "GPC"+flipIdx.ToString() ).FindChild( "GP3_"+ii.ToString() ).gameObject;
					cornerObj[ii].lightPanelTF = cornerObj[ii].lightPanel.transform;
					cornerObj[ii].holdLine = new GameObjectAccessor<SimpleLineRenderer>(cornerObj[ii].lightPanelTF.FindChild( "HoldLine" ).GetComponent< SimpleLineRenderer >());
					cornerObj[ii].holdLine.baseObj.SetColor( (Color)new Color32( 45, 255, 255, 135 ) );
					cornerObj[ii].tailPanel = new GameObjectAccessor<Transform>( cornerObj[ii].lightPanelTF.FindChild( "TAIL" ) );
					cornerObj[ii].startEff = new GameObjectAccessor<SpriteRenderer>( cornerObj[ii].lightPanelTF.FindChild( "StartEff" ).GetComponent<SpriteRenderer>() );
					
					// ParticleData is filled in ParticleWrapper.Awake, so these wrappers must have
					// run Awake before this constructor or the property is null here.
					Transform _tParticleTrans = cornerObj[ii].lightPanelTF.FindChild ( "MainEff" ).GetComponent<ParticleWrapper>().ParticleData.transform;
					cornerObj[ii].particleList.Add( _tParticleTrans.GetComponent<ParticleSystemRenderer>() );
					_tParticleTrans = cornerObj[ii].lightPanelTF.FindChild ( "TAIL" ).GetComponent<ParticleWrapper>().ParticleData.transform;
					cornerObj[ii].particleList.Add( _tParticleTrans.GetComponent<ParticleSystemRenderer>() );
					// Tail particles default to material 2, the same one SetUpByHold picks when
					// the break type is not BACK.
					cornerObj[ii].particleList[1].material = m_reference.m_spriteNoteMaterial[2];
				}

				// Everything starts hidden until StartAction. SetActiveAll leaves gageObj alone,
				// and startEff is hidden only through its parent panel.
				SetActiveAll( false );
			}
			public void SetActiveAll( bool a ){
				for (int ii = 0; ii < lineShutter.Length; ++ii){
					lineShutter[ii].gameObject.SetActive( a );
					lineTailShutter[ii].gameObject.SetActive( a );
					lineConnect[ii].gameObject.SetActive( a );
				}
				for (int ii = 0; ii < cornerObj.Length; ++ii){
					cornerObj[ii].lightPanel.SetActive( a );
					cornerObj[ii].holdLine.gameObject.SetActive( a );
					cornerObj[ii].tailPanel.gameObject.SetActive( a );
				}
				pressEffect.gameObject.SetActive( a );
			}
			
			/// <summary>
			/// setIndex selects the entry in the reference arrays: callers use 0 for a plain note,
			/// 1 for a connected one, 2 for a hold and 3 for a slide. A break swaps the corner
			/// material and start sprite for entry 4, but still indexes the break shutter arrays
			/// with setIndex.
			/// </summary>
			public void SetSprite( int setIndex, bool isSkill, bool isBreak )
			{
				for (int ii = 0; ii < cornerObj.Length; ++ii){
					if( isBreak == false ){
						cornerObj[ii].particleList[0].material = m_reference.m_spriteNoteMaterial[setIndex];
						cornerObj[ii].startEff.baseObj.sprite = m_reference.m_spriteNote[setIndex];
					}else{
						cornerObj[ii].particleList[0].material = m_reference.m_spriteNoteMaterial[4];
						cornerObj[ii].startEff.baseObj.sprite = m_reference.m_spriteNote[4];
					}
				}
				for (int ii = 0; ii < lineShutter.Length; ++ii){
					if( isBreak == false ){
						lineShutter[ii].baseObj.sprite = ( isSkill ? m_reference.m_spriteSkillShutter[setIndex] : m_reference.m_spriteShutter[setIndex] );
					}else{
						lineShutter[ii].baseObj.sprite = ( isSkill ? m_reference.m_spriteSkillBreakShutter[setIndex] : m_reference.m_spriteBreakShutter[setIndex] );
					}
				}
			}
			/// <summary>
			/// Resets the reused objects for a new note: panels go to the vertices, start positions
			/// get the outward offset, and particles are cleared. Shutter scales return to 1
			/// because DecideLineByHold may have squashed them.
			/// </summary>
			public void SetUpByDefault( RhythmTextureController.VerticesInfo[] verticesInfo, Vector3 corePos )
			{
				for (int ii = 0; ii < gageObj.Length; ++ii){
					gageObj[ii].SetActive( true );
				}
				for (int ii = 0; ii < cornerObj.Length; ++ii){
					cornerObj[ii].lightPanelTF.localPosition = RhythmController.SetVectorZ( verticesInfo[ii].vert, -1f );
				}
				for (int ii = 0; ii < cornerObj.Length; ++ii){
					cornerObj[ii].lightPanel.SetActive( true );
					int _xF = ( ( ii % 2 == 0 ) ? 1 : -1 );		// 仮1, 2:左;3, 4:右
					int _yF = ( ( ii < 2 ) ? 1 : -1 );		// 仮1, 4:上;2, 3:下
					cornerObj[ii].lightPanelStartPos = cornerObj[ii].lightPanelTF.localPosition;
					// Example: index 0 has _xF and _yF of 1, so its start is the vertex plus (0.3,
					// -0.3, 0); index 3 gets (-0.3, 0.3, 0).
					cornerObj[ii].lightPanelStartPos += new Vector3( RhythmChipControllerEx.StartOffset * _xF, -RhythmChipControllerEx.StartOffset * _yF, 0f );
					// Every corner shares one target, the panel centre, so all four meet there
					// when progress reaches 1.
					cornerObj[ii].lightPanelTargetPos = corePos;
					for (int jj = 0; jj < cornerObj[ii].particleList.Count; ++jj){
						cornerObj[ii].particleList[jj].particleSystem.Clear(true);
					}
					cornerObj[ii].lightPanelTF.FindChild ( "MainEff" ).gameObject.SetActive( false );
					cornerObj[ii].holdLine.gameObject.SetActive( false );
					cornerObj[ii].tailPanel.gameObject.SetActive( false );
					cornerObj[ii].startEff.gameObject.SetActive( true );
				}

				for (int ii = 0; ii < lineShutter.Length; ++ii){
					Transform tTransform = lineShutter[ii].transform;
					Vector3 _v = new Vector3( 1, 1, 1 );
					lineTailShutter[ii].transform.localScale = _v;
					tTransform.localScale = _v;
					
					lineShutter[ii].gameObject.SetActive( true );
					lineShutter[ii].baseObj.color = Color.white;
				}

				pressEffect.gameObject.SetActive( false );
			}
			public void SetUpBySync( bool isSync ){
				
			}
			public void SetUpByHold( long holdInterval, bool isSkill, RhythmChipData.BreakType _breakType )
			{
				// A zero interval means no hold, and the sprites chosen by SetUpByNextConnect
				// stay.
				if (holdInterval != 0){
					// Length scales with the interval and is capped at 4000: 2000 gives 0.5, so
					// the line ends at (-0.6, 2.25) for corners 0 and 1 and at (-0.6, -2.25) for
					// corners 2 and 3.
					float holdPow = Mathf.Min( holdInterval / 4000f, 1f );
					for (int ii = 0; ii < cornerObj.Length; ++ii){
						int _yF = ( ( ii < 2 ) ? 1 : -1 );
						// Element 0 stays at the panel origin; DecideLineByHold later moves only
						// element 1 and the tail.
						cornerObj[ii].holdLine.baseObj.SetElement( 0, Vector2.zero );
						Vector2 _holdPower = new Vector2( -1.2f, 4.5f * _yF ) * holdPow;
						cornerObj[ii].holdLine.baseObj.SetElement( 1, _holdPower );
						cornerObj[ii].tailPanel.transform.localPosition = new Vector3( _holdPower.x, _holdPower.y, 0f );
						if( _breakType != RhythmChipData.BreakType.BACK ){
							cornerObj[ii].particleList[1].material = m_reference.m_spriteNoteMaterial[2];
						}else{
							cornerObj[ii].particleList[1].material = m_reference.m_spriteNoteMaterial[4];
						}
					}

					for (int ii = 0; ii < lineTailShutter.Length; ++ii){
						if( _breakType != RhythmChipData.BreakType.BACK ){
							lineTailShutter[ii].baseObj.sprite = ( isSkill ? m_reference.m_spriteSkillShutter[2] : m_reference.m_spriteShutter[2] ) ;
						}else{
							lineTailShutter[ii].baseObj.sprite = ( isSkill ? m_reference.m_spriteSkillBreakTailShutter : m_reference.m_spriteBreakTailShutter ) ;
						}
					}
					// Only a FRONT break changes the corner and shutter sprites. A BACK break
					// affects just the tail material and tail bars set above.
					bool _breakPanel = _breakType == RhythmChipData.BreakType.FRONT;
					this.SetSprite( 2, isSkill, _breakPanel);
				}
			}
			public void SetUpBySlide( long slideInterval, bool isSkill, RhythmChipData.BreakType _breakType )
			{
				// PutChipData keeps at most one of the hold and slide intervals nonzero, so at
				// most one of SetUpByHold and SetUpBySlide changes sprites.
				if (slideInterval != 0){
					bool _breakPanel = _breakType == RhythmChipData.BreakType.FRONT;
					this.SetSprite( 3, isSkill, _breakPanel );
				}
			}
			public void SetUpByNextConnect( bool isNextConnect, bool isSkill, RhythmChipData.BreakType _breakType )
			{
				bool _breakPanel = _breakType == RhythmChipData.BreakType.FRONT;
				if( isNextConnect == true ){
					this.SetSprite( 1, isSkill, _breakPanel );
				}else{
					this.SetSprite( 0, isSkill, _breakPanel );
				}
			}
		}
		//------------------------------------------------------------------------------------------
		//
		//構築時に初期化し、更新されない値とするもの
		//
		//------------------------------------------------------------------------------------------
		static readonly float StartOffset = 0.3f;
		
		/// <summary>
		/// Progress point that splits the approach. Below 0.5 the start effect fades and grows in
		/// place; from 0.5 to 1 the panels and shutters close on the centre.
		/// </summary>
		static float borderPow = 0.5f;
		
		
		//構築時に初期化
		ChipActionObserver m_nextChipObs = null;
		RhythmReferenceData m_reference;

		//------------------------------------------------------------------------------------------
		//
		//毎フレーム初期化し、更新されるもの
		//
		//------------------------------------------------------------------------------------------
		//毎フレーム初期化
		bool isAction = false;
		
		//start時に初期化
		public PutChipData putMusicData = null;		//obj
		/// <summary>
		/// Built once per instance and reused by every note passed to StartAction.
		/// </summary>
		ControlObj controlObj;
		RhythmSlideController m_slideLineController;
		RhythmTextureController.VerticesInfo[] panelVerticesInfo;
		Vector3 panelCorePos;
		int panelIndex;
		/// <summary>
		/// Selects the UpdateAction branch and the GetHitLag target. StartAction sets HIT,
		/// HoldAction DETACH and SlideAction SLIDE.
		/// </summary>
		ElementType m_elementType;

		//時間
		long oldTime;
		long nowTime;

		//割合
		float postionPow = 0f;
		/// <summary>
		/// Progress from the previous UpdateAction, so the switch-over block runs only on a frame
		/// whose previous progress was below borderPow.
		/// </summary>
		float oldPostionPow = 0f;
		float holdAddPow;		//あらかじめ計算しておく[実情はholdInterval / putMusicData.hitInterval]

		/// <summary>
		/// False when StartAction was given no slide controller.
		/// </summary>
		public bool IsSlideSuccess
		{
			get { return m_slideLineController != null && m_slideLineController.IsSlideSuccess(); }
		}

		public ElementType ElemType
		{
			set { m_elementType = value; }
		}

		//コンストラクタ
		public RhythmChipControllerEx( RhythmReferenceData reference, int panelIdx, GameObject baseObj, int flipIdx, RhythmTextureController.VerticesInfo[] verticesInfo ){
			m_reference = reference;
			controlObj = new ControlObj( reference, baseObj, flipIdx, verticesInfo );
			
			panelIndex = panelIdx;
			panelVerticesInfo = verticesInfo;
			// Panel centre: x halfway between vertices 0 and 1, y halfway between vertices 0 and
			// 2, z fixed at -1. Example: vertices (-1,1), (1,1) and (-1,-1) give (0,0,-1).
			panelCorePos = new Vector3( verticesInfo[0].vert.x - (( verticesInfo[0].vert.x - verticesInfo[1].vert.x))/2,
			                            verticesInfo[0].vert.y - (( verticesInfo[0].vert.y - verticesInfo[2].vert.y))/2, -1f );
		}
		
		public void SetNextChipObserver( ChipActionObserver cao ){
			m_nextChipObs = cao;
		}
		/// <summary>
		/// Must come before UpdateAction, since putMusicData and the sprites are set here.
		/// </summary>
		public void StartAction( PutChipData pcd, long crtTime, RhythmSlideController rsc ){
			//通常処理
			isAction = true;
			m_slideLineController = rsc;				//スライドライン用
			putMusicData = pcd;
			m_elementType = ElementType.HIT;
			postionPow = 0;
			
			//スキルチップ
			bool isTapSkill = pcd.m_isTapSkill;
			
			//設定
			controlObj.SetUpByDefault( panelVerticesInfo, panelCorePos );
			controlObj.SetUpBySync( pcd.m_isSync );
			// Order matters: each later SetUp call overwrites sprites set by the earlier one, so
			// hold or slide sprites replace the connect choice. Connected notes and the end of a
			// connection both use set 1.
			controlObj.SetUpByNextConnect( pcd.m_isNextConnect || pcd.m_isEndConnect, isTapSkill, pcd.m_breakType );
			controlObj.SetUpByHold( pcd.m_detachInterval, isTapSkill, pcd.m_breakType );
			controlObj.SetUpBySlide( pcd.m_slideInterval, isTapSkill, pcd.m_breakType );
			
			// Equal times leave GetHitLag's (oldTime, nowTime] window empty until the next update.
			oldTime = nowTime = crtTime;
			// Hold length as a share of the approach: detach 1000 over hit 2000 gives 0.5. A zero
			// hit interval makes this division infinite or NaN.
			holdAddPow = (float)pcd.m_detachInterval / (float)pcd.m_hitInterval;

			// Runs at once so the first frame already shows the right alpha and positions.
			UpdateAction( crtTime );
		}
		public void FinishAction(){
			isAction = false;
			
			controlObj.SetActiveAll( false );
			if( m_slideLineController != null ){
				m_slideLineController.m_baseObject.SetActive(false);				//呼ばれる順番のせいでここに
			}
		}
		public void UpdateAction( long crtTime ){
			nowTime = crtTime;
			// The display offset shifts only visual progress; the SLIDE branch and GetHitLag use
			// the raw nowTime.
			long _currentTime = nowTime + ConfigData.GetInstance().m_dispOffsetTime;

			//処理
			if( m_elementType == ElementType.DETACH ){
				// Hold progress runs from 0 at the hit time to 1 at the detach time.
				postionPow = (float)(_currentTime - putMusicData.m_hitTime) / (float)putMusicData.m_detachInterval;
				
				// The hold line shrinks from holdAddPow to 0 as the hold ends: holdAddPow 0.5 at
				// progress 0.4 gives 0.3, and past the end it stays 0.
				float _holdPow = holdAddPow - Mathf.Min( postionPow, 1f ) * holdAddPow;
				_holdPow = Mathf.Min( _holdPow, 1f );
				DecideLineByHold( _holdPow, true );
			}else if( m_elementType == ElementType.SLIDE ){
				float _lerpPow = (float)(nowTime - putMusicData.m_hitTime) / (float)putMusicData.m_slideInterval;
				_lerpPow = Mathf.Min (_lerpPow, 1f);
				m_slideLineController.UpdateGuide( false, _lerpPow, nowTime );
			}else{
				// Approach progress runs from 0 at m_startTime to 1 at m_hitTime. Example: start
				// 1000, interval 2000 and current 2000 give 0.5.
				postionPow = (float)(_currentTime - putMusicData.m_startTime) / (float)putMusicData.m_hitInterval;
				float checkBorderPow = 1f;
				
				if(putMusicData.m_breakType == RhythmChipData.BreakType.FRONT ){
				}

				// Slide notes drive the slide guide during the approach as well, with true marking
				// this phase.
				if( putMusicData.m_slideInterval != 0 ){
					m_slideLineController.UpdateGuide( true, postionPow, nowTime );
				}
				
				if( borderPow > postionPow ){
					//色透明
					float alpha = Mathf.Min( postionPow, borderPow ) / borderPow;
					Color _colA = Color.white;
					_colA.a = alpha;
					for( int ii = 0; ii < controlObj.cornerObj.Length; ++ii ){
						//位置初期化
						controlObj.cornerObj[ii].lightPanelTF.localPosition = controlObj.cornerObj[ii].lightPanelStartPos;
						controlObj.cornerObj[ii].startEff.transform.localScale = new Vector3( 0.5f * alpha * checkBorderPow, 0.5f * alpha * checkBorderPow, 1f );
						controlObj.cornerObj[ii].startEff.baseObj.color = _colA;
					}
					for( int jj = 0; jj < controlObj.lineShutter.Length; ++jj ){
						controlObj.lineShutter[jj].baseObj.color = _colA;
					}
					//シャッター初期化
					DecideShutter( 0f );
				}else{
					//画面遷移当たり
					if( borderPow > oldPostionPow ){
						// Runs on the frame whose previous progress was still below borderPow. The
						// start effect gives way to MainEff, and hold notes also show their line,
						// tail, tail bars and connect lines.
						for( int ii = 0; ii < controlObj.cornerObj.Length; ++ii ){
							controlObj.cornerObj[ii].lightPanelTF.FindChild ( "MainEff" ).gameObject.SetActive( true );
							controlObj.cornerObj[ii].startEff.gameObject.SetActive( false );
							if( putMusicData.m_detachInterval != 0 ){
								controlObj.cornerObj[ii].holdLine.gameObject.SetActive( true );
								controlObj.cornerObj[ii].tailPanel.gameObject.SetActive( true );
							}else if( putMusicData.m_isNextConnect == true ){
								
							}
						}
						for( int jj = 0; jj < controlObj.lineShutter.Length; ++jj ){
							controlObj.lineShutter[jj].gameObject.SetActive( true );
							if( putMusicData.m_detachInterval != 0 ){
								controlObj.lineTailShutter[jj].gameObject.SetActive( true );
								controlObj.lineConnect[jj].gameObject.SetActive( true );
							}
						}
					}
					//シャッター
					float _borderPow = 1f - borderPow;
					// Maps progress from 0.5 to 1 onto 0 to 1 and clamps it: 0.75 gives 0.5, and
					// progress of 1 or more gives 1, so the panels reach the centre at the hit
					// time.
					float lerpPow = Mathf.Max( Mathf.Min( postionPow - borderPow, _borderPow ), 0f ) / ( _borderPow );
					DecideShutter( lerpPow );
				}
			}
			// Stored for the next frame's threshold test and for GetHitLag's window.
			oldPostionPow = postionPow;
			oldTime = crtTime;
		}
		/// <summary>
		/// Moves each panel from its start toward the centre by pow. The top bar then sits at panel
		/// 0's height and the bottom bar at panel 2's, both at the centre x.
		/// </summary>
		private void DecideShutter( float pow ){
			for (int ii = 0; ii < controlObj.cornerObj.Length; ++ii){
				controlObj.cornerObj[ii].lightPanelTF.localPosition = controlObj.cornerObj[ii].lightPanelStartPos;
				controlObj.cornerObj[ii].lightPanelTF.localPosition += ( controlObj.cornerObj[ii].lightPanelTargetPos - controlObj.cornerObj[ii].lightPanelStartPos ) * pow;
			}
			Vector3 _v = controlObj.cornerObj[0].lightPanelTF.localPosition;
			_v.x = controlObj.cornerObj[0].lightPanelTargetPos.x;
			controlObj.lineShutter[0].transform.localPosition = _v;

			_v = controlObj.cornerObj[2].lightPanelTF.localPosition;
			_v.x = controlObj.cornerObj[2].lightPanelTargetPos.x;
			controlObj.lineShutter[1].transform.localPosition = _v;
			if( putMusicData.m_detachInterval != 0 ){
				// During the approach the hold line grows with pow but never past holdAddPow.
				this.DecideLineByHold( Mathf.Min( holdAddPow, pow ), false );
			}
		}
		private void DecideLineByHold( float pow, bool isClose ){
			for (int ii = 0; ii < controlObj.cornerObj.Length; ++ii){
				// Points from the centre back toward the start position, so the tail trails behind
				// its panel; pow 0 collapses it onto the panel.
				Vector3 _holdPos = ( controlObj.cornerObj[ii].lightPanelStartPos - controlObj.cornerObj[ii].lightPanelTargetPos ) * pow;
				controlObj.cornerObj[ii].holdLine.baseObj.SetElement( 1, _holdPos );
				controlObj.cornerObj[ii].tailPanel.transform.localPosition = _holdPos;
			}

			Vector3 _v;
			_v = controlObj.cornerObj[0].tailPanel.transform.localPosition + controlObj.cornerObj[0].lightPanelTF.localPosition;
			// In the DETACH phase (isClose) the tail bar's extra gap shrinks with the hold; during
			// the approach the full StartOffset is used.
			_v.y += StartOffset * ( isClose ? pow : 1 );
			_v.x = controlObj.cornerObj[0].lightPanelTargetPos.x;
			controlObj.lineTailShutter[0].transform.localPosition = _v;

			_v = controlObj.cornerObj[2].tailPanel.transform.localPosition + controlObj.cornerObj[2].lightPanelTF.localPosition;
			_v.x = controlObj.cornerObj[2].lightPanelTargetPos.x;
			_v.y -= StartOffset * ( isClose ? pow : 1 );
			controlObj.lineTailShutter[1].transform.localPosition = _v;

			//リポジショニング処理
			float checkPow = 0.4f;
			float differenceY;
			differenceY = Mathf.Abs( controlObj.lineShutter[0].transform.localPosition.y - controlObj.lineTailShutter[0].transform.localPosition.y );
			// When the top bar and its tail bar are closer than 0.4, all four bars are squashed
			// vertically in proportion: a gap of 0.2 gives y scale 0.5. Larger gaps keep the last
			// scale, which SetUpByDefault resets to 1.
			if( differenceY < checkPow ){
				controlObj.lineShutter[0].transform.localScale = controlObj.lineTailShutter[0].transform.localScale = controlObj.lineShutter[1].transform.localScale 
					                                           = controlObj.lineTailShutter[1].transform.localScale = new Vector3( 1, differenceY / checkPow, 1 );
			}
			
			// Each connect line runs from a bar to its tail bar along the panel centre's x.
			for (int ii = 0; ii < controlObj.lineShutter.Length; ++ii){
				_v = controlObj.lineShutter[ii].transform.localPosition;
				_v.x = panelCorePos.x;
				controlObj.lineConnect[ii].baseObj.SetPosition( 0, _v );
				_v = controlObj.lineTailShutter[ii].transform.localPosition;
				_v.x = panelCorePos.x;
				controlObj.lineConnect[ii].baseObj.SetPosition( 1, _v );
			}
		}
		
		/// <summary>
		/// Snaps the panels to the centre and shows the press effect there; later UpdateAction
		/// calls take the DETACH branch.
		/// </summary>
		public void HoldAction(){
			m_elementType = ElementType.DETACH;
			this.DecideShutter( 1f );
			controlObj.pressEffect.transform.localPosition = panelCorePos;
			
			controlObj.pressEffect.gameObject.SetActive( true );
		}
		public void SlideAction(){
			m_elementType = ElementType.SLIDE;
			
			// Hides the corner, bar and press objects; from here the slide controller's guide
			// shows the note.
			controlObj.SetActiveAll( false );
		}
		

		long m_crtCalcTime;
		/// <summary>
		/// Returns 0 when the phase's target time fell in (oldTime, nowTime], that is, it was
		/// crossed in the last update. Otherwise it returns the signed gap to whichever of the two
		/// times is nearer: negative is early, positive late. Example: target 3000, old 2950 and
		/// now 2980 give -20; old 2990 and now 3010 give 0.
		/// </summary>
		public long GetHitLag(){
			switch( m_elementType )
			{
			case ElementType.HIT:
				m_crtCalcTime = putMusicData.m_hitTime;
				break;
			case ElementType.DETACH:
				m_crtCalcTime = putMusicData.m_detachTime;
				break;
			case ElementType.SLIDE:
				m_crtCalcTime = putMusicData.m_slideTime;
				break;
			}
			if( m_crtCalcTime <= nowTime && m_crtCalcTime > oldTime ){
				return 0;
			}
			return ( Mathf.Abs( m_crtCalcTime - nowTime ) > Mathf.Abs( m_crtCalcTime - oldTime ) ) ? ( oldTime - m_crtCalcTime ) : ( nowTime - m_crtCalcTime );
		}

		public Vector3 GetCornerPos( int index)
		{
			return controlObj.cornerObj[index].lightPanelTF.localPosition;
		}

		public Vector3 GetStartCornerPos(int index)
		{
			// Applies the same outward offset as SetUpByDefault, but from the stored vertex
			// instead of the panel transform, so it does not depend on StartAction having run.
			Vector3 ret = panelVerticesInfo[index].vert;
			int _xF = ( ( index % 2 == 0 ) ? 1 : -1 );		// 仮1, 2:左;3, 4:右
			int _yF = ( ( index < 2 ) ? 1 : -1 );			// 仮1, 4:上;2, 3:下

			ret += new Vector3( StartOffset * _xF, -StartOffset * _yF, 0f );

			return ret;
		}
		public float GetStartEffectAlpha()
		{
			// Corner 0 stands for all four, since UpdateAction gives every start effect the same
			// color.
			return controlObj.cornerObj[0].startEff.baseObj.color.a;
		}

		public bool IsAction(){
			return isAction;
		}
		public bool IsMoveAction(){
			// True once the panels have begun closing (progress at or past borderPow) or the note
			// has left the HIT phase.
			return isAction && ( borderPow <= postionPow ||
			                     m_elementType != ElementType.HIT);
		}
		public bool IsHoldAction(){
			return isAction && ( m_elementType == ElementType.DETACH );
		}
	}
}

/*
 * Plays scripted mini-drama scenes: a MessageScriptCtrl reveals message text and, when it meets a
 * registered command name, calls the matching handler here with that command's argument list.
 * Handlers create and drive character clones, background, texture, icon and sprite clones, theatre
 * parts, fades and sound, and keep eight scratch slots plus one comparison flag used to pick
 * conditional text. Setting must run before SetWork or Skip because it builds the controller, and
 * Reset destroys the clones created since the previous Setting. Each frame, Update holds progress
 * while a fade, a tap wait or a character tween is pending, and otherwise advances the controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シナリオ演出専用のクラス
/// </summary>
public class MiniDramaScriptWork : MonoBehaviour
{
	/// <summary>
	/// メッセージ進行制御クラス
	/// </summary>
	MessageScriptCtrl m_msgScriptCtrl = null;

	/// <summary>
	/// 表示するメッセージ
	/// </summary>
	string m_message = string.Empty;

	/// <summary>
	/// 現在表示しているメッセージ
	/// </summary>
	string m_dispMessage = string.Empty;

	/// <summary>
	/// デフォルトの背景テクスチャ
	/// </summary>
	Texture m_bgTexDefault = null;

	/// <summary>
	/// 共通メッセージベース
	/// </summary>
	UILabel m_commonLabel = null;

	/// <summary>
	/// カーソル
	/// </summary>
	GameObject m_goCursor = null;

	/// <summary>
	/// メッセージ表示場所
	/// </summary>
	int m_mesDispLoc = 0;

	/// <summary>
	/// 再生速度
	/// </summary>
	public float m_mesDispTimeSetting = 0.05f;

	/// <summary>
	/// メッセージ表示速度
	/// </summary>
	float m_mesDispTime = 0;

	/// <summary>
	/// キャラ
	/// </summary>
	SDCharaCtrl m_charaBase = null;
	
	/// <summary>
	/// 無音対策
	/// </summary>
	private float m_waitMsg = 0;

	/// <summary>
	/// 表示が終了した際のコールバック
	/// </summary>
	EventDelegate m_callback = null;

	/// <summary>
	/// フェードのトゥイーン
	/// </summary>
	TweenAlpha m_fadeTween = null;
	/// <summary>
	/// True from the start of a fade command until its finish callback runs; while it is set,
	/// Update returns before it even checks for taps.
	/// </summary>
	bool m_isFade = false;

	/// <summary>
	/// キャラクターベース
	/// </summary>
	GameObject m_characterBase = null;

	/// <summary>
	/// 基本キャラ深度
	/// </summary>
	public int basicCharaDepth = 10;

	/// <summary>
	/// キャラクター制御ハッシュ
	/// </summary>
	Hashtable m_charaHash = new Hashtable();
	/// <summary>
	/// Last number passed to the chara command; it is both the key in m_charaHash and the model id
	/// handed to ChangeIdolModel.
	/// </summary>
	System.Int32 m_charaNo = -1;

	/// <summary>
	/// 現在操作しているキャラクター
	/// </summary>
	CharaObjCtrl m_currentChara = null;

	/// <summary>
	/// キャラ操作用
	/// </summary>
	private class CharaObjCtrl
	{
		/// <summary>
		/// Root of the cloned character object; charaPos and charaMove act here, and Reset destroys
		/// it.
		/// </summary>
		public Transform baseTr = null;

		/// <summary>
		/// Model controller found at CharaActionBase/SDCharaBase; face changes, model changes and
		/// flips act on it.
		/// </summary>
		public SDCharaCtrl charaCtrl = null;

		/// <summary>
		/// Panel on the model object; its depth is basicCharaDepth plus the offset given by
		/// charaDepth.
		/// </summary>
		public UIPanel charaPanel = null;

		/// <summary>
		/// This character's balloon panel, found as MessagePanel under the root.
		/// </summary>
		public UIPanel msgPanel = null;

		/// <summary>
		/// Scale tween on MessageBack; playing it forward opens the balloon and playing it in
		/// reverse closes it.
		/// </summary>
		public TweenScale msgTween = null;

		/// <summary>
		/// Shows the profile name that is looked up when the balloon opens.
		/// </summary>
		public UILabel nameLabel = null;

		/// <summary>
		/// Label the message controller writes into while this character's balloon is the output
		/// target.
		/// </summary>
		public UILabel msgLabel = null;
	}

	/// <summary>
	/// タップで解除待ちするか
	/// </summary>
	bool m_isTapWait = false;

	/// <summary>
	/// Tween待ちするか
	/// </summary>
	bool m_isTweenWait = false;

	/// <summary>
	/// 背景テクスチャBaseBack
	/// </summary>
	Transform m_texBaseBack = null;

	/// <summary>
	/// 背景テクスチャBaseFront
	/// </summary>
	Transform m_texBaseFront = null;

	/// <summary>
	/// テクスチャ制御ハッシュ
	/// </summary>
	Hashtable m_texHash = new Hashtable();

	/// <summary>
	/// 現在操作しているテクスチャ
	/// </summary>
	GameObject m_currentTex = null;

	/// <summary>
	/// 背景スプライトBaseBack
	/// </summary>
	Transform m_sprBaseBack = null;

	/// <summary>
	/// 背景スプライトBaseFront
	/// </summary>
	Transform m_sprBaseFront = null;

	/// <summary>
	/// スプライト制御ハッシュ
	/// </summary>
	Hashtable m_sprHash = new Hashtable();

	/// <summary>
	/// 現在操作しているスプライト
	/// </summary>
	GameObject m_currentSpr = null;

	/// <summary>
	/// 共通メッセージ制御タウイン
	/// </summary>
	TweenAlpha m_commonTween = null;

	/// <summary>
	/// アイコンBaseBack
	/// </summary>
	Transform m_iconBaseBack = null;

	/// <summary>
	/// アイコンBaseFront
	/// </summary>
	Transform m_iconBaseFront = null;

	/// <summary>
	/// セットが完了したか
	/// </summary>
	bool m_isSetting = false;

	/// <summary>
	/// シアターベース
	/// </summary>
	Transform m_theatreBase = null;

	/// <summary>
	/// チェアーリスト
	/// </summary>
	ArrayList m_chairList = null;

	/// <summary>
	/// 一時入れ物
	/// </summary>
	object[] m_tmpList = null;
	/// <summary>
	/// Result of the most recent checkTmp command, read by the showCheckTmpMsg commands. It keeps
	/// its value until the next check, and because only the first Setting call clears it, it also
	/// carries over between scenes.
	/// </summary>
	bool m_checkTmpBool = false;

	/// <summary>
	/// セッティング
	/// </summary>
	public void Setting()
	{
		// Scene lookups, the message controller and its command table are built only on the first
		// call; later calls go straight to the per-scene reset below.
		if ( !m_isSetting )
		{
			// Remembers the starting background texture so that every later Setting can restore it
			// after bgChange has replaced it.
			m_bgTexDefault = transform.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>().mainTexture;
			m_fadeTween = transform.SafeFind("CoverPanel/CoverSpr").GetSafeComponent<TweenAlpha>();
			m_commonTween = transform.SafeFind("CommonPanel/CommonMsgBase").GetSafeComponent<TweenAlpha>();
			m_commonLabel = m_commonTween.transform.SafeFind("CommonMsgLabel").GetSafeComponent<UILabel>();
			m_characterBase = transform.SafeFind("CharaPanel/CharacterBase").gameObject;
			m_texBaseBack = transform.SafeFind("BgPanel/TexBase");
			m_texBaseFront = transform.SafeFind("CommonPanel/TexBase");
			m_iconBaseBack = transform.SafeFind("BgPanel/IconBase");
			m_iconBaseFront = transform.SafeFind("CommonPanel/IconBase");
			m_sprBaseBack = transform.SafeFind("BgPanel/SprBase");
			m_sprBaseFront = transform.SafeFind("CommonPanel/SprBase");
			m_theatreBase = transform.SafeFind("BgPanel/TheatreBase");
			// Exactly ten chair sprites, chair_0 to chair_9, are collected; the chair atlas loader
			// receives this list, and OnFinishedLoadTheatreChair reactivates the same ten.
			m_chairList = new ArrayList();
			for (int i = 0; i < 10; i++)
			{
				m_chairList.Add(m_theatreBase.SafeFind("Chair/chair_" + i).GetSafeComponent<UISprite>());
			}
			// Eight scratch slots that hold boxed ints or strings; every tmp command rejects an
			// index of 8 or more with an error log.
			m_tmpList = new object[8];
			m_checkTmpBool = false;

			// The controller is created once, and m_mesDispTimeSetting is read only here, so
			// changing that field after the first Setting does not change the display time.
			m_msgScriptCtrl = new MessageScriptCtrl();
			m_msgScriptCtrl.SetDispTime( m_mesDispTimeSetting );
			m_msgScriptCtrl.SetTargetLabel( m_commonLabel );

			//演出共通
			m_msgScriptCtrl.SetScriptWork("fadeIn", OnScriptWorkFadeIn);
			m_msgScriptCtrl.SetScriptWork("fadeOut", OnScriptWorkFadeOut);
            m_msgScriptCtrl.SetScriptWork("br", OnScriptWorkBR); 

			//カラー設定
			m_msgScriptCtrl.SetScriptWork("color", OnScriptWorkColor);
			m_msgScriptCtrl.SetScriptWork("white", OnScriptWorkColorWhite);
			m_msgScriptCtrl.SetScriptWork("black", OnScriptWorkColorBlack);
			m_msgScriptCtrl.SetScriptWork("gray", OnScriptWorkColorGray);
			m_msgScriptCtrl.SetScriptWork("red", OnScriptWorkColorRed);
			m_msgScriptCtrl.SetScriptWork("green", OnScriptWorkColorGreen);
			m_msgScriptCtrl.SetScriptWork("blue", OnScriptWorkColorBlue);
			m_msgScriptCtrl.SetScriptWork("yellow", OnScriptWorkColorYellow);

			//背景設定
			m_msgScriptCtrl.SetScriptWork("bgChange", OnScriptWorkBgChange);

			//シアター演出
			m_msgScriptCtrl.SetScriptWork("theatreUser", OnScriptWorkTheatreUser);
			m_msgScriptCtrl.SetScriptWork("theatreStage", OnScriptWorkTheatreStage);
			m_msgScriptCtrl.SetScriptWork("theatreFloor", OnScriptWorkTheatreFloor);
			m_msgScriptCtrl.SetScriptWork("theatreWallL", OnScriptWorkTheatreWallL);
			m_msgScriptCtrl.SetScriptWork("theatreWallR", OnScriptWorkTheatreWallR);
			m_msgScriptCtrl.SetScriptWork("theatreChair", OnScriptWorkTheatreChair);
			m_msgScriptCtrl.SetScriptWork("theatreInterior", OnScriptWorkTheatreInterior);

			//キャラクター演出
			m_msgScriptCtrl.SetScriptWork("chara", OnScriptWorkChara);
			m_msgScriptCtrl.SetScriptWork("charaFlip", OnScriptWorkCharaFlip);
			m_msgScriptCtrl.SetScriptWork("charaPos", OnScriptWorkCharaPos);
			m_msgScriptCtrl.SetScriptWork("charaMove", OnScriptWorkCharaMove);
			m_msgScriptCtrl.SetScriptWork("charaDepth", OnScriptWorkCharaDepth);
			m_msgScriptCtrl.SetScriptWork("charaJump", OnScriptWorkCharaJump);
			m_msgScriptCtrl.SetScriptWork("charaAssertion", OnScriptWorkCharaAssertion);
			m_msgScriptCtrl.SetScriptWork("charaEnable", OnScriptWorkCharaEnable);
			m_msgScriptCtrl.SetScriptWork("charaFace", OnScriptWorkCharaFace);
			m_msgScriptCtrl.SetScriptWork("charaMsgOpen", OnScriptWorkCharaMsgOpen);
			m_msgScriptCtrl.SetScriptWork("charaMsgClose", OnScriptWorkCharaMsgClose);
			m_msgScriptCtrl.SetScriptWork("currentLabel", OnScriptWorkCurrentLabel);

			//テクスチャ演出
			m_msgScriptCtrl.SetScriptWork("texBack", OnScriptWorkTexBack);
			m_msgScriptCtrl.SetScriptWork("texFront", OnScriptWorkTexFront);
			m_msgScriptCtrl.SetScriptWork("iconBack", OnScriptWorkIconBack);
			m_msgScriptCtrl.SetScriptWork("iconFront", OnScriptWorkIconFront);
			m_msgScriptCtrl.SetScriptWork("texScale", OnScriptWorkTexScale);
			m_msgScriptCtrl.SetScriptWork("texPos", OnScriptWorkTexPos);
			m_msgScriptCtrl.SetScriptWork("texDepth", OnScriptWorkTexDepth);
			m_msgScriptCtrl.SetScriptWork("texColor", OnScriptWorkTexColor);
			m_msgScriptCtrl.SetScriptWork("texDelete", OnScriptWorkTexDelete);

			//スプライト演出
			m_msgScriptCtrl.SetScriptWork("sprBack", OnScriptWorkSprBack);
			m_msgScriptCtrl.SetScriptWork("sprFront", OnScriptWorkSprFront);
			m_msgScriptCtrl.SetScriptWork("sprSize", OnScriptWorkSprSize);
			m_msgScriptCtrl.SetScriptWork("sprScale", OnScriptWorkSprScale);
			m_msgScriptCtrl.SetScriptWork("sprPos", OnScriptWorkSprPos);
			m_msgScriptCtrl.SetScriptWork("sprDepth", OnScriptWorkSprDepth);
			m_msgScriptCtrl.SetScriptWork("sprColor", OnScriptWorkSprColor);
			m_msgScriptCtrl.SetScriptWork("sprDelete", OnScriptWorkSprDelete);

			//共通メッセージ演出
			m_msgScriptCtrl.SetScriptWork("commonMsgOpen", OnScriptWorkCommonMsgOpen);
			m_msgScriptCtrl.SetScriptWork("commonMsgClose", OnScriptWorkCommonMsgClose);
            
			//待機
			m_msgScriptCtrl.SetScriptWork("wait", OnScriptWorkWait);
			m_msgScriptCtrl.SetScriptWork("waitTap", OnScriptWorkWaitTap);

			//汎用
			m_msgScriptCtrl.SetScriptWork("voice", OnScriptWorkVoice);
			m_msgScriptCtrl.SetScriptWork("se", OnScriptWorkSE);
			m_msgScriptCtrl.SetScriptWork("bgm", OnScriptWorkBGM);

			//TMP演出
			m_msgScriptCtrl.SetScriptWork("setTmpMsg", OnScriptWorkSetTmpMsg);
			m_msgScriptCtrl.SetScriptWork("setTmpValue", OnScriptWorkSetTmpValue);
			m_msgScriptCtrl.SetScriptWork("setTmpRank", OnScriptWorkSetTmpRank);
			m_msgScriptCtrl.SetScriptWork("setTmpName", OnScriptWorkSetTmpName);
			m_msgScriptCtrl.SetScriptWork("setTmpNameReal", OnScriptWorkSetTmpNameReal);
			m_msgScriptCtrl.SetScriptWork("setTmpEvRank", OnScriptWorkSetTmpEvRank);
			m_msgScriptCtrl.SetScriptWork("setTmpEvPrevRank", OnScriptWorkSetTmpEvPrevRank);
			m_msgScriptCtrl.SetScriptWork("setTmpAdd", OnScriptWorkSetTmpAdd);
			m_msgScriptCtrl.SetScriptWork("setTmpDec", OnScriptWorkSetTmpDec);
			m_msgScriptCtrl.SetScriptWork("checkTmpOrMore", OnScriptWorkCheckTmpOrMore);
			m_msgScriptCtrl.SetScriptWork("checkTmpLessThan", OnScriptWorkCheckTmpLessThan);
			m_msgScriptCtrl.SetScriptWork("checkTmpArea", OnScriptWorkCheckTmpArea);
			m_msgScriptCtrl.SetScriptWork("checkTmpEqual", OnScriptWorkCheckTmpEqual);
			m_msgScriptCtrl.SetScriptWork("checkTmpPositive", OnScriptWorkCheckTmpPositive);
			m_msgScriptCtrl.SetScriptWork("checkTmpNegative", OnScriptWorkCheckTmpNegative);
			m_msgScriptCtrl.SetScriptWork("checkTmpZero", OnScriptWorkCheckTmpZero);
			m_msgScriptCtrl.SetScriptWork("showTmpMsg", OnScriptWorkShowTmpMsg);
			m_msgScriptCtrl.SetScriptWork("showCheckTmpMsgTrue", OnScriptWorkShowCheckTmpMsgTrue);
			m_msgScriptCtrl.SetScriptWork("showCheckTmpMsgFalse", OnScriptWorkShowCheckTmpMsgFalse);
			m_msgScriptCtrl.SetScriptWork("showCheckTmpMsgIf", OnScriptWorkShowCheckTmpMsgIf);
		}

		m_isSetting = true;

		// From here the code runs on every call: the background is restored and every theatre part
		// is hidden until a theatre command loads it and reactivates it.
		transform.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>().mainTexture = m_bgTexDefault;
		m_theatreBase.SafeFind("Theatre/Floor").gameObject.SetActive(false);
		m_theatreBase.SafeFind("Theatre/Stage").gameObject.SetActive(false);
		m_theatreBase.SafeFind("Theatre/WallL").gameObject.SetActive(false);
		m_theatreBase.SafeFind("Theatre/WallR").gameObject.SetActive(false);
		// There are twelve audience slots, Avator_0 to Avator_11, and the theatre commands address
		// them by index.
		for (int i = 0; i < 12; i++)
		{
			m_theatreBase.SafeFind("Avator/Avator_" + i).gameObject.SetActive(false);
		}
		for (int i = 0; i < 10; i++)
		{
			m_theatreBase.SafeFind("Chair/chair_" + i).gameObject.SetActive(false);
		}
		m_theatreBase.gameObject.SetActive(false);

		// Fresh tables drop the references to earlier clones without destroying them, so Reset has
		// to run first if the previous scene's objects should be removed.
		m_charaHash = new Hashtable();
		m_currentChara = null;
		m_isTapWait = false;

		m_texHash = new Hashtable();
		m_currentTex = null;
		m_sprHash = new Hashtable();
		m_currentSpr = null;

		// Message output goes back to the shared label, undoing any balloon target left over from
		// the previous scene.
		m_msgScriptCtrl.SetTargetLabel(m_commonLabel);
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		// Destroys every character root, texture or icon clone and sprite clone recorded since the
		// last Setting. The tables themselves are kept until Setting replaces them.
		if ( 0 < m_charaHash.Count )
		{
			foreach (DictionaryEntry entry in m_charaHash)
			{
				CharaObjCtrl ctrl = (CharaObjCtrl)entry.Value;
				Destroy(ctrl.baseTr.gameObject);
			}
		}
		if ( 0 < m_texHash.Count )
		{
			foreach (DictionaryEntry entry in m_texHash)
			{
				Destroy((GameObject)entry.Value);
			}
		}
		if( 0 < m_sprHash.Count )
		{
			foreach (DictionaryEntry entry in m_sprHash)
			{
				Destroy((GameObject)entry.Value);
			}
		}
		// The shared message box is rewound and its sprite set to alpha 0, so it stays hidden
		// until commonMsgOpen plays the tween again.
		m_commonTween.ResetToBeginning();
		m_commonTween.transform.GetSafeComponent<UISprite>().color = new Color(1, 1, 1, 0);
	}

	/// <summary>
	/// スキップ処理
	/// </summary>
	public void Skip(string msg_)
	{
		// Clears both the tap wait and the tween wait so the replacement message starts at once; a
		// running fade still holds Update until its callback runs.
		m_isTapWait = false;
        m_isTweenWait = false;
		m_msgScriptCtrl.SetMessage(msg_);
		// Enabling the component turns Update back on, and Update is what advances the controller.
		enabled = true;
	}

	/// <summary>
	/// 表示完了時のコールバック設定
	/// </summary>
	public void SetDispFinishCallback(EventDelegate.Callback cb_)
	{
		// The callback is stored on the controller, which decides when it fires.
		m_msgScriptCtrl.SetFinishCallback(cb_);
	}

	/// <summary>
	/// 仕事をセットします
	/// </summary>
	public void SetWork(string msg_)
	{
		// Loads a new script into the controller and clears a pending tap wait; unlike Skip, it
		// leaves a pending tween wait in force.
		Debug.Log(msg_);
		//メッセージ表示に移る
		m_msgScriptCtrl.SetMessage(msg_);
		m_isTapWait = false;
		enabled = true;
	}

	#region 演出方法

	/// <summary>
	/// フェードインコール
	/// </summary>
	bool OnScriptWorkFadeIn(List<object> valueList_)
	{
		// A new tween copies the settings of the template on CoverSpr instead of playing the
		// template, so the template stays unchanged. Group 1 marks the copy so that
		// OnFinishedFadeIn removes it.
		TweenAlpha tween = m_fadeTween.gameObject.AddComponent<TweenAlpha>();
		tween.from = m_fadeTween.from;
		tween.to = m_fadeTween.to;
		tween.duration = m_fadeTween.duration;
		tween.animationCurve = m_fadeTween.animationCurve;
		EventDelegate.Set(tween.onFinished, OnFinishedFadeIn);
		tween.tweenGroup = 1;
		tween.PlayForward();
		// Update stops advancing until OnFinishedFadeIn clears this flag.
		m_isFade = true;
		return false;
	}

	/// <summary>
	/// フェードアウトコール
	/// </summary>
	bool OnScriptWorkFadeOut(List<object> valueList_)
	{
		TweenAlpha tween = m_fadeTween.gameObject.AddComponent<TweenAlpha>();
		// from and to are swapped relative to the template, so this plays the cover fade in the
		// opposite direction.
		tween.from = m_fadeTween.to;
		tween.to = m_fadeTween.from;
		tween.duration = m_fadeTween.duration;
		tween.animationCurve = m_fadeTween.animationCurve;
		EventDelegate.Set(tween.onFinished, OnFinishedFadeOut);
		tween.tweenGroup = 1;
		tween.PlayForward();
		m_isFade = true;
		// Returns true, as wait and waitTap do; fadeIn returns false.
		return true;
	}

        /// <summary>
        /// BRコール
        /// </summary>
		bool OnScriptWorkBR(List<object> valueList_)
        {
			// Appends a line break to the displayed text, not to the script.
			m_msgScriptCtrl.AddDispMessage("\n");
			return false;
        }

	/// <summary>
	/// カラーコール
	/// </summary>
	bool OnScriptWorkColor(List<object> valueList_)
	{
		// The code is wrapped in square brackets, the NGUI label colour tag form, so an argument
		// of 12AB34 becomes [12AB34].
		string color = (string)valueList_[0];

		m_msgScriptCtrl.AddDispMessage("[" + color + "]");
		return false;
	}
	/// <summary>
	/// Each named colour appends a fixed six-digit code in the same bracket form.
	/// </summary>
	bool OnScriptWorkColorWhite(List<object> valueList_)
	{
		m_msgScriptCtrl.AddDispMessage("[FFFFFF]");
		return false;
	}
	bool OnScriptWorkColorBlack(List<object> valueList_)
	{
		m_msgScriptCtrl.AddDispMessage("[000000]");
		return false;
	}
	bool OnScriptWorkColorGray(List<object> valueList_)
	{
		m_msgScriptCtrl.AddDispMessage("[969696]");
		return false;
	}
	bool OnScriptWorkColorRed(List<object> valueList_)
	{
		m_msgScriptCtrl.AddDispMessage("[FA5064]");
		return false;
	}
	bool OnScriptWorkColorGreen(List<object> valueList_)
	{
		m_msgScriptCtrl.AddDispMessage("[14C800]");
		return false;
	}
	bool OnScriptWorkColorBlue(List<object> valueList_)
	{
		m_msgScriptCtrl.AddDispMessage("[00AFFF]");
		return false;
	}
	bool OnScriptWorkColorYellow(List<object> valueList_)
	{
		m_msgScriptCtrl.AddDispMessage("[EBEB00]");
		return false;
	}

	/// <summary>
	/// 背景テクスチャ変更
	/// </summary>
	bool OnScriptWorkBgChange(List<object> valueList_)
	{
		// name is the asset name. Loading is handed to TextureAssetCallBack together with the
		// background widget, and this handler returns without waiting for the load.
		string name = (string)valueList_[0];

		UITexture tex = transform.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>();
		TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, name);

		return false;
	}

	/// <summary>
	/// シアター演出
	/// </summary>
	bool OnScriptWorkTheatreUser(List<object> valueList_)
	{
		// Setting leaves the theatre root inactive, so every theatre command activates it first.
		if (!m_theatreBase.gameObject.activeSelf)
		{
			m_theatreBase.gameObject.SetActive(true);
		}
		// Each part is chosen by an index from the player's deck into the matching UserStatus
		// list. Both walls use the same wall asset name, with _left or _right appended.
		TheatreDeckData deckData = UserStatus.GetInstance().theatreDeck;
		//ステージ
		UITexture tex = m_theatreBase.SafeFind("Theatre/Stage").GetSafeComponent<UITexture>();
		TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, UserStatus.GetInstance().stageList[deckData.stageIdx].assetName, OnFinishedLoadTheatre);
		//フロア
		tex = m_theatreBase.SafeFind("Theatre/Floor").GetSafeComponent<UITexture>();
		calobk = new TextureAssetCallBack(ref tex, UserStatus.GetInstance().floorList[deckData.floorIdx].assetName, OnFinishedLoadTheatre);
		//左
		tex = m_theatreBase.SafeFind("Theatre/WallL").GetSafeComponent<UITexture>();
		calobk = new TextureAssetCallBack(ref tex, UserStatus.GetInstance().wallList[deckData.wallIdx].assetName + "_left", OnFinishedLoadTheatre);
		//右
		tex = m_theatreBase.SafeFind("Theatre/WallR").GetSafeComponent<UITexture>();
		calobk = new TextureAssetCallBack(ref tex, UserStatus.GetInstance().wallList[deckData.wallIdx].assetName + "_right", OnFinishedLoadTheatre);

		//イス
		VisitorAtlasAssetCallback visCallback = new VisitorAtlasAssetCallback(ref m_chairList, UserStatus.GetInstance().chairList[deckData.chairIdx].assetName, OnFinishedLoadTheatreChair);
		
		//観客
		for (int i = 0; i < deckData.interiorId.Length; i++)
		{
			// A deck index of -1 leaves that audience slot hidden; any other index shows that
			// interior asset in Avator_i.
			if (deckData.interiorIdx[i] == -1) continue;
			tex = m_theatreBase.SafeFind("Avator/Avator_" + i).GetSafeComponent<UITexture>();
			calobk = new TextureAssetCallBack(ref tex, UserStatus.GetInstance().interiorList[deckData.interiorIdx[i]].assetName, OnFinishedLoadTheatre);
		}

		return false;
	}

	/// <summary>
	/// This handler and the four below it each replace one theatre part with the asset named in the
	/// first argument; the part stays hidden until its load callback activates it.
	/// </summary>
	bool OnScriptWorkTheatreStage(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		if (!m_theatreBase.gameObject.activeSelf)
		{
			m_theatreBase.gameObject.SetActive(true);
		}
		//ステージ
		UITexture tex = m_theatreBase.SafeFind("Theatre/Stage").GetSafeComponent<UITexture>();
		TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, str, OnFinishedLoadTheatre);
		return false;
	}
	bool OnScriptWorkTheatreFloor(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		if (!m_theatreBase.gameObject.activeSelf)
		{
			m_theatreBase.gameObject.SetActive(true);
		}
		//フロア
		UITexture tex = m_theatreBase.SafeFind("Theatre/Floor").GetSafeComponent<UITexture>();
		TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, str, OnFinishedLoadTheatre);
		return false;
	}
	bool OnScriptWorkTheatreWallL(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		if (!m_theatreBase.gameObject.activeSelf)
		{
			m_theatreBase.gameObject.SetActive(true);
		}
		//左
		UITexture tex = m_theatreBase.SafeFind("Theatre/WallL").GetSafeComponent<UITexture>();
		TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, str, OnFinishedLoadTheatre);
		return false;
	}
	bool OnScriptWorkTheatreWallR(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		if (!m_theatreBase.gameObject.activeSelf)
		{
			m_theatreBase.gameObject.SetActive(true);
		}
		//右
		UITexture tex = m_theatreBase.SafeFind("Theatre/WallR").GetSafeComponent<UITexture>();
		TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, str, OnFinishedLoadTheatre);
		return false;
	}
	bool OnScriptWorkTheatreChair(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		if (!m_theatreBase.gameObject.activeSelf)
		{
			m_theatreBase.gameObject.SetActive(true);
		}
		//イス
		VisitorAtlasAssetCallback calobk = new VisitorAtlasAssetCallback(ref m_chairList, str, OnFinishedLoadTheatreChair);
		return false;
	}
	bool OnScriptWorkTheatreInterior(List<object> valueList_)
	{
		// The script numbers audience slots from 1, so argument 1 addresses Avator_0 and argument
		// 12 addresses Avator_11.
		int no = (int)valueList_[0];
		string str = (string)valueList_[1];
		no--;
		if (!m_theatreBase.gameObject.activeSelf)
		{
			m_theatreBase.gameObject.SetActive(true);
		}
		//観客
		UITexture tex = m_theatreBase.SafeFind("Avator/Avator_"+no).GetSafeComponent<UITexture>();
		TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, str, OnFinishedLoadTheatre);
		return false;
	}
	
	

	/// <summary>
	/// キャラクター登場
	/// </summary>
	bool OnScriptWorkChara(List<object> valueList_)
	{
		// A number already in the table only reselects that character; a new number clones
		// CharacterBase, stores the clone in m_charaHash and makes it current.
		m_charaNo = (int)valueList_[0];
		if (m_charaHash.ContainsKey(m_charaNo))
		{
			m_currentChara = (CharaObjCtrl)m_charaHash[m_charaNo];
		}
		else
		{
			CharaObjCtrl ctrl = new CharaObjCtrl();
			// The clone is attached to CharacterBase's parent at local origin and unit scale, so
			// charaPos and charaMove coordinates are relative to that parent.
			GameObject go = (GameObject)Instantiate(m_characterBase);
			ctrl.baseTr = go.transform;
			SDCharaCtrl charaCtrl = go.transform.SafeFind("CharaActionBase/SDCharaBase").GetSafeComponent<SDCharaCtrl>();
			ctrl.charaCtrl = charaCtrl;
			ctrl.charaPanel = charaCtrl.transform.GetSafeComponent<UIPanel>();
			// Every new character starts at basicCharaDepth; charaDepth later sets an offset from
			// it.
			ctrl.charaPanel.depth = basicCharaDepth;
			ctrl.msgPanel = go.transform.SafeFind("MessagePanel").GetSafeComponent<UIPanel>();
			ctrl.msgTween = ctrl.msgPanel.transform.SafeFind("MessageBack").GetSafeComponent<TweenScale>();
			ctrl.msgLabel = ctrl.msgTween.transform.SafeFind("MessageLabel").GetSafeComponent<UILabel>();
			ctrl.nameLabel = ctrl.msgTween.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();
			m_currentChara = ctrl;
			m_charaHash.Add(m_charaNo, m_currentChara);
			//位置セット
			go.transform.parent = m_characterBase.transform.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			// The character number is also the model id, and the clone is activated only after its
			// model is chosen.
			m_currentChara.charaCtrl.ChangeIdolModel(m_charaNo);
			go.SetActive(true);
		}
		return false;
	}

	/// <summary>
	/// キャラクターフリップ演出
	/// </summary>
	bool OnScriptWorkCharaFlip(List<object> valueList_)
	{
		// Unknown numbers are ignored and do not change the current character.
		int no = (int)valueList_[0];
		if (!m_charaHash.ContainsKey(no))
		{
			return false;
		}
		CharaObjCtrl ctrl = (CharaObjCtrl)m_charaHash[no];
		// Negating x mirrors the model: 1 becomes -1, and a second flip restores 1. z is forced to
		// 0.
		ctrl.charaCtrl.transform.localScale = new Vector3(ctrl.charaCtrl.transform.localScale.x * -1, ctrl.charaCtrl.transform.localScale.y, 0f);
		return false;
	}

	/// <summary>
	/// キャラクターポジション変更
	/// </summary>
	bool OnScriptWorkCharaPos(List<object> valueList_)
	{
		// Needs an earlier chara, charaJump or charaAssertion; with no current character the
		// command does nothing.
		if (m_currentChara == null)
		{
			return false;
		}
		//表示
		int x = (int)valueList_[0];
		int y = (int)valueList_[1];
		// Sets the root position directly, with no tween and no wait.
		m_currentChara.baseTr.localPosition = new Vector3(x, y, 0f);
		return false;
	}

	/// <summary>
	/// キャラクター移動演出
	/// </summary>
	bool OnScriptWorkCharaMove(List<object> valueList_)
	{
		if (m_currentChara == null)
		{
			return false;
		}
		//表示
		int x = (int)valueList_[0];
		int y = (int)valueList_[1];
		// speed is in hundredths of a second, so 150 gives a move of 1.5 seconds.
		int speed = (int)valueList_[2];
		// The tween is added to the root and starts from its current position, so each move
		// continues from wherever the last one ended.
		TweenPosition tween = m_currentChara.baseTr.gameObject.AddComponent<TweenPosition>();
		tween.from = m_currentChara.baseTr.localPosition;
		tween.to = new Vector3(x, y, 0);
		EventDelegate.Set(tween.onFinished, OnFinishedTween);
		tween.duration = speed / 100f;
		tween.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		tween.PlayForward();
		// Update stops advancing the script until OnFinishedTween clears this flag.
		m_isTweenWait = true;
		return false;
	}


	/// <summary>
	/// キャラクターデプス変更
	/// </summary>
	bool OnScriptWorkCharaDepth(List<object> valueList_)
	{
		if (m_currentChara == null)
		{
			return false;
		}
		int depth = (int)valueList_[0];
		// Depth is relative: with basicCharaDepth 10, an argument of 3 gives 13 and an argument of
		// -2 gives 8.
		m_currentChara.charaPanel.depth = basicCharaDepth + depth;
		return false;
	}

	/// <summary>
	/// キャラクター体ジャンプ
	/// </summary>
	bool OnScriptWorkCharaJump(List<object> valueList_)
	{
		int no = (int)valueList_[0];
		if (!m_charaHash.ContainsKey(no))
		{
			return false;
		}
		CharaObjCtrl ctrl = (CharaObjCtrl)m_charaHash[no];

		// The root carries template TweenPosition components, and the first one in group 1
		// supplies the jump offset, curve and duration.
		TweenPosition[] tweenList = ctrl.baseTr.GetComponents<TweenPosition>();
		foreach (TweenPosition tween in tweenList)
		{
			if (tween.tweenGroup != 1)
			{
				continue;
			}
			// The copy animates CharaActionBase rather than the root, so a jump can play on top of
			// a position set by charaPos or charaMove.
			GameObject go = ctrl.baseTr.SafeFind("CharaActionBase").gameObject;
			TweenPosition t = go.AddComponent<TweenPosition>();
			t.from = go.transform.localPosition;
			// The template's to value is used as an offset: at local (0,0) with a template to of
			// (0,40), the copy runs from (0,0) to (0,40).
			t.to = go.transform.localPosition + tween.to;
			t.animationCurve = tween.animationCurve;
			t.duration = tween.duration;
			// Group 0 lets OnFinishedTween destroy the copy while the group-1 template stays in
			// place for the next jump.
			t.tweenGroup = 0;
			EventDelegate.Set(t.onFinished, OnFinishedTween);
			t.PlayForward();
			break;
		}
		// Jumping also makes this character current for the commands that act on the current
		// character.
		m_currentChara = ctrl;
		//演出はTween待ちに
		m_isTweenWait = true;
		return false;
	}

	/// <summary>
	/// キャラクター体アサーション演出
	/// </summary>
	bool OnScriptWorkCharaAssertion(List<object> valueList_)
	{
		// Works the same way as charaJump, but uses the first TweenPosition in group 2 as the
		// template.
		int no = (int)valueList_[0];
		if (!m_charaHash.ContainsKey(no))
		{
			return false;
		}
		CharaObjCtrl ctrl = (CharaObjCtrl)m_charaHash[no];

		TweenPosition[] tweenList = ctrl.baseTr.GetComponents<TweenPosition>();
		foreach (TweenPosition tween in tweenList)
		{
			if (tween.tweenGroup != 2)
			{
				continue;
			}
			GameObject go = ctrl.baseTr.SafeFind("CharaActionBase").gameObject;
			TweenPosition t = go.AddComponent<TweenPosition>();
			t.from = go.transform.localPosition;
			t.to = go.transform.localPosition + tween.to;
			t.animationCurve = tween.animationCurve;
			t.duration = tween.duration;
			t.tweenGroup = 0;
			EventDelegate.Set(t.onFinished, OnFinishedTween);
			t.PlayForward();
			break;
		}
		m_currentChara = ctrl;
		//演出はTween待ちに
		m_isTweenWait = true;
		return false;
	}

	/// <summary>
	/// キャラクター有効化変更
	/// </summary>
	bool OnScriptWorkCharaEnable(List<object> valueList_)
	{
		int no = (int)valueList_[0];
		int enable = (int)valueList_[1];
		if (!m_charaHash.ContainsKey(no))
		{
			return false;
		}
		CharaObjCtrl ctrl = (CharaObjCtrl)m_charaHash[no];

		// Only 1 activates the character root; any other value, 0 included, deactivates it.
		ctrl.baseTr.gameObject.SetActive((enable == 1) ? true : false);
		return false;
	}

	/// <summary>
	/// キャラクター表情変更
	/// </summary>
	bool OnScriptWorkCharaFace(List<object> valueList_)
	{
		if (m_currentChara == null)
		{
			return false;
		}
		// The integer is cast straight to SDCharaCtrl.FACE_TYPE, so it selects the face with that
		// underlying value.
		SDCharaCtrl.FACE_TYPE type = (SDCharaCtrl.FACE_TYPE)((int)valueList_[0]);
		m_currentChara.charaCtrl.ChangeFace(type);
		return false;
	}

	/// <summary>
	/// キャラクターメッセージオープン
	/// </summary>
	bool OnScriptWorkCharaMsgOpen(List<object> valueList_)
	{
		int no = (int)valueList_[0];
		if (!m_charaHash.ContainsKey(no))
		{
			return false;
		}
		CharaObjCtrl ctrl = (CharaObjCtrl)m_charaHash[no];
		// The name comes from the main profile for the character number cast to CharacterData.ID,
		// so character numbers have to match those ids.
		ctrl.nameLabel.text = CharacterDataProfileTable.GetInstance().GetMainProfile((CharacterData.ID)no).name;
		// Rewinding first makes the open animation play from the start even when the balloon is
		// already open.
		ctrl.msgTween.ResetToBeginning();
		ctrl.msgTween.PlayForward();

		// From here text goes into this balloon until charaMsgClose, commonMsgOpen or currentLabel
		// changes the target.
		m_msgScriptCtrl.SetTargetLabel(ctrl.msgLabel);
		return false;
	}
	/// <summary>
	/// キャラクターメッセージクローズ
	/// </summary>
	bool OnScriptWorkCharaMsgClose(List<object> valueList_)
	{
		int no = (int)valueList_[0];
		if (!m_charaHash.ContainsKey(no))
		{
			return false;
		}
		CharaObjCtrl ctrl = (CharaObjCtrl)m_charaHash[no];

		// Output returns to the shared label before the balloon shrinks.
		m_msgScriptCtrl.SetTargetLabel(m_commonLabel);
		ctrl.msgTween.PlayReverse();
		return false;
	}

	/// <summary>
	/// 現在のメッセージタグ（キャラクター or 共通）
	/// </summary>
	bool OnScriptWorkCurrentLabel(List<object> valueList_)
	{
		// 0 selects the shared label; any other number must be a character already created with
		// chara.
		int no = (int)valueList_[0];
		if (no == 0)
		{
			m_msgScriptCtrl.SetTargetLabel(m_commonLabel);
		}
		else
		{
			CharaObjCtrl ctrl = (CharaObjCtrl)m_charaHash[no];
			m_msgScriptCtrl.SetTargetLabel(ctrl.msgLabel);
		}
		return false;
	}


	/// <summary>
	/// アセットテクスチャ出現
	/// </summary>
	bool OnScriptWorkTexBack(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		// A name already in the table, whether texBack, texFront, iconBack or iconFront created
		// it, only reselects that clone, with no new object and no reload.
		if (m_texHash.ContainsKey(str))
		{
			m_currentTex = (GameObject)m_texHash[str];
		}
		else
		{
			// The back template is cloned and the asset is loaded into its AssetTex child;
			// OnFinishedTexAssetLoad sizes and activates it when the load completes.
			GameObject go = (GameObject)Instantiate(m_texBaseBack.gameObject);
			go.transform.parent = m_texBaseBack.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			UITexture tex = go.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
			TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, str, OnFinishedTexAssetLoad);
			// The entry is stored before the load finishes, so texDelete can remove a clone whose
			// texture has not arrived yet.
			m_texHash.Add(str, go);
			m_currentTex = go;
		}
		return false;
	}
	/// <summary>
	/// Same flow as texBack, but cloned from the front template.
	/// </summary>
	bool OnScriptWorkTexFront(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		if (m_texHash.ContainsKey(str))
		{
			m_currentTex = (GameObject)m_texHash[str];
		}
		else
		{
			GameObject go = (GameObject)Instantiate(m_texBaseFront.gameObject);
			go.transform.parent = m_texBaseBack.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			UITexture tex = go.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
			Debug.Log(str);
			TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, str, OnFinishedTexAssetLoad);
			m_texHash.Add(str, go);
			m_currentTex = go;
		}
		return false;
	}
	/// <summary>
	/// Same flow using the icon templates; icons are stored in the same table as textures.
	/// </summary>
	bool OnScriptWorkIconBack(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		if (m_texHash.ContainsKey(str))
		{
			m_currentTex = (GameObject)m_texHash[str];
		}
		else
		{
			GameObject go = (GameObject)Instantiate(m_iconBaseBack.gameObject);
			go.transform.parent = m_texBaseBack.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			UITexture tex = go.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
			TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, str, OnFinishedTexAssetLoad);
			m_texHash.Add(str, go);
			m_currentTex = go;
		}
		return false;
	}
	bool OnScriptWorkIconFront(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		if (m_texHash.ContainsKey(str))
		{
			m_currentTex = (GameObject)m_texHash[str];
		}
		else
		{
			GameObject go = (GameObject)Instantiate(m_iconBaseFront.gameObject);
			go.transform.parent = m_texBaseBack.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			UITexture tex = go.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
			TextureAssetCallBack calobk = new TextureAssetCallBack(ref tex, str, OnFinishedTexAssetLoad);
			m_texHash.Add(str, go);
			m_currentTex = go;
		}
		return false;
	}

	/// <summary>
	/// The widget takes the loaded texture's own pixel size, so a 256 by 128 texture shows at 256
	/// by 128 before texScale is applied. Then the object above AssetTex, the clone root, is
	/// activated.
	/// </summary>
	void OnFinishedTexAssetLoad(UITexture tex_)
	{
		tex_.width = tex_.mainTexture.width;
		tex_.height = tex_.mainTexture.height;
		tex_.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// アセットテクスチャスケール
	/// </summary>
	bool OnScriptWorkTexScale(List<object> valueList_)
	{
		if (m_currentTex == null)
		{
			return false;
		}
		// Scale is given in percent, so 150 and 50 give 1.5 horizontally and 0.5 vertically. It
		// applies to AssetTex, so the root position set by texPos is not affected.
		float x = ((int)valueList_[0]) / 100f;
		float y = ((int)valueList_[1]) / 100f;
		m_currentTex.transform.SafeFind("AssetTex").localScale = new Vector3(x, y, 1f);
		return false;
	}

	/// <summary>
	/// アセットテクスチャー移動
	/// </summary>
	bool OnScriptWorkTexPos(List<object> valueList_)
	{
		if (m_currentTex == null)
		{
			return false;
		}
		int x = (int)valueList_[0];
		int y = (int)valueList_[1];
		// Position goes on the clone root, in its parent's local units.
		m_currentTex.transform.localPosition = new Vector3(x, y, 0);
		return false;
	}

	/// <summary>
	/// アセットテクスチャーデプス変更
	/// </summary>
	bool OnScriptWorkTexDepth(List<object> valueList_)
	{
		if (m_currentTex == null)
		{
			return false;
		}

		int depth = (int)valueList_[0];
		// Depth is absolute, not an offset from a base value.
		m_currentTex.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>().depth = depth;
		return false;
	}


	/// <summary>
	/// アセットテクスチャ―カラー変更
	/// </summary>
	bool OnScriptWorkTexColor(List<object> valueList_)
	{
		if (m_currentTex == null)
		{
			return false;
		}

		int r = (int)valueList_[0];
		int g = (int)valueList_[1];
		int b = (int)valueList_[2];
		int a = (int)valueList_[3];
		// The four integer channels are converted by YmCmnLib.Color and applied to the widget.
		m_currentTex.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>().color = YmCmnLib.GetInstance().Color(r, g, b, a);
		return false;
	}

	/// <summary>
	/// アセットテクスチャー削除
	/// </summary>
	bool OnScriptWorkTexDelete(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		if (!m_texHash.ContainsKey(str))
		{
			return false;
		}
		// The clone shrinks by playing its TweenScale backwards, and OnFinishedTweenDelete
		// destroys it when that ends.
		GameObject go = (GameObject)m_texHash[str];
		var tween = go.transform.GetSafeComponent<TweenScale>();
		EventDelegate.Set(tween.onFinished, OnFinishedTweenDelete);
		tween.PlayReverse();
		// The table entry is removed at once, so the same name can be created again while the old
		// clone is still shrinking.
		m_texHash.Remove(str);
		return false;
	}

	/// <summary>
	/// スプライト表示
	/// </summary>
	bool OnScriptWorkSprBack(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		int id = (int)valueList_[1];

		// The key joins name and id as strings, so sprite star with id 2 is stored under star2.
		if (m_sprHash.ContainsKey(str + id))
		{
			m_currentSpr = (GameObject)m_sprHash[str + id];
		}
		else
		{
			GameObject go = (GameObject)Instantiate(m_sprBaseBack.gameObject);
			go.transform.parent = m_texBaseBack.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			UISprite spr = go.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>();
			// The name picks a sprite from the atlas already set on the CommonSpr template;
			// nothing is loaded, so the clone is shown at once.
			spr.spriteName = str;
			m_sprHash.Add(str + id, go);
			m_currentSpr = go;
			m_currentSpr.SetActive(true);
		}
		return false;
	}
	bool OnScriptWorkSprFront(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		int id = (int)valueList_[1];

		if (m_sprHash.ContainsKey(str + id))
		{
			m_currentSpr = (GameObject)m_sprHash[str + id];
		}
		else
		{
			GameObject go = (GameObject)Instantiate(m_sprBaseFront.gameObject);
			go.transform.parent = m_texBaseBack.parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			UISprite spr = go.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>();
			spr.spriteName = str;
			m_sprHash.Add(str + id, go);
			m_currentSpr = go;
			m_currentSpr.SetActive(true);
        }
		return false;
	}

	/// <summary>
	/// スプライトのサイズ変更
	/// </summary>
	bool OnScriptWorkSprSize(List<object> valueList_)
	{
		if (m_currentSpr == null)
		{
			return false;
		}
		int x = (int)valueList_[0];
		int y = (int)valueList_[1];
		int type =(int)valueList_[2];
		UISprite spr = m_currentSpr.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>();
		spr.width = x;
		spr.height = y;
		// Type 0 gives a Simple sprite; any other value gives Sliced, which keeps the sprite
		// borders while the width and height stretch it.
		spr.type = (type == 0) ? UIBasicSprite.Type.Simple : UIBasicSprite.Type.Sliced;
		// Returns true, like wait, while the other sprite commands return false.
		return true;
	}

	/// <summary>
	/// スプライトスケール
	/// </summary>
	bool OnScriptWorkSprScale(List<object> valueList_)
	{
		if (m_currentSpr == null)
		{
			return false;
		}
		float x = ((int)valueList_[0]) / 100f;
		float y = ((int)valueList_[1]) / 100f;
		// Same percent scaling as texScale, applied to CommonSpr and not to the root.
		m_currentSpr.transform.SafeFind("CommonSpr").localScale = new Vector3(x, y, 1f);
		return false;
	}

	/// <summary>
	/// スプライト移動
	/// </summary>
	bool OnScriptWorkSprPos(List<object> valueList_)
	{
		if (m_currentSpr == null)
		{
			return false;
		}
		int x = (int)valueList_[0];
		int y = (int)valueList_[1];
		// Position goes on the clone root, so it combines with the scale set on CommonSpr.
		m_currentSpr.transform.localPosition = new Vector3(x, y, 0);
		return false;
	}

	/// <summary>
	/// スプライトデプス変更
	/// </summary>
	bool OnScriptWorkSprDepth(List<object> valueList_)
	{
		if (m_currentSpr == null)
		{
			return false;
		}

		int depth = (int)valueList_[0];
		m_currentSpr.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>().depth = depth;
		return false;
	}


	/// <summary>
	/// スプライトカラー変更
	/// </summary>
	bool OnScriptWorkSprColor(List<object> valueList_)
	{
		if (m_currentSpr == null)
		{
			return false;
		}

		int r = (int)valueList_[0];
		int g = (int)valueList_[1];
		int b = (int)valueList_[2];
		int a = (int)valueList_[3];
		// Same channel conversion as texColor, applied to the sprite.
		m_currentSpr.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>().color = YmCmnLib.GetInstance().Color(r, g, b, a);
		return false;
	}

	/// <summary>
	/// スプライト削除
	/// </summary>
	bool OnScriptWorkSprDelete(List<object> valueList_)
	{
		string str = (string)valueList_[0];
		int id = (int)valueList_[1];
		if (!m_sprHash.ContainsKey(str + id))
		{
			return false;
		}
		// Same removal as texDelete: the key goes at once and the object goes when its reversed
		// scale tween finishes.
		GameObject go = (GameObject)m_sprHash[str + id];
		var tween = go.transform.GetSafeComponent<TweenScale>();
		EventDelegate.Set(tween.onFinished, OnFinishedTweenDelete);
		tween.PlayReverse();
		m_sprHash.Remove(str + id);
		return false;
	}

	/// <summary>
	/// 共通メッセージオープン
	/// </summary>
	bool OnScriptWorkCommonMsgOpen(List<object> valueList_)
	{
		// Moves output back to the shared label and replays the box's fade from the start.
		m_msgScriptCtrl.SetTargetLabel(m_commonLabel);
		m_commonTween.ResetToBeginning();
		m_commonTween.PlayForward();
		return false;
	}

	/// <summary>
	/// 共通メッセージクローズ
	/// </summary>
	bool OnScriptWorkCommonMsgClose(List<object> valueList_)
	{
		// Only fades the box out; output stays on the shared label until another command changes
		// the target.
		m_commonTween.PlayReverse();
		return false;
	}


	/// <summary>
	/// 待機演出
	/// </summary>
	bool OnScriptWorkWait(List<object> valueList_)
	{
		// The argument counts frames at 60 per second, so 30 gives 0.5 seconds and 120 gives 2
		// seconds.
		float wait = ((int)valueList_[0]) / 60f;
		//待機
		m_msgScriptCtrl.SetWait(wait);

		//演出は待機が終わるまで停止
		return true;
	}

	/// <summary>
	/// 解除待ち
	/// </summary>
	bool OnScriptWorkWaitTap(List<object> valueList_)
	{
		//待機
		m_isTapWait = true;
		// The cursor is the CursorBase next to the current target label, and Update hides the one
		// it finds the same way when the tap arrives.
		m_msgScriptCtrl.GetTargetLabel().transform.parent.SafeFind("CursorBase").gameObject.SetActive(true);
		//演出は待機が終わるまで停止
		return true;
	}

	/// <summary>
	/// 音声調整
	/// </summary>
	bool OnScriptWorkVoice(List<object> valueList_)
	{
		int no = (int)valueList_[0];
		int fadeTime = (int)valueList_[1];
		// Voice number and fade time are passed straight to DORVELIOCmnLib.
		DORVELIOCmnLib.GetInstance().PlayVoice(no, fadeTime);
		return false;
	}
	/// <summary>
	/// SE調整
	/// </summary>
	bool OnScriptWorkSE(List<object> valueList_)
	{
		string uuid = (string)valueList_[0];
		// The argument is played from the common SE cue sheet.
		DORVELIOCmnLib.GetInstance().PlaySE(uuid, AdxSoundManager.CueSheetType.COMMON_SE);
		return false;
	}
	/// <summary>
	/// BGM調整
	/// </summary>
	bool OnScriptWorkBGM(List<object> valueList_)
	{
		string uuid = (string)valueList_[0];
		DORVELIOCmnLib.GetInstance().PlayBGM(uuid);
		return false;
	}

	/// <summary>
	/// Tmpセット
	/// </summary>
	bool OnScriptWorkSetTmpMsg(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		string msg = (string)valueList_[1];
		// Only the upper bound is checked; an index of 8 or more logs an error and the command is
		// skipped.
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}
		// A slot holds whatever was written last, string or int, and later commands branch on its
		// runtime type.
		m_tmpList[idx] = msg;
		return false;
	}

	/// <summary>
	/// Tmpセット
	/// </summary>
	bool OnScriptWorkSetTmpValue(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		int value = (int)valueList_[1];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}
		m_tmpList[idx] = value;
		return false;
	}
	bool OnScriptWorkSetTmpRank(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}
		// Copies the player's level at this moment; later level changes do not update the slot.
		m_tmpList[idx] = UserStatus.GetInstance().playerState.level;
		return false;
	}
	bool OnScriptWorkSetTmpName(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}
		// Copies the player's name as a string, ready for showTmpMsg.
		m_tmpList[idx] = UserStatus.GetInstance().playerBasic.name;
		return false;
	}
	bool OnScriptWorkSetTmpNameReal(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}
		m_tmpList[idx] = UserStatus.GetInstance().playerBasic.nameReal;
		return false;
	}
	bool OnScriptWorkSetTmpEvRank(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}
		m_tmpList[idx] = UserStatus.GetInstance().playerState.eventRankingRank;
		return false;
	}
	bool OnScriptWorkSetTmpEvPrevRank(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}
		m_tmpList[idx] = UserStatus.GetInstance().playerState.eventRankingPrevRank;
		return false;
	}

	/// <summary>
	/// Tmp演算
	/// </summary>
	bool OnScriptWorkSetTmpAdd(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		int idx1 = (int)valueList_[1];
		int idx2 = (int)valueList_[2];
		if (idx >= m_tmpList.Length || idx1 >= m_tmpList.Length || idx2 >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx + " : " + idx1 + " : " + idx2);
			return false;
		}
		// Both source slots must hold ints, because unboxing a string slot throws. With 5 in slot
		// 1 and 3 in slot 2, Add writes 8, and the destination may be one of the sources.
		m_tmpList[idx] = ((int)m_tmpList[idx1]) + ((int)m_tmpList[idx2]);
		return false;
	}

	bool OnScriptWorkSetTmpDec(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		int idx1 = (int)valueList_[1];
		int idx2 = (int)valueList_[2];
		if (idx >= m_tmpList.Length || idx1 >= m_tmpList.Length || idx2 >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx + " : " + idx1 + " : " + idx2);
			return false;
		}
		// Dec subtracts the second source from the first: 5 and 3 give 2, and 3 and 5 give -2.
		m_tmpList[idx] = ((int)m_tmpList[idx1]) - ((int)m_tmpList[idx2]);
		return false;
	}

	/// <summary>
	/// Tmp比較
	/// </summary>
	bool OnScriptWorkCheckTmpOrMore(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		int idx1 = (int)valueList_[1];
		if (idx >= m_tmpList.Length || idx1 >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx + " : " + idx1);
			return false;
		}

		// Sets the shared flag to whether slot idx is at least slot idx1.
		if ((int)m_tmpList[idx] >= (int)m_tmpList[idx1])
		{
			m_checkTmpBool = true;
		}
		else
		{
			m_checkTmpBool = false;
		}
		return false;
	}
	bool OnScriptWorkCheckTmpLessThan(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		int idx1 = (int)valueList_[1];
		if (idx >= m_tmpList.Length || idx1 >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx + " : " + idx1);
			return false;
		}

		if ((int)m_tmpList[idx] < (int)m_tmpList[idx1])
		{
			m_checkTmpBool = true;
		}
		else
		{
			m_checkTmpBool = false;
		}
		return false;
	}
	bool OnScriptWorkCheckTmpArea(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		int idx1 = (int)valueList_[1];
		int idx2 = (int)valueList_[2];
		if (idx >= m_tmpList.Length || idx1 >= m_tmpList.Length || idx2 >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx + " : " + idx1 + " : " + idx2);
			return false;
		}

		// A half-open range check: with bounds 5 and 10, a value of 5 is true, while 10 and 4 are
		// false.
		if ((int)m_tmpList[idx] >= (int)m_tmpList[idx1]
			&& (int)m_tmpList[idx] < (int)m_tmpList[idx2])
		{
			m_checkTmpBool = true;
		}
		else
		{
			m_checkTmpBool = false;
		}
		return false;
	}
	bool OnScriptWorkCheckTmpEqual(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		int idx1 = (int)valueList_[1];
		if (idx >= m_tmpList.Length || idx1 >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx + " : " + idx1);
			return false;
		}

		if ((int)m_tmpList[idx] == (int)m_tmpList[idx1])
		{
			m_checkTmpBool = true;
		}
		else
		{
			m_checkTmpBool = false;
		}
		return false;
	}
	bool OnScriptWorkCheckTmpPositive(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}

		// Zero counts as positive here, so for an int slot Positive and Negative never agree, and
		// Zero overlaps Positive.
		if ((int)m_tmpList[idx] >= 0)
		{
			m_checkTmpBool = true;
		}
		else
		{
			m_checkTmpBool = false;
		}
		return false;
	}
	bool OnScriptWorkCheckTmpNegative(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}

		if ((int)m_tmpList[idx] < 0)
		{
			m_checkTmpBool = true;
		}
		else
		{
			m_checkTmpBool = false;
		}
		return false;
	}
	bool OnScriptWorkCheckTmpZero(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}

		if ((int)m_tmpList[idx] == 0)
		{
			m_checkTmpBool = true;
		}
		else
		{
			m_checkTmpBool = false;
		}
		return false;
	}

	bool OnScriptWorkShowTmpMsg(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}

		Debug.Log(m_tmpList[idx].GetType().Name);

		// Int32 slots are written in decimal and String slots are appended as they are; any other
		// type appends nothing. An unset slot has no type to read, so it must be written first.
		switch (m_tmpList[idx].GetType().Name)
		{
			case "Int32":
				m_msgScriptCtrl.AddDispMessage(((int)m_tmpList[idx]).ToString());
				break;

			case "String":
				m_msgScriptCtrl.AddDispMessage(m_tmpList[idx] as string);
				break;
		}

		return false;
	}

	bool OnScriptWorkShowCheckTmpMsgTrue(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}

		// The slot is formatted before the flag is tested, and it is inserted through AddMessage
		// only when the last check was true.
		string str = string.Empty;
		switch (m_tmpList[idx].GetType().Name)
		{
			case "Int32":
				str = ((int)m_tmpList[idx]).ToString();
				break;

			case "String":
				str = m_tmpList[idx] as string;
				break;
		}

		if (m_checkTmpBool)
		{
			m_msgScriptCtrl.AddMessage(ref str);
		}
		return false;
	}
	bool OnScriptWorkShowCheckTmpMsgFalse(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		if (idx >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx);
			return false;
		}

		string str = string.Empty;
		switch (m_tmpList[idx].GetType().Name)
		{
			case "Int32":
				str = ((int)m_tmpList[idx]).ToString();
				break;

			case "String":
				str = m_tmpList[idx] as string;
				break;
		}

		// The opposite case: the text is inserted only when the last check was false.
		if (!m_checkTmpBool)
		{
			m_msgScriptCtrl.AddMessage(ref str);
		}
		return false;
	}
	bool OnScriptWorkShowCheckTmpMsgIf(List<object> valueList_)
	{
		int idx = (int)valueList_[0];
		int idx2 = (int)valueList_[1];
		if (idx >= m_tmpList.Length || idx2 >= m_tmpList.Length)
		{
			Debug.LogError("over idx tmpIntList : " + idx + " : " + idx2);
			return false;
		}

		string str = string.Empty;
		string str2 = string.Empty;
		switch (m_tmpList[idx].GetType().Name)
		{
			case "Int32":
				str = ((int)m_tmpList[idx]).ToString();
				break;

			case "String":
				str = m_tmpList[idx] as string;
				break;
		}

		switch (m_tmpList[idx2].GetType().Name)
		{
			case "Int32":
				str2 = ((int)m_tmpList[idx2]).ToString();
				break;

			case "String":
				str2 = m_tmpList[idx2] as string;
				break;
		}

		// Chooses between two slots by the last check: true inserts slot idx and false inserts
		// slot idx2.
		if (m_checkTmpBool)
		{
			m_msgScriptCtrl.AddMessage(ref str);
		}
		else
		{
			m_msgScriptCtrl.AddMessage(ref str2);
		}
		return false;
	}

	/// <summary>
	/// Tween完了時のデリゲート
	/// </summary>
	public void OnFinishedFadeIn()
	{
		// Removes every group-1 TweenAlpha on the cover object, which are the copies made by the
		// fade handlers, then lets Update continue.
		TweenAlpha[] tween = m_fadeTween.transform.GetComponents<TweenAlpha>();
		foreach (TweenAlpha ta in tween)
		{
			if (ta.tweenGroup == 1)
			{
				Destroy(ta);
			}
		}
		m_isFade = false;
	}

	/// <summary>
	/// Tween完了時のデリゲート
	/// </summary>
	public void OnFinishedFadeOut()
	{
		// Same cleanup as OnFinishedFadeIn, for the reversed copy.
		TweenAlpha[] tween = m_fadeTween.transform.GetComponents<TweenAlpha>();
		foreach (TweenAlpha ta in tween)
		{
			if (ta.tweenGroup == 1)
			{
				Destroy(ta);
			}
		}
		m_isFade = false;
	}

	/// <summary>
	/// Tween完了時のデリゲート
	/// </summary>
	void OnFinishedTween()
	{
		// The wait is released by whichever tween finishes first. Then every group-0 position,
		// rotation and scale tween on that object is destroyed, and templates in other groups are
		// left in place.
		m_isTweenWait = false;
		TweenPosition[] tweenList = UITweener.current.GetComponents<TweenPosition>();
		foreach (TweenPosition tween in tweenList)
		{
			if (tween.tweenGroup == 0)
			{
				Destroy(tween);
			}
		}
		TweenRotation[] tweenRotList = UITweener.current.GetComponents<TweenRotation>();
		foreach (TweenRotation tween in tweenRotList)
		{
			if (tween.tweenGroup == 0)
			{
				Destroy(tween);
			}
		}
		TweenScale[] tweenScaleList = UITweener.current.GetComponents<TweenScale>();
		foreach (TweenScale tween in tweenScaleList)
		{
			if (tween.tweenGroup == 0)
			{
				Destroy(tween);
			}
		}
	}

	/// <summary>
	/// Tween完了時のデリゲート
	/// </summary>
	void OnFinishedTweenDelete()
	{
		// Destroys the whole object that carries the finishing tween, which is the clone root for
		// texDelete and sprDelete.
		Destroy(UITweener.current.gameObject);
	}

	void OnFinishedLoadTheatre(UITexture tex_)
	{
		// Setting hid the theatre textures, and each one is shown only once its asset has loaded.
		tex_.gameObject.SetActive(true);
	}
	void OnFinishedLoadTheatreChair()
	{
		// Shows all ten chairs at once after the shared chair atlas arrives.
		for (int i = 0; i < 10; i++)
		{
			(m_chairList[i] as UISprite).gameObject.SetActive(true);
		}
	}

	#endregion

	#region MonoBehavierM

	private void Update()
	{
		// Priority order: a fade blocks everything, including tap input; then a tap wait; then a
		// character tween; only after these does the controller advance.
		if( m_isFade )
		{
			return;
		}
		//解除待ち
		if( m_isTapWait )
		{
			// A press of mouse button 0 ends the tap wait and hides the cursor.
			if( Input.GetMouseButtonDown(0))
			{
				m_isTapWait = false;
				m_msgScriptCtrl.GetTargetLabel().transform.parent.SafeFind("CursorBase").gameObject.SetActive(false);
			}
			// Returning here means the script does not advance on the frame of the tap; it
			// continues on the next frame.
			return;
		}
		//Tween待ち
		if (m_isTweenWait)
		{
			return;
		}

		//メッセージ進捗制御
		m_msgScriptCtrl.UpdateMessageScript();
	}

	#endregion
}

/*
 * Runs the theatre tutorial as a per-frame state machine over m_step, with m_messageCount choosing
 * what follows each message. Awake finds the UI objects, copies the fixed messages into a list and
 * begins a white fade-in. m_step starts at its default FADE_IN, which Update ignores, until the
 * fade-in callback sets START. Each message waits for taps: the first tap completes the typing
 * text, and the next moves to CHECK_NEXT. Depending on how many messages have been shown, the flow
 * highlights the footer or the visitors, waits for the theatre tutorial controller's
 * IsTutorialPlay, or ends by setting that controller to FINISH.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialMenuBaseMain : SystemCtrlBase
{
	enum TUTORIAL_STEP
	{
		FADE_IN = 0,

		START = 1,			//チュートリアル開始

		MSG_SHOW = 2,		//メッセージ表示
		MSG_WAIT = 3,		//メッセージ表示待機
		CHECK_NEXT =4,		//次の処理

		WAIT_TO_MSG_SHOW,
		
		CLOSE_MSG,	//一度ウィンドウを閉じる
		
		ATTENTION_FOOTER,	//フッタを見せる
		
		ATTENTION_VISITOR,	//観客を見せる
		
		PLAY_WAIT,
		
		FINISH,
	};
	private TUTORIAL_STEP	m_step;
	
	
	enum MESSAGE_STEP
	{
		START_0 = 0,
		START_1,
		
		INFO_VISITOR_0,
		INFO_VISITOR_1,
		
		INFO_GETFRUIT,
		INFO_EP,
		
		FINISH
	}
	
	/// <summary>
	/// Holds one entry per message, shown in order. MESSAGE_STEP values line up with how many have
	/// been shown, so these six entries end at FINISH = 6.
	/// </summary>
	private string[] testMessage = {
			"[chara:1][face:1][black]歡迎來到[red]劇場[black]！[wait:30][br]" +
			"[black]在這裡會說明關於[red]劇場[black]的使用方式。[wait:30][br]",
			
			"[chara:1][face:1][black]這個是匯集了在劇場所能使用功能的[red]劇場選單[black]。[wait:30][br]" +
			"[black]從這裡可以[red]變更劇場佈置[black]和[red]外出[black]喔。[wait:30][br]",

			"[chara:1][face:1][black]這裡則是來看我們演出的[red]觀眾們[black]喔。[wait:30][br]" +
			"[black]機會難得，來聽聽他們的感想吧。[wait:30][br]",
			
			"[chara:1][face:1][black]沿著箭頭劃過觀眾。[wait:30][br]",
			
			"[chara:1][face:2][black]像這樣碰觸頭上有[red]☆[black]的觀眾，[wait:30][br]" +
			"[black]就能收集稱為感動能量的[red]☆[black]了。[wait:30][br]",			
			
			"[chara:1][face:1][black]☆可以用來交換休息室的[red]探訪禮物[black]或是[red]家具[black]喔。[wait:30][br]" +
			"[red]只要過一陣子[black][red]☆就會出現[black]，時不時就回來看一下吧。[wait:30][br]",
	};
	
	
	private List<string> m_tutorialMessage;
	
	private CharaMsgWndCtrl m_charaMsgWndCtrl;
	
	/// <summary>
	/// Index of the next message to show. ShowMessage increments it right after opening a message,
	/// so in CHECK_NEXT it equals the number of messages already shown.
	/// </summary>
	private int m_messageCount;
	
	
	private Transform m_attentionArrow;
	
	private UISprite m_attentionAreaSpr;
	private TweenScale m_attentionAreaScale;
	
	
	private Vector3[] attentionPosList = {
		new Vector3( 320f, 166f, 0f ),
		new Vector3( 320f, 51f, 0f ),
		new Vector3( -310f, 228f, 0f ),	
		new Vector3( 343f, 18f, 0f ),
		new Vector3( 66f,  223f, 0f ),
		new Vector3( -62f, 187f, 0f ),
	};
	
	private Vector3[] attentionAreaPosList = {
		new Vector3( 506f, 170f, 0f ),
		new Vector3( 506f, 56f, 0f ),
		new Vector3( -477f, 229f, 0f ),
		new Vector3( 372f, -162f, 0f ),
		new Vector3( -214f, 206f, 0f ),
	};

    private float[] attentionRotateList = {
		0f, 0f, 180f, 270f, 180f, 270f
	};
	
	private Vector2[] attentionAreaSizeList = {
		new Vector2( 145f, 145f ),
		new Vector2( 145f, 145f ),
		new Vector2( 200f, 200f), 
		new Vector2( 409f, 135f ),
		new Vector2( 380f, 149f ),
	};
	
	/// <summary>
	/// Seconds left before the next message; set by the ATTENTION_ steps and counted down in
	/// WAIT_TO_MSG_SHOW.
	/// </summary>
	private float m_wait;
	
	private TweenAlpha m_fadeBlackFillter;
	
	private MaskLayerCtrl m_maskLayerCtrl;
	private Rect[] maskLayerRectList = {
		new Rect( 505, 168, 158, 160 ),
		new Rect( 505, 55, 158, 160 ),
		new Rect( -478, 228, 220, 220 ),
		new Rect( 366, -168, 416, 163 ),
		new Rect( -215, 205, 413, 172 )
	};
	
	
	private TheaterMain m_theaterMain;
	
	private GameObject	m_tapArea;
	
	private TweenPosition m_returnTp;
	private TweenPosition m_titleTp;
	private TweenPosition m_epTp;
	private TweenPosition m_lookTp;
	private TweenPosition m_footerTp;
	

	void Awake()
	{
		m_tutorialMessage = new List<string>();

		m_charaMsgWndCtrl = this.transform.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
		m_charaMsgWndCtrl.SetDispFinishCallback( new EventDelegate.Callback( this.OnDispFinishedText ) );

		var frontParent = this.transform.SafeFind("FrontPanel");
		m_fadeBlackFillter = frontParent.SafeFind("FadeBlackFillter").GetSafeComponent<TweenAlpha>();
		
		var menu = this.transform.SafeFind("MenuPanel");

		m_theaterMain = menu.SafeFind("TheaterMain").GetSafeComponent<TheaterMain>();
		m_theaterMain.Setting();

		//メニュー関係
		this.m_attentionArrow = menu.SafeFind("AttentionArrowBase");
		this.m_attentionAreaScale = menu.SafeFind("AttentionAreaBase").GetSafeComponent<TweenScale>();
		this.m_attentionAreaSpr = this.m_attentionAreaScale.transform.SafeFind("AttentionAreaSpr").GetSafeComponent<UISprite>();
		this.m_maskLayerCtrl = menu.transform.SafeFind("MaskLayer").GetSafeComponent<MaskLayerCtrl>();

		this.m_returnTp = this.transform.SafeFind("MenuPanel/UIBase/HeaderBase/BtnReturn").GetSafeComponent<TweenPosition>();
		this.m_titleTp = this.transform.SafeFind("MenuPanel/UIBase/HeaderBase/TitleFrameBase").GetSafeComponent<TweenPosition>();
		this.m_epTp = this.transform.SafeFind("MenuPanel/UIBase/HeaderBase/EpBase").GetSafeComponent<TweenPosition>();
		this.m_lookTp = this.transform.SafeFind("MenuPanel/UIBase/HeaderBase/BtnLook").GetSafeComponent<TweenPosition>();
		this.m_footerTp = this.transform.SafeFind("MenuPanel/UIBase/FooterBase").GetSafeComponent<TweenPosition>();
				
		this.m_tapArea = this.transform.SafeFind("TapArea").gameObject;

		
		
		// Messages are copied into the list that ShowMessage reads, and m_messageCount restarts at
		// 0.
		for(int i=0; i<testMessage.Length; i++)
		{
			m_tutorialMessage.Add( testMessage[i] );
		}
		m_messageCount = 0;
		// String concatenation turns the int giftSendNum into its decimal text, e.g. 3 becomes
		// "3".
		this.transform.SafeFind("MenuPanel/UIBase/FooterBase/BtnBackstage/ButtonImage/PresentNumLabel").GetSafeComponent<UILabel>().text = ""+Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
		
		// Update acts on nothing until this fade finishes and OnFinishedStartFadeIn sets START.
		this.BeginGuardFadeIn( 0.5f, Color.white, OnFinishedStartFadeIn );
		
		
	}
	
	
	//-----------------
	void OnFinishedStartFadeIn()
	{
		// All five header and footer tweens play forward here, including the EP one that AllUIDisp
		// does not touch.
		m_returnTp.PlayForward();
		m_titleTp.PlayForward();
		m_epTp.PlayForward();
		m_lookTp.PlayForward();
		m_footerTp.PlayForward();
		
		m_step = TUTORIAL_STEP.START;
	}
	
	//-------------------
	public void AllUIDisp( bool isForward_)
	{
		// True slides the return, title, look and footer parts in, and false reverses them; the EP
		// tween keeps whatever state it is in.
		if( isForward_ )
		{
			m_returnTp.PlayForward();
			m_titleTp.PlayForward();
			m_lookTp.PlayForward();
			m_footerTp.PlayForward();
		}
		else
		{
			m_returnTp.PlayReverse();
			m_titleTp.PlayReverse();
			m_lookTp.PlayReverse();
			m_footerTp.PlayReverse();
		}
	}
	
	//-------------------
	public void OnTapEvent()
	{
		OnClickText();
	}
	
	
	private void SetAttentionArrow( Vector3 pos_, float rotate_ )
	{
		ShowAttentionArrow( true );
		
		this.m_attentionArrow.localPosition = pos_;
		this.m_attentionArrow.eulerAngles = new Vector3( 0f, 0f, rotate_ );
	}
	
	
	private void SetAttentionArea( Vector3 pos_, Vector2 size_ )
	{
		this.m_attentionAreaSpr.width = (int)(size_.x);
		this.m_attentionAreaSpr.height = (int)(size_.y);
		
		this.m_attentionAreaScale.transform.localPosition = pos_;
		// Scale starts at zero and the tween is reset and replayed, so the highlight grows in
		// again on every call, even if it was already showing.
		this.m_attentionAreaScale.transform.localScale = Vector3.zero;
		
		ShowAttentionArea( true );
		this.m_attentionAreaScale.ResetToBeginning();
		this.m_attentionAreaScale.PlayForward();
		
	}
	
	
	private void ShowAttentionArrow( bool flag_ )
	{
		this.m_attentionArrow.gameObject.SetActive( flag_ );
		
		// The sound plays on both show and hide, so hiding the arrow in the INFO_GETFRUIT case
		// also plays it.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false );
	}
	
	
	private void ShowAttentionArea( bool flag_ )
	{
		this.m_attentionAreaScale.transform.gameObject.SetActive( flag_ );
	}
	
	
	//---------------------
	public void OnClickText()
	{
		
		// A tap while the text is still appearing only completes it. A tap after it has finished
		// moves to CHECK_NEXT and disables the tap area until ShowMessage turns it on again. The
		// tap sound plays in both cases.
		if( m_charaMsgWndCtrl.IsDispFinished() == false )
		{
			this.m_charaMsgWndCtrl.SetDispAllMes();
		}
		else
		{
			m_step = TUTORIAL_STEP.CHECK_NEXT;
			
			m_tapArea.SetActive(false);
		}
		
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false );
		
	}
	
	//--------------------
	public void OnDispFinishedText()
	{
		//テキスト表示終わったよとよぶぜ...
		
	}
	//--------------------
	public void OnClickSkip()
	{
		// Skip sets the theatre controller to FINISH as well, and Update takes no action in
		// FINISH.
		Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.SceneMode = TutorialTheatreController.SCENE_MODE.FINISH;
		m_step = TUTORIAL_STEP.FINISH;
	}




	private bool ShowMessage()
	{
		// Returns false with nothing shown once every message has been used; m_step is then left
		// unchanged.
		if( m_messageCount >= m_tutorialMessage.Count )
			return false;
			
		m_charaMsgWndCtrl.Open( m_tutorialMessage[m_messageCount] );
		m_messageCount++;
		
		m_tapArea.SetActive(true);
		
		m_step = TUTORIAL_STEP.MSG_WAIT;
		
		return true;
	}

	
	public void	OnClickRewardDecide( )
	{
	}

	
	void Update()
	{
		switch(m_step)
		{
		case TUTORIAL_STEP.START:
			// START lasts one frame: it asks TheaterMain to check visitors and then moves to
			// showing the first message.
			m_theaterMain.OrderCheckVisitorBearFruit();
			
			m_step = TUTORIAL_STEP.MSG_SHOW;
			break;
			
		case TUTORIAL_STEP.MSG_SHOW:
			
			ShowMessage();
			break;
			
		case TUTORIAL_STEP.MSG_WAIT:
			break;
			
		case TUTORIAL_STEP.CHECK_NEXT:
			
			// Trace with six messages: after message 0, count 1 closes the window and highlights
			// the footer. Count 2 highlights visitors, count 3 falls to default, count 4 starts
			// fruit-drag play, count 5 falls to default, and count 6 finishes.
			switch(m_messageCount)
			{
			case (int)MESSAGE_STEP.START_0:
				break;

			case (int)MESSAGE_STEP.START_1:
				//ウィンドウ閉じるよ
				m_step = TUTORIAL_STEP.CLOSE_MSG;
				break;
				
			case (int)MESSAGE_STEP.INFO_VISITOR_0:
				// The footer highlight and mask set in ATTENTION_FOOTER are removed before the
				// arrow moves to the visitors.
				ShowAttentionArea( false );
				this.m_maskLayerCtrl.transform.gameObject.SetActive( false );
				m_step = TUTORIAL_STEP.ATTENTION_VISITOR;
				break;

				
			case (int)MESSAGE_STEP.INFO_GETFRUIT:
				// The window and arrow go away and the drag box is enabled so the player can swipe
				// visitors; PLAY_WAIT then polls the theatre controller.
				m_charaMsgWndCtrl.Close();
				
				ShowAttentionArrow( false );	
				Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.SetAllowBaseShow(true);
				
				// ドラッグボックス有効化
				Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.GetDragHitFruitCtrl().SetEnable(true);
				m_step = TUTORIAL_STEP.PLAY_WAIT;
			
				break;

			case (int)MESSAGE_STEP.FINISH:
				Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.SceneMode = TutorialTheatreController.SCENE_MODE.FINISH;
				m_step = TUTORIAL_STEP.FINISH;
				break;
				
			default:
				m_step = TUTORIAL_STEP.MSG_SHOW;
				break;
			}			
			break;
			
		case TUTORIAL_STEP.WAIT_TO_MSG_SHOW:
			
			// For example, m_wait = 2 at about 60 frames per second reaches zero after roughly 120
			// frames, and then the next message shows.
			m_wait -= Time.deltaTime;
			if( m_wait <= 0f )
			{
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
			
		case TUTORIAL_STEP.CLOSE_MSG:
			m_charaMsgWndCtrl.Close();
			m_step = TUTORIAL_STEP.ATTENTION_FOOTER;
			break;
			
			
		case TUTORIAL_STEP.ATTENTION_FOOTER:
			// The arrow, the highlight and the mask share one footer rectangle, 1136 by 180 at y =
			// -238, and the next message follows after 2 seconds.
			m_wait = 2f;
			SetAttentionArrow(new Vector3(0f,0f,0f), 270);
			
			SetAttentionArea( new Vector3( 0f, -238, 0f ), new Vector2( 1136, 180 ) );
			
			m_maskLayerCtrl.Setting( new Rect( 0f, -238, 1136, 180 ) );
			
			m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
			break;			
			
			
		case TUTORIAL_STEP.ATTENTION_VISITOR:
			m_wait = 0.5f;
			SetAttentionArrow( new Vector3(-14f, 226f, 0), 270);
			m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
			break;
			
		case TUTORIAL_STEP.PLAY_WAIT:
			// Once the theatre controller reports tutorial play, the UI slides back in, dragging
			// is turned off and the next message is shown.
			if (Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.IsTutorialPlay())
			{
				AllUIDisp(true);
				Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl.GetDragHitFruitCtrl().SetEnable(false);
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
			
		case TUTORIAL_STEP.FINISH:
			break;
		}
	}
}

/*
 * Shows the continue prompt when members' toughness runs out, then records whether the player
 * chose to continue. OpenWindow and OnFinishShopDialog each pick a dialog kind from the continue
 * cost and the player's jewel count, and OpenWindowInternal opens the shared simple dialog with a
 * button callback for that kind. The callbacks can reopen another kind (the WARNING step, or
 * re-evaluation), open the shop dialog, or end the flow by setting the decide and continue flags.
 * Callers poll IsOpen, IsOpenWarning and GetResult to learn the outcome.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rhythm
{
	public class GuiContinueWindow
	{
		private SimpleDialogCtrl m_dialog;
		private ShopDialogCtrl m_shopDialog;
		/// <summary>
		/// Kind last passed to OpenWindowInternal; IsOpenWarning reads it to tell whether the
		/// warning step is showing.
		/// </summary>
		private WindowType m_type;
		
		private enum WindowType {
			CONTINUE,		// Continue成功　あと何回使用可能
			BUY_JEWEL,		// 夢石足らないメッセージ
			WARNING,		// 公演結果に戻ります メッセージ
			NOT_CONTINUE,	// Continueできない　（残り使用回数0 or Continue不能な楽曲）
		};

		/// <summary>
		/// Only changes the NOT_CONTINUE dialog height, 470 instead of 400.
		/// </summary>
		private bool m_isEventInfo;
		private bool m_isOpen = false;
		/// <summary>
		/// Set true only when a callback ends the flow; GetResult returns it so callers can tell
		/// "still deciding" from "decided".
		/// </summary>
		private bool m_isDecide = false;
		private bool m_isContinue = false;
		/// <summary>
		/// The default of 5 is always replaced by the constructor argument; a value of 0 or less
		/// makes every evaluation choose NOT_CONTINUE.
		/// </summary>
		private int m_continueJewelNum = 5;
		
		//---------------------------------------------------------------
		public GuiContinueWindow(int continueJewelNum) {
			m_continueJewelNum = continueJewelNum;
			
			// Both dialogs are looked up once here, so the scene must already contain these
			// objects when this is constructed.
			m_dialog = GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetComponent< SimpleDialogCtrl >();
			
			m_shopDialog = 
				m_dialog.transform.parent.parent.FindChild(
				"MenuCommonDisp/ShopDialog").
				GetComponent< ShopDialogCtrl >();
		}	
		//---------------------------------------------------------------
		// ショップダイアログ処理終了時イベント
		public void OnFinishShopDialog() {
			// Called after the shop closes; the jewel count may have changed, so the kind is
			// re-evaluated, e.g. cost 5 with jewels 3 before and 8 after moves from BUY_JEWEL to
			// CONTINUE.
			WindowType nextType = WindowType.CONTINUE;
			if( m_continueJewelNum <= 0 ) {
				nextType = WindowType.NOT_CONTINUE;
			} else {
				if( Singleton<UserStatus>.GetInstance().playerState.jewel >= m_continueJewelNum ) {
					nextType = WindowType.CONTINUE;
				} else  {
					nextType = WindowType.BUY_JEWEL;
				} 
			}
			OpenWindowInternal( nextType );		
		}		
		//---------------------------------------------------------------
		// Continueウィンドウを表示
		public void OpenWindow(bool isEventInfo) {
			// Clears the previous result so GetResult reports undecided until a callback finishes
			// this round.
			m_isDecide = false;
			m_isContinue = false;
			m_isOpen = true;					
			m_isEventInfo = isEventInfo;

			WindowType type = WindowType.CONTINUE;
			// Cost 5 with 7 jewels gives CONTINUE, with 3 jewels BUY_JEWEL, and a cost of 0 gives
			// NOT_CONTINUE whatever the jewel count.
			if( m_continueJewelNum <= 0 ) {
				type = WindowType.NOT_CONTINUE;
			} else {
				if( Singleton<UserStatus>.GetInstance().playerState.jewel >= m_continueJewelNum ) {
					type = WindowType.CONTINUE;
				} else  {
					type = WindowType.BUY_JEWEL;
				} 
			}
			OpenWindowInternal( type );
		}
		private void OpenWindowInternal( WindowType type ) {
			// Stored before the dialog opens so IsOpenWarning is already correct while the dialog
			// is up.
			m_type = type;
			
			switch( type ) {
			case WindowType.CONTINUE:
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					buttons.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消") );
					buttons.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "使用") );
					// The jewel count shown is read when the dialog opens; it is not updated while
					// the dialog stays on screen.
					m_dialog.Open( 
						"Continue", 
						Utility.ColorDefaultTextStr +
						"成員的韌性歸零了。" +
						"\n使用" +
						Utility.ColorStoneTextStr + m_continueJewelNum + "個" +
						Utility.ColorDefaultTextStr + 
						" 夢石" +
						"\n就能補滿韌性" +
						"\n繼續進行公演。" +
						Utility.ColorDefaultTextStr +
						"\n\n" +
						"持有夢石：" +
						Utility.ColorStoneTextStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個",
						buttons,
						false,
						OnClickButton0,
						Color.white,
						new Vector2(670, 400) 
					);   
				}
				break;
			case WindowType.BUY_JEWEL:
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					buttons.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消") );
					buttons.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "購買") );
					m_dialog.Open( 
						"Continue", 
						Utility.ColorDefaultTextStr + 
						"成員的韌性歸零了。" +
						"\n使用" +
						Utility.ColorStoneTextStr + m_continueJewelNum + "個" +
						Utility.ColorDefaultTextStr + 
						" 夢石" +
						"\n就能補滿韌性" +
						"\n繼續進行公演。" +
						Utility.ColorDefaultTextStr + 
						"\n\n" +
						"要購買夢石嗎？" +
						"\n" +
						"持有夢石：" +
						Utility.ColorStoneTextStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個",
						buttons,
						false,
						OnClickButton1,
						Color.white,
						new Vector2(670, 400) 
					); 					
				}
				break;
			case WindowType.WARNING:
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					buttons.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "公演結束") );
					buttons.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "再次開始") );
					m_dialog.Open( 
						"注意", 
						Utility.ColorDefaultTextStr + "如果結束公演，\n則無法獲得本曲目至今所獲得的獎勵。",
						buttons,
						true,
						OnClickButton2,
						Color.white,
						new Vector2(670, 350) 
					);					
				}
				break;			
			case WindowType.NOT_CONTINUE:
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					buttons.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "OK") );
					m_dialog.Open( 
						"公演結束", 
						Utility.ColorDefaultTextStr + "本曲目無法Continue。\n公演結束。",
						buttons,
						false,
						OnClickButton3,
						Color.white,
						new Vector2(670, m_isEventInfo? 470:400) 
					);
				}
				break;			
			}
		}
		
		private void OnClickButton0(int idx) {
			// Index 1 confirms the continue and ends the flow; any other index, 0 included, goes
			// to the WARNING step instead of closing.
			if( 1 != idx ) {
				OpenWindowInternal( WindowType.WARNING );
			} else {
				m_isOpen = false;
				m_isDecide = true;
				m_isContinue = true;
				m_shopDialog.transform.parent.gameObject.SetActive(false);
			}
		}
		private void  OnClickButton1(int idx) {			
			// Index 1 opens the shop while this flow stays open; OnFinishShopDialog is then
			// expected to bring the prompt back.
			if( 1 != idx ) {
				OpenWindowInternal( WindowType.WARNING );
			} else {
				m_shopDialog.transform.parent.gameObject.SetActive(true);
				m_shopDialog.gameObject.SetActive(true);
			}
		}
		private void OnClickButton2(int idx) {
			// Index 0 ends the performance without continuing; any other index re-runs the same
			// cost and jewel check and reopens the matching prompt.
			if( 0 != idx ) {
				WindowType nextType = WindowType.CONTINUE;
				if( m_continueJewelNum <= 0 ) {
					nextType = WindowType.NOT_CONTINUE;
				} else {
					if( Singleton<UserStatus>.GetInstance().playerState.jewel >= m_continueJewelNum ) {
						nextType = WindowType.CONTINUE;
					} else  {
						nextType = WindowType.BUY_JEWEL;
					} 
				}
				OpenWindowInternal( nextType );		
			} else {
				m_isOpen = false;
				m_isDecide = true;
				m_isContinue = false;
				m_shopDialog.transform.parent.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// Any button ends the flow with no continue, since this kind has a single button.
		/// </summary>
		private void OnClickButton3(int idx) {
			m_isOpen = false;
			m_isDecide = true;
			m_isContinue = false;
			m_shopDialog.transform.parent.gameObject.SetActive(false);
		}
		
		//---------------------------------------------------------------
		// continueウィンドウの結果を返す

		public bool GetResult(ref bool isContinue) {
			// isContinue is only meaningful once the return value is true.
			isContinue = m_isContinue;
			return m_isDecide;
		}
		
		//---------------------------------------------------------------
		// Continueウィンドウを開いているかどうか
		public bool IsOpen() { return m_isOpen; }

		//---------------------------------------------------------------
		// Continueウィンドウを開いていて、しかもWARNING表示中の場合
		public bool IsOpenWarning() { 
			return (m_isOpen && m_type == WindowType.WARNING); 
		}
	}
}

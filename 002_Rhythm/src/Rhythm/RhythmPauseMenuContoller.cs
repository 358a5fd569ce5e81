/*
 * Runs the pause menu of a rhythm performance as a set of flags that a caller polls. OpenWindow
 * clears the flags, shows the pause panel and opens a two-button dialog. Choosing exit opens a
 * warning dialog, whose first choice ends the performance and whose other choice reopens the pause
 * menu. GetResult reports whether a decision was made and whether it was to continue, and
 * IsOpenWarning tells whether the warning is showing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rhythm
{
	public class RhythmPauseMenuContoller
	{
		PanelPauseWindow m_guiData;

		public  SimpleDialogCtrl m_dialog;

		private bool m_isOpenWarning;
		private bool m_isDecide;
		private bool m_isContinue;

		/// <summary>
		/// Fills the pause panel once with the song's segment name, title, rank and attribute, and
		/// hides it until OpenWindow.
		/// </summary>
		public RhythmPauseMenuContoller ( Transform titleTr, SimpleDialogCtrl dialog, MusicalGameData mgd ){
			m_guiData = new PanelPauseWindow(titleTr);
			m_guiData.m_LabelMscSegment.text = MusicalGameUtill.Segment2Name(mgd.mm_segment);
			m_guiData.m_LabelMscTitle.text = mgd.mm_title;
			MusicalGameUtill.SetupUILabelByRank(m_guiData.m_LabelMscRank, mgd.mm_rank );
			m_guiData.m_SpriteAttribute.spriteName = SelRhythmMusicalController.AttributeType2SprName(mgd.mm_attribute);
			m_guiData.m_container.SetActive(false);

			m_dialog = dialog;
		}


		
		/// <summary>
		/// Decided with continue set, so the caller resumes play.
		/// </summary>
		public void ButtonRestart(){
			m_isDecide = true;
			m_isOpenWarning = false; 
			m_isContinue = true;
		}

		public void ButtonExit(){
			m_isOpenWarning = true;	

			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> dialogTable = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			dialogTable.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "公演結束"));
			dialogTable.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "再次開始"));
			m_dialog.Open("公演結束", "如果結束公演，\n則無法獲得本曲目至今所獲得的獎勵。", dialogTable, true, OnClickWarningDialog);

		}

		/// <summary>
		/// Index 0 goes to the exit warning; any other index resumes play.
		/// </summary>
		private void OnClickMenuDialog(int index)
		{
			m_guiData.m_container.SetActive(false);

			if (index == 0)
			{
				this.ButtonExit();
			}else
			{
				this.ButtonRestart();
			}
		}

		private void OnClickWarningDialog( int index ){
			m_guiData.m_container.SetActive(false);

			if(index == 0){
				this.ButtonFinish();				
			}else{
				this.ButtonRetry();			
			}
		}

		/// <summary>
		/// Decided with continue cleared, so the caller ends the performance.
		/// </summary>
		public void ButtonFinish(){
			m_isDecide = true;
			m_isOpenWarning = false;
			m_isContinue = false;
		}
		
		/// <summary>
		/// Backing out of the warning returns to the pause menu with all flags cleared.
		/// </summary>
		public void ButtonRetry(){

			OpenWindow();
		}


		public void OpenWindow(){
			m_isDecide = false;
			m_isContinue = false;
			m_isOpenWarning = false;
			
			m_guiData.m_container.SetActive(true);

			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> dialogTable = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			dialogTable.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "公演結束"));
			dialogTable.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "再次開始"));
			m_dialog.Open("休息中", string.Empty, dialogTable, true, OnClickMenuDialog, null, new Vector2(762, 520));

		}



		/// <summary>
		/// isContinue is meaningful only when this returns true.
		/// </summary>
		public bool GetResult(ref bool isContinue){
			isContinue = m_isContinue;
			return m_isDecide;
		}
		public bool IsOpenWarning(){
			return m_isOpenWarning;
		}
	}

	/// <summary>
	/// Looks up the panel's labels and sprite by fixed child paths under the given transform.
	/// </summary>
	internal class PanelPauseWindow {
		public GameObject m_container;
		public UILabel m_LabelMscTitle;
		public UILabel m_LabelMscRank;
		public UILabel m_LabelMscSegment;			
		public UISprite m_SpriteAttribute;
		public PanelPauseWindow( Transform tr ){
			m_container = tr.gameObject;
			m_LabelMscTitle = tr.FindChild("LabelMscTitle").GetComponent<UILabel>();
			m_LabelMscRank = tr.FindChild("LabelMscTitle/_SpriteBase/LabelMusicDiffculty").GetComponent<UILabel>();
			m_LabelMscSegment = tr.FindChild("LabelMscTitle/_SpriteBase/LabelPart").GetComponent<UILabel>();
			m_SpriteAttribute = tr.FindChild("LabelMscTitle/_SpriteBase/SpriteElementType").GetComponent<UISprite>();

		}
	}
}

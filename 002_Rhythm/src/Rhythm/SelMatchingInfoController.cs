/*
 * Runs the match-up screen shown before a rhythm event battle. UpdateParameter stores the song and
 * deck and fills in the title. It then sets m_step to 1, which starts a state machine that Update
 * advances once per frame. That machine requests the opponent list, waits for the reply plus one
 * second, fills the four player panels, plays the intro animation and counts down. When the
 * countdown ends or the player taps, it calls m_selectFinishDelegate. Until UpdateParameter runs,
 * m_step is 0, which no case handles, so Update does nothing.
 */
using System.Collections;
using UnityEngine;

namespace Rhythm
{
	public class SelMatchingInfoController : MonoBehaviour
	{
		public delegate bool FinishDelegate();

		/// <summary>
		/// Four panels found in Awake by suffix 0 to 3: slot 0 shows the local player and slots 1
		/// and up show opponents.
		/// </summary>
		private EventMatchingUserInfoController[] m_eventMatchingUserInfo = new EventMatchingUserInfoController[4];

		private MusicalGameData m_musicalGameData;

		private UILabel m_labelCountdown;

		private MusicalTitle m_MusicalTitle;

		public SelMatchingInfoController.FinishDelegate m_selectFinishDelegate;

		private int m_deckIndex;

		private float m_countNum;

		private int m_step;

		/// <summary>
		/// Caches children by fixed hierarchy paths, so renaming a child object in the scene breaks
		/// these lookups.
		/// </summary>
		private void Awake()
		{
			for (int i = 0; i < this.m_eventMatchingUserInfo.Length; i++)
			{
				this.m_eventMatchingUserInfo[i] = base.transform.FindChild("ContainerMatchingInfo/PanelEventMatchingUserInfo" + i.ToString()).GetComponent<EventMatchingUserInfoController>();
			}
			this.m_MusicalTitle = new MusicalTitle(base.transform.FindChild("SpriteMusicalTitle"));
			this.m_labelCountdown = base.transform.FindChild("SpriteTime/LabelNum").GetComponent<UILabel>();
		}

		private void Start()
		{
		}

		/// <summary>
		/// Must be called before the screen can progress, because setting m_step to 1 is what
		/// starts the Update state machine.
		/// </summary>
		public void UpdateParameter(MusicalGameData mgd, int deckIndex)
		{
			this.m_musicalGameData = mgd;
			this.m_deckIndex = deckIndex;
			// Hides the container holding all four player panels while the opponent list is still
			// loading.
			this.m_eventMatchingUserInfo[0].transform.parent.gameObject.SetActive(false);
			this.m_MusicalTitle.m_LabelMusicTitle.text = this.m_musicalGameData.mm_title;
			MusicalGameUtill.SetupUILabelByRank(this.m_MusicalTitle.m_LabelMusicDiffculty, this.m_musicalGameData.mm_rank);
			this.m_MusicalTitle.m_SpriteElementType.spriteName = SelRhythmMusicalController.AttributeType2SprName(this.m_musicalGameData.mm_attribute);
			this.m_MusicalTitle.m_LabelPart.text = MusicalGameUtill.Segment2Name(this.m_musicalGameData.mm_segment);
			this.m_step = 1;
		}

		private void Update()
		{
			switch (this.m_step)
			{
			case 1:
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalBattleUserList(this.m_musicalGameData.mm_mstID, 0, false, true, true);
				this.m_step = 2;
				break;
			case 2:
				// Multiplying by 100 turns step 2 into 200; WaitTime's increment then makes it 201
				// after one second, which hands off to step 3.
				if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
				{
					base.StartCoroutine(this.WaitTime(1f));
					this.m_step *= 100;
				}
				break;
			case 201:
				this.m_step = 3;
				break;
			case 3:
				// The local player always fills slot 0, built from the deck chosen by m_deckIndex;
				// opponents fill slots from 1 on.
				this.m_eventMatchingUserInfo[0].Setting(RhythmEventMatchingUserInfo.MakeDataByUserStatus(Singleton<UserStatus>.GetInstance(), Singleton<UserStatus>.GetInstance().playerDecks[this.m_deckIndex]), 0);
				for (int i = 0; i < Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Count; i++)
				{
					this.m_eventMatchingUserInfo[i + 1].Setting(Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList[i], 0);
				}
				this.m_step = 4;
				break;
			case 4:
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
				base.animation.Play("guiSelMatchingInfo00");
				this.m_step = 5;
				break;
			case 5:
				if (!base.animation.isPlaying)
				{
					// One extra second is added because the label shows the truncated value. For a
					// setting of 3, the count starts at 4.0, drops to about 3.98 on the first
					// frame and reads 3, then 2, 1 and 0 before the finish.
					this.m_countNum = EventDataAccessor.Score.MatchingStartCountdownTime + 1f;
					this.m_step = 6;
				}
				break;
			case 6:
				this.m_countNum -= Time.deltaTime;
				// A mouse press or touch skips the rest of the countdown.
				if (this.m_countNum <= 0f || Input.GetMouseButtonDown(0))
				{
					this.m_labelCountdown.transform.parent.gameObject.SetActive(false);
					base.transform.FindChild("SpriteTap").gameObject.SetActive(false);
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_29", false);
					this.m_selectFinishDelegate();
					// Step 7 matches no case, so the machine stops here.
					this.m_step = 7;
				}
				else
				{
					this.m_labelCountdown.text = ((int)this.m_countNum).ToString();
				}
				break;
			}
		}

		/// <summary>
		/// True only during the 200 and 201 wait steps, that is, after the reply arrives and before
		/// the panels are filled.
		/// </summary>
		public bool IsConnecting()
		{
			return this.m_step >= 100;
		}

		/// <summary>
		/// Advances m_step by one after the delay, moving from 200 to 201.
		/// </summary>
		private IEnumerator WaitTime(float time)
		{
			yield return new WaitForSeconds(time);
			this.m_step++;
			yield break;
		}
	}
}

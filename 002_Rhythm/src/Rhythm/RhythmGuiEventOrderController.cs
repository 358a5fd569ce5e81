/*
 * Plays a two-stage results effect that ranks the player against matched users by score.
 * SetParameter fills the song labels and the ranking panels, and StartEffect activates the object
 * and starts the step machine in Update. Update plays the first animation, waits 0.2 seconds
 * through the Wait coroutine, waits for a tap, then plays the second animation and settles at step
 * 999. Any tap sets the skip flag, which speeds a running animation to 100 times its normal speed.
 */
namespace Rhythm
{
	using UnityEngine;
	using System.Collections.Generic;
	using System.Linq;
	using System.Collections;
	
	public class RhythmGuiEventOrderController : MonoBehaviour
	{
		/// <summary>
		/// Four ranking panels, found by child names ending in 0 to 3 in Awake.
		/// </summary>
		private EventMatchingUserInfoController[] m_eventMatchingUserInfo = new EventMatchingUserInfoController[4];	
		private AnimationObserver m_animationObserver;
		
		private int m_step;
		private bool m_skipFlag = false;

		private void Awake() {
			for(int i=0; i<m_eventMatchingUserInfo.Length; i++){
				m_eventMatchingUserInfo[i] = transform.FindChild("ContainerMatchingInfo/PanelEventMatchingUserInfo"+i).GetComponent<EventMatchingUserInfoController>();
			}			
			m_animationObserver = transform.GetComponent<AnimationObserver>();
			// The object starts hidden and is shown only by StartEffect.
			gameObject.SetActive(false);
		}

		private void Update() {
			
			// Checked before the switch, so a tap in step 2 sets the flag and step 2 clears it
			// again when it starts the second animation.
			if (TapFallThrough.IsMouseButtonDown) {
				m_skipFlag = true;
			}
			
			switch(m_step){
				case 1:
					animation.Play ("guiSelMatchingInfo01");
					// Jumps from 1 to 100; steps 101 and 102 are reached through the coroutine,
					// not by this switch.
					m_step*=100;
					break;
				case 100:		
					if (animation.isPlaying == false) {
						StartCoroutine( Wait( 0.2f ) );
						// Step 101 matches no case, so Update idles until Wait bumps it to 102.
						m_step=101;
					} else if( m_skipFlag == true ) {
						m_animationObserver.m_muteSE = true;
						animation["guiSelMatchingInfo01"].speed=100f;
						AdxSoundManager.GetInstance(true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_95", false);
					}
					break;
				case 102:
					m_step = 2;
					break;
				case 2:
					// The second animation needs a fresh tap even if the first one was skipped.
					if (TapFallThrough.IsMouseButtonDown) {
						m_skipFlag = false;
						animation.Play ("guiSelMatchingInfo02");
						m_step++;
					}					
					break;
				case 3:
					if (animation.isPlaying == false) {
						m_step++;						
					} else if( m_skipFlag == true ) {
						animation["guiSelMatchingInfo02"].speed = 100f;
					}						
					break;
				case 4:
					m_step = 999;
					break;
				default:
					break;
			}
		}
			
		public bool isPlayEffect() {
			// Before StartEffect the step is 0, so this also reports true for an effect that has
			// not started.
			if (this.m_step == 999) { return false; }
			else { return true; }
		}
		
		public bool isNextSkip() {
			return m_skipFlag;
		}
		
		private IEnumerator Wait( float time ) {
			yield return new WaitForSeconds(time);		
			// Runs 0.2 seconds later and moves step 101 to 102.
			m_step++;
		}
		
		
		private bool isSkipAction() {
			return m_skipFlag;
		}
		
		public void SetParameter( RhythmGameData rgd ) {
			
			RhythmEventMatchingUserInfo player = RhythmEventMatchingUserInfo.MakeDataByUserStatus( Singleton<UserStatus>.GetInstance(), rgd.m_playDeckData );
			
			List<RhythmEventMatchingUserInfo> userData = new List<RhythmEventMatchingUserInfo>();
			Transform songinfo = transform.FindChild("SpritePanelInfo");
			
			// 楽曲情報セット
			songinfo.FindChild("LabelTitle").GetComponent<UILabel>().text = rgd.m_personal.mm_title;
			songinfo.FindChild("LabelPart").GetComponent<UILabel>().text = ": " + MusicalGameUtill.Segment2Name( rgd.m_personal.mm_segment );
			MusicalGameUtill.SetupUILabelByRank( songinfo.FindChild("LabelDifficulty").GetComponent<UILabel>(), rgd.m_personal.mm_rank );
			
			// 自分のデータ
			player.resultScore = rgd.m_score;
			player.resultCombo = rgd.m_maxCombo;
			userData.Add(player);

			// 他人のデータ
			for(int i=0; i<Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Count; i++){
				userData.Add(Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList[i]);
			}
			
			// スコアで比べて、順位設定
			IOrderedEnumerable<RhythmEventMatchingUserInfo> query = userData.OrderByDescending(data => data.resultScore);
			userData = query.ToList();
		
			for(int i=0; i<userData.Count; i++){
				// 順位設定
				userData[i].order = i + 1;
				// Equal scores share a rank, e.g. scores 900, 800, 800, 700 give ranks 1, 2, 2, 4.
				if(i > 0 && userData[i].resultScore == userData[i - 1].resultScore)
				{
					userData[i].order = userData[i - 1].order;
				}
				// セット
				m_eventMatchingUserInfo[i].Setting(userData[i], 1);
			}
		}

		public void StartEffect( bool skipFlag ) {
			m_skipFlag = skipFlag;
			gameObject.SetActive( true );
			m_step = 1;
		}
	}
}

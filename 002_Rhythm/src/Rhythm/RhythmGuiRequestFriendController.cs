using UnityEngine;
using System.Collections.Generic;

namespace Rhythm
{
	/// <summary>
	/// Last result stage: after a song played with a guest who is not a friend yet, asks whether to
	/// send that player a friend request.
	/// </summary>
	public class RhythmGuiRequestFriendController : MonoBehaviour
	{
		SimpleDialogCtrl			m_dialog;

		PlayerData.Friend			m_friendData;

		public int					effectStep = 9999;

		public void SetParameter(RhythmGameData rgd, RhythmController tutorialController)
		{
			m_friendData = rgd.m_friendData;

			// Nothing to ask in a tutorial, without a guest, or when the guest is already a friend.
			if(rgd.m_tutorialMode != 0 || m_friendData == null || m_friendData.friend)
			{
				effectStep = 9999;
			}
			else
			{
				effectStep = 0;
			}
		}

		public void StartEffect()
		{
			//プレイ不可能
			if(!isPlayEffect()){return;}

			gameObject.SetActive(true);
			effectStep = 1;
		}

		public bool isPlayEffect()
		{
			return (effectStep != 9999);
		}

		void Awake()
		{
			m_dialog = GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetComponent<SimpleDialogCtrl>();
			gameObject.SetActive(false);
		}

		void Update()
		{
			if(effectStep == 1)
			{
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
				list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
				m_dialog.Open("好友申請", "要向" + m_friendData.name + "\n發送好友申請嗎？", list, false, ClickDialogButton);
				// The button raises 2 to 3 (send) or ends the stage.
				effectStep = 2;
			}
			else if(effectStep == 3)
			{
				List<ulong> idList = new List<ulong>();
				idList.Add(m_friendData.id);
				MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(idList, PlayerData.FRIEND_REQ_STAT.MUSICAL, true, true, true);
				effectStep = 4;
			}
			else if(effectStep == 4)
			{
				if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
				{
					gameObject.SetActive(false);
					effectStep = 9999;
				}
			}
		}

		public void ClickDialogButton(int idx)
		{
			// Only the first click counts.
			if(effectStep != 2)
			{
				return;
			}
			if(idx == 1)
			{
				effectStep = 3;
			}
			else
			{
				gameObject.SetActive(false);
				effectStep = 9999;
			}
		}
	}
}

/*
 * RenewMessage reads the login-bonus help count and point total from the shared UserStatus
 * singleton. It writes them, with colour tags, into the dialog's two message labels, showing
 * whatever values the status holds at call time.
 */
using UnityEngine;

/// <summary>
/// 友情演出ボーナスダイアログ用スクリプト
/// </summary>
public class FriendBonusBaseMain : MonoBehaviour {
	/// <summary>
	/// テキスト更新
	/// </summary>
	public void RenewMessage()
	{
		int cnt = Singleton<UserStatus>.GetInstance().loginBonus.musicalHelpNum;
		int num = Singleton<UserStatus>.GetInstance().loginBonus.musicalHelpPoint;

		transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>().text = "[000000]在其他劇場進行[FF0000]" + cnt.ToString() + "次[000000]的友情演出！[-]";
		transform.SafeFind("DialogPanel/InfoDialogBase/Msg2Label").GetSafeComponent<UILabel>().text = "[000000]已獲得轉蛋 pt 的獎勵[FF0000]x" + num.ToString() + "[000000]。[-]";
	}
}

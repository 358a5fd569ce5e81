/*
 * Turns menu badges on and off by menu id.
 */
using UnityEngine;

//====================================================================================
// メニューダイアログ
//------------------------------------------------------------------------------------
// badgeList は MenuDialogBaseCtrl.MENU_ID 順の各メニューのバッジ。
// ダイアログが閉じている間も出し入れできる。
//====================================================================================
public class MenuDialogCtrl : MonoBehaviour
{
	public GameObject[] badgeList;

	public void DispBadge( MenuDialogBaseCtrl.MENU_ID id_, bool isDisp_ )
	{
		// A missing array, an id past its end or an empty slot is ignored, so a dialog with no
		// badge for some menu still accepts the call.
		if ( badgeList == null || (int)id_ >= badgeList.Length || badgeList[(int)id_] == null )
		{
			return;
		}
		badgeList[(int)id_].SetActive( isDisp_ );
	}
}

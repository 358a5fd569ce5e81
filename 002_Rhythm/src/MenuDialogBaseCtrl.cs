/*
 * Holds actions for the menu dialog's buttons; OpenJewelShop reaches the shop through the object
 * tree rather than a stored reference.
 */
using UnityEngine;

//====================================================================================
// メニューダイアログの中身（各メニューのボタン）
//====================================================================================
public class MenuDialogBaseCtrl : MonoBehaviour
{
	// バッジを出すメニュー
	public enum MENU_ID
	{
		/// <summary>
		/// The values index MenuDialogCtrl.badgeList, so the order here must match that array.
		/// </summary>
		FRIEND = 0,
		CAST_TREE,
	}

	//====================================================================================
	// 夢石ショップを開く（MenuCommonDisp の下の ShopDialog）
	//====================================================================================
	public void OpenJewelShop()
	{
		// MenuDialogBase -> MenuDialog -> MenuCommonDisp
		GameObject _shop = transform.parent.parent.SafeFind( "ShopDialog" ).gameObject;
		// A shop that is already open is left as it is.
		if ( _shop.activeSelf == false )
		{
			_shop.SetActive( true );
		}
	}
}

/*
 * Shared base for gacha screens. It holds the main-screen listener, the dialog controller and the
 * selected gacha and button data that subclasses fill in.
 */
using UnityEngine;

public class GachaBase : MonoBehaviour
{
	protected	GachaMainInterface			mGachaMainInterface;
	protected	SimpleDialogCtrl			mDialogCtrl;
	protected	GachaData					mGachaData;	// 選んでるガチャ情報
	protected	GachaData.GachaButtonData	mGachaButtonData;	// 選んでるボタン情報
	protected int kDrawCount = 0;
	
	public void SetGachaMainInterface(GachaMainInterface _interface)
	{
		mGachaMainInterface = _interface;
	}
	
	public void SetDialogCtrl(SimpleDialogCtrl _dialog)
	{
		mDialogCtrl = _dialog;
	}
	
	public GachaData GachaSelected
	{
		get{ return mGachaData; }
	}
	
	public GachaData.GachaButtonData GachaButtonSelected
	{
		get{ return mGachaButtonData; }
	}
	
	protected void ChangeSprite(UISprite spr_ , string name_)
	{
		spr_.spriteName = name_;
		// Resizes the widget to the atlas sprite's own pixel size after the name swap.
		UISpriteData _info = spr_.GetAtlasSprite();
		spr_.width = _info.width;
		spr_.height = _info.height;
	}
}

/*
 * A test component. On Start it sets the text of its child Label. OnFinishedTween swaps the sprite
 * of the TestSpriteCtrl child and logs.
 */
using UnityEngine;

public class TestMainBase : SystemCtrlBase
{
	private ComponentCtrl m_componentCtrl;

	private void Awake()
	{
		SearchBasicComponent(false);
	}

	private void Start()
	{
		this.AccessComponent<UILabel>("Label").text = "從系統中呼叫";
	}

	public void OnFinishedTween()
	{
		SpriteCtrl obj = this.transform.SafeFind("TestSpriteCtrl").GetSafeComponent<SpriteCtrl>();
		obj.Change("common_hs_cover",true);
		Debug.Log("Finished Tween Callback");
	}
}

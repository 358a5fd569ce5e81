/*
 * Each time this component is enabled, runs SettingLocal on the referenced AwakeMainAnimBase, then
 * activates that object.
 */
using UnityEngine;

//==============================================================================
//[TestAwakeMainAnimBase]メインアニメーション起動時にメッシュを調整するための親クラスを継承してテストを行うためのmonoBehavior
//
//==============================================================================
public class TestAwakeMainAnimBase : MonoBehaviour {

	public AwakeMainAnimBase core;

	void OnEnable () {
		core.SettingLocal();
		core.gameObject.SetActive(true);
	}
}

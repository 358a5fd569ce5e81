using UnityEngine;

/// <summary>
/// イベントボーナスダイアログ用スクリプト
/// </summary>
public class EventBonusBaseMain : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}

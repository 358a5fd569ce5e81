using UnityEngine;

/// <summary>
/// 継続ボーナスダイアログ用スクリプト
/// </summary>
public class ContinuousBonusBaseMain : MonoBehaviour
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

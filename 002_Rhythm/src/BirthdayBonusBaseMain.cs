using UnityEngine;

/// <summary>
/// 誕生日ボーナスダイアログ用スクリプト
/// </summary>
public class BirthdayBonusBaseMain : MonoBehaviour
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

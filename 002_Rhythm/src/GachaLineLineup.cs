using UnityEngine;

/// <summary>
/// ガチャ ラインナップ表示クラス
/// </summary>
public class GachaLineLineup : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}

using UnityEngine;

/// <summary>
/// ガチャのインターフェース
/// </summary>
public interface GachaMainInterface {
	
	/// <summary>
	/// ガチャが選択された時に呼ばれます
	/// </summary>
	/// <param name="_gachaData">ガチャのデーター</param>
	/// <param name="_gachaButtonData">ガチャボタンのデーター</param>
	void OnPressGachaSelect( GachaData _gachaData, GachaData.GachaButtonData _gachaButtonData );

	/// <summary>
	/// 排出率ボタンが押された時に呼ばれます
	/// </summary>
	/// <param name="_gachaData">ガチャのデータ</param>
	void OnPressGachaRateButton( GachaData _gachaData );
	
}

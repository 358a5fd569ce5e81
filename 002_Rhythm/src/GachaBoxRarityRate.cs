using UnityEngine;

/// <summary>
/// ガチャ BOX排出率表示クラス
/// </summary>
public class GachaBoxRarityRate : GachaRarityRate
{
	/// <summary>
	/// 回数表示ラベル
	/// </summary>
	public UILabel labelTimes;

	/// <summary>
	/// パラメータ初期化
	/// </summary>
	/// <param name="_tabInfoData">タブ情報のデータ</param>
	/// <param name="_rateDataIndex">ラインナップのデータインデックス</param>
	public void InitParam(GachaRateData.TabInfoData _tabInfoData, int _rateDataIndex)
	{
		//基本設定
		base.InitParam(_tabInfoData, _rateDataIndex);
		//排出回数の表示
		this.labelTimes.text = "[EB549B]" + _tabInfoData.GetDrawCountsText(_rateDataIndex);
	}
}

using UnityEngine;

/// <summary>
/// ガチャ 通常排出率の表示クラス
/// </summary>
public class GachaNormalRarityRate : GachaRarityRate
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

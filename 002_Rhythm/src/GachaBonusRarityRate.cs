using UnityEngine;

/// <summary>
/// ガチャ　レアリティ排出率表示(ボーナス用)クラス
/// </summary>
public class GachaBonusRarityRate : GachaRarityRate
{
	/// <summary>
	/// UR用排出ボーナス率ラベル
	/// </summary>
	public UILabel labelBonusRateUR;
	/// <summary>
	/// SR用排出ボーナス率ラベル
	/// </summary>
	public UILabel labelBonusRateSR;

	/// <summary>
	/// UR用排出ボーナス率スプライト
	/// </summary>
	public UISprite sprBonusRateUR;
	/// <summary>
	/// SR用排出ボーナス率スプライト
	/// </summary>
	public UISprite sprBonusRateSR;

	/// <summary>
	/// UR用一覧
	/// </summary>
	public GameObject rareBonusUR;
	/// <summary>
	/// SR用一覧
	/// </summary>
	public GameObject rareBonusSR;

	/// <summary>
	/// ビュの座標
	/// </summary>
	public Transform posBonusRareTable;
	/// <summary>
	/// ビュリストの一覧
	/// </summary>
	public UITable listBonusRareTable;

	/// <summary>
	/// パラメータ初期化
	/// </summary>
	/// <param name="_tabInfoData">The tab info data.</param>
	/// <param name="_rateDataIndex">The rate data index.</param>
	public void InitParam(GachaRateData.TabInfoData _tabInfoData, int _rateDataIndex)
	{
		//ラインナップデータが対象データか
		if (_tabInfoData != null && _tabInfoData.rateDataAllList != null)
		{
			// Counts shown bonus rows so the table can be centred on them.
			int index = 0;
			//排出ボーナス率を一時非表示
			rareBonusUR.SetActive(false);
			rareBonusSR.SetActive(false);
			// An index past the list end shows no bonus rows but still lays out the table and runs
			// the base setup.
			if(_rateDataIndex < _tabInfoData.rateDataAllList.Count) {
				//レアリティずつ割り振っていく
				foreach (GachaRateData.RateData bonusData in _tabInfoData.rateDataAllList[_rateDataIndex].rateDataBonusList) 
				{
					//データが存在しているものを取得しているので必要はないはずだが保険
					if(!bonusData.IsRateExist) {
						continue;
					}
					//レアリティによって表示を行うものを決定する
					string rateStr = this.GetRateText(bonusData);
					switch(bonusData.rarity) 
					{
					case CardData.RARITY.UR:
						this.SetUpDownSpriteName(this.sprBonusRateUR, bonusData.GetUpDown);

						if(this.labelBonusRateUR != null) {
							this.labelBonusRateUR.text = rateStr;
							//一覧表示
							this.rareBonusUR.SetActive(true);
							index++;
							
						}
						break;
					case CardData.RARITY.SR:
						this.SetUpDownSpriteName(this.sprBonusRateSR, bonusData.GetUpDown);
						if(this.labelBonusRateSR != null) {
							this.labelBonusRateSR.text = rateStr;
							this.rareBonusSR.SetActive(true);
							index++;
						}
						break;
					default:
						// In a switch inside foreach, continue moves to the next bonus entry.
						continue;
					}
				}
			}
			//ガチャ排出率一覧のテーブル位置調整
			var localPos = this.posBonusRareTable.localPosition;
			// Each shown row is 230 wide; two rows give -(2*230/2)-39 = -269, none gives -39.
			localPos.x = -(index * 230 / 2) - 39;
			this.posBonusRareTable.localPosition = localPos;
			this.listBonusRareTable.repositionNow = true;
		}
		// Runs even with null tab data, so the base method gets the same arguments.
		base.InitParam(_tabInfoData, _rateDataIndex);
	}

	/// <summary>
	/// ファースト・ロードの完了を更新
	/// </summary>
	protected override void UpdateFirstLoadComplete()
	{
		base.UpdateFirstLoadComplete();
		this.listBonusRareTable.repositionNow = true;
	}
}

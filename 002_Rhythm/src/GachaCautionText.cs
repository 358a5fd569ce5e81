using UnityEngine;

/// <summary>
/// ガチャ 注釈表示クラス
/// </summary>
public class GachaCautionText : MonoBehaviour
{
	/// <summary>
	/// キャスティング注釈のメッセージ
	/// </summary>
	private const string castCautionMsg = "因各演員的提供機率顯示是到小數點後3位為止，\n因此會有合計後不是100%的情況。";
	/// <summary>
	/// 通常注釈のメッセージ
	/// </summary>
	private const string rateCautionMsg = "根據提供機率進行單次抽選。\n但並不是機率1%的演員轉100次就一定會中1次。";
	/// <summary>
	/// ピックアップラインナップ用メッセージ
	/// </summary>
	private const string pickupCautionMsg = "因特定演員的抽選機率上升中，故有演員的抽選機率下降。";

	/// <summary>
	/// 見出しとの間隔座標
	/// </summary>
	private const float spaceSizeY = 20f;

	/// <summary>
	/// 注釈の見出し
	/// </summary>
	public Transform transCautionText;
	/// <summary>
	/// 見出し用タイトル
	/// </summary>
	public UILabel cautionTitleText;
	/// <summary>
	/// 注釈のテキスト
	/// </summary>
	public UILabel cautionText;

	/// <summary>
	/// サイズ
	/// </summary>
	public Vector3 prefabSize;

	/// <summary>
	/// パラメータ初期化
	/// </summary>
	/// <param name="_tabInfoData">タブ情報のデータ</param>
	/// <param name="_dispGachaStep">表示するガチャの段</param>
	public void InitParam(GachaRateData.TabInfoData _tabInfoData, int _dispGachaStep )
	{
		string caution = string.Empty;

		//タイトル
		cautionTitleText.text = "[ff0000]注意";

		//表示するガチャの種類によって注釈を変える
		switch(_tabInfoData.GetRateType(_dispGachaStep)) 
		{
		//テキストを連結していくので、全てに対応
		case GachaRateData.RateType.None:
		case GachaRateData.RateType.Bonus:
		case GachaRateData.RateType.Stepup:
		case GachaRateData.RateType.StepupBonus:
		case GachaRateData.RateType.StepupSelect:
			// Every non-box type gets the decimal-place note plus the per-draw note; box types get
			// only the decimal-place note.
			caution += "因各演員的提供機率顯示是到小數點後3位為止，\n因此會有合計後不是100%的情況。\n\n";
			caution += rateCautionMsg;
			break;
		case GachaRateData.RateType.Box:
			caution += castCautionMsg;
			break;
		}

		//ピックアップラインナップの場合はメッセージを追加する
		if(_tabInfoData.IsPickupLineup) {
			// The pickup note is added after the type note, so it comes last.
			caution += "\n\n" + pickupCautionMsg;
		}

		this.cautionText.text = caution;

		//注意のサイズを元にテキストの見出しとテキストの位置を調整
		this.transCautionText.localPosition = new Vector3(0f, -(this.cautionTitleText.lineHeight + spaceSizeY), 0f);

		// Grows the stored size by one title line, the gap and one line height of the text; the
		// full height of multi-line text is not counted.
		float newSizeY = (this.cautionTitleText.lineHeight + spaceSizeY + this.cautionText.lineHeight);
		// The size is added to, not set, so each call makes it larger.
		this.prefabSize.y += newSizeY;
	}
}

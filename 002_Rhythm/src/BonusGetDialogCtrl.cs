/*
 * Fills a reward dialog with one or more obtained assets. Setting finds and caches the dialog's
 * child objects on first use, then uses the single-item layout when the list holds exactly one
 * asset and the multi-item layout otherwise. For each asset it loads the small icon into its frame
 * and writes a count label through SetLabel. The heading names the first asset, or the first two,
 * in red, followed by a GET marker.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ボーナス取得ダイアログ用
/// </summary>
public class BonusGetDialogCtrl : MonoBehaviour
{
	GameObject m_base1;
	GameObject m_base2;
	UILabel m_msgLabel;

	/// <summary>
	/// テキストに数値を突っ込む.
	/// </summary>
	void SetLabel(UILabel label_, AssetData.Asset asset_)
	{
		// Cleared first, so an asset type or item id that no case below matches leaves the label
		// blank rather than showing a previous asset's value.
		label_.text = string.Empty;

		switch((AssetData.TYPE)asset_.assetType)
		{
		case AssetData.TYPE.ITEM:
			switch(asset_.assetId)
			{
			case 1001:		// スタジオパス
			case 1002:		// プレミアムスタジオパス
				// Only these two item ids get a count, and other items show nothing; an assetNum
				// of 3 shows as "x 3".
				label_.text = "x " + asset_.assetNum.ToString();
				break;
			}
			break;

		case AssetData.TYPE.GACHA:
		case AssetData.TYPE.EXP:		// 氣
		case AssetData.TYPE.EMOTIONAL:	// 情熱
		case AssetData.TYPE.FRIENDLY:	// 友情
		case AssetData.TYPE.LOVELY:		// 愛情
			// Point-type rewards show the number followed by pt, so an assetNum of 50 gives
			// "50pt".
			label_.text = asset_.assetNum.ToString() + "pt";
			break;
		}
	}

	/// <summary>
	/// データのセッティング.
	/// </summary>
	public void Setting(List<AssetData.Asset> assetList_)
	{
		// The lookups run once, keyed on m_base1 alone, and later calls reuse the cached
		// references.
		if(null == m_base1)
		{
			m_base1 = transform.SafeFind("DialogPanel/InfoDialogBase/ItemBase1").gameObject;
			m_base2 = transform.SafeFind("DialogPanel/InfoDialogBase/ItemBase2").gameObject;
			m_msgLabel = transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>();
		}

		if(1 == assetList_.Count)
		{
			m_base1.SetActive(true);
			m_base2.SetActive(false);

			AssetData.Asset asset = assetList_[0];
			// アイコンセットする
			UITexture icon1 = m_base1.transform.SafeFind("Frame_0/IconTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref icon1, asset.fileIconS);

			UILabel label1 = m_base1.transform.SafeFind("Frame_0/InfoLabel").GetSafeComponent<UILabel>();
			SetLabel(label1, asset);

			// テキストセット
			m_msgLabel.text = "[FF0000]" + asset.assetName + "[000000]GET！";
		}
		else
		{
			m_base1.SetActive(false);
			m_base2.SetActive(true);

			// Index i maps to child Frame_i under ItemBase2, so the layout needs one frame per
			// list entry; the heading below reads only entries 0 and 1.
			for(int i = 0; i < assetList_.Count; ++i)
			{
				AssetData.Asset asset = assetList_[i];
				// アイコンセットする
				UITexture icon2 = m_base2.transform.SafeFind("Frame_"+ i.ToString() +"/IconTex").GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref icon2, asset.fileIconS);

				UILabel label2 = m_base2.transform.SafeFind("Frame_"+ i.ToString() +"/InfoLabel").GetSafeComponent<UILabel>();
				SetLabel(label2, asset);
			}

			// テキストセット
			m_msgLabel.text = "[FF0000]" + assetList_[0].assetName
				+ "[000000]和[FF0000]" + assetList_[1].assetName + "[000000]GET！";
		}
	}
}

/*
 * Fills a reward dialog with a title for its display state and one icon-and-label slot per reward
 * asset. ChangeInfo stores the assets and state, hides every slot, shifts the icon and label rows
 * by the asset count, then fills slots in order. The slot lists are prepared in advance, so the
 * asset count must not exceed their size.
 */
using System.Collections.Generic;
using UnityEngine;

public class BingoCardRewardInfo : MonoBehaviour
{
    public enum RewardType
    {
        None,
        Line,
        Complete,
        Max,
    }

    public enum InfoState
    {
        None,
        Detail,
        Get,
        Clear,
    };

    private const string TITLE_DETAIL = "獎勵詳細資訊";
    private const string TITLE_GET = "獎勵GET！";
    private const string TITLE_CLEAR = "已獲得";

    /// <summary>
    /// Horizontal shift per reward beyond the first, applied to both the icon row and the label
    /// row.
    /// </summary>
    private const float POSITION_ADJUST_VALUE = -95f;

    public BingoCardMainController m_Controller = null;

    // ダイアログタイトル
    public UILabel titleName = null;

    // リワードビンゴ達成期間
    public UILabel termText = null;

    // リワードテクスチャ
    public Transform rewardTextureParent = null;

    // リワードラベル
    public Transform rewardLabelParent = null;

    // テクスチャリスト
    public List<Transform> rewardTexList = null;

    // ラベルリスト
    public List<UILabel> rewardLabelList = null;

    // 報酬リスト
    private List<AssetData.Asset> assets = null;

    // 表示状態
    private InfoState infoState;

    /// <summary>
    /// 情報変更
    /// </summary>
    public void ChangeInfo(RewardType _type, List<AssetData.Asset> _assets, InfoState _infoState)
    {
        this.assets = _assets;
        this.infoState = _infoState;

        // The title changes only when a title label is assigned; InfoState.None leaves whatever
        // text it already had.
        if (titleName != null)
        {
            switch (infoState)
            {
            case InfoState.Detail:
                titleName.text = TITLE_DETAIL;
                break;
            case InfoState.Get:
                titleName.text = TITLE_GET;
                break;
            case InfoState.Clear:
                titleName.text = TITLE_CLEAR;
                break;
            }
        }

        // With null assets only the title changes, and the slots keep their previous contents and
        // visibility.
        if (this.assets != null)
        {
            ResetUI();

            // For example, one asset leaves x at 0, while three assets set x to 2 × -95 = -190; y
            // and z are kept.
            rewardTextureParent.localPosition = new Vector3((assets.Count - 1) * POSITION_ADJUST_VALUE, rewardTextureParent.localPosition.y, rewardTextureParent.localPosition.z);
            rewardLabelParent.localPosition = new Vector3((assets.Count - 1) * POSITION_ADJUST_VALUE, rewardLabelParent.localPosition.y, rewardLabelParent.localPosition.z);

            // Asset i fills slot i, so a list longer than rewardTexList or rewardLabelList throws
            // on the indexer.
            for (int i = 0; i < assets.Count; i++)
            {
                AssetData.Asset asset = assets[i];

                SetTexture(i, asset);
                SetLabel(i, asset);
            }
        }
    }

    /// <summary>
    /// UIをすべて非表示状態に戻す
    /// </summary>
    private void ResetUI()
    {
        foreach (var rewardTex in rewardTexList)
        {
            rewardTex.gameObject.SetActive(false);
        }

        foreach (var rewardLabel in rewardLabelList)
        {
            rewardLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 報酬テクスチャ設定
    /// </summary>
    private void SetTexture(int _index, AssetData.Asset _asset)
    {
        Transform buf = rewardTexList[_index];
        buf.gameObject.SetActive(true);

        // The new marker is shown only in the Get state, the one the result steps use.
        if (infoState != InfoState.Get)
        {
            buf.SafeFind("NewSpr").gameObject.SetActive(false);
        }
        else
        {
            buf.SafeFind("NewSpr").gameObject.SetActive(true);
        }

        UITexture tex = buf.SafeFind("RewardTex").GetComponent<UITexture>();
        // The texture is handed over by reference together with the asset's small icon file name.
        new TextureAssetCallBack(ref tex, _asset.fileIconS, null);
    }

    /// <summary>
    /// 報酬ラベル設定
    /// </summary>
    private void SetLabel(int _index, AssetData.Asset _asset)
    {
        UILabel buf = rewardLabelList[_index];
        buf.gameObject.SetActive(true);

        string name;
        // Card rewards are named by their rarity string; every other asset type is named from the
        // local master by type and id.
        if (_asset.assetType != (int)AssetData.TYPE.CARD)
        {
            name = DORVELIOCmnLib.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)_asset.assetType, _asset.assetId);
        }
        else
        {
            name = "演員(" + DORVELIOCmnLib.GetInstance().GetCardRarityString(_asset) + ")";
        }

        // The count is appended after a multiplication sign, so two units of an item read as its
        // name followed by ×2.
        buf.text = name + "×" + _asset.assetNum;
    }
}

/*
 * Refreshes master data in a coroutine. It fetches the version master, records that master's own
 * revision, clears temporary and rhythm data, and updates the masters the version master lists. It
 * then stores the revision and saves the masters to file. Each server step waits, one frame at a
 * time, until RequestManager reports no request in progress. IsSetupComplete is false while this
 * runs, and m_setupObject is activated at the start and deactivated after the save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMasterController : MonoBehaviour
{
    private bool m_isSetupComplete = false;
    public bool IsSetupComplete { get { return m_isSetupComplete; } }
    public GameObject m_setupObject = null;

    public void SetupMasterData()
    {
        StartCoroutine(coSetupMasterData());
    }

    IEnumerator coSetupMasterData()
    {
        m_isSetupComplete = false;

        if (m_setupObject != null)
            m_setupObject.SetActive(true);

        // Cleared first so that the wait below can tell the fresh response apart from the previous
        // list.
        Singleton<MasterStatus>.GetInstance().versionMasterList = null; //バージョンマスタの破棄

        //バージョンマスタの取得
        MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster(true, false);
        while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) || Singleton<MasterStatus>.GetInstance().versionMasterList == null)
        {
            yield return null;
        }

        // バージョンマスタのrevisionを取得
        int versionMstRevision = 0;
        // The revision stays 0 if no entry's id maps to VERSION_MASTER.
        Hashtable _versionMst = Singleton<MasterStatus>.GetInstance().versionMasterList;
        foreach (DictionaryEntry _de in _versionMst)
        {
            MasterData.VersionMaster _data = (MasterData.VersionMaster)_de.Value;

            MasterManager.MASTER_TYPE _type = (MasterManager.MASTER_TYPE)_data.id;

            if (_type == MasterManager.MASTER_TYPE.VERSION_MASTER)
            {
                versionMstRevision = _data.revision;
                break;
            }
        }

        // 一時的に使用するデータを削除
        EventDataAccessor.Utill.ClearTemporaryData();

        // リズムのセットアップデータを削除
        Singleton<Rhythm.RhythmRamData>.Destroy();

        // 購入制限レートを初期化
        CardListCtrl.SetMaxBuyMultipleNum(30);

        //バージョンマスタにあるマスタの更新
        MonoSingleton<MasterManager>.GetInstance().UpdateMasterRecode();
        while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
        {
            yield return null;
        }

        // バージョンマスタのrevisionを更新
        Singleton<MasterStatus>.GetInstance().CurrentVersionMstRevision = versionMstRevision;
        // 今持っているマスタデータをファイルに保存
        MonoSingleton<MasterManager>.GetInstance().SaveData();

        m_isSetupComplete = true;

        if (m_setupObject != null)
            m_setupObject.SetActive(false);

        // 購入制限レートをセット
        {
            // The purchase limit was reset to 30 before the update. Here it is replaced by the
            // card_buy_limit of the CardCommonSystemMst for the current time; if none is found,
            // the earlier value of 30 is left in place.
            int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
            MasterData.CardCommonSystemMst ccs = Singleton<MasterStatus>.GetInstance().GetCardCommonSystemMst(nowTime);
            if (ccs != null)
            {
                CardListCtrl.SetMaxBuyMultipleNum(ccs.card_buy_limit);
            }
        }
    }
}

/*
 * Builds a browsable list of jacket rewards from the collection trees and shows, for the selected
 * one, its title, its unlock conditions, the required medals and whether its image can be opened.
 * Awake gathers every cell state whose reward is a jacket into m_assetDataList, fills the info
 * panel with the first entry and clones one list frame per entry. Tapping a frame parses the
 * frame's name back into an index and refreshes the info panel, which also stores the entry on the
 * shared controller. The show and hide buttons fade the jacket image in and out with one reused
 * alpha tween, blocking input with a guard mask until each fade ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//--------------------------------------------------------
//
//
//                  RewardJacketBasePanelMain
//      ジャケット画像表示ベースパネルメインクラス
//
//
//--------------------------------------------------------

public class RewardJacketBasePanelMain : SystemCtrlBase
{
    private CastTreeRewardController m_controller;                                          //コントローラー
    private CastTreeUserData m_userData;                                                    //ツリーユーザーデータ
    /// <summary>
    /// Flat list of jacket entries, one per matching cell state; its indices are shared with frame
    /// names, m_currentId and SetShowInfo.
    /// </summary>
    private List<CastTreeRewardController.ListInfo> m_assetDataList;
    /// <summary>
    /// Collection tree list as returned when the asset list was built; an entry's treeId is its
    /// index here.
    /// </summary>
    private List<CollectionTreeData> m_colliectionTreeData;
    private UIPanel m_scrollPanel;                                                          //スクロールパネル
    private UILabel m_infoLabel;                                                            //アセット名ラベル
    /// <summary>
    /// Index into m_assetDataList of the entry on the info panel, read by OnClickShowJacket to
    /// choose which texture to load.
    /// </summary>
    private int m_currentId;                                                                //現在のID
    /// <summary>
    /// One tween serves both fades, so each click resets it and rewrites from, to and the finish
    /// handler before playing.
    /// </summary>
    private TweenAlpha m_showTween;                                                         //表示画像タウイーン

    //------------------------------------------
    //      アウェイク関数
    //------------------------------------------
    private void Awake()
    {
        // Controller, user data and UI references are resolved before the list is built, because
        // SetShowInfo and SetShowRewardInfo use all of them.
        m_controller = Controller<CastTreeRewardController>();
        m_userData = SceneMainComponent<CastTreeRewardBaseMain>().UserData;
        m_scrollPanel = transform.SafeFind("ListBase/ListPanel").GetSafeComponent<UIPanel>();
        m_infoLabel = transform.SafeFind("InfoPanel/InfoBaseSpr/InfoLabel").GetSafeComponent<UILabel>();
        m_showTween = transform.SafeFind("JacketBase").GetSafeComponent<TweenAlpha>();

        //ジャケットをアセットデータから取得
        CreateAssetDataList();

        //バリューがゼロの時リターン
        if (m_assetDataList.Count <= 0)
        {
            // With no jacket entries, SetShowInfo(0) would index an empty list, so the info panel
            // and list stay unset.
            return;
        }

        //情報表示
        SetShowInfo(0);

        //リスト作成
        CreateList();

        //スクロールパネル表示位置調整
        m_scrollPanel.transform.localPosition = new Vector3(0, 170, 0);
        // The panel moves up 170 while the clip offset moves down 170, so the clip window stays in
        // place on screen and only the contents shift.
        m_scrollPanel.clipOffset = new Vector2(0, -170);
    }

    //----------------------------------------
    //      アセットデータリスト作成処理
    //----------------------------------------
    private void CreateAssetDataList()
    {
        // The list is rebuilt from scratch on each call, so calling it again drops earlier
        // entries.
        m_colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();
        m_assetDataList = new List<CastTreeRewardController.ListInfo>();

        for (int i = 0; i < m_colliectionTreeData.Count; i++)
        {
            CollectionTreeData colliectionTreeData = m_colliectionTreeData[i];
            if (colliectionTreeData == null)
            {
                continue;
            }

            // Entry order follows the tree list, then the group keys in the order this enumerator
            // returns them, then each group's own order.
            var keys = colliectionTreeData.folderTreeCellStateGroupHash.Keys.GetEnumerator();
            while (keys.MoveNext())
            {
                int key = (int)keys.Current;

                var cellStateList = colliectionTreeData.folderTreeCellStateGroupHash[key];

                foreach (var cellState in cellStateList)
                {
                    if (cellState.reward == null)
                    {
                        continue;
                    }

                    // Cell states without a reward, or with a reward of any other type, are
                    // skipped, so only jackets reach the list.
                    if (cellState.reward.type != (int)ColectionTreeAssetData.COLLECTION_TREE_ASSET_TYPE.JACKET)
                    {
                        continue;
                    }

                    var listInfo = new CastTreeRewardController.ListInfo();
                    // The tree's position in the list is stored, not a tree id field;
                    // SetShowRewardInfo casts it to TREE_INDEX to pick a character icon.
                    listInfo.treeId = i;
                    listInfo.treeGroupHashKey = key;
                    listInfo.cellState = cellState;
                    m_assetDataList.Add(listInfo);
                }
            }
        }
    }

    //----------------------------------------
    //      リスト作成処理
    //----------------------------------------
    private void CreateList()
    {
        // The FrameBase object acts only as a template; clones are placed next to it under the
        // same parent and switched on.
        GameObject frameBaseObject = transform.SafeFind("ListBase/ListPanel/FrameBase").gameObject;

        int cnt = 0;
        foreach (var it in m_assetDataList)
        {
            GameObject frame = GameObject.Instantiate(frameBaseObject) as GameObject;
            frame.transform.parent = frameBaseObject.transform.parent;
            // Frames stack downward 66 units apart: the third entry (cnt = 2) sits at y = -132.
            frame.transform.localPosition = new Vector3(0, cnt * -66f, 0);
            frame.transform.localScale = Vector3.one;
            // The frame's name holds its list index, which OnClickCell parses back; the visible
            // title uses cnt + 1, so index 0 reads "No.1".
            frame.name = cnt.ToString();

            frame.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text = "[000000]海報 No." + (cnt + 1);


            // Entries whose asset has no user_data get their HideSpr overlay switched on.
            if (it.AssetData.user_data == null)
            {
                frame.transform.SafeFind("HideSpr").gameObject.SetActive(true);
            }

            frame.SetActive(true);
            cnt++;
            
        }
    }

    /// <summary>
    /// セルがタップされた時の処理.
    /// </summary>
    public void OnClickCell()
    {
        // Works only for frames named by CreateList; a frame named "4" selects m_assetDataList[4].
        int id = int.Parse(UIButtonCustom.current.gameObject.name);
        SetShowInfo(id);
    }

    //-------------------------------------------------
    //      情報表示
    //-------------------------------------------------
    private void SetShowInfo(int id_)
    {
        // id_ must be a valid index into m_assetDataList; no bounds check is made here.
        var list = m_assetDataList[id_];

        m_infoLabel.text = list.AssetData.title;

        var com = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();
        // With user_data present, the show button gets the blue sprite, white text, an enabled
        // collider and the GetSpr mark; otherwise it is greyed, cannot be tapped and the mark is
        // hidden.
        if (list.AssetData.user_data != null)
        {
            Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "cmn_win_button_blue");
            com.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = Singleton<YmCmnLib>.GetInstance().Color(255, 255, 255, 255);
            transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = true;

            transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive(true);
        }
        else
        {
            Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "layout_button_black");
            com.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = Singleton<YmCmnLib>.GetInstance().Color(197, 197, 197, 255);
            transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = false;

            transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive(false);
        }
        m_currentId = id_;

        // This must be set before SetShowRewardInfo runs, because the CAST branch reads
        // CurrentListInfo.treeId to choose its icon.
        m_controller.CurrentListInfo = list;

        SetShowRewardInfo(list.cellState);
    }

    /// <summary>
    /// 報酬条件画面表示.
    /// </summary>
    /// <param name="info_"> パネル情報. </param>
    private void SetShowRewardInfo(FolderTreeCellState info_)
    {
        // 報酬情報が存在するか.
        bool is_rewardinfo = false;

        // Every condition icon, medal slot and the reward texture is hidden first, so nothing from
        // the previously selected entry stays visible.
        Transform rewardInfoBase = transform.SafeFind("InfoPanel/RewardInfoBase");
        rewardInfoBase.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(false);
        rewardInfoBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(false);
        rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(false);

        for (int i = 0; i != 3; ++i)
        {
            rewardInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + i).gameObject.SetActive(false);
        }

        rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").gameObject.SetActive(false);
        rewardInfoBase.SafeFind("RewardTex").gameObject.SetActive(false);

        // The LEVEL and LOVELY_LEVEL branches share lock_value, and the drama block below can show
        // as well, so a drama icon may sit beside one of them.
        if (info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL)
        {
            rewardInfoBase.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(true);
            rewardInfoBase.SafeFind("TgtRankBaseSpr/RankIconSpr/TgtRankLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
            is_rewardinfo = true;
        }

        if (info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL)
        {
            rewardInfoBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(true);
            rewardInfoBase.SafeFind("TgtRankBaseSpr/LoveLvIconSpr/TgtLoveLvLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
            is_rewardinfo = true;
        }

        // Any drama lock other than NONE shows the drama icon and lock_drama_value; only CAST also
        // shows a character sprite.
        if (info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE)
        {
            rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(true);

            if (info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE)
            {
                rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "初次登台";
            }
            else if (info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.CAST)
            {
                rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "演員";

                var sprite = rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").GetSafeComponent<UISprite>();
                // The MAIN tree gets an empty sprite name and CHARA_0 to CHARA_6 map to
                // icon_favorite_1 to 7; a tree index outside these cases keeps whatever sprite was
                // set before.
                switch ((CollectionTreeData.TREE_INDEX)m_controller.CurrentListInfo.treeId)
                {
                    case CollectionTreeData.TREE_INDEX.MAIN: Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(sprite, ""); break;
                    case CollectionTreeData.TREE_INDEX.CHARA_0: Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(sprite, "icon_favorite_1"); break;
                    case CollectionTreeData.TREE_INDEX.CHARA_1: Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(sprite, "icon_favorite_2"); break;
                    case CollectionTreeData.TREE_INDEX.CHARA_2: Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(sprite, "icon_favorite_3"); break;
                    case CollectionTreeData.TREE_INDEX.CHARA_3: Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(sprite, "icon_favorite_4"); break;
                    case CollectionTreeData.TREE_INDEX.CHARA_4: Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(sprite, "icon_favorite_5"); break;
                    case CollectionTreeData.TREE_INDEX.CHARA_5: Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(sprite, "icon_favorite_6"); break;
                    case CollectionTreeData.TREE_INDEX.CHARA_6: Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(sprite, "icon_favorite_7"); break;
                }

                sprite.gameObject.SetActive(true);
            }

            rewardInfoBase.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().text = info_.lock_drama_value.ToString();
            is_rewardinfo = true;
        }

        //報酬情報が存在するか
        if (is_rewardinfo == false)
        {
            // With no rank, affection or drama condition, the medal slots and the reward texture
            // stay hidden.
            return;
        }

        //Key_カウトが０より大きい
        if (info_.lock_key_asset != null && info_.lock_key_asset.Count > 0)
        {
            // cnt picks the medal slot (MedalBase_0, _1, ...) in key order, while medalAryaCnt is
            // the index into m_userData.medalNum for the current key's medal type.
            int cnt = 0;
            int medalAryaCnt = 0;

            foreach (var it in info_.lock_key_asset)
            {
                var com = rewardInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + cnt + "/MedalSpr_" + cnt).GetSafeComponent<UISprite>();

                //Trueを渡すと、持ってる
                bool loveState = true;

                // Each key id sets the slot's medal sprite and the medalNum index: the seven
                // character medals map to 0 to 6, and copper, silver and gold to 7, 8 and 9.
                switch ((ItemData.TREE_KEY_ID)it.assetId)
                {
                    case ItemData.TREE_KEY_ID.CHARA_1 :  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_meadl_chr0"); medalAryaCnt = 0; if (m_userData.medalNum[0] < it.assetNum) { loveState = false; } break;
                    case ItemData.TREE_KEY_ID.CHARA_2:  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_meadl_chr1"); medalAryaCnt = 1; if (m_userData.medalNum[1] < it.assetNum) { loveState = false; } break;
                    case ItemData.TREE_KEY_ID.CHARA_3:  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_meadl_chr2"); medalAryaCnt = 2; if (m_userData.medalNum[2] < it.assetNum) { loveState = false; } break;
                    case ItemData.TREE_KEY_ID.CHARA_4:  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_meadl_chr3"); medalAryaCnt = 3; if (m_userData.medalNum[3] < it.assetNum) { loveState = false; } break;
                    case ItemData.TREE_KEY_ID.CHARA_5:  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_meadl_chr4"); medalAryaCnt = 4; if (m_userData.medalNum[4] < it.assetNum) { loveState = false; } break;
                    case ItemData.TREE_KEY_ID.CHARA_6:  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_meadl_chr5"); medalAryaCnt = 5; if (m_userData.medalNum[5] < it.assetNum) { loveState = false; } break;
                    case ItemData.TREE_KEY_ID.CHARA_7:  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_meadl_chr6"); medalAryaCnt = 6; if (m_userData.medalNum[6] < it.assetNum) { loveState = false; } break;
                    case ItemData.TREE_KEY_ID.COMMON_1:  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_meadl_copper"); medalAryaCnt = 7; if (m_userData.medalNum[7] < it.assetNum) { loveState = false; } break;
                    case ItemData.TREE_KEY_ID.COMMON_2:  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_medal_silver"); medalAryaCnt = 8; if (m_userData.medalNum[8] < it.assetNum) { loveState = false; } break;
                    case ItemData.TREE_KEY_ID.COMMON_3:  Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(com, "collectiontree_medal_gold"); medalAryaCnt = 9; if (m_userData.medalNum[9] < it.assetNum) { loveState = false; } break;
                }

                // Slots are switched on one per key, so with two keys only MedalBase_0 and
                // MedalBase_1 are shown.
                rewardInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + cnt).gameObject.SetActive(true);

                //持ってるか判定
                string colorType = "[000000]";
                // The owned count turns red only when it is below the requirement: owning 3 of 5
                // gives "[FF0000]3[000000]/5", while owning 5 of 5 stays black.
                if (it.assetNum > m_userData.medalNum[medalAryaCnt])
                {
                    colorType = "[FF0000]";
                }

                //文字表記色変える
                rewardInfoBase.SafeFind("TgtMedalBaseSpr/MedalBase_" + cnt + "/MedalLabel_" + cnt).GetSafeComponent<UILabel>().text = colorType + m_userData.medalNum[medalAryaCnt] + "[000000]/" + it.assetNum;
                cnt++;
            }
        }

        // The reward icon is shown only past the early return, so an entry with no rank, affection
        // or drama condition never shows it.
        if (info_.reward != null)
        {
            var texture = rewardInfoBase.SafeFind("RewardTex").GetSafeComponent<UITexture>();
            // The icon texture is loaded by the callback object into the texture passed by ref;
            // the object itself is not kept.
            new TextureAssetCallBack(ref texture, info_.reward.IconAssetName, null);
            texture.gameObject.SetActive(true);
        }
    }

    #region ジャケット表示処理
    /// <summary>
    /// ジャケット設定.
    /// </summary>
    private void SetShowJacket(int id_)
    {
        var list = m_assetDataList[id_];
        var com = transform.SafeFind("JacketBase/JacketTex").GetSafeComponent<UITexture>();
        // The jacket texture is loaded by asset name into JacketTex; the loaded image depends on
        // the entry at id_ when called.
        new TextureAssetCallBack(ref com, list.AssetData.asset_name, null);
    }

    //---------------------------------------------------
    //画像をみせる
    //---------------------------------------------------
    public void OnClickShowJacket()
    {
        //ボタン反応しないように
        DispGuardMaskLayer(true, 0.003921569f);

        // The texture for the entry currently on the info panel is requested first, then the
        // fade-in starts from alpha 0.
        SetShowJacket(m_currentId);

        //イニシャルパスリセット
        m_showTween.ResetToBeginning();

        //開始値・終了値指定
        m_showTween.from = 0.0f;
        // The object is switched on only after from and to are set and the tween is reset, so it
        // starts its fade at alpha 0.
        m_showTween.to = 1.0f;

        //終わった時の処理登録
        EventDelegate.Set(m_showTween.onFinished, OnFinishedFadeInShowTween);

        //ゲームオブジェクト表示
        m_showTween.gameObject.SetActive(true);

        //ついーん発動
        m_showTween.PlayForward();
    }

    /// <summary>
    /// Runs when the fade-in ends: the handler is removed and the guard mask lifted, so input works
    /// again.
    /// </summary>
    private void OnFinishedFadeInShowTween()
    {
        // Clearing onFinished keeps this handler from running again when the same tween next
        // finishes a fade-out.
        m_showTween.onFinished.Clear();
        DispGuardMaskLayer(false, 0.5f);
    }

    //---------------------------------------------------
    //画像をしまう
    //---------------------------------------------------
    public void OnClickHideJacket()
    {
        //ボタン反応しないように
        DispGuardMaskLayer(true, 0.003921569f);

        //イニシャルパスリセット
        m_showTween.ResetToBeginning();

        //開始値・終了値指定
        m_showTween.from = 1.0f;
        // Fading from 1 to 0 leaves the object active but invisible; the next OnClickShowJacket
        // resets it to the start again.
        m_showTween.to = 0.0f;

        //終わった時の処理登録
        EventDelegate.Set(m_showTween.onFinished, OnFinishedFadeOutShowTween);

        //ついーん発動
        m_showTween.PlayForward();
    }

    /// <summary>
    /// Ends the fade-out the same way the fade-in ends: the handler is removed, then the guard mask
    /// is lifted.
    /// </summary>
    private void OnFinishedFadeOutShowTween()
    {
        m_showTween.onFinished.Clear();

        //ボタン戻す
        DispGuardMaskLayer(false, 0.5f);
    }

    #endregion
}

/*
 * Lists the collection-tree cells whose reward type is TYPE_SE, shows the selected cell's title
 * and unlock conditions in an info panel, and plays its voice after a short delay. Awake gathers
 * the entries with CreateAssetDataList, shows entry 0 and clones one row per entry. Each row's
 * GameObject name is its list index, which OnClickCell parses to select it. SetShowInfo keeps the
 * selection in m_currentId and on the shared controller's CurrentListInfo, which SetShowRewardInfo
 * reads back. OnClickPlayVoice adds UpdatePlayVoiceDelay as a task that counts down 0.4 s before
 * playing the voice.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardVoiceBasePanelMain : SystemCtrlBase {
    CastTreeRewardController m_controller;
    CastTreeUserData m_userData;
    /// <summary>
    /// Flat list in tree, folder, cell order; its index is both the row name and m_currentId.
    /// </summary>
    List<CastTreeRewardController.ListInfo> m_assetDataList;
    List<CollectionTreeData> m_colliectionTreeData;

    UIPanel m_scrollPanel;
    UILabel m_infoLabel;
    /// <summary>
    /// Index into m_assetDataList of the entry now shown; the play button always uses it.
    /// </summary>
    int m_currentId;

    TweenAlpha m_showTween;

    /// <summary>
    /// Seconds left before the queued voice plays, counted down by UpdatePlayVoiceDelay.
    /// </summary>
    float m_voiceDelayTime;

    void Awake() {
        m_controller = Controller<CastTreeRewardController>();
        m_userData = SceneMainComponent<CastTreeRewardBaseMain>().UserData;

        m_scrollPanel = transform.SafeFind("ListBase/ListPanel").GetSafeComponent<UIPanel>();
        m_infoLabel = transform.SafeFind("InfoPanel/InfoBaseSpr/InfoLabel").GetSafeComponent<UILabel>();

        m_voiceDelayTime = 0;

        CreateAssetDataList();
        // With no entries, no info is shown and no rows are built; SetShowInfo(0) would index an
        // empty list.
        if(m_assetDataList.Count <= 0) { return; }

        SetShowInfo(0);

        CreateList();

        // Moves the panel up and the clip offset down by the same 170 units, which in NGUI shifts
        // the content while the clipped area stays in place.
        m_scrollPanel.transform.localPosition = new Vector3(0, 170f, 0);
        m_scrollPanel.clipOffset = new Vector2(0, -170f);
    }

    void CreateAssetDataList() {
        m_colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();
        m_assetDataList = new List<CastTreeRewardController.ListInfo>();
        // treeId is this list index i, later cast to TREE_INDEX; null trees are skipped but still
        // use up their index.
        for(int i = 0; i < m_colliectionTreeData.Count; ++i) {
            CollectionTreeData cData = m_colliectionTreeData[i];
            if(cData == null) { continue; }

            foreach(var key in cData.folderTreeCellStateGroupHash.Keys) {
                // The key is read once as an int and reused to look up the cell list of that
                // folder.
                int folderId = (int)key;
                List<FolderTreeCellState> cellSateList = cData.folderTreeCellStateGroupHash[folderId];
                foreach(FolderTreeCellState cellState in cellSateList) {
                    // Cells with no reward, or a reward of any other type, are left out.
                    if(cellState.reward == null) { continue; }
                    if(cellState.reward.type != (int)ColectionTreeAssetData.COLLECTION_TREE_ASSET_TYPE.TYPE_SE) { continue; }

                    CastTreeRewardController.ListInfo info = new CastTreeRewardController.ListInfo();
                    info.treeId = i;
                    info.treeGroupHashKey = folderId;
                    info.cellState = cellState;
                    m_assetDataList.Add(info);
                }
            }
        }
    }

    void CreateList() {
        // FrameBase is the template row; clones go under the same parent and the template itself
        // is not changed.
        GameObject original = transform.SafeFind("ListBase/ListPanel/FrameBase").gameObject;
        int count = 0;
        foreach(CastTreeRewardController.ListInfo info in m_assetDataList) {
            GameObject obj = (GameObject)GameObject.Instantiate(original);
            obj.transform.parent = original.transform.parent;
            // Rows step 66 units downward, so the third row (count 2) sits at y = -132.
            obj.transform.localPosition = new Vector3(0, count * -66f, 0);
            obj.transform.localScale = Vector3.one;
            // OnClickCell parses this name back into the list index.
            obj.name = count.ToString();

            // The visible number is 1-based: row 0 shows No.1.
            obj.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text = "[000000]語音 No." + (count + 1);

            // Entries whose asset has no user_data get the HideSpr overlay turned on.
            if(info.AssetData.user_data == null) {
                obj.transform.SafeFind("HideSpr").gameObject.SetActive(true);
            }

            obj.SetActive(true);

            ++count;
        }
    }

    public void OnClickCell() {
        // The pressed button's GameObject name must be a row index set by CreateList.
        int id = int.Parse(UIButtonCustom.current.gameObject.name);
        SetShowInfo(id);
    }

    void SetShowInfo(int id_) {
        CastTreeRewardController.ListInfo info = m_assetDataList[id_];

        m_infoLabel.text = info.AssetData.title;

        // With user_data the play button gets the blue sprite, a white label, an enabled collider
        // and the GetSpr mark; without it, a black sprite, a grey label and a disabled collider,
        // so it cannot be pressed.
        if(info.AssetData.user_data != null) {
            UISprite spr = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();

            Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(spr, "cmn_win_button_blue");

            UILabel label = spr.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>();
            label.color = Singleton<YmCmnLib>.GetInstance().Color(255, 255, 255, 255);

            transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = true;

            transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive(true);
        }else {
            UISprite spr = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();

            Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(spr, "layout_button_black");

            UILabel label = spr.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>();
            label.color = Singleton<YmCmnLib>.GetInstance().Color(197, 197, 197, 255);

            transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = false;

            transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive(false);
        }

        m_currentId = id_;
        // Must be set before SetShowRewardInfo, which reads treeId from the controller.
        m_controller.CurrentListInfo = info;
        SetShowRewardInfo(info.cellState);
    }

    void SetShowRewardInfo(FolderTreeCellState info_) {
        bool isShow = false;

        Transform t = transform.SafeFind("InfoPanel/RewardInfoBase");

        // Every indicator is hidden first, so nothing from the previous selection stays visible.
        t.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(false);
        t.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(false);
        t.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(false);

        for(int i = 0; i < 3; i++) {
            t.SafeFind("TgtMedalBaseSpr/MedalBase_" + i).gameObject.SetActive(false);
        }
        t.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").gameObject.SetActive(false);
        t.SafeFind("RewardTex").gameObject.SetActive(false);

        // LEVEL and LOVELY_LEVEL each show their own icon labelled with lock_value; a drama lock
        // can be shown alongside either.
        if(info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL) {
            t.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(true);
            t.SafeFind("TgtRankBaseSpr/RankIconSpr/TgtRankLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
            isShow = true;
        }
        if(info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL) {
            t.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(true);
            t.SafeFind("TgtRankBaseSpr/LoveLvIconSpr/TgtLoveLvLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
            isShow = true;
        }
        // Any drama lock shows the drama icon and lock_drama_value; NEWBIE and CAST also set the
        // type label, and only CAST shows a character sprite.
        if(info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE) {
            t.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(true);

            if(info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE) {
                t.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "初次登台";
            }else if(info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.CAST) {
                t.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "演員";

                UISprite castSpr = t.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").GetSafeComponent<UISprite>();
                // The tree index picks the sprite: CHARA_n maps to icon_favorite_(n+1), and MAIN
                // gets an empty sprite name.
                switch((CollectionTreeData.TREE_INDEX)m_controller.CurrentListInfo.treeId) {
                case CollectionTreeData.TREE_INDEX.MAIN:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(castSpr, string.Empty);
                    break;
                case CollectionTreeData.TREE_INDEX.CHARA_0:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(castSpr, "icon_favorite_1");
                    break;
                case CollectionTreeData.TREE_INDEX.CHARA_1:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(castSpr, "icon_favorite_2");
                    break;
                case CollectionTreeData.TREE_INDEX.CHARA_2:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(castSpr, "icon_favorite_3");
                    break;
                case CollectionTreeData.TREE_INDEX.CHARA_3:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(castSpr, "icon_favorite_4");
                    break;
                case CollectionTreeData.TREE_INDEX.CHARA_4:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(castSpr, "icon_favorite_5");
                    break;
                case CollectionTreeData.TREE_INDEX.CHARA_5:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(castSpr, "icon_favorite_6");
                    break;
                case CollectionTreeData.TREE_INDEX.CHARA_6:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(castSpr, "icon_favorite_7");
                    break;
                }

                castSpr.gameObject.SetActive(true);
            }

            t.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().text = info_.lock_drama_value.ToString();

            isShow = true;
        }

        // With no rank, love-level or drama condition, the medal slots and reward texture stay
        // hidden.
        if(isShow == false) { return; }

        // Fills one medal slot per required key asset, in list order; count picks the slot.
        if(info_.lock_key_asset != null && info_.lock_key_asset.Count > 0) {
            int count = 0;
            int writeIndex = 0;
            foreach(AssetData.Asset asset in info_.lock_key_asset) {
                UISprite medalSpr = t.SafeFind("TgtMedalBaseSpr/MedalBase_" + count + "/MedalSpr_" + count).GetSafeComponent<UISprite>();
                bool isEnough = true;
                // Each key id sets the medal sprite and the index into m_userData.medalNum:
                // CHARA_1 to CHARA_7 map to 0 to 6, and COMMON_1 to COMMON_3 map to 7 to 9.
                switch((ItemData.TREE_KEY_ID)asset.assetId) {
                case ItemData.TREE_KEY_ID.CHARA_1:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_meadl_chr0");
                    writeIndex = 0;
                    if(m_userData.medalNum[0] < asset.assetNum) { isEnough = false; }
                    break;
                case ItemData.TREE_KEY_ID.CHARA_2:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_meadl_chr1");
                    writeIndex = 1;
                    if(m_userData.medalNum[1] < asset.assetNum) { isEnough = false; }
                    break;
                case ItemData.TREE_KEY_ID.CHARA_3:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_meadl_chr2");
                    writeIndex = 2;
                    if(m_userData.medalNum[2] < asset.assetNum) { isEnough = false; }
                    break;
                case ItemData.TREE_KEY_ID.CHARA_4:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_meadl_chr3");
                    writeIndex = 3;
                    if(m_userData.medalNum[3] < asset.assetNum) { isEnough = false; }
                    break;
                case ItemData.TREE_KEY_ID.CHARA_5:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_meadl_chr4");
                    writeIndex = 4;
                    if(m_userData.medalNum[4] < asset.assetNum) { isEnough = false; }
                    break;
                case ItemData.TREE_KEY_ID.CHARA_6:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_meadl_chr5");
                    writeIndex = 5;
                    if(m_userData.medalNum[5] < asset.assetNum) { isEnough = false; }
                    break;
                case ItemData.TREE_KEY_ID.CHARA_7:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_meadl_chr6");
                    writeIndex = 6;
                    if(m_userData.medalNum[6] < asset.assetNum) { isEnough = false; }
                    break;
                case ItemData.TREE_KEY_ID.COMMON_1:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_meadl_copper");
                    writeIndex = 7;
                    if(m_userData.medalNum[7] < asset.assetNum) { isEnough = false; }
                    break;
                case ItemData.TREE_KEY_ID.COMMON_2:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_medal_silver");
                    writeIndex = 8;
                    if(m_userData.medalNum[8] < asset.assetNum) { isEnough = false; }
                    break;
                case ItemData.TREE_KEY_ID.COMMON_3:
                    Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(medalSpr, "collectiontree_medal_gold");
                    writeIndex = 9;
                    if(m_userData.medalNum[9] < asset.assetNum) { isEnough = false; }
                    break;
                }
                t.SafeFind("TgtMedalBaseSpr/MedalBase_" + count).gameObject.SetActive(true);
                string str = "[000000]";
                // The owned count turns red when it is below the requirement; owning 2 of 5 gives
                // "[FF0000]2[000000]/5".
                if(asset.assetNum > m_userData.medalNum[writeIndex]) {
                    str = "[FF0000]";
                }
                t.SafeFind("TgtMedalBaseSpr/MedalBase_" + count + "/MedalLabel_" + count)
                    .GetSafeComponent<UILabel>().text = str + m_userData.medalNum[writeIndex] + "[000000]/" + asset.assetNum;

                ++count;
            }
        }

        if(info_.reward != null) {
            UITexture tex = t.SafeFind("RewardTex").GetSafeComponent<UITexture>();
            // Loads the reward's icon texture into RewardTex by asset name.
            new TextureAssetCallBack(ref tex, info_.reward.IconAssetName, null);
            tex.gameObject.SetActive(true);
        }
    }

    public void OnClickPlayVoice() {
        SetShowVoice(m_currentId);
    }

    void SetShowVoice(int id_) {
        CastTreeRewardController.ListInfo info = m_assetDataList[id_];
        // The countdown starts at 0.4 s; the task plays the voice once it runs out.
        m_voiceDelayTime = 0.4f;
        AddTask(UpdatePlayVoiceDelay, null, null);
    }

    /// <summary>
    /// Returns false while the delay remains and true once the voice has been played.
    /// </summary>
    bool UpdatePlayVoiceDelay(object value_) {
        if(m_voiceDelayTime > 0) {
            // Uses scaled deltaTime, unlike the realtime clock used by the message window.
            m_voiceDelayTime -= UnityEngine.Time.deltaTime;
            return false;
        }

        m_voiceDelayTime = 0;

        CastTreeRewardController.ListInfo info = m_assetDataList[m_currentId];
        FolderTreeCellState c = info.cellState;

        // asset_name is split at '_' and its first two parts are parsed as integers; "3_12" plays
        // PlayVoice(3, 12).
        string[] array = c.reward.asset_name.Split("_"[0]);
        Singleton<DORVELIOCmnLib>.GetInstance().PlayVoice(int.Parse(array[0]), int.Parse(array[1]));

        return true;
    }
}

/*
 * Builds a scrolling list of the collection-tree cells whose reward is a little story. It shows
 * the unlock conditions of the selected cell and fades a panel in and out to read the story text.
 * Awake gathers the UI parts and the entries once. Each row clone is named by its list index, so
 * OnClickCell can parse the name back into that index. SetShowInfo records the selection in
 * m_currentId and in the controller's CurrentListInfo, which SetShowRewardInfo and
 * OnClickShowLittleStory then read. The show and hide handlers share one TweenAlpha and bracket
 * each fade with the guard mask layer, turning it off in the tween's finish callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardLittleStoryBasePanelMain : SystemCtrlBase
{
    private CastTreeRewardController m_controller;
    private CastTreeUserData m_userData;

    /// <summary>
    /// One entry per little-story reward cell; its position is the row index used in row names, in
    /// m_currentId and in SetShowInfo.
    /// </summary>
    private List<CastTreeRewardController.ListInfo> m_assetDataList;
    /// <summary>
    /// A tree's position in this list is stored as treeId in each entry, and SetShowRewardInfo
    /// later casts it to TREE_INDEX.
    /// </summary>
    private List<CollectionTreeData>                m_colliectionTreeData;

    private UIPanel m_scrollPanel;

    private SDCharaCtrl m_sdCharaCtrl;

    private UILabel m_titleLabel;
    private UILabel m_littleStory0Label;
    private UILabel m_littleStory1Label;

    private UILabel m_infoLabel;

    /// <summary>
    /// Index into m_assetDataList of the selected row, set by SetShowInfo and read when the story
    /// is opened.
    /// </summary>
    private int m_currentId;

    private TweenAlpha m_showTween;

    static Dictionary<string,int> LITTLE_STORY_TABLE;

    void Awake()
    {
        m_controller = Controller<CastTreeRewardController>();
        m_userData = SceneMainComponent<CastTreeRewardBaseMain>().UserData;

        m_scrollPanel = transform.SafeFind("ListBase/ListPanel").GetSafeComponent<UIPanel>();

        m_sdCharaCtrl = transform.SafeFind("LittleStoryBase/LittleStoeyCharaBase").GetSafeComponent<SDCharaCtrl>();

        m_titleLabel        = transform.SafeFind("LittleStoryBase/TitleLabel").GetSafeComponent<UILabel>();
        m_littleStory0Label = transform.SafeFind("LittleStoryBase/LittleStory0Base/LittleStory0Label").GetSafeComponent<UILabel>();
        m_littleStory1Label = transform.SafeFind("LittleStoryBase/LittleStory1Base/LittleStory1Label").GetSafeComponent<UILabel>();

        m_infoLabel = transform.SafeFind("InfoPanel/InfoBaseSpr/InfoLabel").GetSafeComponent<UILabel>();

        m_showTween = transform.SafeFind("LittleStoryBase").GetSafeComponent<TweenAlpha>();

        // With no entries, Awake stops here: no row is selected, no rows are cloned and the scroll
        // panel is not moved.
        CreateAssetDataList();
        if( m_assetDataList.Count <= 0 )
            return;

        // Row 0 is selected before the rows are cloned, so the info panel and the controller's
        // selection are filled in as soon as the screen opens.
        SetShowInfo(0);

        CreateList();


        // Position and clip offset move by opposite amounts (170 and -170). NGUI places the clip
        // region at position plus offset, so the visible window stays where it was while the
        // content shifts, the same way a scroll view offsets its rows.
        m_scrollPanel.transform.localPosition = new Vector3( 0.0f, 170.0f, 0.0f );
        m_scrollPanel.clipOffset = new Vector2( 0.0f, -170.0f );
    }

    /// <summary>
    /// Gathers every cell, across all collection trees, whose reward is of the little-story type,
    /// and keeps the tree's list index and group key with it. Entries are ordered by tree, then by
    /// the order the group hash yields its keys, then by their order within each group's list. Null
    /// trees and cells without a reward are skipped.
    /// </summary>
    private void CreateAssetDataList()
    {
        m_colliectionTreeData = CollectionTreeData.GetCollectionTreeDataList();

        m_assetDataList = new List<CastTreeRewardController.ListInfo>();
        for( int i = 0; i < m_colliectionTreeData.Count; i++ )
        {
            var data = m_colliectionTreeData[i];

            if( data == null )
                continue;

            foreach( var key in data.folderTreeCellStateGroupHash.Keys )
            {
                // The key is cast to int, and the group is looked up by that int.
                int cId = (int)key;

                List<FolderTreeCellState> cellStateTestList = data.folderTreeCellStateGroupHash[cId];
                foreach( var cellState in cellStateTestList )
                {
                    if( cellState.reward == null )
                        continue;

                    if( cellState.reward.type != (int)ColectionTreeAssetData.COLLECTION_TREE_ASSET_TYPE.LITTLESTORY )
                        continue;

                    CastTreeRewardController.ListInfo listInfo = new CastTreeRewardController.ListInfo();

                    listInfo.treeId           = i;
                    listInfo.treeGroupHashKey = cId;
                    listInfo.cellState        = cellState;

                    m_assetDataList.Add( listInfo );
                }
            }
        }
    }
    
    /// <summary>
    /// Clones the FrameBase template once per entry under the same parent, stacking the rows 66
    /// units apart going down: row 0 sits at y 0 and row 2 at y -132. The shown number is
    /// one-based, so row 2 reads No.3. Only the clones are activated here, not the template.
    /// </summary>
    private void CreateList()
    {
        GameObject obj = transform.SafeFind("ListBase/ListPanel/FrameBase").gameObject;

        int cnt = 0;
        foreach( var assetData in m_assetDataList )
        {
            GameObject ins = GameObject.Instantiate(obj) as GameObject;
            ins.transform.parent = obj.transform.parent;
            ins.transform.localPosition = new Vector3( 0, cnt * -66.0f, 0 );
            ins.transform.localScale = Vector3.one;
        
            // The clone's name is its list index; OnClickCell parses it back, so renaming the rows
            // breaks selection.
            ins.name = cnt.ToString();

            ins.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text = "[000000]主題 No." + (cnt+1);

            // Rows whose entry has no user_data get the HideSpr overlay; SetShowInfo uses the same
            // null test to disable the show button.
            if( assetData.AssetData.user_data == null )
                ins.transform.SafeFind("HideSpr").gameObject.SetActive( true );
            
            ins.SetActive( true );

            cnt++;
        }
    }

    public void OnClickCell()
    {
        // UIButtonCustom.current is the button being clicked, and its name is the row index set in
        // CreateList. A name that is not an integer makes int.Parse throw.
        int id = int.Parse( UIButtonCustom.current.gameObject.name );

        SetShowInfo( id );
    }

    /// <summary>
    /// Fills the info panel for row id_ and makes it the current selection. With user_data present,
    /// the show button is blue with a white label and clickable, and the GetSpr mark is shown.
    /// Without it, the button is black with a grey (197) label, its collider is off so
    /// OnClickShowLittleStory cannot fire, and GetSpr is hidden. An id_ outside the list throws
    /// from the indexer.
    /// </summary>
    private void SetShowInfo( int id_ )
    {
        CastTreeRewardController.ListInfo listInfo = m_assetDataList[id_];

        m_infoLabel.text = listInfo.AssetData.title;

        if( listInfo.AssetData.user_data != null )
        {
            UISprite sprite = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();
            YmCmnLib.Instance.ChangeSpriteNGUINoFit( sprite, "cmn_win_button_blue" );
            sprite.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = YmCmnLib.Instance.Color( 255, 255, 255, 255 );

            transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = true;

            transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive( true );
        }
        else
        {
            UISprite sprite = transform.SafeFind("InfoPanel/ShowButton/ButtonImage").GetSafeComponent<UISprite>();
            YmCmnLib.Instance.ChangeSpriteNGUINoFit( sprite, "layout_button_black" );
            sprite.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = YmCmnLib.Instance.Color( 197, 197, 197, 255 );

            transform.SafeFind("InfoPanel/ShowButton").GetComponent<BoxCollider>().enabled = false;

            transform.SafeFind("InfoPanel/RewardInfoBase/GetSpr").gameObject.SetActive( false );
        }

        m_currentId = id_;

        // Must be set before SetShowRewardInfo, which reads CurrentListInfo.treeId to pick the
        // cast icon.
        m_controller.CurrentListInfo = listInfo;

        SetShowRewardInfo( listInfo.cellState );
    }

    /// <summary>
    /// Shows the unlock conditions of one cell, first hiding every indicator so nothing remains
    /// from the previous selection. A rank lock or a love-level lock is shown, at most one of the
    /// two because both come from the same field, and a drama lock is shown independently. Medal
    /// requirements and the reward icon appear only if at least one of those locks was shown.
    /// </summary>
    private void SetShowRewardInfo( FolderTreeCellState info_ )
    {
        bool set = false;
        Transform target = transform.SafeFind("InfoPanel/RewardInfoBase");

        target.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive(false);
        target.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive(false);
        target.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive(false);
        for( int i = 0; i < 3; i++ )
        {
            target.SafeFind("TgtMedalBaseSpr/MedalBase_" + i ).gameObject.SetActive(false);
        }
        target.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").gameObject.SetActive(false);
        target.SafeFind("RewardTex").gameObject.SetActive(false);
        
        //--- ロック条件 ---
        //ランク
        if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LEVEL )
        {
            target.SafeFind("TgtRankBaseSpr/RankIconSpr").gameObject.SetActive( true );
            target.SafeFind("TgtRankBaseSpr/RankIconSpr/TgtRankLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
            set = true;
        }
        //好感度
        if( info_.lock_type == FolderTreeCellState.MAIN_LOCK_TYPE.LOVELY_LEVEL )
        {
            target.SafeFind("TgtRankBaseSpr/LoveLvIconSpr").gameObject.SetActive( true );
            target.SafeFind("TgtRankBaseSpr/LoveLvIconSpr/TgtLoveLvLabel").GetSafeComponent<UILabel>().text = info_.lock_value.ToString();
            set = true;
        }
        //劇
        if( info_.lock_drama_type != FolderTreeCellState.DRAMA_LOCK_TYPE.NONE )
        {
            target.SafeFind("TgtRankBaseSpr/DramaIconSpr").gameObject.SetActive( true );

            // NEWBIE and CAST set the drama-type label; any other drama lock type keeps the
            // label's previous text but still shows the drama value.
            if( info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.NEWBIE )
            {
                target.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "初次登台";
            }
            else if( info_.lock_drama_type == FolderTreeCellState.DRAMA_LOCK_TYPE.CAST )
            {
                target.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaTypeLabel").GetSafeComponent<UILabel>().text = "演員";

                UISprite icon = target.SafeFind("TgtRankBaseSpr/DramaIconSpr/CharaSpr").GetSafeComponent<UISprite>();
                // The character icon comes from the tree the selected entry belongs to. An index
                // outside the listed cases leaves the sprite as it was, and the icon is shown in
                // every case.
                switch( (CollectionTreeData.TREE_INDEX)m_controller.CurrentListInfo.treeId )
                {
                
                    case CollectionTreeData.TREE_INDEX.MAIN:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "" );
                        break;
                    case CollectionTreeData.TREE_INDEX.CHARA_0:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "icon_favorite_1" );
                        break;
                    case CollectionTreeData.TREE_INDEX.CHARA_1:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "icon_favorite_2" );
                        break;
                    case CollectionTreeData.TREE_INDEX.CHARA_2:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "icon_favorite_3" );
                        break;
                    case CollectionTreeData.TREE_INDEX.CHARA_3:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "icon_favorite_4" );
                        break;
                    case CollectionTreeData.TREE_INDEX.CHARA_4:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "icon_favorite_5" );
                        break;
                    case CollectionTreeData.TREE_INDEX.CHARA_5:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "icon_favorite_6" );
                        break;
                    case CollectionTreeData.TREE_INDEX.CHARA_6:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "icon_favorite_7" );
                        break;
                    default:
                        break;
                }

                icon.transform.gameObject.SetActive( true );
            }

            target.SafeFind("TgtRankBaseSpr/DramaIconSpr/TgtDramaLabel").GetSafeComponent<UILabel>().text = info_.lock_drama_value.ToString();
            set = true;
        }

        // When there is no rank, love-level or drama lock, the method stops here. The medal rows
        // and the reward texture stay hidden from the reset above.
        if( set == false )
        {
            return;
        }

        //メダル
        int num = 0;
        // num is the medal row for the current requirement (MedalBase_0, MedalBase_1, and so on).
        // index is the slot in m_userData.medalNum that matches the key: the seven character
        // medals map to slots 0 to 6, and copper, silver and gold map to 7, 8 and 9.
        int index = 0;
        if( info_.lock_key_asset != null && info_.lock_key_asset.Count > 0 )
        {
            foreach( var asset in info_.lock_key_asset )
            {
                UISprite icon =  target.SafeFind("TgtMedalBaseSpr/MedalBase_" + num + "/MedalSpr_" + num ).GetSafeComponent<UISprite>();
                
                bool isEnough = true;

                switch( (ItemData.TREE_KEY_ID)asset.assetId )
                {
                    case ItemData.TREE_KEY_ID.CHARA_1:
                            YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_meadl_chr0" );
                            index = 0;
                        if( m_userData.medalNum[0] < asset.assetNum )
                            isEnough = false;
                        break;
                    case ItemData.TREE_KEY_ID.CHARA_2:
                            YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_meadl_chr1" );
                            index = 1;
                        if( m_userData.medalNum[1] < asset.assetNum )
                            isEnough = false;
                        break;
                    case ItemData.TREE_KEY_ID.CHARA_3:
                            YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_meadl_chr2" );
                            index = 2;
                        if( m_userData.medalNum[2] < asset.assetNum )
                            isEnough = false;
                        break;
                    case ItemData.TREE_KEY_ID.CHARA_4:
                            YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_meadl_chr3" );
                            index = 3;
                        if( m_userData.medalNum[3] < asset.assetNum )
                            isEnough = false;
                        break;
                    case ItemData.TREE_KEY_ID.CHARA_5:
                            YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_meadl_chr4" );
                            index = 4;
                        if( m_userData.medalNum[4] < asset.assetNum )
                            isEnough = false;
                        break;
                    case ItemData.TREE_KEY_ID.CHARA_6:
                            YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_meadl_chr5" );
                            index = 5;
                        if( m_userData.medalNum[5] < asset.assetNum )
                            isEnough = false;
                        break;
                    case ItemData.TREE_KEY_ID.CHARA_7:
                            YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_meadl_chr6" );
                            index = 6;
                        if( m_userData.medalNum[6] < asset.assetNum )
                            isEnough = false;
                        break;
                    case ItemData.TREE_KEY_ID.COMMON_1:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_meadl_copper" );
                        index = 7;
                        if( m_userData.medalNum[7] < asset.assetNum )
                            isEnough = false;
                        break;
                    case ItemData.TREE_KEY_ID.COMMON_2:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_medal_silver" );
                        index = 8;
                        if( m_userData.medalNum[8] < asset.assetNum )
                            isEnough = false;
                        break;
                    case ItemData.TREE_KEY_ID.COMMON_3:
                        YmCmnLib.Instance.ChangeSpriteNGUINoFit( icon, "collectiontree_medal_gold" );
                        index = 9;
                        if( m_userData.medalNum[9] < asset.assetNum )
                            isEnough = false;
                        break;
                }

                target.SafeFind("TgtMedalBaseSpr/MedalBase_" + num ).gameObject.SetActive(true);
                string str = "[000000]";
                // The held count turns red when it is below the requirement. Holding 2 of 5 gives
                // "[FF0000]2[000000]/5", so the held count is red while the slash and the required
                // count are black. Holding 5 or more keeps it all black.
                if( asset.assetNum > m_userData.medalNum[index] )
                    str = "[FF0000]";
                target.SafeFind("TgtMedalBaseSpr/MedalBase_" + num + "/MedalLabel_" + num ).GetSafeComponent<UILabel>().text = str + m_userData.medalNum[index] + "[000000]/" + asset.assetNum;

                num++;
            }   
        }
        
        //報酬情報
        if( info_.reward != null )
        {
            // Entries come from CreateAssetDataList, which keeps only cells with a reward, so for
            // every listed entry this branch runs whenever a lock was shown.
            UITexture icon = target.transform.SafeFind("RewardTex").GetSafeComponent<UITexture>();
            new TextureAssetCallBack( ref icon, info_.reward.IconAssetName );
            icon.transform.gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// Fills the story panel for row id_ with its title and two text parts, then switches the
    /// character model by asset_name. The names "chara1" to "chara7" map to models 1 to 7; any
    /// other name leaves the current model in place.
    /// </summary>
    private void SetShowLittleStory( int id_ )
    {
        CastTreeRewardController.ListInfo listInfo = m_assetDataList[id_];

        m_titleLabel.text = listInfo.AssetData.title;
        m_littleStory0Label.text = listInfo.AssetData.contents1;
        m_littleStory1Label.text = listInfo.AssetData.contents2;

        switch( listInfo.AssetData.asset_name )
        {
            case "chara1":
                m_sdCharaCtrl.ChangeIdolModel( 1, false );
                break;
            case "chara2":
                m_sdCharaCtrl.ChangeIdolModel( 2, false );
                break;
            case "chara3":
                m_sdCharaCtrl.ChangeIdolModel( 3, false );
                break;
            case "chara4":
                m_sdCharaCtrl.ChangeIdolModel( 4, false );
                break;
            case "chara5":
                m_sdCharaCtrl.ChangeIdolModel( 5, false );
                break;
            case "chara6":
                m_sdCharaCtrl.ChangeIdolModel( 6, false );
                break;
            case "chara7":
                m_sdCharaCtrl.ChangeIdolModel( 7, false );
                break;
        }
    }

    /// <summary>
    /// Opens the story of the current selection by fading the story base from alpha 0 to 1. The
    /// guard mask layer is turned on first and turned off in OnFinishedFadeInShowTween, so it spans
    /// the whole fade.
    /// </summary>
    public void OnClickShowLittleStory()
    {
        DispGuardMaskLayer( true, 1.0f / 255.0f );

        SetShowLittleStory( m_currentId );

        m_showTween.ResetToBeginning();
        m_showTween.from = 0.0f;
        m_showTween.to = 1.0f;
        // EventDelegate.Set replaces any earlier onFinished handlers, so only the fade-in handler
        // runs for this play.
        EventDelegate.Set( m_showTween.onFinished, OnFinishedFadeInShowTween );
        // The object is activated before playing, which makes the fade visible even when it was
        // inactive beforehand.
        m_showTween.gameObject.SetActive( true );
        m_showTween.PlayForward();
    }

    private void OnFinishedFadeInShowTween()
    {
        // Clearing the handler stops it from running when the same tween is replayed.
        m_showTween.onFinished.Clear();
        DispGuardMaskLayer( false, 0.5f );
    }

    /// <summary>
    /// Runs the same tween from alpha 1 to 0 with the same mask bracketing. The object stays active
    /// at alpha 0, and the next open resets it to 0 and fades it in again.
    /// </summary>
    public void OnClickHideLittleStory()
    {
        DispGuardMaskLayer( true, 1.0f / 255.0f );

        m_showTween.ResetToBeginning();
        m_showTween.from = 1.0f;
        m_showTween.to = 0.0f;
        EventDelegate.Set( m_showTween.onFinished, OnFinishedFadeOutShowTween );
        m_showTween.PlayForward();
    }

    private void OnFinishedFadeOutShowTween()
    {
        m_showTween.onFinished.Clear();
        DispGuardMaskLayer( false, 0.5f );
    }
}

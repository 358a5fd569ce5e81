/*
 * Master data for touring theatre runs, plus the structures built from it for menus and results.
 * TouringTheaterMst holds the raw lists: touring entries with their terms, reward groups listing
 * reward ids, and rewards giving an asset type, id and count. TouringTheaterMenu.SetMst turns one
 * touring entry into menu form. It wraps each terms entry in a TouringTheaterTermsMenu, whose
 * reward_list maps reward ids to assets through the group named by reward_group_mst_id_1.
 * TouringTheaterUserData records one player run and its outcome, and TouringTheaterStartResultData
 * and TouringTheaterEnd are plain containers that group such records with related data.
 */
using System.Collections.Generic;
public class TouringTheaterMst {
    public List<TouringTheaterMstData> touring_list = new List<TouringTheaterMstData>();
    public List<TouringTheaterRewardGroupData> reward_groupe_list = new List<TouringTheaterRewardGroupData>();
    
    public List<TouringTheaterReward> reward_list = new List<TouringTheaterReward>();

    public List<TouringTheaterUserData> toruing_user_data = new List<TouringTheaterUserData>();
    public class TouringTheaterTermsMstData
    {
        public string text = string.Empty;

        public long terms_id;
        public int asset_type_id;
        public int asset_id;
        public int asset_num;
        public int touring_span;
        public int tuoring_limit;
        public long reward_group_mst_id_1;
        public long reward_group_mst_id_2;
        public long reward_group_mst_id_3;

        public string start_date;
        public string end_date;
        public TouringTheaterTermsMstData() { }

        /// <summary>
        /// Field-by-field copy used by TouringTheaterTermsMenu's constructor; the strings are
        /// shared references.
        /// </summary>
        public TouringTheaterTermsMstData(TouringTheaterTermsMstData _src)
        {
            terms_id = _src.terms_id;
            asset_type_id = _src.asset_type_id;
            asset_id = _src.asset_id;
            asset_num = _src.asset_num;
            touring_span = _src.touring_span;
            tuoring_limit = _src.tuoring_limit;
            reward_group_mst_id_1 = _src.reward_group_mst_id_1;
            reward_group_mst_id_2 = _src.reward_group_mst_id_2;
            reward_group_mst_id_3 = _src.reward_group_mst_id_3;
            text = _src.text;
            start_date = _src.start_date;
            end_date = _src.end_date;
        }
    }
    public class TouringTheaterMstData
    {
        public string title;        
        public string start_date;
        public string end_date;
        public List<TouringTheaterTermsMstData> terms_list;
    }

    public class TouringTheaterRewardGroupData
    {
        public long reward_group_mst_id;
        /// <summary>
        /// Reward ids that SetRewardMst matches against TouringTheaterReward.reward_mst_id.
        /// </summary>
        public List<long> reward_array;
    }

    public class TouringTheaterReward
    {
        public long reward_mst_id;
        public int asset_type_id;
        public int asset_id;
        public int asset_num;
    }
}

public class TouringTheaterMenu
{
    public string title;
    public string start_date;
    public string end_date;
    public List<TouringTheaterTermsMenu> terms_menu_list;

    public class TouringTheaterTermsMenu : TouringTheaterMst.TouringTheaterTermsMstData
    {
        public Dictionary<long, TouringTheaterRewardMenu> reward_list;

        public TouringTheaterTermsMenu(){}
        public TouringTheaterTermsMenu(TouringTheaterMst.TouringTheaterTermsMstData _terms) : base(_terms) { }

        /// <summary>
        /// Replaces reward_list with a dictionary keyed by reward id, adding each reward whose
        /// reward_mst_id appears in _reward_id_list. Example: rewards 10, 11, 12 with id list [12,
        /// 10] give keys 10 and 12, in that order. Two rewards sharing one id make Add throw. An
        /// empty result only logs an error.
        /// </summary>
        public void SetRewardMst(List<TouringTheaterMst.TouringTheaterReward> _reward_list, List<long> _reward_id_list)
        {
            reward_list = new Dictionary<long, TouringTheaterRewardMenu>();
            foreach (TouringTheaterMst.TouringTheaterReward reward in _reward_list)
            {
                foreach (long id in _reward_id_list)
                {
                    if (reward.reward_mst_id == id)
                    {
                        TouringTheaterRewardMenu menu_reward = new TouringTheaterRewardMenu();
                        menu_reward.asset_id = reward.asset_id;
                        menu_reward.asset_type_id = reward.asset_type_id;
                        menu_reward.asset_num = reward.asset_num;

                        reward_list.Add(id, menu_reward);
                        break;
                    }
                }
            }

            if(reward_list.Count == 0)
            {
                UnityEngine.Debug.LogError("沒有遠征獎勵資料！！");
            }
        }

        /// <summary>
        /// Keys are reward ids, not group ids. Returns null when the key is absent; reward_list
        /// must have been built first.
        /// </summary>
        public TouringTheaterRewardMenu GetReward(long _reward_group_id)
        {
            if (reward_list.ContainsKey(_reward_group_id))
            {
                return reward_list[_reward_group_id];
            }
            else
                return null;
        }
    }

    public class TouringTheaterRewardMenu
    {
        public int asset_type_id;
        public int asset_id;
        public int asset_num;
    }

    /// <summary>
    /// Rebuilds the whole menu from one master entry; _mst.terms_list must not be null.
    /// </summary>
    public void SetMst(TouringTheaterMst.TouringTheaterMstData _mst,  List<TouringTheaterMst.TouringTheaterRewardGroupData> _reward_grope_list,List<TouringTheaterMst.TouringTheaterReward> _reward_list)
    {
        title = _mst.title;
        start_date = _mst.start_date;
        end_date = _mst.end_date;
        terms_menu_list = new List<TouringTheaterTermsMenu>();

        foreach (TouringTheaterMst.TouringTheaterTermsMstData terms in _mst.terms_list)
        {
            TouringTheaterTermsMenu terms_menu = new TouringTheaterTermsMenu(terms);

            // Created here so the Count check below still works when no group matches and
            // SetRewardMst never runs.
            terms_menu.reward_list = new Dictionary<long, TouringTheaterRewardMenu>();

            // Only reward_group_mst_id_1 is matched. If several groups share that id, each call
            // replaces reward_list, and the last one wins.
            foreach (TouringTheaterMst.TouringTheaterRewardGroupData group_data in _reward_grope_list)
            {
                if (terms_menu.reward_group_mst_id_1 == group_data.reward_group_mst_id)
                {
                    terms_menu.SetRewardMst(_reward_list, group_data.reward_array);
                }
            }

            if(terms_menu.reward_list.Count == 0)
            {
                UnityEngine.Debug.LogError(string.Format("無遠征獎勵！！ terms_id:{0}", terms_menu.terms_id));
            }            

            terms_menu_list.Add(terms_menu);
        }
    }
}

public class TouringTheaterUserData
{
    /// <summary>
    /// result_status stores these values as a plain int.
    /// </summary>
    public enum RESULT_STATUS
    {
        RESULT_NONE= 0,
        RESULT_CANCEL = 1,
        RESULT_FAILD  = 2,
        RESULT_SUCCSESS = 3,
        RESULT_GRATE = 4
    }

    public long terms_id;
    public int deck_index;
    public string start_date;
    public string return_date;
    public int result_status;
    public string result_status_mess;
    public List<TouringTheaterMenu.TouringTheaterRewardMenu> result_reward_list;

    public TouringTheaterUserData() { }

    /// <summary>
    /// Deep copy: reward entries are recreated one by one, and a null list stays null. string.Clone
    /// returns the same instance, so the dates are shared references, and a null date throws.
    /// </summary>
    public TouringTheaterUserData(TouringTheaterUserData src)
    {
        terms_id = src.terms_id;
        deck_index = src.deck_index;
        start_date = (string)src.start_date.Clone();
        return_date = (string)src.return_date.Clone();
        result_status = src.result_status;
        result_status_mess = src.result_status_mess;

        result_reward_list = null;
        if(src.result_reward_list != null)
        {
            result_reward_list = new List<TouringTheaterMenu.TouringTheaterRewardMenu>();
            foreach(TouringTheaterMenu.TouringTheaterRewardMenu item in src.result_reward_list)
            {
                TouringTheaterMenu.TouringTheaterRewardMenu clone_item = new TouringTheaterMenu.TouringTheaterRewardMenu();
                clone_item.asset_type_id = item.asset_type_id;
                clone_item.asset_id = item.asset_id;
                clone_item.asset_num = item.asset_num;
                result_reward_list.Add(clone_item);
            }
        }
    }
    /// <summary>
    /// True for any result_status other than 0, including RESULT_CANCEL and values outside the
    /// enum.
    /// </summary>
    public bool isExsitResult
    {
        get
        {
            if(result_status != (int)RESULT_STATUS.RESULT_NONE)
            {
                return true;
            }

            return false;
        }
    }
}

/// <summary>
/// Plain container grouping a run's terms id and dates with the used assets, the player's touring
/// records, and player state and basic data.
/// </summary>
public class TouringTheaterStartResultData
{
    public long terms_id;    
    public string start_date;
    public string return_date;

    public List<AssetData.Asset> usedAssets;
    public List<TouringTheaterUserData> toruing_user_data;
    public PlayerData.State playerState;
    public PlayerData.Basic playerBasic;
}

/// <summary>
/// Wraps a single touring record.
/// </summary>
public class TouringTheaterEnd
{
    public TouringTheaterUserData toruing_user_data;
}

/*
 * Serializable description of a reward quest and its steps. Each RewardQuestStatus carries clear
 * and claim flags, a reward, and a raw scene_id that is read back as SCENE_ID.
 */
using System.Collections.Generic;

[System.Serializable]
public class RewardQuestData
{
    public int manager_mst_id;
    public string name;
    public string sub_name;
    public string flavor_text;
    public bool is_next_quest;
    public string next_flavor_text;
    public AssetData.Asset complete_reward;
    public List<RewardQuestStatus> status_list;

    [System.Serializable]
    public class RewardQuestStatus
    {
        public int mst_id;
        public string title;

        public string target;
        public int scene_id;
        public bool is_clear;
        public bool is_get;

        public AssetData.Asset reward;

        /// <summary>
        /// A plain cast with no range check: scene_id 3 gives MUSICAL, and 12 gives an unnamed
        /// SCENE_ID value.
        /// </summary>
        public SCENE_ID SceneId { get { return (SCENE_ID)scene_id; } }
    }

    public enum SCENE_ID
    {
        NONE = 0,
        THEATRE = 1,
        BACKSTAGE = 2,
        MUSICAL = 3,
        STORY = 4,
        CAST = 5,
        GACHA = 6,
        SHOP = 7,
        HOME = 8,
        MAX,
    }
}

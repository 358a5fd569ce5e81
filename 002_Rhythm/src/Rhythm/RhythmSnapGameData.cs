/*
 * Records user stats, event progress, the leader character's lovely values and each musical's play
 * status at one moment. Subtracting an earlier snapshot from a later one with Sub gives the gains
 * between them. RhythmEventMatchingUserInfo holds one player's entry for event matching, built
 * either from placeholder values or from the user's status and deck.
 */
using System.Collections.Generic;

namespace Rhythm
{
    public class RhythmSnapGameData
    {
        public int m_userRank;
        public int m_userExp;
        public int m_userExpMax;
        public int m_staminaMax;
        public int m_friendMax;
        public int m_spectatorMax;
        public int m_cardMax;
        public int m_emotionalMax;
        public List<MusicalSnapData> m_musicalSnapData = new List<MusicalSnapData>();
        public int m_leaderCharaId;
        public int m_lovelyLevel;
        public int m_lovelyLevelMax;
        public int m_lovelyExp;
        public int m_lovelyExpMax;
        public int m_gachaPoint;
        public int m_eventPoint;
        public EventDataAccessor.PointReward m_nextPointReward;
        public EventDataAccessor.StoryContents m_nextStoryContents;
        public class MusicalSnapData
        {
            public int mm_mstID;
            public MusicalData.PlayStatus md_playStatus;
            public MusicalData.ClearType md_clearRank;
        }
        public void SnapParameter(UserStatus userStatus,int leaderCharaId)
        {
            m_userRank = userStatus.playerState.level;
            m_userExp = userStatus.playerState.exp;
            m_userExpMax = userStatus.playerState.expMax;
            m_staminaMax = userStatus.playerState.SpMax;
            m_friendMax = userStatus.playerState.friendMax;
            m_spectatorMax = userStatus.playerState.getSpectatorMax();
            m_cardMax = userStatus.playerState.getCardMax();
            m_emotionalMax = userStatus.playerState.getEmotionalMax();
            m_gachaPoint = userStatus.playerState.gacha;
            // Event fields are refreshed only while an event is enabled; otherwise they keep their
            // earlier values.
            if (EventDataAccessor.Common.isEventEnable)
            {
                m_eventPoint = EventDataAccessor.Common.UserEventPoint;
                m_nextPointReward = EventDataAccessor.Common.GetNextPointReward();
                m_nextStoryContents = EventDataAccessor.Drama.GetNextStoryContents();
            }
            // Cleared first so that repeated calls replace the list instead of appending to it.
            m_musicalSnapData.Clear();
            foreach (MusicalGameData gameData in userStatus.musicalGameDataList)
            {
                MusicalSnapData snapData = new MusicalSnapData();
                snapData.mm_mstID = gameData.mm_mstID;
                snapData.md_playStatus = gameData.md_playStatus;
                snapData.md_clearRank = gameData.md_clearRank;
                m_musicalSnapData.Add(snapData);
            }
            m_leaderCharaId = leaderCharaId;
            // The leader's lovely values come from the UserStatus singleton, not from the
            // userStatus argument. They are zeroed when the character is not found.
            CharacterData characterData = Singleton<UserStatus>.GetInstance().characterList.Find((CharacterData item) => { return item.characterId == leaderCharaId; });
            if (characterData != null) {
                m_lovelyLevel = characterData.lovelyLvNum;
                m_lovelyExp = characterData.lovelyExp;
                m_lovelyExpMax = characterData.lovelyExpMax;
                m_lovelyLevelMax = characterData.lovelyLvMax;
            }
            else
            {
                this.m_lovelyLevel = 0;
                this.m_lovelyExp = 0;
                this.m_lovelyExpMax = 0;
                this.m_lovelyLevelMax = 0;
            }
        }
        public void Sub(RhythmSnapGameData subParam)
        {
            // Scalar fields become this minus subParam. Called on the later snapshot, this turns
            // them into differences. Event reward, story and leader id fields are left unchanged.
            m_userRank -= subParam.m_userRank;
            m_userExp -= subParam.m_userExp;
            m_userExpMax -= subParam.m_userExpMax;
            m_staminaMax -= subParam.m_staminaMax;
            m_friendMax -= subParam.m_friendMax;
            m_spectatorMax -= subParam.m_spectatorMax;
            m_cardMax -= subParam.m_cardMax;
            m_emotionalMax -= subParam.m_emotionalMax;
            m_gachaPoint -= subParam.m_gachaPoint;
            m_lovelyLevel -= subParam.m_lovelyLevel;
            m_lovelyExp -= subParam.m_lovelyExp;
            m_lovelyExpMax -= subParam.m_lovelyExpMax;
            m_lovelyLevelMax -= subParam.m_lovelyLevelMax;
            m_eventPoint -= subParam.m_eventPoint;

            foreach (MusicalSnapData msd in subParam.m_musicalSnapData)
            {
                // Removes every entry sharing an id with subParam, except one that is not LOCK
                // here but was LOCK in subParam. Example: a musical LOCK before and playable now
                // stays, so the list ends up holding newly unlocked musicals plus those absent
                // from subParam.
                m_musicalSnapData.RemoveAll(item => (item.mm_mstID == msd.mm_mstID && !(item.md_playStatus != MusicalData.PlayStatus.LOCK && msd.md_playStatus == MusicalData.PlayStatus.LOCK)));
            }

        }
    }

    public class RhythmEventMatchingUserInfo
    {
        public string name;
        public int level;
        public CardData leaderCard;
        public int agreeMstId;
        public int totalEventPoint;
        public int resultScore;
        public int resultCombo;
        public int order;
        public bool isMine;

        public static RhythmEventMatchingUserInfo GetDummy(int idx)
        {
            // Placeholder entry derived from idx, where only idx 0 is marked as mine. Example: idx
            // 5 gives level 8, 8000 event points and order 2.
            return new RhythmEventMatchingUserInfo
            {
                name = "啊啊啊啊啊" + idx.ToString(),
                level = idx + 3,
                leaderCard = CardData.getTestData(idx),
                agreeMstId = idx + 2,
                totalEventPoint = (idx + 3) * 1000,
                resultCombo = idx + 5,
                resultScore = 1000 + idx,
                order = (idx % 4) + 1,
                isMine = idx == 0,
            };
        }

        public static RhythmEventMatchingUserInfo MakeDataByUserStatus(UserStatus us, DeckData deck)
        {
            // Builds the player's own entry with score and combo at 0 and order 1. The leader card
            // comes from the given deck.
            var d = new RhythmEventMatchingUserInfo();
            d.name = us.playerBasic.name;
            d.level = us.playerState.level;
            d.leaderCard = deck.leaderDeckDetail.cardData;
            d.agreeMstId = us.playerState.agreeId;
            d.isMine = true;
            d.resultCombo = 0;
            d.resultScore = 0;
            d.order = 1;
            d.totalEventPoint = us.playerState.eventPoint;
            return d;
        }
    }
}

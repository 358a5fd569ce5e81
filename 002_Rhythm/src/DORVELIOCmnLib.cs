/*
 * Helpers that read the logged-in player's data and the master tables, and wrap sound playback.
 * The leader lookups share one search: take the first deck whose mainFlg is MAIN, take its slot
 * with index 1, then scan cardStock for the CardData whose dataId equals that slot's cardDataId.
 * The deck lookups match slots against cardStock in the same way. The name and image lookups map
 * an AssetData.TYPE and a master id to a display label or sprite name, reading MasterStatus for
 * the types that have per-id records. The BGM calls share the playNow field so that a repeated
 * request for the current track can be skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DORVELIOCmnLib : Singleton<DORVELIOCmnLib>
{
    /// <summary>
    /// Splits a count of seconds into days, hours, minutes and seconds, and keeps the original
    /// total in fullSecond.
    /// </summary>
    public class GameTime
    {
        /// <summary>
        /// Seconds per day (86400), hour (3600) and minute (60), used as divisors by the seconds
        /// constructor.
        /// </summary>
        public const int SEC_DAY = 60 * 60 * 24;
        public const int SEC_HOURS = 60 * 60;
        public const int SEC_MINUTE = 60;

        public int day;
        public int hours;
        public int minute;
        public int second;
        public int fullSecond;
		public GameTime()
		{
		}
		/// <summary>
		/// Stores the parts as given; nothing checks that they agree with fullSecond.
		/// </summary>
		public GameTime( int day_, int hours_, int minute_, int second_, int fullSecond_ )
		{
			this.day = day_;
			this.hours = hours_;
			this.minute = minute_;
			this.second = second_;
			this.fullSecond = fullSecond_;
		}
        /// <summary>
        /// Each step divides by the next unit and keeps the remainder. Example: 90061 gives day 1,
        /// remainder 3661 gives hours 1, remainder 61 gives minute 1, leaving second 1. A negative
        /// input gives negative parts because C# integer division truncates toward zero.
        /// </summary>
        public GameTime(int second_) {
            this.fullSecond = second_;
            this.day = second_ / SEC_DAY;
            second_ = second_ % SEC_DAY;
            this.hours = second_ / SEC_HOURS;
            second_ = second_ % SEC_HOURS;
            this.minute = second_ / SEC_MINUTE;
            second_ = second_ % SEC_MINUTE;
            this.second = second_;
        }
    }

    /// <summary>
    /// Name of the BGM last started through PlayBGM or PlayBGMStrong; null until the first of those
    /// calls.
    /// </summary>
    string playNow;

    /// <summary>
    /// Indexed directly by the master rarity value, so 1 to 4 map to N, R, SR and UR and index 0 is
    /// empty; a rarity outside 0 to 4 throws IndexOutOfRangeException.
    /// </summary>
    string[] rarity_name = { string.Empty, "N", "R", "SR", "UR" };

    /// <summary>
    /// Static, so the value is shared by every instance and stays until SetRandomReaderCharacterId
    /// replaces it; it starts at 1.
    /// </summary>
    static int m_randomReaderCharacterId = 1;

    public void TestLogin()
    {
        Boot.enableHost(true);
        Boot.InitByIP("xxx.xxx.xxx.xxx");
    }

    /// <summary>
    /// Same as TestLogin but points at the loopback address.
    /// </summary>
    public void TestLoginLocal()
    {
        Boot.enableHost(true);
        Boot.InitByIP("127.0.0.1");//localhost
    }

    /// <summary>
    /// Converts the Unix time from playerBasic.now() to a local DateTime, so playerBasic must
    /// already be loaded.
    /// </summary>
    public static DateTime GetNowTime()
    {
        return Utility.UnixTime2LocalDateTime(Singleton<UserStatus>.GetInstance().playerBasic.now());
    }

    public void SetRandomReaderCharacterId()
    {
        // The int overload of Random.Range excludes the upper bound, so the id is 1 through 7.
        m_randomReaderCharacterId = UnityEngine.Random.Range(1, 8);
    }

    public int GetRandomReaderCharacterId()
    {
        return m_randomReaderCharacterId;
    }

    /// <summary>
    /// Returns the characterId of the main deck's index-1 card, or 1 when there are no decks, no
    /// MAIN deck, no index-1 slot or no matching card in cardStock. ext_ is overwritten with
    /// sdCharaAssetName only for a UR card whose name is non-empty; otherwise the caller's value is
    /// left as it was.
    /// </summary>
    public int GetLeaderCharacterId(ref string ext_)
    {
        if (Singleton<UserStatus>.GetInstance().playerDecks != null)
        {
            foreach (DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks)
            {
                if (deck.mainFlg == DeckData.TYPE.MAIN)
                {
                    foreach (DeckData.DeckDetail dd in deck.cardList)
                    {
                        if (dd.index == 1)
                        {
                            foreach (CardData cd in Singleton<UserStatus>.GetInstance().cardStock)
                            {
                                if (cd.dataId == dd.cardDataId)
                                {
                                    if (cd.rarity == CardData.RARITY.UR && cd.sdCharaAssetName != null && cd.sdCharaAssetName != string.Empty)
                                    {//中身があるときだけ上書き
                                        ext_ = cd.sdCharaAssetName;
                                    }
                                    // Returns on the first match, so if several decks are flagged
                                    // MAIN, the first one whose index-1 card resolves is used.
                                    return cd.characterId;
                                }
                            }
                        }
                    }
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// リーダーの所持しているカード情報を取り出す
    /// </summary>
    /// <returns></returns>
    public CardData GetLeaderCardData()
    {
        if (Singleton<UserStatus>.GetInstance().playerDecks != null)
        {
            foreach (DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks)
            {
                if (deck.mainFlg == DeckData.TYPE.MAIN)
                {
                    foreach (DeckData.DeckDetail dd in deck.cardList)
                    {
                        if (dd.index == 1)
                        {
                            foreach (CardData cd in Singleton<UserStatus>.GetInstance().cardStock)
                            {
                                if (cd.dataId == dd.cardDataId)
                                {
                                    return cd;
                                }
                            }
                        }
                    }
                }
            }
        }
        Debug.LogError("Leader Cast Card is Not Found.");
        return null;
    }

    public List<CardData> GetDeckCardList(int deckNo_)
    {
        // Collects the CardData for each slot of every deck whose index equals deckNo_, in
        // cardList order. A slot with no matching stock card is skipped. A stock card referenced
        // by two slots is added twice. The result is an empty list, not null, when nothing
        // matches.
        List<CardData> ret = new List<CardData>();

        if (Singleton<UserStatus>.GetInstance().playerDecks != null)
        {
            foreach (DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks)
            {
                if (deck.index != deckNo_)
                    continue;

                foreach (DeckData.DeckDetail dd in deck.cardList)
                {
                    foreach (CardData cd in Singleton<UserStatus>.GetInstance().cardStock)
                    {
                        if (cd.dataId != dd.cardDataId)
                            continue;

                        ret.Add(cd);
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// リーダーの卡牌マスターIDを取り出す
    /// テアトルのリーダー
    /// </summary>
    /// <returns></returns>
    public int GetReaderMasterId()
    {
        if (Singleton<UserStatus>.GetInstance().playerDecks != null)
        {
            foreach (DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks)
            {
                if (deck.mainFlg == DeckData.TYPE.MAIN)
                {
                    foreach (DeckData.DeckDetail dd in deck.cardList)
                    {
                        if (dd.index == 1)
                        {
                            foreach (CardData cd in Singleton<UserStatus>.GetInstance().cardStock)
                            {
                                if (cd.dataId == dd.cardDataId)
                                {
                                    return cd.mstId;
                                }
                            }
                        }
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// メインデッキにセットしたカード一覧を取り出す
    /// </summary>
    public List<CardData> GetMainDeckMasterId()
    {
        // Returns CardData objects for the first deck flagged MAIN, built by GetDeckCardList. It
        // returns null when playerDecks is null or no deck is MAIN, unlike the empty list that
        // GetDeckCardList returns.
        List<CardData> ret = null;
        if (Singleton<UserStatus>.GetInstance().playerDecks != null)
        {
            foreach (DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks)
            {
                if (deck.mainFlg == DeckData.TYPE.MAIN)
                {
                    ret = GetDeckCardList(deck.index);
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// 与えられたtypeの名前を返す
    /// </summary>
    /// <param name="type_"></param>
    /// <returns></returns>
    public string GetNameFromLocalMaster(AssetData.TYPE type_, int mstId_, bool isAbstraction = false) {
        // ITEM, CARD, BACKSTAGE, AVATAR and AGREE read the name from the matching MasterStatus
        // record for mstId_. If that record is missing, they break out to "unknown type". The
        // other listed types return fixed labels and ignore mstId_.
        switch (type_) {
        case AssetData.TYPE.ITEM:
            {
                MasterData.AssetMst assetMstData = Singleton<MasterStatus>.GetInstance().GetAssetMst(mstId_);
                if (assetMstData != null) {
                    return assetMstData.name;
                }
                break;
            }
        case AssetData.TYPE.CARD:
            {
                MasterData.CardMst cardMstData = Singleton<MasterStatus>.GetInstance().GetCardMst(mstId_);
                if (cardMstData != null) {
                    // With isAbstraction set, the card name is replaced by a generic label around
                    // the rarity letter from rarity_name; for example, master rarity 3 inserts SR.
                    return isAbstraction ? "演員（" + rarity_name[cardMstData.rarity] + "）" : cardMstData.name;
                }
                break;
            }
        case AssetData.TYPE.GACHA:
            return "轉蛋pt";
        case AssetData.TYPE.EXP:
            return "經驗值";
        case AssetData.TYPE.MONEY:
            return "夢石";
        case AssetData.TYPE.EMOTIONAL:
            return "☆";//星
        case AssetData.TYPE.FRIENDLY:
            return "親密度";
        case AssetData.TYPE.LOVELY:
            return "LOVE pt";
        case AssetData.TYPE.BACKSTAGE:
            MasterData.BackstagePresentMst backstageMst = Singleton<MasterStatus>.GetInstance().GetBackstagePresentMst(mstId_);
            if (backstageMst != null) {
                return backstageMst.name;
            }
            break;
        case AssetData.TYPE.EVENT:
            return "活動點數";
        case AssetData.TYPE.STAMINA:
            return "ＡＰ";
        case AssetData.TYPE.TICKET:
            return "兌換券";
        case AssetData.TYPE.AVATAR:
            MasterData.TheatreAvatarMst theatreAvatarMst = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst(mstId_);
            if (theatreAvatarMst != null) {
                return theatreAvatarMst.name;
            }
            break;
        case AssetData.TYPE.AGREE:
            MasterData.UserAgree agree = Singleton<MasterStatus>.GetInstance().GetUserAgree(mstId_);
            if (agree != null) {
                return agree.name;
            }
            break;
        case AssetData.TYPE.EVENT_TICKET:
            return "活動票券";
        }

        return "unknown type";
    }

	/// <summary>
	/// カードのレアリティを文字列で取得。リザルトのキャプション
	/// </summary>
	/// <returns>The card rarity string.</returns>
	/// <param name="asset_">Asset.</param>
	public string GetCardRarityString(AssetData.Asset asset_)
	{
		//引数がカードじゃないならreturn
		if (asset_.AssetType != AssetData.TYPE.CARD) {
			// A non-card asset gets a fixed placeholder text instead of a rarity letter.
			return "卡片以外的Asset";
		}

		// The card master record is fetched by assetId, and its rarity indexes rarity_name, so the
		// record must exist.
		MasterData.CardMst cardMstData = Singleton<MasterStatus>.GetInstance().GetCardMst(asset_.assetId);
		return rarity_name[cardMstData.rarity];
	}

    /// <summary>
    /// 与えられたtypeの画像名を返す
    /// </summary>
    /// <param name="type_"></param>
    /// <returns></returns>
    public string GetAssetNameFromLocalMaster(AssetData.TYPE type_, int mstId_)
    {
        // Parallels GetNameFromLocalMaster but yields a sprite or asset name. ITEM and BACKSTAGE
        // take image from their master record and AVATAR takes unityasset. CARD returns an empty
        // string, and EVENT_TICKET appends a prefix that EventDataAccessor derives from mstId_. A
        // missing record or an unlisted type gives "unknown type".
        switch (type_)
        {
            case AssetData.TYPE.ITEM:
                MasterData.AssetMst assetMstData = Singleton<MasterStatus>.GetInstance().GetAssetMst(mstId_);
                if (assetMstData != null)
                {
                    return assetMstData.image;
                }
                break;
            case AssetData.TYPE.CARD:
                return string.Empty;
            case AssetData.TYPE.GACHA:
                return "item_gachapt";
            case AssetData.TYPE.EXP:
                return "item_exp";
            case AssetData.TYPE.MONEY:
                return "item_s_1001";
            case AssetData.TYPE.EMOTIONAL:
                return "item_ep";
            case AssetData.TYPE.FRIENDLY:
                return "item_partner";
            case AssetData.TYPE.LOVELY:
                return "item_love";
            case AssetData.TYPE.BACKSTAGE:
                MasterData.BackstagePresentMst backstageMst = Singleton<MasterStatus>.GetInstance().GetBackstagePresentMst(mstId_);
                if (backstageMst != null)
                {
                    return backstageMst.image;
                }
                break;
            case AssetData.TYPE.EVENT:
                return "item_eventpt";
            case AssetData.TYPE.STAMINA:
                return "item_dummy";
            case AssetData.TYPE.TICKET:
                return "item_coupon";
            case AssetData.TYPE.AVATAR:
                MasterData.TheatreAvatarMst theatreAvatarMst = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst(mstId_);
                if (theatreAvatarMst != null)
                {
                    return theatreAvatarMst.unityasset;
                }
                break;
            case AssetData.TYPE.AGREE:
                return "pchara_s_00";

            case AssetData.TYPE.EVENT_TICKET:
                return "item_event_" + EventDataAccessor.Utill.ManagerMstID2TicketIconNamePrefix(mstId_);
        }

        return "unknown type";
    }

    #region audio
    public void PlayBGM(string name_)
    {
        // A request for the track already recorded in playNow is ignored, so it does not restart.
        // playNow changes only in this class's BGM methods, so a track stopped by other means
        // still counts as playing here.
        if (playNow == name_) return;

        AdxSoundManager.GetInstance().PlayBgm(name_);
        playNow = name_;
    }

    /// <summary>
    /// PlayBGMと違って、同じ曲でもしっかりと再生する
    /// </summary>
    /// <param name="name_"></param>
    public void PlayBGMStrong(string name_) {
        // Always calls PlayBgm, even for the current track, and still records the name, so a
        // following PlayBGM with the same name is skipped.
        AdxSoundManager.GetInstance().PlayBgm(name_);
        playNow = name_;
    }

    public CriAtomExPlayback? PlaySE(string name_, AdxSoundManager.CueSheetType cueSheet_ = AdxSoundManager.CueSheetType.COMMON_SE, bool isLoop_ = false)
    {
        // Returns null without playing while the sound manager is not ready; otherwise it returns
        // the playback handle from PlayAdx.
        if (AdxSoundManager.GetInstance().IsReady == false) return null;

        return AdxSoundManager.GetInstance().PlayAdx(cueSheet_, name_, isLoop_);
    }

    /// <summary>
    /// 受け取ったcharacterIdとvoiceIdからサウンド名を生成して、再生する
    /// </summary>
    public CriAtomExPlayback? PlayVoice(int charaId_, int voiceId_)
    {
        // Same readiness guard as PlaySE; the sound manager resolves the cue from the character
        // and voice ids.
        if (AdxSoundManager.GetInstance().IsReady == false) return null;

        return AdxSoundManager.GetInstance().PlayVoice(charaId_, voiceId_);
    }

    #endregion

    /// <summary>
    /// Plain result holder filled by GetEventTitleInfo.
    /// </summary>
    public class EVENT_TITLE_INFO
    {
        public int agreeId;
        public string name;
        public int rarity;
    }

    /// <summary>
    /// 出会いのタイトル情報
    /// </summary>
    /// <returns>The agree title info.</returns>
    /// <param name="agreeId_">Agree identifier.</param>
    public EVENT_TITLE_INFO GetEventTitleInfo(int agreeId_)
    {
        // Requires a UserAgree master record for agreeId_, because its name and rarity are read
        // directly.
        MasterData.UserAgree agreeMaster = Singleton<MasterStatus>.GetInstance().GetUserAgree(agreeId_);
        return new EVENT_TITLE_INFO() { agreeId = agreeId_, name = agreeMaster.name, rarity = agreeMaster.rarity };
    }

}//end of DORVELIOCmnLib

/*
 * Describes a reward or item entry as a type, id, count, drop rarity and display name. From its
 * type it derives the small icon file name and the counting unit shown next to the count. The type
 * is stored as a plain int and converted to TYPE only when read. Values outside TYPE, such as
 * 9999, can therefore be set through the int constructor and still reach the icon lookup.
 */
using System;
using UnityEngine;

public class AssetData
{
    #region Enum
    public enum TYPE
    {
        NONE,
        ITEM,
        CARD,
        GACHA,
        EXP,
        MONEY,
        EMOTIONAL,
        FRIENDLY,
        LOVELY,
        BACKSTAGE,
        EVENT,
        STAMINA,
        TICKET,
        PACKAGE,
        AVATAR,
        FIRST_SELECT,
        AGREE,
        EVENT_TICKET,
        MAX
    };
    #endregion

    public class Asset
    {
        public int  dropRarity;
        public int  assetType;
        public int  assetId;                // アセットID
        public int  assetNum;               // アセット数
        public string  assetName;              // アセット日本語名(アイテム名、カード名など)
        
        public Asset() {
        }
        
        public Asset(      int      dropRarity_,
                           TYPE     assetType_,
                           int      assetId_,
                           int      assetNum_,
                           string   assetName_ )
        {
            dropRarity  = dropRarity_;
            assetType   = (int)assetType_;
            assetId     = assetId_;
            assetNum    = assetNum_;
            assetName   = assetName_;
        }

        /// <summary>
        /// Leaves dropRarity at 0 and the name empty, and stores the type exactly as given with no
        /// range check.
        /// </summary>
        public Asset( int      assetType_,
                      int      assetId_,
                      int      assetNum_ )
        {
                dropRarity   = 0;
                assetType    = assetType_;
                assetId      = assetId_;
                assetNum     = assetNum_;
                assetName    = string.Empty;
        }

        /// <summary>
        /// Maps an agree record onto the asset fields with type AGREE. Here assetNum holds the
        /// record's character_mst_id.
        /// </summary>
        public Asset( MasterData.UserAgree agree )
        {
            dropRarity   = agree.rarity;
            assetType    = (int)AssetData.TYPE.AGREE;
            assetId      = agree.id;
            assetNum     = agree.character_mst_id;
            assetName    = agree.name;
        }
        
        public TYPE AssetType {
            get {
                return (TYPE)assetType;
            }
        }

        /// <summary>
        /// Builds the small icon name from the type. ITEM and BACKSTAGE append the id, so item id
        /// 12 gives "item_s_12" and backstage id 3 gives "p_3". Most other types use one fixed
        /// name. NONE, PACKAGE, FIRST_SELECT and any unlisted value return an empty string.
        /// </summary>
        public string   fileIconS
        {
            get {
                switch( assetType )
                {
                case (int)TYPE.ITEM:
                    return "item_s_" + assetId;
                case (int)TYPE.CARD:
                    return CardData.GetCardImageFileName( CardData.CARD_IMAGE_TYPE.S, assetId );
                case (int)TYPE.GACHA:
                    return "item_gachapt";
                case (int)TYPE.EXP:
                    return "item_exp";
                case (int)TYPE.MONEY:
                    return "item_money";
                case (int)TYPE.EMOTIONAL:
                    return "item_ep";
                case (int)TYPE.FRIENDLY:
                    return "item_partner";
                case (int)TYPE.LOVELY:
                    return "item_love";
                case (int)TYPE.BACKSTAGE:
                    return "p_" + assetId;
                case (int)TYPE.EVENT:
                    return "item_eventpt";
                case (int)TYPE.STAMINA:
                    return "item_dummy";
                case (int)TYPE.TICKET:
                    return "item_coupon";
                case (int)TYPE.AVATAR:
                    // Avatar icons are named from the unityasset field of the theatre avatar
                    // master record with this assetId. That record is fetched from the
                    // MasterStatus instance each time the property is read.
                    MasterData.TheatreAvatarMst avatarMst = MasterStatus.GetInstance().GetTheatreAvatarMst( assetId );
                    return "icon_" + avatarMst.unityasset;
				case (int)TYPE.AGREE:
					return "pchara_s_00";
                case (int)TYPE.EVENT_TICKET:
                    // Event tickets take their suffix from a prefix derived from assetId, which is
                    // passed as a manager master id.
                    return "item_event_" + EventDataAccessor.Utill.ManagerMstID2TicketIconNamePrefix( assetId );
                case 9999:
                    // 暫定用
                    return "event_item";
                default:
                    return string.Empty;
                }

            }
        }

        /// <summary>
        /// Returns the unit label shown after the count. MONEY, STAMINA, EVENT_TICKET and every
        /// type without a case, including AGREE and PACKAGE, get an empty string.
        /// </summary>
        public string   unitString
        {
            get {
                switch( assetType )
                {
                case (int)TYPE.ITEM:
                    return "個";
                case (int)TYPE.CARD:
                    return "張";
                case (int)TYPE.GACHA:
                    return "pt";
                case (int)TYPE.EXP:
                    return "exp";
                case (int)TYPE.MONEY:
                    return string.Empty;
                case (int)TYPE.EMOTIONAL:
                    return "pt";
                case (int)TYPE.FRIENDLY:
                    return "pt";
                case (int)TYPE.LOVELY:
                    return "pt";
                case (int)TYPE.BACKSTAGE:
                    return "個";
                case (int)TYPE.EVENT:
                    return "pt";
                case (int)TYPE.STAMINA:
                    return string.Empty;
                case (int)TYPE.AVATAR:
                    return "個";
                case (int)TYPE.TICKET:
                    return "張";
                case (int)TYPE.EVENT_TICKET:
                    return string.Empty;
                default:
                    return string.Empty;
                }

            }
        }

        //クラスを生成
        public static Asset getTestData() {
            // Builds a fixed GACHA asset with id 2 and count 100 for testing. dropRarity keeps its
            // default of 0.
            Asset data = new Asset();

            data.assetType = (int)AssetData.TYPE.GACHA;
            data.assetId = 2;
            data.assetNum = 100;
            data.assetName = "點數";

            return data;
        }
    }
}

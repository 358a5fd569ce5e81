/*
 * Declares row records for the master tables (cards with their growth and skills, gacha, theatre
 * avatars and presents, user limits, performances, stories, events, assets and the collection
 * tree) as public classes nested inside MasterData. Almost every record is a set of public fields
 * with no behaviour, and many derive from a MasterBase type (System, ActiveTime, GroupMst,
 * DramaMst, StoryMst, SkillParamMst, ItemMst or Terms) and add only their own columns. Records
 * refer to one another only through integer or long id fields, such as CardSkillMst joining a
 * card_mst_id to a card_skill_detail_mst_id, so consistency between tables rests on the data
 * rather than on object references. The few methods are small: EventRankingRewardAgree maps a slot
 * number from 1 to 7 onto one of its fields, three item records return their id as a key and a
 * fixed length of 5, and two records have field-by-field copy constructors.
 */
using UnityEngine;

/// <summary>
/// MasterData declares no members of its own and serves only as the enclosing scope, so outside
/// code names each record as MasterData.CardMst, MasterData.NgWord and so on, and a new table row
/// type is added as another public nested class here.
/// </summary>
public class MasterData {

    /// <summary>
    /// Four public fields and no logic; a newly constructed instance holds 0, null, 0 and false
    /// until its fields are assigned.
    /// </summary>
    public class VersionMaster
	{
		// バージョンマスタ
		public int id;
		public string name;
		public int revision;
		public bool IsNotUpdate;
	}

    /// <summary>
    /// One NG word row whose type column is stored as a plain int rather than as the nested TYPE
    /// enum.
    /// </summary>
    public class NgWord
    {
        //NGワードマスタ
        public enum TYPE
        {
            /// <summary>
            /// The enum values are fixed at 0 and 1 so they line up with the int stored in type
            /// below; the two are compared through a cast such as (TYPE)type == TYPE.NAME, and any
            /// other stored number still casts without error but equals neither member.
            /// </summary>
            NONE = 0,            //指定なし(通知先表示ワード。通常NGではないので要素追加はありえる)
            NAME = 1,            //名前表示を伴うNGワード
        }

        public int id;                          //ID
        public string word;            //ワード
        /// <summary>
        /// Any new TYPE member must take a number not already in use, because this int is the only
        /// link between a row and the enum.
        /// </summary>
        public int type;            //文字検索タイプ
    }

    /// <summary>
    /// Series row; its series_mst_id is the value held by the series_mst_id fields of CardMst,
    /// TheatreAvatarMst and PerformMusicalGroup.
    /// </summary>
    public class SeriesMst
    {
        //シリーズマスタ

        public int series_mst_id;
        public string name;
        public int bonus_position;
        public int theatre_skill_mst_id;
        public int show_priority;
    }
    
    /// <summary>
    /// カードマスタ
    /// </summary>
    public class CardMst
    {
        /// <summary>
        /// This is the key that CardSkillMst, CardLeaderSkillMst, GachaCommercial,
        /// PerformPubliclyMcCard and EventSpecialEffectCard rows use, through their own card_mst_id
        /// field, to refer to a card.
        /// </summary>
        public int card_mst_id;                     // カードマスタID
        public string name;                         // 名前
        public string sub_name;                     // サブ名
        public string image;                        // アイコン画像
        public int rarity;                          // レアリティ
        /// <summary>
        /// Together with awaking_original_id below, this encodes the two forms of a card: a base
        /// card has awake at 0 and awaking_original_id at 0, while its awakened row has awake of 1
        /// or more and awaking_original_id set to the base card's card_mst_id.
        /// </summary>
        public int awake;                           // 覚醒（1以上は覚醒カードを表す）
        public int character_mst_id;                // キャラクターマスタID
        public int card_group_mst_id;               // カードグループマスタID
        public int dress_group_mst_id;              // 服装グループマスタID
        public int series_mst_id;                   // シリーズID
        public int attribute;                       // 属性
        /// <summary>
        /// The def_ and max_ pairs bound each stat as whole numbers, while the per-level increments
        /// in CardGrowType are float, so combining them needs an explicit conversion back to int.
        /// </summary>
        public int def_toughness;                   // 初期体力値
        public int def_performance;                 // 初期パフォーマンス値
        public int max_toughness;                   // 最大体力値
        public int max_performance;                 // 最大パフォーマンス値
        public int price_point;                     // ポイント売却額
        public int price_ticket;                    // チケット売却額
        public int merg_exp;                        // 強化経験値
        public int max_level;                       // レベル上限値
        public int max_kizuna;                      // 絆レベルの最大値
        /// <summary>
        /// Matches CardGrowType.grow_type, so the rows of one grow type, one per level, serve every
        /// card that shares this number.
        /// </summary>
        public int grow_type;                       // 成長タイプ
        public int awaking_id;                      // 覚醒・非覚醒の関連付けに使用する
        public int awaking_original_id;             // 非覚醒カードの場合は0、覚醒カードの場合は元カードのid
        public int story_newbie_mst_id;             // 先輩と話すストーリーのマスタID
        public int story_member_mst_id;             // メンバー間ストーリーのマスタID
        public int combine_group_mst_id;            // コンバイングループマスタID
        public int combine_index;                   // コンバインしたときのグループ内順番
        /// <summary>
        /// The offsets come as two x/y pairs, s and l; because they are ints, each one shifts the
        /// icon by whole units only.
        /// </summary>
        public int offset_s_x;                      // アイコン座標調整用のオフセット値s_x
        public int offset_s_y;                      // アイコン座標調整用のオフセット値s_y
        public int offset_l_x;                      // アイコン座標調整用のオフセット値l_x
        public int offset_l_y;                      // アイコン座標調整用のオフセット値l_y
        public int card_type;                       // 属性タイプ
        public string deck_image;                   // デッキ画像
        public int copyright_group_mst_id;          // コピーライトグループマスタID
        public int skill_voice_id;                  // スキルを発動したときのキャラクター台詞
    }

    /// <summary>
    /// カード成長データ
    /// </summary>
    public class CardGrowType
    {
        /// <summary>
        /// One row per grow_type and level pair, so looking up a card's growth needs both values.
        /// </summary>
        public int grow_type;            // 成長タイプ
        public int level;               // レベル
        /// <summary>
        /// These are float while CardMst's stats are int, so adding them to card stats requires an
        /// explicit conversion, and a C# cast to int truncates toward zero; for example, 12.9f
        /// becomes 12.
        /// </summary>
        public float toughness;           // 体力の上昇値
        public float performance;         // パフォーマンスの上昇値
        public int exp;                 // 次のレベルまでに必要な経験値
    }

    /// <summary>
    /// カード合成設定マスタ
    /// </summary>
    public class CardFusionSystem : MasterBase.System{
        /// <summary>
        /// Card fusion settings: the merg_ fields cover fusion and the awake_ fields cover
        /// awakening, and each group has its own cash bool and float base values.
        /// </summary>
        public bool merg_cash_using_flg;                //合成時に消費する金額の計算に利用
        public float merg_level_up_cash_base;
        public float merg_attribute_exp_bonus;          //合成時の属性ボーナス

        /// <summary>
        /// The three result ids and the three float bonuses form matching Success, Great and
        /// Perfect pairs, so changing the set of results means editing both groups together.
        /// </summary>
        public int merg_result_success;                 //合成結果 Success時の表現ID
        public int merg_result_great;                   //合成結果 Great時の表現ID
        public int merg_result_perfect;                 //合成結果 Perfect時の表現ID
        public float merg_bonus_success;                //合成結果 Success時の獲得経験値ボーナス
        public float merg_bonus_great;                  //合成結果 Great時の獲得経験値ボーナス
        public float merg_bonus_perfect;                //合成結果 Perfect時の獲得経験値ボーナス

        /// <summary>
        /// The awake_ fields mirror the merg_ cash setup for awakening: a bool that defaults to
        /// false plus two float bases.
        /// </summary>
        public bool awake_cash_using_flg;
        public float awake_level_up_cash_base;
        public float awake_level_up_exp_base;

    }

    /// <summary>
    /// カードスキルマスタ
    /// </summary>
    public class CardSkillMst : MasterBase.ActiveTime{
        /// <summary>
        /// Joins CardMst to CardSkillDetail by id; the class derives from MasterBase.ActiveTime and
        /// adds only these four ints.
        /// </summary>
        public int card_skill_mst_id;               // カードスキルマスタID
        public int card_mst_id;                     // カードマスタID
        public int card_skill_detail_mst_id;        // カードスキル詳細マスタID
        public int priority;                        // 優先度
    }

    /// <summary>
    ///  カードスキル詳細マスタ
    /// </summary>
    public class CardSkillDetail
    {
        /// <summary>
        /// Here value is a double while grow_value_max, count and max_lv are ints, so arithmetic
        /// that mixes them promotes the int to double.
        /// </summary>
        public int card_skill_detail_mst_id;        // カードスキル詳細マスタID
        public string name;                         // 名前
        public int max_lv;                           // カードスキルの最大レベル
        public int type;                            // 効果種別ID
        public double value;                         // 効果値
        public int count;                           // 効果回数
        public int target_terms_mst_id;             // 効果対象条件マスタ
        public int proc_terms_mst_id;               // 発動確率条件マスタ
        public int continue_terms_mst_id;           // 効果継続条件マスタ
        public int grow_value_max;                   // カードレベルMAXの時の効果値
        public string text;                         // スキル効果の説明文
    }

    /// <summary>
    /// カードのスキル成長
    /// </summary>
    public class CardSkillGrowType
    {
        /// <summary>
        /// Keyed by the three ints card_type, rarity and level taken together, with grow as a float
        /// for each key, so a lookup must match all three.
        /// </summary>
        public int card_type;            // カードの属性
        public int rarity;              // カードのレア度
        public int level;               // カードのレベル
        public float grow;                // カードのレベルに対する成長値
    }

    /// <summary>
    /// カードリーダースキルマスタ
    /// </summary>
    public class CardLeaderSkillMst : MasterBase.ActiveTime{
        /// <summary>
        /// Same shape as CardSkillMst but for leader skills; it points at CardLeaderSkillDetail
        /// through leader_skill_detail_mst_id.
        /// </summary>
        public int leader_skill_mst_id;               // リーダースキルマスタID
        public int card_mst_id;                     // カードマスタID
        public int leader_skill_detail_mst_id;        // カードリーダースキル詳細マスタID
        public int priority;                        // 優先度
    }

    /// <summary>
    ///  カードリーダースキル詳細マスタ
    /// </summary>
    public class CardLeaderSkillDetail
    {
        /// <summary>
        /// Unlike CardSkillDetail, this record has no max_lv, count, continue terms or
        /// grow_value_max, so it carries a single double value with no level data.
        /// </summary>
        public int leader_skill_detail_mst_id;        // カードリーダースキル詳細マスタID
        public string name;                         // 名前
        public int type;                            // 効果種別ID
        public double value;                         // 効果値
        public int target_terms_mst_id;             // 効果対象条件マスタ
        public int proc_terms_mst_id;               // 発動確率条件マスタ
        public string text;                         // スキル効果の説明文
    }

    public class CardCommonSystemMst : MasterBase.System{
        /// <summary>
        /// The four limit_break_*_add_level fields follow the same N, R, SR and UR order as the
        /// rate fields in GachaSystem, while limit_break_max is a single count shared by all
        /// rarities.
        /// </summary>
        public int card_buy_limit;
        public int limit_break_max;                       // 限界突破の回数
        public int limit_break_n_add_level;               // カードレアリティNに限界突破した場合、加算されるレベル値
        public int limit_break_r_add_level;               // カードレアリティRに限界突破した場合、加算されるレベル値
        public int limit_break_sr_add_level;              // カードレアリティSRに限界突破した場合、加算されるレベル値
        public int limit_break_ur_add_level;              // カードレアリティURに限界突破した場合、加算されるレベル値
    }

    /// <summary>
    /// カードコンバイングループ
    /// </summary>
    public class CardCombineGroup : MasterBase.GroupMst{
        /// <summary>
        /// Adds only num to MasterBase.GroupMst; CardMst rows join a group through
        /// combine_group_mst_id and are ordered within it by combine_index.
        /// </summary>
        public int num;
    }

    public class CardCopyrightGroup : MasterBase.GroupMst{
    }

    /// <summary>
    /// ガチャ情報
    /// </summary>
    public class GachaGaiaMst
    {
        /// <summary>ガチャID</summary>
        public int gacha_id; //ガチャID

        /// <summary>
        /// effective_from and effective_to are strings, so checking whether a gacha is active means
        /// parsing them into DateTime first; ordinal string comparison gives the right order only
        /// when every value uses the same fixed-width format.
        /// </summary>
        public int gacha_type_id;       //ガチャタイプID
        /// <summary>
        /// A gacha's rows fan out by id: GachaGaiaGroup rows carry this gacha_id with a rarity and
        /// a float rate, GachaGaiaCard rows carry a group's gacha_group_id together with the
        /// prize's type, id and count, and GachaGaiaDisplayRate keeps the rate again as a separate
        /// string, so editing one rate does not change the other.
        /// </summary>
        public string gacha_name;       //ガチャ名
        public string effective_from;   //有効開始日時
        public string effective_to;     //有効終了日時
    }

    /// <summary>
    /// ガチャグループ
    /// </summary>
    public class GachaGaiaGroup
    {
        /// <summary>ガチャグループID</summary>
        public int gacha_group_id; //ガチャグループID

        /// <summary>ガチャID</summary>
        public int gacha_id; //ガチャID

        /// <summary>当選レアリティ</summary>
        public int rarity; //当選レアリティ

        /// <summary>当選確率</summary>
        public float rate; //当選確率
    }

    /// <summary>
    /// ガチャ景品
    /// </summary>
    public class GachaGaiaCard
    {
        /// <summary>ガチャ景品ID</summary>
        public int gacha_card_id; //ガチャ景品ID

        /// <summary>ガチャグループID</summary>
        public int gacha_group_id; //ガチャグループID

        /// <summary>景品タイプ</summary>
        public int asset_type_id; //景品種別

        /// <summary>景品ID</summary>
        public int asset_id; //景品ID

        /// <summary>景品枚数</summary>
        public int asset_count; //景品枚数
    }

    /// <summary>
    /// ガチャ当選率表示
    /// </summary>
    public class GachaGaiaDisplayRate
    {
        /// <summary>ガチャID</summary>
        public int gacha_id;

        /// <summary>レアリティ</summary>
        public int rarity;

        /// <summary>当選確率(文字列)</summary>
        public string percent;

        /// <summary>作成日時</summary>
        public string created_time;

        /// <summary>作成者ＩＤ</summary>
        public int created_admin_id;

        /// <summary>更新日時</summary>
        public string updated_time;

        /// <summary>更新者ＩＤ</summary>
        public int updated_admin_id;
    }

    /// <summary>
    /// ガチャシステム
    /// </summary>
    public class GachaSystem : MasterBase.System {
        /// <summary>
        /// The costs are ints for the free and jewel draws, and the eight default rate floats below
        /// split into the same two sets, each listing N, R, SR and UR.
        /// </summary>
        public int gacha_cost_free;         //無料ガチャのコスト
        public int gacha_cost_jewel;        //ジュエルガチャのコスト

        public float default_rate_n_free;       //フリーのガチャ排出率　N
        public float default_rate_r_free;       //フリーのガチャ排出率　R
        public float default_rate_sr_free;      //フリーのガチャ排出率　SR
        public float default_rate_ur_free;      //フリーのガチャ排出率　UR

        public float default_rate_n_jewel;      //有料のガチャ排出率　N
        public float default_rate_r_jewel;      //有料のガチャ排出率　R
        public float default_rate_sr_jewel;     //有料のガチャ排出率　SR
        public float default_rate_ur_jewel;     //有料のガチャ排出率　UR
    }

    /// <summary>
    /// ガチャCM
    /// </summary>
    public class GachaCommercial: MasterBase.ActiveTime{
        /// <summary>
        /// index numbers the CM entries of the gacha named by gacha_mst_id; status_type is an int
        /// rather than a bool, so it can hold more than two states.
        /// </summary>
        public int id;                  //ガチャCMマスタID
        public int gacha_mst_id;        //ガチャマスタID
        public int index;               //ガチャCMの項目の番号
        public int card_mst_id;         //カードマスタID
        public string img;              //画像ファイル名
        public string text;             //ガチャCMテキスト
        public int status_type;         //状態表示フラグ
    }

    /// <summary>
    /// シアターアバターマスタ
    /// </summary>
    public class TheatreAvatarMst: MasterBase.ActiveTime{
        //シアター画面で使用する3Dアバターのマスタ

        public int theatre_avatar_mst_id;                   // id
        /// <summary>
        /// Theatre avatar row; price in points and jewel in jewels are separate prices, and
        /// sale_flg is a bool that defaults to false when it is not set.
        /// </summary>
        public string name;                                 // 名前
        public string unityasset;                           // 3Dのアセット
        public string text;                                 // UI上の説明文
        public int type;                                    // 種別
        public int price;                                   // ポイントでの購入価格
        public int jewel;                                   // ジュエルでの購入価格
        public int position;                                // 配置
        public int theatre_skill_mst_id;
        public int series_mst_id;                           // シリーズマスタid
        public int priority;                                // 出現する順番を制御する
        public int sub_terms_mst_id;                        // アバター出現条件
        public int main_terms_mst_id;                       // サポートアイドル出現条件
        public bool sale_flg;                               // 購入フラグ
    }
    
    /// <summary>
    /// シアター贈り物マスタ
    /// </summary>
    public class BackstagePresentMst: MasterBase.ActiveTime{
        // シアター画面で贈るプレゼントのマスタ

        public int backstage_present_mst_id;                //id
        /// <summary>
        /// StoryBackstage.backstage_present_mst_id refers to this row's id, pairing a present with
        /// stories for a character; tension and lovely are separate int values on the same present.
        /// </summary>
        public string name;                                 // 名前 UIで表示する
        public string image;                                //UIで表示する贈り物の画像
        public string flavor_text;                          //フレーバーテキスト
        public int price;                                   //ポイントでの購入価格
        public int jewel;                                   //ジュエルでの購入価格
        public int tension;                                 //テンションアップ値
        public int lovely;
        public int priority;                                // 出力優先度
        public int sub_terms_mst_id;                        // 商品出現条件
        public int main_terms_mst_id;                       // サポートアイドル出現条件
        public bool sale_flg;                               // 売ってるかどうか
    }

    /// <summary>
    /// ユーザーデータシステムマスタ
    /// </summary>
    public class UserDataSystem : MasterBase.System {
        // ユーザーの基礎データ周りを管理するマスタ

        public int level_limit;         // プレイヤーレベルの上限
        /// <summary>
        /// Fixed caps are kept here, while UserDataLv carries per-level stamina_max, friend_max and
        /// card_max, so the same kind of limit appears in both records.
        /// </summary>
        public int card_limit;          // 所持カードの数
        public int friend_limit;        // フレンズの数

        // スタミナ
        public int stamina_recover_time;    // 自然回復の回復時間
        public int stamina_heal_jewel_num;  // ジュエルで回復する量
        
        //テンション
        public int tension_limit;           // テンション最大値
        /// <summary>
        /// tension_used is the amount spent for each theatre use, out of tension_limit; with a
        /// limit of 100 and a use of 20, five uses empty a full gauge.
        /// </summary>
        public int tension_used;            // シアター画面で使用するときのテンション消費量

        // プレゼント
        public int present_limit;           // 持てるプレゼントの数

        // 所持数が上限を超えた場合
        public int add_card_having_price;
        public int add_card_having_num;
    }

    /// <summary>
    /// ユーザーデータレベルマスタ
    /// </summary>
    public class UserDataLv {
        /// <summary>
        /// One row per player level; exp is the requirement for that level, and collection_tree_flg
        /// is an int flag with the same name as the one in CharacterLovely.
        /// </summary>
        public int lv;      // プレイヤーレベル
        public int exp;     // 必要経験値

        public int stamina_max;             // スタミナ上限
        public int friend_max;              // フレンズ上限
        public int card_max;                // 所持カード上限
        public int spectator_max;
        public int emotional_max;
        public int collection_tree_flg;     // 図鑑ツリー表示フラグ
    }

    /// <summary>
    /// パフォーマンスマスタ
    /// </summary>
    public class PerformMst: MasterBase.ActiveTime {

        /// <summary>
        /// Performance row; its fields fall into the song (group id, title, asset), play settings
        /// (level, attribute, cost, damages, note_max), story slots, reward manager ids and unlock
        /// conditions.
        /// </summary>
        public int perform_publicly_mst_id;         //パフォーマンスマスタID
        public int type;                //種別ID

        //グループ
        public int perform_publicly_musical_group_mst_id;          //パフォーマンス楽曲グループマスタID

        public string title;                          //曲名
        public string unityasset;                 //楽曲ファイル名
        public string flavor_text;                   //フレーバーテキスト
        public int rank;                            //ランク
        public int segment;                         //セグメント

        public int level;                            //楽曲レベル
        public int attribute;                        //属性
        public int cost;                             //消費コスト
        public int bad_damage_value;                 //Badダメージ値
        public int boo_damage_value;                 //Booダメージ値
        public int note_max;                         //ノート規定数

        //ストーリー
        public int story_type_1;
        public int story_mst_id_1;
        //ストーリー
        public int story_type_2;
        public int story_mst_id_2;
        //ストーリー
        public int story_type_3;
        public int story_mst_id_3;

        /// <summary>
        /// Each reward_*_manager_mst_id is a separate id for one kind of result, such as rank,
        /// combo, full combo or clear, so a performance can point at a different reward set for
        /// each.
        /// </summary>
        public int reward_default_dropitem_mst_id;
        public int reward_rank_manager_mst_id;       //ランク報酬マネージャーマスタID
        public int reward_combo_manager_mst_id;  	//コンボ報酬マネージャーマスタID
        public int reward_mc_manager_mst_id;
        public int reward_full_manager_mst_id;  	//フルコンボ報酬マネージャーマスタID
        public int reward_clear_manager_mst_id;     //パフォーマンスクリア報酬マネージャーマスタID

        public int origin_terms_type;
        public int origin_terms_value;
        public int sub_terms_mst_id;
        public int main_terms_mst_id;
        /// <summary>
        /// Only the S and C borders are stored as ints; this record holds no border for any rank
        /// between them.
        /// </summary>
        public int performance_border_s;                    // 評価S出現ポイント
        public int performance_border_c;                    // 評価C出現ポイント
        public int retry_used_jewel_num;                    // やり直し時に消費するジュエルの数
    }

    /// <summary>
    /// パフォーマンスシステムマスタ
    /// </summary>
    public class PerformSystem : MasterBase.System {
        /// <summary>
        /// The appear_* gacha point values are described as appearance ratios, so they have meaning
        /// only relative to one another.
        /// </summary>
        public int other_friend_actor_max;
        public int same_attribute_num;
        public int search_between_level;                //プレイヤーとフレンズのレベル差を考慮する値
        public int appear_friend_gacha_point;                //フレンズからのガチャポイントの出現比率
        public int appear_other_gacha_point;                //ランダムフレンズからのガチャポイントの出現比率
        public int appear_used_gacha_point;                 //すでに使用したガチャポイントの出現比率
        public int appear_used_reward_count_max;
        public int default_mc_voice_id;                //MC時のキャラクター台詞
    }

    /// <summary>
    /// パフォーマンス楽曲グループマスタ
    /// </summary>
    public class PerformMusicalGroup {

        /// <summary>
        /// PerformMst.perform_publicly_musical_group_mst_id and PerformPubliclyMcCard.group_mst_id
        /// hold this group id, so every performance row for one song shares this record.
        /// </summary>
        public int group_mst_id;                    //楽曲グループID
        public string name;              //グループ名
        public string rome_name;         // 英語圏グループ名
        public string writer;            //作詞
        public string composer;              //作曲
        public int series_mst_id;     // シリーズID
        public string flavor_text;              //フレーバーテキスト
        public string commentary_text;        // コメンタリーテキスト
        public string vocalist;              //ボーカリスト
        public int index_priority;              //楽曲の優先度
        public string jacket_image;              //Jacket画像
        public string bg_image;              //BG画像
    }

    /// <summary>
    /// パフォーマンスシリーズボーナスマスタ
    /// </summary>
    public class PerformSeriesBonus : MasterBase.ActiveTime {
        /// <summary>
        /// A bonus keyed by card rarity and awake state; it inherits MasterBase.ActiveTime, and its
        /// bonus is an int rather than a float multiplier.
        /// </summary>
        public int rariry;
        public int awake;
        public int bonus;
    }

    /// <summary>
    /// パフォーマンスMCカードマスタ
    /// </summary>
    public class PerformPubliclyMcCard {
        /// <summary>
        /// Pairs a song group with a card and the voice id used for MC;
        /// PerformSystem.default_mc_voice_id is a separate int setting for the same kind of voice.
        /// </summary>
        public int group_mst_id;
        public int card_mst_id;
        public int mc_voice_id;
    }

    /// <summary>
    /// パフォーマンス衣装ボーナスマスタ
    /// </summary>
    public class PerformDressBonus {
        /// <summary>
        /// Both fields are ints and there is no separate key field, so rows are told apart only by
        /// num.
        /// </summary>
        public int num;
        public int bonus;
    }

    /// <summary>
    /// ストーリーシステムマスタ
    /// </summary>
    public class StorySystem : MasterBase.System {
        public int chapter_limit;
    }

    /// <summary>
    /// メインストーリーマスタ
    /// </summary>
    public class StoryMain : MasterBase.DramaMst {
        /// <summary>
        /// StoryMain, StoryNewbie, StoryMember, StoryLovely and StoryEvent all derive from
        /// MasterBase.DramaMst, and each adds only the ids that tie a story to its chapter,
        /// character, card group or event.
        /// </summary>
        public int chapter_mst_id;
    }

    /// <summary>
    /// 新人先輩ストーリーマスタ
    /// </summary>
    public class StoryNewbie : MasterBase.DramaMst {
        /// <summary>
        /// CardMst.story_newbie_mst_id refers to rows of this class, and
        /// CardMst.story_member_mst_id refers to rows of StoryMember.
        /// </summary>
        public int character_mst_id;                // 先輩キャラクターのマスターID
    }

    /// <summary>
    /// メンバー間ストーリーマスタ
    /// </summary>
    public class StoryMember : MasterBase.DramaMst {
        public int character_mst_id;               //キャラクターのマスターID
        public int card_group_mst_id;                //カードグループマスタID
    }

    /// <summary>
    /// キャラクターストーリーマスタ
    /// </summary>
    public class StoryLovely : MasterBase.DramaMst {
        public int character_mst_id;               //キャラクターのマスターID
    }

    /// <summary>
    /// 贈り物イベント ストーリーマスタ
    /// </summary>
    public class StoryBackstage : MasterBase.StoryMst {
        /// <summary>
        /// A row applies to one present and one character across a lovely level band from
        /// lovely_lv_min to lovely_lv_max, with percent as an int chance; unlike the other story
        /// classes it derives from MasterBase.StoryMst, not DramaMst.
        /// </summary>
        public int backstage_present_mst_id ;       // 贈り物のマスタID
        public int character_mst_id ;               // アイドルのマスタID
        public int lovely_lv_min;                   // 対象となる発生想い出レベルの下限
        public int lovely_lv_max;                   // 対象となる発生想い出レベルの上限
        public int percent;                          // 排出確率
    }

    public class StoryEvent :MasterBase.DramaMst{
        public int event_mst_id;
    }

    /// <summary>
    /// ストーリークリア報酬マスタ
    /// </summary>
    public class StoryClearReward {
        /// <summary>
        /// One reward per row: asset_type gives the kind, asset_id which one and asset_num how
        /// many, the same three-part shape as the asset fields of GachaGaiaCard.
        /// </summary>
        public int story_clear_reward_mst_id;                   //ストーリークリア報酬マスタID
        public int asset_type;                  //報酬種別
        public int asset_id;                   //id
        public int asset_num;               //報酬数量
    }

    /// <summary>
    /// スキル条件継続条件マスタ
    /// </summary>
    public class SkillContinueTerms :MasterBase.SkillParamMst{
    }

    /// <summary>
    /// スキル条件発生条件マスタ
    /// </summary>
    public class SkillProcTerms :MasterBase.SkillParamMst{
    }
    /// <summary>
    /// スキル対象
    /// </summary>
    public class SkillTargetTerms :MasterBase.SkillParamMst{
    }

    /// <summary>
    /// キャラクター想い出マスタ
    /// </summary>
    public class CharacterLovely{
        /// <summary>
        /// Keyed by character and level; exp is the amount needed for the next level, and
        /// story_mst_id and terms_mst_id tie a story and its condition to that level.
        /// </summary>
        public int character_mst_id;                 //キャラクターマスタID
        public int level;             //レベル
        public int exp;              //次のレベルに必要な経験値
        public int story_mst_id;                 //ストーリーマスタID
        public int terms_mst_id;                 //出現条件ID
        public int collection_tree_flg;          //図鑑ツリー表示フラグ
    }

    /// <summary>
    /// Settings for one file named by path; bind_on_stage defaults to false unless it is set, and
    /// download_stage and priority are bare ints.
    /// </summary>
    public class CpkVersion : MasterBase.System {
        public string cpk_file_name; //パスとファイル名
        public int download_stage; // ダウンロードタイミング
        public bool bind_on_stage; // バンドルするかどうか
        public int priority; // 優先度
    }

    #region Event

    /// <summary>
    /// イベント管理マスタ
    /// </summary>
    public class EventManager : MasterBase.System {
        /// <summary>
        /// According to its comment, config_type names which config table config_mst_id is read
        /// from, so the same id number can point at different rows for different types.
        /// </summary>
        public int config_type;                //各イベントのシステムマスタ種別
        public int config_mst_id;
        public int index;
        public string title;              //項目タイトルバナー画像
        public string img;              //項目CM画像
        public string text;       //項目詳細説明テキスト
        /// <summary>
        /// special_item_magni is an int, so this multiplier can take whole numbers only, unlike the
        /// decimal multipliers of the config masters.
        /// </summary>
        public int special_item_num;
        public int special_item_magni;
    }

    /// <summary>
    /// イベントポイント報酬ドロップマスタ
    /// </summary>
    public class EventPointRewardDrop : MasterBase.System {
        /// <summary>
        /// A point tier: each row ties a manager id and index to the threshold point_range and to
        /// the id of an EventPointRewardItem.
        /// </summary>
        public int manager_mst_id;      //イベント管理マスタID
        public int index;
        public int point_range;        //しきい値
        public int reward_item_mst_id;        //報酬アイテムマスタID
    }

    /// <summary>
    /// イベントポイント報酬アイテムマスタ
    /// </summary>
    public class EventPointRewardItem : MasterBase.ItemMst {
        public int id;             //アイテムマスタID
        /// <summary>
        /// Returns id unchanged; it is declared without override, so it is reached only through a
        /// reference of this exact type.
        /// </summary>
        public int GetMasterKey() { return id; }
        /// <summary>
        /// Overrides the base property with the constant 5 for every instance of this class.
        /// </summary>
        public override int length { get { return 5; } }
    }

    /// <summary>
    /// イベントランキング報酬幅マスタ
    /// </summary>
    public class EventRankingRewardRange :MasterBase.System{
        /// <summary>
        /// rank_min and rank_max bound a range of places for one ranking_type, and
        /// reward_agree_mst_id holds the id of an EventRankingRewardAgree row.
        /// </summary>
        public int manager_mst_id;         //イベント管理マスタID
        public int ranking_type;           //ランキング種別
        public int index;
        public int rank_min;           //順位下限
        public int rank_max;           //順位上限
        public int reward_item_mst_id;           //アイテムマスタID
        public int reward_agree_mst_id;
    }

    /// <summary>
    /// イベントランキング報酬アイテムマスタ
    /// </summary>
    public class EventRankingRewardItem : MasterBase.ItemMst {
        public int id;                 //アイテムマスタ
        /// <summary>
        /// Same as EventPointRewardItem: the key is id and length is fixed at 5.
        /// </summary>
        public int GetMasterKey() { return id; }
        public override int length { get { return 5; } }
    }

    /// <summary>
    /// ユーザー同意幅マスタ
    /// </summary>
    public class EventRankingRewardAgree : MasterBase.System {
        /// <summary>
        /// Seven fixed slots, read by number through getAgreeMstID.
        /// </summary>
        public int user_agree_mst_id_1;
        public int user_agree_mst_id_2;
        public int user_agree_mst_id_3;
        public int user_agree_mst_id_4;
        public int user_agree_mst_id_5;
        public int user_agree_mst_id_6;
        public int user_agree_mst_id_7;


        /// <summary>
        /// This constant 7 must stay equal to the number of user_agree_mst_id_N fields and to the
        /// switch cases below; adding an eighth field means changing all three.
        /// </summary>
        public int length { get { return 7; } }
        /// <summary>
        /// Maps a slot number starting at 1 to its field: getAgreeMstID(3) returns
        /// user_agree_mst_id_3, while getAgreeMstID(0) or getAgreeMstID(8) logs an error and then
        /// returns 0 from the default case, so callers get 0 rather than an exception.
        /// </summary>
        public int getAgreeMstID(int _idx) {

            // The range check only logs through Debug.LogError and does not return, so control
            // always continues to the switch.
            if (_idx < 1 || _idx > length) {
                Debug.LogError("Error:IndexOutOfBounds");
            }

            switch (_idx) {
                case 1: return user_agree_mst_id_1;
                case 2: return user_agree_mst_id_2;
                case 3: return user_agree_mst_id_3;
                case 4: return user_agree_mst_id_4;
                case 5: return user_agree_mst_id_5;
                case 6: return user_agree_mst_id_6;
                case 7: return user_agree_mst_id_7;
                // Returns 0 for any index outside 1 to 7, which looks the same to the caller as a
                // slot whose stored id is 0.
                default: return 0;
            }
        }
    }

    /// <summary>
    /// イベントストーリーコンフィグマスタ
    /// </summary>
    public class EventStoryConfig : MasterBase.System {

        /// <summary>
        /// Event story settings; the multipliers are decimal, so combining them with float or
        /// double values needs an explicit cast, while int values mix with decimal implicitly.
        /// </summary>
        public string point_name;                    //ポイント名
        public string point_unityasset;                    //ポイントアイコンのアセットパス
        public int point_send_num;                    //ポイントの送付数
        public decimal point_full_magni;
        public decimal point_port_magni;
        /// <summary>
        /// There are separate fields for ranks S to D and for difficulties Easy to Master plus a
        /// special one, so a new rank or difficulty needs a new field.
        /// </summary>
        public decimal point_rank_s_magni;                   //ポイントランク補正
        public decimal point_rank_a_magni;               //ポイントランク補正
        public decimal point_rank_b_magni;                    //ポイントランク補正
        public decimal point_rank_c_magni;                    //ポイントランク補正
        public decimal point_rank_d_magni;                    //ポイントランク補正
        public decimal point_easy_magni;                    //ポイントEasyの補正
        public decimal point_normal_magni;                    //ポイントNormalの補正
        public decimal point_hard_magni;                    //ポイントHardの補正
        public decimal point_export_magni;
        public decimal point_master_magni;                    //ポイントMasterの補正
        public decimal point_special_magni;                    //ポイント特別の補正
        public decimal point_card_magni_limit;
        public decimal score_card_magni_limit;
        /// <summary>
        /// complete_reward_mst_id is only an id, and active_ranking_flg is a bool that defaults to
        /// false.
        /// </summary>
        public int complete_reward_mst_id;                    //全イベント完了報酬マスタ
        public bool active_ranking_flg;                    // ランキングの表示フラグ
    }

    /// <summary>
    /// イベントストーリーコンテンツマスタ
    /// </summary>
    public class EventStoryContents : MasterBase.System {
        /// <summary>
        /// Rows chain through before_contents_mst_id and after_contents_mst_id; config_mst_id
        /// groups them under one EventStoryConfig, and index numbers them within it.
        /// </summary>
        public int config_mst_id;                 //イベントストーリーコンフィグマスタID
        // 通し番号
        public int index;
        // 前提コンテンツID
        public int before_contents_mst_id;
        // 後続コンテンツID
        public int after_contents_mst_id;
        // クリア報酬マスタ
        public int clear_reward_mst_id;
        // クリア解放条件マスタ
        public int clear_unlock_mst_id;
        public int clear_terms_mst_id;                 //クリア条件マスタ
    }

    /// <summary>
    /// イベントストーリークリア報酬マスタ
    /// </summary>
    public class EventStoryClearReward : MasterBase.ItemMst {
        /// <summary>
        /// Uses the same id-as-key and fixed length of 5 as the two other ItemMst subclasses above;
        /// EventStoryContents.clear_reward_mst_id refers to rows of this class.
        /// </summary>
        public int id;                 //イベントストーリークリア報酬マスタID
        public int GetMasterKey() { return id; }
        public override int length { get { return 5; } }
    }

    /// <summary>
    /// イベントストーリークリア解放条件マスタ
    /// </summary>
    public class EventStoryClearUnlock : MasterBase.Terms {
    }

    /// <summary>
    /// イベントストーリークリア条件マスタ
    /// </summary>
    public class EventStoryClearTerms : MasterBase.Terms {
    }

    /// <summary>
    /// バトル系設定マスタ
    /// </summary>
    public class EventBattleConfig : MasterBase.System {
        /// <summary>
        /// Battle event settings in two parallel groups, point_ and item_, each with a name, an
        /// asset path, a send amount and decimal multipliers; the ranking multipliers 1 to 4 exist
        /// only in the point group.
        /// </summary>
        public string point_name;                    // イベントポイント名称
        public string point_unityasset;                    // ポイントアイコンのアセットパス
        public int point_send_num;                    // 1度に送る量
        public decimal point_rank_s_magni;                    // ランクS補正
        public decimal point_rank_a_magni;                    // ランクA補正
        public decimal point_rank_b_magni;                    // ランクB補正
        public decimal point_rank_c_magni;                    // ランクC補正
        public decimal point_rank_d_magni;                    // ランクD補正
        public decimal point_ranking_1_magni;                //ランキング報酬1の補正
        public decimal point_ranking_2_magni;                //ランキング報酬2の補正
        public decimal point_ranking_3_magni;                //ランキング報酬3の補正
        public decimal point_ranking_4_magni;                //ランキング報酬4の補正
        public decimal point_easy_magni;
        public decimal point_normal_magni;
        public decimal point_hard_magni;
        public decimal point_expert_magni;
        public decimal point_master_magni;
        public decimal point_card_magni_limit;
        public string item_name;                    // イベントアイテム名
        public string item_unityasset;                    // アイテムアイコンのアセットパス
        public int item_send_num;                    // 1度に送る量
        public decimal item_full_magni;                    // コンボ補正
        public decimal item_port_magni;                    // ポート補正
        public decimal item_easy_magni;                    // easy補正
        public decimal item_normal_magni;                    // normal補正
        public decimal item_hard_magni;                    // hard補正
        public decimal item_expert_magni;                    // expert補正
        public decimal item_master_magni;                    // master補正
        public decimal item_card_magni_limit;
        public decimal score_card_magni_limit;
        public string random_jacket_unityasset;
        /// <summary>
        /// The four active_*_flg bools default to false, so a row that omits one of them leaves it
        /// false.
        /// </summary>
        public bool active_user_ranking_flg;
        public bool active_char_ranking_flg;
        public bool active_char_percent_flg;
        public bool active_musical_random_flg;
    }

    /// <summary>
    /// イベントポイント倍加管理マスタ
    /// </summary>
    public class EventPointBoostManager : MasterBase.System {
        /// <summary>
        /// point and ticket are float changes, limit is an int cap on uses and minutes is the boost
        /// length; start_date and end_date are strings, so any time check has to parse them first.
        /// </summary>
        public int event_manager_mst_id;                 //イベント管理マスタID
        public int boost_group_mst_id;
        public float point;                //ポイント変動値
        public float ticket;                //チケット変動値
        public int limit;                //使用最大上限
        public int minutes;                //倍加時間（分）
        public string start_date;                //開始日時
        public string end_date;                //終了日時
        public bool active_flg;                //有効フラグ
    }
    /// <summary>
    /// イベントポイント倍加コンテンツマスタ
    /// </summary>
    public class EventPointBoostContents {
        public EventPointBoostContents() { }
    }

    /// <summary>
    /// イベントポイント倍加グループマスタ
    /// </summary>
    public class EventPointBoostGroup {
        public EventPointBoostGroup() { }
    }

    /// <summary>
    /// A per-card event effect whose score, point and ticket multipliers are float, unlike the
    /// decimal multipliers of the config masters, and whose start_date and end_date are strings
    /// like those in EventPointBoostManager.
    /// </summary>
    public class EventSpecialEffectCard : MasterBase.System {
        public int manager_mst_id;                //イベント管理マスタID
        public int card_mst_id;                //カードマスタのカードID
        public float score_magni;                //スコア補正
        public float point_magni;                //ポイント補正
        public float ticket_magni;                //チケット補正
        public string start_date;                //開始日時
        public string end_date;                   //終了日時
        public bool show_gacha_flg;
        public bool active_flg;                //有効フラグ
    }
    #endregion

    /// <summary>
    /// ユーザー同意
    /// </summary>
    public class UserAgree:MasterBase.System {
        /// <summary>
        /// Ties an agreement entry to a character name, character id and rarity; the seven slots of
        /// EventRankingRewardAgree are named after user agree ids.
        /// </summary>
        public string name;                //キャラクター名
        public int character_mst_id;                //キャラクターマスタID
        public int rarity;                //レアリティ
    }

    /// <summary>
    /// アセットマスタ
    /// </summary>
    public class AssetMst {
        /// <summary>
        /// max_count is a per-asset cap and value an int effect amount, and list_used_flg is a bool
        /// that defaults to false.
        /// </summary>
        public int asset_id;                //アイテムを識別するID
        public int type;               //種別
        public int count_group;                //カウントグループ
        public string name;                    //名前
        public string internal_name;             //内部名
        public string description;                //説明
        public string image;           //画像
        public int value;                 //アイテムを使った場合の効果値
        public int max_count;                   //最大所持数
        public string unit;                  //単位
        public int priority;                //表示優先度
        public bool list_used_flg;                //リスト表示切替フラグ
    }

    /// <summary>
    /// 図鑑ツリーマスタ
    /// </summary>
    public class CollectionTreeMst {
        // ツリー管理ID
        public long collection_tree_mst_id;
        // ツリー配置位置
        public int tree_index;
        // 上の線に接続するか
        public int line_child_up;
        // 右の線に接続するか
        public int line_child_right;
        // 下の線に接続するか
        public int line_child_down;
        // 上の線に接続するか
        public int line_parent_up;
        // 左の線に接続するか
        public int line_parent_left;
        // 下に線に接続するか
        public int line_parent_down;
        // 上に接続するか
        public int parent_up;
        // 左に接続するか
        public int parent_left;
        // 下に接続するか
        public int parent_down;
        // 中に入っているグループのID
        public int group_id;
        // 中に入っているグループのID中のインデックス
        public int group_id_index;
        // サムネイルが何を表示するか
        public int disp_type;
        // 開放するかどうか
        public int main_lock_type;
        // 開放状態に必要な値
        public int main_lock_value;
        // 開放するのに必要なドラマ
        public int drama_lock_type;
        // キャラクターID
        public int drama_lock_charactor_id;
        // 開放に必要なドラマの数
        public int drama_lock_num;
        // 開放条件のアイテム種別 1
        public int key_lock_type_id_1;
        // 開放条件のアイテムID 1
        public int key_lock_id_1;
        // 開放条件のアイテムの数 1
        public int key_lock_num_1;
        // 開放条件のアイテム種別 2
        public int key_lock_type_id_2;
        // 開放条件のアイテムID 2
        public int key_lock_id_2;
        // 開放条件のアイテムの数 2
        public int key_lock_num_2;
        // 開放条件のアイテム種別 3
        public int key_lock_type_id_3;
        // 開放条件のアイテムID 3
        public int key_lock_id_3;
        // 開放条件のアイテムの数 3
        public int key_lock_num_3;
        // 図鑑ツリーアセットマスタID
        public int collection_asset_mst_id;
    }

    /// <summary>
    /// Text and thumbnail for a collection tree node; CollectionTreeMst.collection_asset_mst_id is
    /// an int while this id is a long, so comparing the two widens the int implicitly.
    /// </summary>
    public class CollectionTreeAssetMst {
        // アセットマスタの管理ID
        public long collection_asset_mst_id;
        // どこに表示するかを決める物
        public int type;
        // タイトル
        public string title;
        // タイトル下部
        public string contents1;
        // タイトル下部２
        public string contents2;
        // サムネイル
        public string asset_name;
        // 説明テキスト
        public string explain;

        /// <summary>
        /// Leaves every field at its default value, 0 or null.
        /// </summary>
        public CollectionTreeAssetMst() { }
        /// <summary>
        /// Copies each of the seven fields from src; strings are shared by reference, and because
        /// .NET strings cannot be changed in place, later assignments to one object never show in
        /// the other, while a null src throws NullReferenceException on the first read; any field
        /// added to the class must also be copied here, or copies keep its default.
        /// </summary>
        public CollectionTreeAssetMst( CollectionTreeAssetMst src ) {
            this.collection_asset_mst_id = src.collection_asset_mst_id;
            this.type = src.type;
            this.title = src.title;
            this.contents1 = src.contents1;
            this.contents2 = src.contents2;
            this.asset_name = src.asset_name;
            this.explain = src.explain;
        }
    }
    /// <summary>
    /// One line of script text for a schedule, ordered by index within sd_commercial_schedule_id.
    /// </summary>
    public class CommonSdCommercialScriptMst {
        public long id;
        public long sd_commercial_schedule_id;
        public int index;
        public string text;

        public CommonSdCommercialScriptMst() { }
        /// <summary>
        /// Same field-by-field copy as in CollectionTreeAssetMst, over four fields; a null src
        /// throws on the first read, and any new field has to be added here as well.
        /// </summary>
        public CommonSdCommercialScriptMst( CommonSdCommercialScriptMst src ) {
            this.id = src.id;
            this.sd_commercial_schedule_id = src.sd_commercial_schedule_id;
            this.index = src.index;
            this.text = src.text;
        }
    }
    /// <summary>
    /// sns関連
    /// </summary>
    public class SnsCommentMst : MasterBase.System {
        /// <summary>
        /// One comment per scene id with a shared text and separate iOS and Android texts; choosing
        /// between them is left to the code that reads the row.
        /// </summary>
        public int scene_id;
        public string common_text;
        public string ios_text;
        public string android_text;
    }
}

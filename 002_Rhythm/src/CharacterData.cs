/*
 * Holds one character's profile, affection values and theatre talk lines, and builds its image
 * file names from the id. ID gives the seven main characters values 1 to 7 under two sets of
 * names. Id2Name resolves a name through the UserStatus character list with a placeholder
 * fallback.
 */
using System.Collections.Generic;
public class CharacterData
{
    public enum ID : int
    {
        NONE,

        MAIN_0 = 1,   // ひびき
        MAIN_1,       // いおり
        MAIN_2,       // そうせい
        MAIN_3,       // ひなた
        MAIN_4,       // 巧朗
        MAIN_5,       // 安音
        MAIN_6,       // スバル

        /// <summary>
        /// MAX follows MAIN_6 and so equals 8, one past the last main id.
        /// </summary>
        MAX,

        /// <summary>
        /// Set explicitly to 7, the number of main characters, since MAX is 8.
        /// </summary>
        NUM = 7,

        HIBIKI = 1,
        IORI = 2,
        SOUSEI = 3,
        HINATA = 4,
        TAKURO = 5,
        AMANE = 6,
        SUBARU = 7,
        DUMMY = NONE,
    }

    public int characterId;
    public string name;
    public string flavorText;
    public string illustratorName;
    public string cvName;
    public int lovelyExp;
    public int lovelyExpMax;  // NEXT表示用
    public int lovelyExpTotal;
    public int lovelyLvNum;
    public int lovelyLvMax;   // sample用
    public int presentNum;
    public int eventPoint;
    public int eventRank;
    public List<TheatreTalkInfo> theatreTalk;

    public class TheatreTalkInfo
    {
        public string talkText;
        public string voice;
        public int faceType;
    }

    public CharacterData()
    {

    }

    /// <summary>
    /// lovelyExpMax, lovelyExpTotal, presentNum, eventPoint and eventRank are not set here and keep
    /// 0; theatreTalk is stored by reference.
    /// </summary>
    public CharacterData(int characterId_, string name_, string flavorText_, string illustratorName_, string cvName_, int lovelyExp_, int lovelyLvNum_, int lovelyLvMax_, List<TheatreTalkInfo> theatreTalk_)
    {
        this.characterId = characterId_;
        this.name = name_;
        this.flavorText = flavorText_;
        this.illustratorName = illustratorName_;
        this.cvName = cvName_;
        this.lovelyExp = lovelyExp_;
        this.lovelyLvNum = lovelyLvNum_;
        this.lovelyLvMax = lovelyLvMax_; // sample用のダミー値
        this.theatreTalk = theatreTalk_;
    }

    /// <summary>
    /// キャラアイコン小の画像ファイル名を取得
    /// </summary>
    public string fileIconS
    {
        get
        {
            // A literal 0 precedes the id, so id 3 gives pchara_s_03; a two-digit id also gets it,
            // so 12 gives pchara_s_012.
            return "pchara_s_0" + characterId;
        }
    }

    /// <summary>
    /// キャラ名画像ファイル名を取得
    /// </summary>
    public string fileRhythmNameIcon
    {
        get
        {
            // Same 0-padding rule as fileIconS.
            return "pchara_name_0" + characterId;
        }
    }

    /// <summary>
    /// IDから名前を取得
    /// </summary>
    public static string Id2Name(int id)
    {
        // Falls back to the placeholder name when the list is null or has no entry with this id.
        if (Singleton<UserStatus>.GetInstance().characterList != null)
        {
            CharacterData c = Singleton<UserStatus>.GetInstance().characterList.Find(item => item.characterId == id);
            if (c != null)
            {
                return Singleton<UserStatus>.GetInstance().characterList.Find(item => item.characterId == id).name;
            }
        }
        return "？？？？";
    }
}

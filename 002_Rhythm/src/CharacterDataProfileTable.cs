using UnityEngine;

/// <summary>
/// キャラクターデータプロフィールテーブル
/// </summary>
public class CharacterDataProfileTable : Singleton<CharacterDataProfileTable> {

	/// <summary>
	/// Entries are ordered by character ID starting at 1, so entry N-1 belongs to ID N; appending
	/// or reordering changes which character every ID resolves to.
	/// </summary>
	private static CharacterDataMainProfile[] CharacterDataMainProfileTable = new CharacterDataMainProfile[]
	{
		new CharacterDataMainProfile(
			"逢坂 良太", //cv
			"朝日奈 響也", //名前
			"ASAHINA KYOYA", //フリガナ
			"７月３０日", //誕生日
			"獅子座", //星座
			BLOOD_TYPE.B, //血液型
			"神奈川縣", //出身地
			177, //身長
			65, //体重
			"音樂劇／蛋包飯／冰紅茶／星星", //好き
			"魚／怪食物", //キライ
			"夢色劇團的團長。是劇團創立者・朝日奈真的兒子。\n從小就很喜歡音樂劇，高中時正式出道。\n數年前因交通事故失去雙親後，便成為劇團團長。\n同時也進行各式演出。", //履歴書
			"Kyoya Asahina", //ローマ字系の名前
			new Color32(253, 0, 102, 255), //メインカラー
			new Color32(243, 77, 128, 255), //サブカラー.
			new Color32(243, 77, 128, 255), //ミュージカル再生デフォルトカラー
			"夢色劇團的團長。因雙親過世而繼承了劇團。\n同時也以演員身分活躍於影視業界，是音樂劇界的王子。", //チュートリアル用履歴書.
			"select_chara_00"
		),
		new CharacterDataMainProfile(
			"花江 夏樹", //cv
			"藤村 伊織", //名前
			"FUJIMURA IORI", //フリガナ
			"５月１５日", //誕生日
			"金牛座", //星座
			BLOOD_TYPE.A, //血液型
			"東京都", //出身地
			174, //身長
			62, //体重
			"綠茶／日式料理／零食／鯨頭鸛", //好き
			"青椒／紅蘿蔔", //キライ
			"是歌舞伎界名門子弟。因對歌舞伎及老家心生厭惡而離家。\n一頭栽入音樂劇的世界。\n凡事總是埋頭努力，個性實事求是。在劇團中\n活用以前歌舞伎的經驗，會指導其他人演技及動作表現。", //履歴書
			"Iori Fujimura", //ローマ字系の名前
			new Color32(0, 30, 253, 255), //メインカラー
			new Color32(66, 168, 255, 255), //サブカラー
			new Color32(44, 137, 255, 255), //ミュージカル再生デフォルトカラー
			"逃離歌舞伎界的名門子弟。\n個性冷峻，話很少，凡事都很努力。將響也視為競爭對手。", //チュートリアル用履歴書.
			"select_chara_01"
		),
		new CharacterDataMainProfile(
			"豊永 利行", //cv
			"橘 蒼星", //名前
			"TACHIBANA SOSEI", //フリガナ
			"１月７日", //誕生日
			"摩羯座", //星座
			BLOOD_TYPE.AB, //血液型
			"京都府", //出身地
			176, //身長
			64, //体重
			"黑咖啡／醃漬物／歴史相關的東西／電影", //好き
			"甜食／海鮮類零食", //キライ
			"響也的兒時玩伴兼摯友。\n小學時被響也硬拉去參加歌唱練習，\n從此便和響也一起踏上音樂劇演員之路。\n同時負責劇團的經營管理與演藝事務處理。", //履歴書
			"Sousei Tachibana", //ローマ字系の名前
			new Color32(0, 173, 237, 255), //メインカラー
			new Color32(50, 204, 214, 255), //サブカラー
			new Color32(50, 204, 214, 255), //ミュージカル再生デフォルトカラー
			"響也的兒時玩伴，溫柔理智、可統整劇團的角色。\n是演員，也是劇團的經營管理者。", //チュートリアル用履歴書.
			"select_chara_02"
		),
		new CharacterDataMainProfile(
			"上村 祐翔", //cv
			"櫻木 陽向", //名前
			"SAKURAGI HINATA", //フリガナ
			"３月１９日", //誕生日
			"雙魚座", //星座
			BLOOD_TYPE.B, //血液型
			"宮城縣", //出身地
			164, //身長
			55, //体重
			"辛辣的食物／小吃／繪畫／世界遺產", //好き
			"甜食／美乃滋／牛奶／兒童餐", //キライ
			"從小與演藝事務所簽約，\n以天才童星之姿出沒於電視劇、廣告。\n因想要離開電視圈及證明自己的演技，\n從而轉向音樂劇界發展。\n在劇團負責服裝設計。", //履歴書
			"Hinata Sakuragi", //ローマ字系の名前
			new Color32(253, 253, 0, 255), //メインカラー
			new Color32(239, 200, 19, 255), //サブカラー
			new Color32(233, 180, 12, 255), //ミュージカル再生デフォルトカラー
			"兼備天真爛漫與成熟特質的原天才童星。\n一度席捲電視圈後，轉朝音樂劇進行演藝活動。", //チュートリアル用履歴書.
			"select_chara_03"
		),
		new CharacterDataMainProfile(
			"林 勇", //cv
			"新堂 海斗", //名前
			"SHINDO KAITO", //フリガナ
			"１０月３０日", //誕生日
			"天蠍座", //星座
			BLOOD_TYPE.B, //血液型
			"福岡縣", //出身地
			179, //身長
			68, //体重
			"甜食／漢堡／倉鼠", //好き
			"辛辣的食物／苦味的食物／酸味的食物／陰暗的地方", //キライ
			"原超人氣搖滾樂團的主唱。從小就很會彈鋼琴，\n不只演奏很完美，也在作曲上發揮著才能，\n一直被視為神童。\n曾與響也父親有過一段緣分，才突然解散樂團加入劇團。\n在劇團負責作曲與歌曲指導。", //履歴書
			"Kaito Shindo", //ローマ字系の名前
			new Color32(253, 102, 0, 255), //メインカラー
			new Color32(244, 161, 15, 255), //サブカラー
			new Color32(244, 161, 15, 255), //ミュージカル再生デフォルトカラー
			"想要的東西沒有弄不到手的、原超人氣搖滾樂團的主唱。\n與響也的父親有過一段緣分，才解散樂團並加入劇團。", //チュートリアル用履歴書.
			"select_chara_04"
		),
		new CharacterDataMainProfile(
			"小野 友樹", //cv
			"雨宮 仁", //名前
			"AMAMIYA JIN", //フリガナ
			"６月２１日", //誕生日
			"雙子座", //星座
			BLOOD_TYPE.O, //血液型
			"北海道", //出身地
			181, //身長
			69, //体重
			"旅行／調酒／料理／爬蟲類", //好き
			"蜘蛛／黏稠類的食物（納豆・秋葵）", //キライ
			"曾活躍於紐約百老匯的舞者。\n剛出道時曾拜響也父親為師，得知其過世的消息後回國，\n並加入劇團。對響也與蒼星來說像哥哥一樣，\n總是在背後支持著大家。在劇團負責編舞。", //履歴書
			"Jin Amamiya", //ローマ字系の名前
			new Color32(112, 48, 160, 255), //メインカラー
			new Color32(183, 86, 194, 255), //サブカラー
			new Color32(183, 86, 194, 255), //ミュージカル再生デフォルトカラー
			"在百老匯展現鋒芒後回國加入劇團的舞者。\n個性成熟，身分像是大家的哥哥，但與人相處時似乎總有所保留。", //チュートリアル用履歴書.
			"select_chara_05"
		),
		new CharacterDataMainProfile(
			"畠中 祐", //cv
			"城崎 昴", //名前
			"JYOGASAKI SUBARU", //フリガナ
			"１１月２３日", //誕生日
			"射手座", //星座
			BLOOD_TYPE.O, //血液型
			"靜岡縣", //出身地
			183, //身長
			70, //体重
			"足球／肉料理／拉麵／遊戲／小孩", //好き
			"高級料理（無法分辨太過纖細的味道）", //キライ
			"原以職業足球選手為目標，卻因受傷而放棄夢想。\n某天觀賞夢色劇團的演出後，\n發現從歌舞伎轉向舞台劇發展的伊織後，\n便追隨他入團。\n在劇團負責指導各種活用身體能力的動作。", //履歴書
			"Subaru Jogasaki", //ローマ字系の名前
			new Color32(36, 255, 0, 255), //メインカラー
			new Color32(110, 196, 35, 255), //サブカラー
			new Color32(86, 179, 25, 255), //ミュージカル再生デフォルトカラー
			"曾夢想成為足球選手的運動員。\n因憧憬伊織而入團。個性陽光純真、很會帶動氣氛。", //チュートリアル用履歴書.
			"select_chara_06"
		),
	};

	/// <summary>
	/// メインプロフィール取得
	/// </summary>
	/// <returns>メインプロフィール</returns>
	public CharacterDataMainProfile GetMainProfile(CharacterData.ID id_) {
		// Valid IDs are 1 to 7, matching the seven table entries; 0 and anything from 8 up log an
		// error and get an empty profile instead of throwing.
		if((int)id_ == 0 || (int)id_ >= 8) {
			Debug.LogError("Error : unknown character id.");
			// Callers get an all-default profile here, with null strings and zero sizes, so they
			// must tolerate null text rather than expect an exception.
			return new CharacterDataMainProfile();
		}
		// IDs are 1-based while the array is 0-based, e.g. ID 3 reads index 2. A negative ID
		// passes the check above and throws IndexOutOfRangeException here.
		return CharacterDataMainProfileTable[(int)id_ - 1];
	}

	/// <summary>
	/// NONE is 0, so a profile built with the parameterless constructor reports NONE and
	/// BloodTypeString shows the unknown label.
	/// </summary>
	public enum BLOOD_TYPE
	{
		NONE,
		A,
		B,
		AB,
		O,
	}

	/// <summary>
	/// キャラクターデータ-メインプロフィール
	/// </summary>
	public class CharacterDataMainProfile
	{
		public string cv;
		public string name;
		public string furigana;
		public string birthday;
		public string constellation;
		public BLOOD_TYPE bloodtype;
		public string hometown;
		public int height;
		public int weight;
		public string favorite;
		public string hate;
		public string history;
		public string rome_name;
		public Color32 main_color;
		public Color32 sub_color;
		public Color32 musical_base_color;
		public string tutorialHistory;
        public string assetName;
		/// <summary>
		/// Leaves every field at its default; GetMainProfile returns this as the fallback for an
		/// unknown ID.
		/// </summary>
		public CharacterDataMainProfile() { }
		
		/// <summary>
		/// Arguments are positional and several neighbours share a type (the three colors, the many
		/// strings), so swapping two of them still compiles; keep the order in step with the table
		/// entries.
		/// </summary>
		public CharacterDataMainProfile(
				string cv_,
				string _name,		
				string furigana_ ,
				string birthday_ ,
				string constellation_ ,
				BLOOD_TYPE bloodtype_ ,
				string hometown_  ,
				int height_  ,
				int weight_ ,
				string favorite_ ,
				string hate_,
				string history_,
				string _rome_name, //ローマ字系の名前
				Color32 _main_color, //メインカラー
				Color32 _sub_color, //サブカラー
				Color32 _musical_base_color, //ミュージカル再生デフォルトカラー,
				string tutorialHistory_, //チュートリアル用履歴書,
                string assetName_
			)
		{
			cv = cv_;
			name = _name;
			furigana = furigana_;
			birthday = birthday_;
			constellation = constellation_;
			bloodtype = bloodtype_;
			hometown = hometown_;
			height = height_;
			weight = weight_;
			favorite = favorite_;
			hate = hate_;
			history = history_;
			rome_name = _rome_name;
			main_color = _main_color;
			sub_color = _sub_color;
			musical_base_color = _musical_base_color;
			tutorialHistory =  tutorialHistory_;
            assetName = assetName_;
		}

		/// <summary>
		/// Any value other than A, B, AB or O, NONE included, falls through to the unknown label.
		/// </summary>
		public string BloodTypeString {
			get {
				switch(this.bloodtype) {
					case BLOOD_TYPE.A:
						return "Ａ型";
					case BLOOD_TYPE.B:
						return "Ｂ型";
					case BLOOD_TYPE.AB:
						return "ＡＢ型";
					case BLOOD_TYPE.O:
						return "Ｏ型";
					default:
						break;
				}
				return "不明";
			}
		}

		public string HeightString {
			get {
				// Plain concatenation with no formatting, e.g. 177 gives "177cm"; a default
				// profile gives "0cm".
				return this.height + "cm";
			}
		}
		public string WeightString {
			get {
				return this.weight + "kg";
			}
		}
	}
}

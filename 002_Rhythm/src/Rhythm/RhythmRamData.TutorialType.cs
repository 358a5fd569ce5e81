namespace Rhythm
{
	public partial class RhythmRamData
	{
		/// <summary>
		/// tutorialType の値。音楽劇画面と演奏画面とで同じ値を別の名前で呼んでいる。
		/// </summary>
		public enum TutorialType
		{
			// 通常プレイ
			NOT_TUTORIAL	= 0,

			// 初回のリズムチュートリアル（MAIN002）
			NORMAL_TUTO		= 1,
			FIRST			= NORMAL_TUTO,

			// 音楽劇一覧からの初公演（MAIN006）
			FIRST_TIME		= 2,
			REVIEW			= FIRST_TIME,

			// 初めての音楽劇（MAIN009）
			FIRST_MUSICAL	= 3,

			// 練習のやり直し：演奏画面で NORMAL_TUTO の再プレイになる
			AGAIN			= 4,
			HOLD			= AGAIN,
		}
	}
}

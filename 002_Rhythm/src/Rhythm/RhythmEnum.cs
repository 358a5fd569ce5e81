
/*
 * Chip result states (tap, hold, slide, with CRS_MAX as the count) and reward acquisition status.
 */
namespace Rhythm
{
	public enum ChipResultState
	{
		CRS_POLLING = 0,	// 初期値
		CRS_FINISH,			// タップ
		CRS_HOLD,			// ホールド
		CRS_SLIDE,			// スライド
		CRS_MAX,
	}
	
	public enum RewardGetType
	{
		RT_NOT = 0,
		RT_NEW = 1,
		RT_ALREADY = 2,
	}
}

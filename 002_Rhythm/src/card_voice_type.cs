/// <summary>
/// Voice ids of a card's lines; each set starts at its _MIN id.
/// </summary>
public enum card_voice_type
{
	CARD_MERG_MAIN_600_MIN = 600,	// 特訓成功
	CARD_MERG_MAIN_700_MIN = 700,	// 特訓
}

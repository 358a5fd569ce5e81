namespace Rhythm
{
	/// <summary>
	/// The three chips (and gauges) of a rhythm panel: two normal ones and the skill one, whose
	/// gauge is FrontLayer/Gage2. Each chip watches the next one in this order, round the ring.
	/// </summary>
	public enum RhythmPanelIndex
	{
		CARD_FLAT = 0,
		CARD_UP = 1,
		SKILL = 2,
	}
}

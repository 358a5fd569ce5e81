// Rhythm play: how a tap's lag becomes a judgement (EASY and NORMAL judge with the wider Sub windows), which
// config key each judgement's timing ratio and life change come from, the combo brackets, when a break note breaks,
// and where a slide note ends.
using Rhythm;
using Xunit;
using R = MusicalData.NoteResult;
using Slide = Rhythm.RhythmChipData.SlideType;
using Break = Rhythm.RhythmChipData.BreakType;

public class RhythmJudgeTests
{
	static ConfigData For(MusicalData.Rank rank)
	{
		ConfigData.Create(RhythmPlay.Config());
		ConfigData.GetInstance().Setup(new MusicalGameData { mm_rank = rank });
		return ConfigData.GetInstance();
	}

	[Theory]
	[InlineData(MusicalData.Rank.HARD, -50, R.BRAVO)]
	[InlineData(MusicalData.Rank.HARD, 51, R.GREAT)]
	[InlineData(MusicalData.Rank.HARD, 150, R.SAFE)]
	[InlineData(MusicalData.Rank.HARD, -151, R.BAD)]
	[InlineData(MusicalData.Rank.EASY, 70, R.BRAVO)]
	[InlineData(MusicalData.Rank.NORMAL, -130, R.GREAT)]
	[InlineData(MusicalData.Rank.EASY, 280, R.BAD)]   // a tap is judged up to 300 early; past the widest window it is BAD
	public void LagBecomesTheJudgementOfItsWindow(MusicalData.Rank rank, long lag, R result)
	{
		Assert.Equal(result, For(rank).lag2result(lag));
	}

	[Fact]
	public void JudgementsReadTheirRatiosFromTheKeysListedFromBravo()
	{
		ConfigData cd = For(MusicalData.Rank.MASTER);
		Assert.Equal(new[] { 0, 0, 20, 50, 80, 100 }, cd.m_timingRatio);
		Assert.Equal(new[] { 0, -20, -10, 0, 0, 0 }, cd.m_addToughness);
		Assert.Equal(200, cd.TapCheckBorderAfter);   // a note is missed once it is later than the widest window
		Assert.Equal(250, For(MusicalData.Rank.EASY).TapCheckBorderAfter);
		Assert.Equal(100, cd.ComboNum2Ratio(10));
		Assert.Equal(150, cd.ComboNum2Ratio(11));
		Assert.Equal(200, cd.ComboNum2Ratio(5000));
	}

	[Theory]
	[InlineData(MusicalData.Rank.HARD, Break.FRONT, 0, false, 99, 0, true)]
	[InlineData(MusicalData.Rank.HARD, Break.FRONT, 0, false, -100, 0, false)]
	[InlineData(MusicalData.Rank.EASY, Break.FRONT, 0, false, 120, 0, true)]    // Sub break border 130
	[InlineData(MusicalData.Rank.HARD, Break.FRONT, 0, false, 120, 30, true)]   // a border-up skill widens it
	[InlineData(MusicalData.Rank.HARD, Break.BACK, 500, true, 0, 0, false)]     // a back break counts at the release
	[InlineData(MusicalData.Rank.HARD, Break.FRONT, 500, false, 0, 0, false)]   // a front break of a hold, at the press
	[InlineData(MusicalData.Rank.HARD, Break.FRONT, 500, true, 0, 0, true)]
	[InlineData(MusicalData.Rank.HARD, Break.NONE, 0, false, 0, 0, false)]
	public void BreakNotesBreakInsideTheBreakWindow(MusicalData.Rank rank, Break type, long hold, bool atPress, long lag, long borderUp, bool broken)
	{
		For(rank);
		RhythmChipData note = new RhythmChipData(0, 1000, 200, hold, Slide.NONE, type, false, 1, false, false, false, MusicalData.Segment.FULL);
		RhythmController.PlaySkillResult psr = new RhythmController.PlaySkillResult { borderUpValue = borderUp };
		Assert.Equal(broken, RhythmGameData.CheckBreak(note, R.GREAT, lag, psr, atPress));
	}

	[Theory]
	[InlineData(1, Slide.NORMAL1, 5)]
	[InlineData(1, Slide.REVERSE1, 0)]
	[InlineData(4, Slide.REVERSE3, 0)]
	[InlineData(2, Slide.NORMAL2, 7)]
	[InlineData(6, Slide.NORMAL3, 7)]
	public void ASlideEndsOnItsRingOfFourPanels(int panel, Slide slide, int end)
	{
		For(MusicalData.Rank.HARD);
		RhythmChipData note = new RhythmChipData(panel, 1000, 200, 500, slide, Break.NONE, false, 1, false, false, false, MusicalData.Segment.FULL);
		Assert.Equal(end, note.m_slideEndPanelIndex);
		Assert.Equal(800, note.m_startTime);
		Assert.Equal(1500, note.m_detachTime);
		Assert.Equal(700, note.m_nextYokokuTime);
	}
}

// Timing calibration, then rhythm play: the offset calibration saves (in 10 ms steps) outlives a restart and
// the options' reset, and every later play shifts the chart's notes and part borders by it; calibration itself reads
// the chart unshifted; a part play keeps only the notes of its part.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rhythm;
using Xunit;
using Seg = MusicalData.Segment;

public class TimingOffsetTests
{
	static Hashtable Chip(double hit, double row)
	{
		return new Hashtable { ["hitTime"] = hit, ["panelIndex"] = 0.0, ["includeTime"] = 200.0, ["holdTime"] = 0.0, ["isSync"] = 0.0, ["rowIndex"] = row };
	}

	// The chart as the song data holds it (music/<prefix>.json): parts A | B at 1000 ms, B | C at 2000 ms.
	static List<RhythmChipData> Convert(Seg segment, bool calibration, float version = 0)
	{
		Hashtable chart = new Hashtable { ["partBorderAB"] = "1000", ["partBorderBC"] = "2000", ["borderIntervalAB"] = "0", ["borderIntervalBC"] = "0",
			["musicData"] = new ArrayList { Chip(500, 1), Chip(950, 2), Chip(1500, 3), Chip(2500, 4) } };
		RhythmController.MusicDataConverter conv = new RhythmController.MusicDataConverter { m_version = version };
		typeof(RhythmController.MusicDataConverter).GetMethod("ConvertChipData", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(conv, new object[] { "m_100121", chart, segment, calibration, false });
		return conv.m_chipDataList;
	}

	[Fact]
	public void TheSavedOffsetShiftsEveryLaterPlaysChart()
	{
		Frames.Reset();
		Singleton<OptionMenuData>.Destroy();
		OptionMenuData options = Singleton<OptionMenuData>.GetInstance();
		options.InitData();
		options.numRhythmTimingOffset = 13;   // calibration's "save" (step 211)
		options.SaveData();
		Singleton<OptionMenuData>.Destroy();
		Singleton<OptionMenuData>.GetInstance().InitData();   // the next start (Boot)
		Singleton<OptionMenuData>.GetInstance().SetByDefault(0);   // the options' reset
		Assert.Equal(13, Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset);

		List<RhythmChipData> full = Convert(Seg.FULL, false);
		Assert.Equal(new long[] { 630, 1080, 1630, 2630 }, full.Select(c => c.m_hitTime));
		Assert.Equal(new[] { Seg.PART_A, Seg.PART_A, Seg.PART_B, Seg.PART_C }, full.Select(c => c.m_segment));
		Assert.Equal(new long[] { 500, 950, 1500, 2500 }, Convert(Seg.FULL, true).Select(c => c.m_hitTime));

		List<RhythmChipData> partB = Convert(Seg.PART_B, false, 1);
		Assert.Equal(new long[] { 1630 }, partB.Select(c => c.m_hitTime));
		Assert.Equal(1, partB[0].m_rowIndex);
	}
}

// In-play skills: a card skill's level grows its effect or its chance, its trigger terms (time, life, combo,
// judgement counts and runs) draw it only when met, it lasts its duration and its number of uses, each card's skill
// sits on that card's panels, tutorial and calibration play have none, and the judgement-up effect raises a result.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rhythm;
using UnityEngine;
using Xunit;
using R = MusicalData.NoteResult;
using Skill = Rhythm.RhythmSkillController.SkillData;

public class SkillTermsTests
{
	// A heal skill that fires whenever its one term holds (chance 100).
	static Skill Term(SkillProcType type, int value, SkillContinueType lasts = SkillContinueType.SCT_10, int count = 0)
	{
		CardData.Skill s = new CardData.Skill { type = SkillEffectType.SET_01, value = 10, count = count };
		s.procTerms.Add(new SkillProcTerms { type = SkillProcType.SPT_001, value = 100 });
		s.procTerms.Add(new SkillProcTerms { type = type, value = value });
		s.continueTerms.Add(new SkillContinueTerms { type = lasts, value = 5 });
		return new Skill(new List<int> { 0 }, s);
	}

	static RhythmSkillController With(params Skill[] skills)
	{
		RhythmSkillController ctl = new RhythmSkillController();
		ctl.stockSkillList.AddRange(skills);
		return ctl;
	}

	[Fact]
	public void ACardSkillsLevelGrowsItsScoreOrItsChance()
	{
		CardData.Skill score = new CardData.Skill { type = SkillEffectType.SET_03, value = 300, level = 3, max_lv = 5, grow_value_max = 500 };
		score.procTerms.Add(new SkillProcTerms { type = SkillProcType.SPT_001, value = 40 });
		score.procTerms.Add(new SkillProcTerms { type = SkillProcType.SPT_017, value = 10 });
		score.continueTerms.Add(new SkillContinueTerms { type = SkillContinueType.SCT_NONE });
		Skill sd = new Skill(new List<int> { 2 }, score);
		Assert.Equal(new[] { 400, 40, -1 }, new[] { sd.m_effectValue, sd.lotteryValue, sd.m_activeLimit });   // 300 + (500 - 300) * 2 / 4; count 0: no limit
		Assert.Equal(new[] { SkillProcType.SPT_017 }, sd.m_proc.Select(p => p.type));   // the chance is no trigger term
		Assert.True(sd.m_isReserve);
		Assert.Equal(new[] { (int)SkillContinueType.SCT_10, 1 }, new[] { (int)sd.m_continue.type, sd.m_continue.value });   // no duration: one tap

		CardData.Skill heal = new CardData.Skill { type = SkillEffectType.SET_01, value = 50, level = 5, max_lv = 5, grow_value_max = 60, count = 2 };
		heal.procTerms.Add(new SkillProcTerms { type = SkillProcType.SPT_001, value = 40 });
		heal.continueTerms.Add(new SkillContinueTerms { type = SkillContinueType.SCT_01, value = 5 });
		sd = new Skill(new List<int> { 2 }, heal);
		Assert.Equal(new[] { 50, 60, 2 }, new[] { sd.m_effectValue, sd.lotteryValue, sd.m_activeLimit });
	}

	[Fact]
	public void TimeAndLifeTermsDrawWhenMetAndTheEffectLastsItsSeconds()
	{
		RhythmGameData gd = RhythmPlay.Play(RhythmPlay.Song(), RhythmPlay.Player());
		Skill atTen = Term(SkillProcType.SPT_006, 10, SkillContinueType.SCT_01), halfLife = Term(SkillProcType.SPT_022, 50);
		RhythmSkillController ctl = With(atTen, halfLife);
		foreach (long t in new long[] { 5000, 9990 }) ctl.UpdateActiveSkillFirst(t, gd, MusicalData.Segment.FULL, false);
		Assert.False(atTen.isActive);
		ctl.UpdateActiveSkillFirst(10010, gd, MusicalData.Segment.FULL, false);
		Assert.True(atTen.isActive);
		ctl.UpdateActiveSkillFirst(15010, gd, MusicalData.Segment.FULL, false);
		Assert.True(atTen.isActive);
		ctl.UpdateActiveSkillFirst(15011, gd, MusicalData.Segment.FULL, false);
		Assert.False(atTen.isActive);

		gd.m_life = 715;   // 51% of 1400
		ctl.UpdateActiveSkillFirst(16000, gd, MusicalData.Segment.FULL, false);
		Assert.False(halfLife.isActive);
		gd.m_life = 700;
		ctl.UpdateActiveSkillFirst(17000, gd, MusicalData.Segment.FULL, false);
		Assert.True(halfLife.isActive);
	}

	[Theory]
	[InlineData(SkillProcType.SPT_017, 10, R.BRAVO, 0, 9, true)]    // every 10 combo: this note makes the 10th
	[InlineData(SkillProcType.SPT_017, 10, R.BRAVO, 0, 8, false)]
	[InlineData(SkillProcType.SPT_017, 10, R.BAD, 0, 9, false)]
	[InlineData(SkillProcType.SPT_039, 3, R.BRAVO, 2, 0, true)]     // the 3rd BRAVO
	[InlineData(SkillProcType.SPT_038, 3, R.BRAVO, 2, 0, false)]    // the 3rd GREAT
	[InlineData(SkillProcType.SPT_054, 3, R.BRAVO, 5, 0, true)]     // every 3rd BRAVO
	[InlineData(SkillProcType.SPT_032, 4, R.GREAT, 0, 0, true)]     // a GREAT
	[InlineData(SkillProcType.SPT_033, 4, R.SAFE, 0, 0, false)]     // GREAT or better
	[InlineData(SkillProcType.SPT_034, 3, R.BAD, 0, 0, true)]       // SAFE or worse
	[InlineData(SkillProcType.SPT_026, 0, R.BAD, 0, 0, true)]       // a BAD that would empty life (10 left)
	[InlineData(SkillProcType.SPT_019, 2, R.BRAVO, 0, 1, true)]     // within 2 of the next combo reward (3)
	public void JudgementTermsDrawOnlyWhenTheNoteMeetsThem(SkillProcType type, int value, R result, int sameBefore, int combo, bool drawn)
	{
		RhythmGameData gd = RhythmPlay.Play(RhythmPlay.Song(), RhythmPlay.Player());
		gd.m_life = 10;
		Skill sd = Term(type, value);
		With(sd).UpdateActiveSkillTapAfter(false, gd, result, R.NO, 0, sameBefore, combo, 1000, false, new List<Skill>());
		Assert.Equal(drawn, sd.isActive);
	}

	[Fact]
	public void RunsLimitsAndReservedTapSkills()
	{
		RhythmGameData gd = RhythmPlay.Play(RhythmPlay.Song(), RhythmPlay.Player());
		Skill run = Term(SkillProcType.SPT_059, 3, count: 1), greatOrBetter = Term(SkillProcType.SPT_063, 3);   // 3 in a row, BRAVO (once) / GREAT or better
		RhythmSkillController ctl = With(run, greatOrBetter);
		foreach (R r in new[] { R.BRAVO, R.GREAT, R.SAFE, R.BRAVO, R.BRAVO })
			ctl.UpdateActiveSkillTapAfter(false, gd, r, R.NO, 0, 0, 0, 1000, false, new List<Skill>());
		Assert.False(run.isActive);
		Assert.False(greatOrBetter.isActive);
		ctl.UpdateActiveSkillTapAfter(false, gd, R.BRAVO, R.NO, 0, 0, 0, 1000, false, new List<Skill>());
		Assert.True(run.isActive);
		Assert.True(greatOrBetter.isActive);
		run.isActive = false;
		ctl.UpdateActiveSkillTapAfter(false, gd, R.BRAVO, R.NO, 0, 0, 0, 1000, false, new List<Skill>());
		Assert.False(run.isActive);   // used up

		Skill reserved = Term(SkillProcType.SPT_102, 0);
		ctl = With();
		ctl.UpdateActiveSkillTapAfter(false, gd, R.BAD, R.NO, 0, 0, 0, 1000, false, new List<Skill> { reserved });
		Assert.False(reserved.isActive);   // a missed note does not fire the skill it carries
		ctl.UpdateActiveSkillTapAfter(false, gd, R.SAFE, R.NO, 0, 0, 0, 1000, false, new List<Skill> { reserved });
		Assert.True(reserved.isActive);
	}

	[Fact]
	public void EachCardsSkillSitsOnItsPanelsAndTutorialPlayHasNone()
	{
		UserStatus us = RhythmPlay.Player();
		foreach (CardData card in us.cardStock)
		{
			CardData.Skill s = new CardData.Skill { type = SkillEffectType.SET_03, value = (int)card.dataId };
			s.continueTerms.Add(new SkillContinueTerms());
			card.skill = new List<CardData.Skill> { s };
		}
		RhythmGameData gd = RhythmPlay.Play(RhythmPlay.Song(), us);
		CardData.Skill tension = new CardData.Skill { type = SkillEffectType.SET_01 };
		tension.continueTerms.Add(new SkillContinueTerms());
		gd.m_personal.md_tensionBonusResult = new MusicalData.TensionBonusResult { lotterySkillData = tension,
			lotteryEffect = new List<MusicalData.TensionBonusResult.Effect> { new MusicalData.TensionBonusResult.Effect { type = MusicalData.TensionBonusResult.EffectType.SKILL } } };
		gd.m_skillController.Init(gd, false);
		List<Skill> skills = gd.m_skillController.stockSkillList;
		Assert.Equal(new[] { 4, 2, 1, 3, 7, 5, 6, 0 }, skills.Select(s => s.m_effectValue));   // the card of each panel's slot
		Assert.Equal(new[] { "0", "1", "2,6", "3", "4", "5", "7", "" }, skills.Select(s => string.Join(",", s.m_panelIndex)));

		gd.m_tutorialMode = (int)RhythmRamData.TutorialType.NORMAL_TUTO;
		gd.m_skillController.Init(gd, false);
		Assert.Empty(gd.m_skillController.stockSkillList);
	}

	[Theory]
	[InlineData(1 << 0, 0, R.BOO, 300, R.BAD)]        // the judgement-up skill raises the masked result one grade
	[InlineData(1 << 1, 0, R.BAD, 180, R.SAFE)]
	[InlineData(1 << 3, 0, R.GREAT, 60, R.BRAVO)]
	[InlineData(1 << 3, 60, R.SAFE, 140, R.SAFE)]     // a mask without this result's bit; the mask outranks the widening
	[InlineData(0, 60, R.SAFE, -140, R.GREAT)]         // the widening judges the lag as 60 less
	[InlineData(0, 60, R.GREAT, 300, R.GREAT)]         // and never lowers a result
	public void JudgementUpSkillsRaiseTheResult(int mask, long widen, R judged, long lag, R result)
	{
		RhythmPlay.Player();
		ConfigData.GetInstance().Setup(RhythmPlay.Song());
		GameObject go = new GameObject("RhythmController");
		go.SetActive(false);
		RhythmController rc = go.AddComponent<RhythmController>();
		RhythmController.PlaySkillResult psr = new RhythmController.PlaySkillResult { borderUpMask = mask, borderUpValue = widen };
		Assert.Equal(result, typeof(RhythmController).GetMethod("DecideNoteResult", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rc, new object[] { judged, psr, lag }));
	}
}

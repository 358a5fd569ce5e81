// Tutorial rhythm play, first song select and play: the tutorialType names the song select and
// the rhythm screen use must carry the numbers the title and cast select set (1: first rhythm tutorial, 2: first
// play from the song list, 3: first musical), so that the spend request records the tutorial step those numbers
// stand for; the practice replay (HOLD) is the rhythm screen's AGAIN and records none.
using Rhythm;
using Xunit;
using T = Rhythm.RhythmRamData.TutorialType;

public class TutorialTypeTests
{
	[Fact]
	public void EachTutorialTypeRecordsItsTutorialStep()
	{
		System.Func<T, PlayerData.TutorialMainID> step = t => RhythmRamData.RhythmTutorialType2TutorialMainID((int)t);

		Assert.Equal(PlayerData.TutorialMainID.MAIN002, step(T.NORMAL_TUTO));
		Assert.Equal(PlayerData.TutorialMainID.MAIN002, step(T.FIRST));
		Assert.Equal(PlayerData.TutorialMainID.MAIN006, step(T.FIRST_TIME));
		Assert.Equal(PlayerData.TutorialMainID.MAIN006, step(T.REVIEW));
		Assert.Equal(PlayerData.TutorialMainID.MAIN009, step(T.FIRST_MUSICAL));
		Assert.Equal(PlayerData.TutorialMainID.NONE, step(T.NOT_TUTORIAL));
		Assert.Equal(PlayerData.TutorialMainID.NONE, step(T.HOLD));
		Assert.Equal(T.AGAIN, T.HOLD);
	}
}

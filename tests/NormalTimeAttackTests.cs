/*
 * Plays Normal and Time Attack rounds through TestGame. Each test clicks named buttons, advances
 * game time with Wait and answers right or wrong, then searches the returned screen text and the
 * saved PlayerData. Each TestGame is disposed when its test ends, and Restart reloads what was
 * saved. Wins are checked against the QuizDefine tables. The helpers pace answers 0.8 s apart and
 * steer the clock to an exact mm:ss reading, so a round can end right on a star boundary.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class NormalTimeAttackTests
{
	// PrefecturesTblEn[1..6], the Tohoku range.
	private static readonly string[] Tohoku = { "Aomori", "Iwate", "Miyagi", "Akita", "Yamagata", "Fukushima" };

	[Fact]
	public void NormalRoundCountsAnswersAndKeepsTheBestScoreWithTheBadge()
	{
		using var game = new TestGame();
		game.ToModeSelect();
		string regions = game.Click("NormalButton");
		// Tohoku is region 0, so its total is RegionMaxNumTbl[0] = 6, and Nationwide is region 7
		// with 47.
		Assert.Contains("NormalScoreEnTohoku: 0/6\n", regions);
		Assert.Contains("NormalScoreEnNationwide: 0/47\n", regions);
		Assert.DoesNotContain("NormalBadgeEn", regions);

		game.Click("NormalTohoku");
		string screen = game.Wait(2);
		for (int k = 1; k <= 6; k++)
		{
			// The two-digit map number is a 1-based index into Tohoku. The name Tohoku[map - 1]
			// must sit in the correct slot, and all four choices must be Tohoku names.
			int map = int.Parse(Regex.Match(screen, @"Map: (\d\d)").Groups[1].Value);
			string[] answers = Enumerable.Range(0, 4).Select(i => TestGame.Text("AnswerText" + i)).ToArray();
			Assert.InRange(map, 1, 6);
			Assert.Equal(4, answers.Intersect(Tohoku).Count());
			Assert.Equal(Tohoku[map - 1], answers[TestGame.CorrectSlot()]);
			screen = game.Answer(true);
			Assert.Contains("sprite Maru", screen);
			Assert.Contains("QuizCorrectNum: " + k + "/6\n", screen);
			screen = game.Wait(0.8f);
		}
		string result = game.Wait(5);
		// Six right reaches column 5 of NormalResultRank row 0, which gives three stars and
		// NormalResultGoldTbl[0, 3] = 100 gold.
		Assert.Equal(3, Stars(result));
		Assert.Contains("CorrectNum: 6/6\n", result);
		Assert.Contains("GetGoldNum: " + QuizDefine.NormalResultGoldTbl[0, 3] + "Gold\n", result);

		game.Click("NormalResultReturn");
		regions = game.Wait(2.5f);
		Assert.Null(game.Shell.Refusal("NormalTohoku"));
		Assert.Contains("NormalScoreEnTohoku: 6/6\n", regions);
		Assert.Contains("image  NormalBadgeEnTohoku: badge00\n", regions);
		// Restart checks that the gold was saved: the starting 1000 plus the 100 earned.
		game.Restart();
		Assert.Equal(1000 + QuizDefine.NormalResultGoldTbl[0, 3], Game.Instance.PlayerData.Gold);

		// A poorer round: the wrong answer is crossed and the right one marked; the best stays.
		game.ToModeSelect();
		game.Click("NormalButton");
		game.Click("NormalTohoku");
		game.Wait(2);
		// The slot is read before the wrong answer, because the screen must then mark that slot
		// with a Correct image.
		int slot = TestGame.CorrectSlot();
		screen = game.Answer(false);
		Assert.Contains("sprite Batsu", screen);
		Assert.Contains("image  Correct" + slot, screen);
		Assert.Contains("QuizCorrectNum: 0/6\n", screen);
		// One wrong answer and five right gives 5/6, but the saved 6/6 and its badge remain.
		Answers(game, 5, true);
		Assert.Contains("CorrectNum: 5/6\n", game.Wait(5));
		game.Click("NormalResultReturn");
		regions = game.Wait(2.5f);
		Assert.Contains("NormalScoreEnTohoku: 6/6\n", regions);
		Assert.Contains("image  NormalBadgeEnTohoku: badge00\n", regions);
	}

	[Fact]
	public void TimeAttackRoundAddsThePenaltyAndSavesTheTime()
	{
		using var game = new TestGame();
		game.ToModeSelect();
		Assert.Contains("TimeAttackTimeEnTohoku: --:--\n", game.Click("TimeAttackButton"));
		game.Click("TimeAttackTohoku");
		game.Wait(2);
		// A wrong answer at 00:03 adds the 10 second penalty at once, so the clock reads 00:13.
		WaitForClock(game, "00:03");
		string screen = game.Answer(false);
		Assert.Contains("TatkPenalty: +10\n", screen);
		Assert.Contains("QuizTimeNum: 00:13\n", screen);
		// A finish at 25 s falls between 20 and 40 in TimeAttackResultRank row 0, which gives two
		// stars and NormalResultGoldTbl[0, 2] = 50 gold.
		string result = FinishTimeAttack(game, 4, "00:25");
		Assert.Equal(2, Stars(result));
		Assert.Contains("GetGoldNum: " + QuizDefine.NormalResultGoldTbl[0, 2] + "Gold\n", result);

		game.Click("TimeAttackResultReturn");
		Assert.Contains("TimeAttackTimeEnTohoku: 00:25\n", game.Wait(2.5f));
		// The time is saved in whole seconds, so 00:25 is stored as 25.
		Assert.Equal(25, Game.Instance.PlayerData.GetTimeAttackScore(0));
	}

	[Fact]
	public void PauseStopsTheClockAndQuitSavesNothing()
	{
		using var game = new TestGame();
		game.ToModeSelect();
		game.Click("TimeAttackButton");
		game.Click("TimeAttackTohoku");
		game.Wait(2);
		Answers(game, 1, true);
		game.Wait(0.8f);
		game.Click("PauseButton");
		string clock = TestGame.Text("QuizTimeNum");
		// Three seconds pass behind the dialog while the clock text stays the same.
		Assert.Contains("Answer0 (covered by Dialog)", game.Wait(3));
		Assert.Equal(clock, TestGame.Text("QuizTimeNum"));

		game.Click("DialogQuit");
		string regions = game.Wait(2.5f);
		Assert.Null(game.Shell.Refusal("TimeAttackTohoku"));
		Assert.Contains("TimeAttackTimeEnTohoku: --:--\n", regions);
		// With no saved time the score reads -1 and the screen shows --:--. The gold stays at the
		// starting 1000.
		Assert.Equal(-1, Game.Instance.PlayerData.GetTimeAttackScore(0));
		Assert.Equal(1000, Game.Instance.PlayerData.Gold);
	}

	[Fact]
	public void RewardOfferShowsDoubleGoldAndPaysNothingWithoutAnAd()
	{
		using var game = new TestGame();
		game.ToModeSelect();
		game.Click("NormalButton");
		game.Click("NormalTohoku");
		game.Wait(2);
		Answers(game, 6, true);
		game.Wait(5);
		int gold = QuizDefine.NormalResultGoldTbl[0, 3];
		string dialog = game.Click("NormalResultReward");
		// The offer doubles the round's gold: 100 is shown as 200.
		Assert.Contains("PreGold: " + gold + "Gold\n", dialog);
		Assert.Contains("UpGold: " + 2 * gold + "Gold\n", dialog);
		Assert.Contains("NowLoadingText", game.Click("RewardWatch"));
		// The ad stub reports a failed load one second after the request. After Wait(1) the
		// loading text is gone and the failure text shows, and no gold is paid.
		string failed = game.Wait(1);
		Assert.DoesNotContain("NowLoadingText", failed);
		Assert.Contains("RewardFailedText", failed);
		Assert.DoesNotContain("RewardFailedText", game.Click("RewardFailedClose"));
		Assert.Equal(1000, Game.Instance.PlayerData.Gold);
	}

	[Theory]
	[InlineData(6, 0)]
	[InlineData(5, 1)]
	[InlineData(4, 1)]
	[InlineData(3, 2)]
	[InlineData(1, 2)]
	public void NormalStarsFollowTheCorrectCountBounds(int wrong, int stars)
	{
		using var game = new TestGame();
		game.ToModeSelect();
		game.Click("NormalButton");
		game.Click("NormalTohoku");
		game.Wait(2);
		// Wrong answers come first, then the rest are right. Against row 0 {0,1,2,3,5,6}, 0 right
		// gives no star, 1 or 2 right give one star and 3 to 5 right give two.
		Answers(game, wrong, false);
		Answers(game, 6 - wrong, true);
		string result = game.Wait(5);
		Assert.Equal(stars, Stars(result));
		Assert.Contains("GetGoldNum: " + QuizDefine.NormalResultGoldTbl[0, stars] + "Gold\n", result);
	}

	[Theory]
	[InlineData(20, 3)]
	[InlineData(21, 2)]
	[InlineData(40, 2)]
	[InlineData(41, 1)]
	[InlineData(60, 1)]
	[InlineData(61, 0)]
	public void TimeAttackStarsFollowTheTimeBounds(int time, int stars)
	{
		using var game = new TestGame();
		game.ToModeSelect();
		game.Click("TimeAttackButton");
		game.Click("TimeAttackTohoku");
		game.Wait(2);
		// Formats the time as mm:ss, for example 61 becomes 01:01.
		string clock = (time / 60).ToString("D2") + ":" + (time % 60).ToString("D2");
		string result = FinishTimeAttack(game, 5, clock);
		Assert.Equal(stars, Stars(result));
		Assert.Contains("GetGoldNum: " + QuizDefine.NormalResultGoldTbl[0, stars] + "Gold\n", result);
	}

	/// <summary>A saved time gives way only to a lower one.</summary>
	[Theory]
	[InlineData(71, 70, "01:10")]
	[InlineData(69, 69, "01:09")]
	public void TimeAttackKeepsTheLowestTime(int saved, int kept, string shown)
	{
		using var game = new TestGame();
		Game.Instance.PlayerData.SetTimeAttackScore(0, saved);
		Game.Instance.Save();
		game.Restart();
		game.ToModeSelect();
		game.Click("TimeAttackButton");
		game.Click("TimeAttackTohoku");
		game.Wait(2);
		// Every round ends at 01:10 = 70 s. A saved 71 gives way to 70, while a saved 69 stays.
		Assert.Contains("TimeNum: 01:10\n", FinishTimeAttack(game, 5, "01:10"));
		game.Click("TimeAttackResultReturn");
		Assert.Contains("TimeAttackTimeEnTohoku: " + shown + "\n", game.Wait(2.5f));
		Assert.Equal(kept, Game.Instance.PlayerData.GetTimeAttackScore(0));
	}

	/// <summary>A saved score gives way only to a higher one; the badge needs every answer right.</summary>
	[Theory]
	[InlineData("Tohoku", -1, 1, "5/6", null)]
	[InlineData("Tohoku", 4, 1, "5/6", null)]
	[InlineData("Nationwide", -1, 0, "47/47", "badge07")]
	public void NormalKeepsTheBestScoreAndGivesTheBadgeAtAFullScore(string region, int saved, int wrong, string shown, string badge)
	{
		using var game = new TestGame();
		int index = (int)System.Enum.Parse<StageFlow.Region>(region);
		// A 5/6 round replaces a saved -1 or 4. A full Nationwide round, region index 7, earns
		// badge07.
		Game.Instance.PlayerData.SetNormalCorrectNum(index, saved);
		Game.Instance.Save();
		game.Restart();
		game.ToModeSelect();
		game.Click("NormalButton");
		game.Click("Normal" + region);
		game.Wait(2);
		Answers(game, wrong, false);
		// The remaining answers are right, so the count is RegionMaxNumTbl[index] - wrong, for
		// example 6 - 1 = 5.
		Answers(game, QuizDefine.RegionMaxNumTbl[index] - wrong, true);
		Assert.Contains("CorrectNum: " + shown + "\n", game.Wait(5));
		game.Click("NormalResultReturn");
		string regions = game.Wait(2.5f);
		Assert.Contains("NormalScoreEn" + region + ": " + shown + "\n", regions);
		if (badge == null)
		{
			Assert.DoesNotContain("NormalBadgeEn", regions);
		}
		else
		{
			Assert.Contains("image  NormalBadgeEn" + region + ": " + badge + "\n", regions);
		}
	}

	private static void Answers(TestGame game, int count, bool right)
	{
		for (int i = 0; i < count; i++)
		{
			// Each answer waits 0.8 s first, so the helper can follow a round start or an earlier
			// answer directly.
			game.Wait(0.8f);
			game.Answer(right);
		}
	}

	/// <summary>Answers right, the last one when the clock reads that time, and waits for the result.</summary>
	private static string FinishTimeAttack(TestGame game, int before, string clock)
	{
		Answers(game, before, true);
		game.Wait(0.8f);
		WaitForClock(game, clock);
		game.Answer(true);
		string result = game.Wait(5);
		Assert.Contains("TimeNum: " + clock + "\n", result);
		return result;
	}

	private static void WaitForClock(TestGame game, string clock)
	{
		// Waits in one step to a second short of the target, then steps 0.05 s until the text
		// matches. It fails after 40 steps. For example, going from 00:05 to 00:25 first waits 19
		// s.
		game.Wait(Seconds(clock) - Seconds(TestGame.Text("QuizTimeNum")) - 1);
		for (int frame = 0; TestGame.Text("QuizTimeNum") != clock; frame++)
		{
			Assert.True(frame < 40, "the clock never read " + clock);
			game.Wait(0.05f);
		}
	}

	private static int Seconds(string clock)
	{
		// Converts mm:ss to seconds, for example 01:10 gives 1 * 60 + 10 = 70.
		return int.Parse(clock.Substring(0, 2)) * 60 + int.Parse(clock.Substring(3));
	}

	private static int Stars(string screen)
	{
		// Each star on the result screen is listed as an image line, so counting them gives the
		// number of stars.
		return Regex.Matches(screen, @"image  Star\d").Count;
	}
}

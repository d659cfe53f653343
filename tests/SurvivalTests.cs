/*
 * Plays survival stages by answering through TestGame, with the right slot read from QuizGUI.
 * Gauge sliders and the enemy image show the state of the fight. The helpers chain together:
 * StartStage gets past the fades to the first question, BeatEnemy and Lose answer until one side's
 * HP is gone, and GameOverAndBack combines these into a lost stage 0. After Restart, the tests
 * check what was saved: clear flags, gold and the best count.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SurvivalTests
{
	private static SaveData.PlayerData Player { get { return Game.Instance.PlayerData; } }

	private static Slider Gauge(string name)
	{
		return TestGame.Find(name).GetComponent<Slider>();
	}

	private static Image Enemy { get { return TestGame.Find("Enemy").GetComponent<Image>(); } }

	/// <summary>From the title to the stage's first question, after both fades.</summary>
	private static void StartStage(TestGame game, int stage)
	{
		game.ToModeSelect();
		game.Click("SurvivalButton");
		game.Click("Stage" + stage.ToString("D2"));
		game.Wait(2.5f);
	}

	/// <summary>Right answers until the enemy's HP is gone; it fades, then the next one appears.</summary>
	private static void BeatEnemy(TestGame game)
	{
		float hp;
		do
		{
			game.Answer(true);
			hp = Gauge("EnemyHp").value;
			game.Wait(0.7f);
			// 0.7 seconds after the killing answer, the enemy image must be almost fully faded.
			Assert.True(hp > 0 || Enemy.color.a < 0.1f);
			game.Wait(0.1f);
		}
		while (hp > 0);
	}

	/// <summary>Wrong answers until the player's HP is gone.</summary>
	private static void Lose(TestGame game)
	{
		while (Gauge("PlayerHp").value > 0)
		{
			game.Answer(false);
			game.Wait(0.8f);
		}
	}

	private static void GameOverAndBack(TestGame game)
	{
		StartStage(game, 0);
		Lose(game);
		Assert.Contains("text   GameOver: GAME OVER", game.Wait(2));
		game.Run("tap");
		game.Wait(2.5f);
	}

	[Fact]
	public void ClearingAStageShowsItsGoldSavesItAndUnlocksTheNext()
	{
		using var game = new TestGame();
		int gold = Player.Gold;
		game.ToModeSelect();
		string stages = game.Click("SurvivalButton");
		Assert.Equal("0", TestGame.Text("KillCount"));
		Assert.Contains("button Stage00\n", stages);
		for (int stage = 1; stage <= (int)StageFlow.AdventureStage.LastStage; stage++)
		{
			// On a fresh save, every stage after the first is locked.
			Assert.Contains("button Stage" + stage.ToString("D2") + " (covered by Lock" + stage.ToString("D2") + ")", stages);
		}
		Assert.Contains("refused", game.Run("click Stage01"));

		game.Click("Stage00");
		game.Wait(2.5f);
		Assert.Equal(QuizDefine.PlayerHpTbl[Player.HpLv], Gauge("PlayerHp").maxValue);
		EnemyInfoTbl.EnemyInfo info = new EnemyInfoTbl().GetEnemyInfo(0);
		for (int enemy = 0; enemy < QuizDefine.StageEnemeyTbl[0]; enemy++)
		{
			Assert.Equal(info.mEnemyType[enemy].ToString("D2"), Enemy.sprite.texture.name);
			Assert.Equal(info.mHp[enemy], Gauge("EnemyHp").maxValue);
			BeatEnemy(game);
		}
		// The clock stops when the stage is cleared; the result shows that time.
		var quiz = UnityEngine.Object.FindObjectOfType<QuizGUI>();
		// The clear time is kept in a private field, so it is read by reflection.
		float clearTime = (float)typeof(QuizGUI).GetField("mTimeAtkTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(quiz);
		string result = game.Wait(2);
		Assert.Contains("GetGoldNum: " + QuizDefine.AdventureResultGoldTbl[0] + "Gold", result);
		// The result shows minutes and seconds; this check assumes stage 0 is cleared in under a
		// minute.
		Assert.Contains("TimeNum: 00:" + ((int)clearTime).ToString("D2") + "\n", result);

		game.Click("AdventureResultReturn");
		string back = game.Wait(2.5f);
		Assert.Contains("button Stage01\n", back);
		Assert.Contains("button Stage02 (covered by Lock02)", back);
		game.Restart();
		Assert.True(Player.GetAdventureClearFlag(0));
		Assert.Equal(gold + QuizDefine.AdventureResultGoldTbl[0], Player.Gold);
	}

	[Fact]
	public void GameOverReturnsToTheStageScreenAndSavesNothing()
	{
		using var game = new TestGame();
		int gold = Player.Gold;
		GameOverAndBack(game);
		Assert.Contains("button Stage01 (covered by Lock01)", game.Run("show"));
		Assert.Equal("0", TestGame.Text("KillCount"));
		game.Restart();
		Assert.False(Player.GetAdventureClearFlag(0));
		Assert.Equal(gold, Player.Gold);
	}

	[Fact]
	public void NormalRoundAfterASurvivalGameOverStillAsksItsQuestions()
	{
		using var game = new TestGame();
		GameOverAndBack(game);
		game.Click("SurvivalReturn");
		game.Click("NormalButton");
		game.Click("NormalTohoku");
		game.Wait(2.5f);
		game.Answer(true);
		string screen = game.Wait(2.5f);
		Assert.DoesNotContain("GameOver", screen);
		// The round counts one right answer out of the Tohoku region's total, so the survival game
		// over leaves nothing behind in it.
		Assert.Contains("text   QuizCorrectNum: 1/" + QuizDefine.RegionMaxNumTbl[(int)StageFlow.Region.Tohoku], screen);
		game.Answer(true);
	}

	/// <summary>
	/// The last stage: each enemy from LastStageEnemyTypeTbl, 10% more HP every third beaten; the
	/// gold is the count beaten kept within 15..50, and the count is saved as the best.
	/// </summary>
	[Theory]
	[InlineData(2, 15)]
	[InlineData(16, 16)]
	[InlineData(51, 50)]
	public void LastStageRunSavesTheCountBeatenAsTheBest(int beaten, int expectedGold)
	{
		using var game = new TestGame();
		for (int stage = 0; stage < (int)StageFlow.AdventureStage.LastStage; stage++)
		{
			Player.SetAdventureClearFlag(stage, true);
		}
		// Top attack level is set so the enemies die quickly; the stages before the last are
		// marked cleared so it is unlocked.
		Player.AtkLv = QuizDefine.PlayerLvMax - 1;
		Game.Instance.Save();
		game.Restart();
		int gold = Player.Gold;
		StartStage(game, (int)StageFlow.AdventureStage.LastStage);
		for (int count = 0; count < beaten; count++)
		{
			// The texture name is the enemy type number, found in LastStageEnemyTypeTbl to index
			// its parameters.
			int type = Array.IndexOf(QuizDefine.LastStageEnemyTypeTbl, int.Parse(Enemy.sprite.texture.name));
			Assert.True(type >= 0);
			// HP grows 10% for every three enemies beaten, up to double. For example, count 7
			// gives 7 / 3 = 2, so the rate is 1.2.
			float rate = 1.0f + 0.1f * Math.Min(count / 3, 10);
			Assert.Equal(QuizDefine.LastStageEnemyParamTbl[QuizDefine.ParamHP, type] * rate, Gauge("EnemyHp").maxValue, 0.01);
			BeatEnemy(game);
		}
		Lose(game);
		// Gold is the count clamped to 15..50, so 2 gives 15, 16 gives 16 and 51 gives 50.
		Assert.Contains("GetGoldNum: " + expectedGold + "Gold", game.Wait(2));

		game.Click("AdventureResultReturn");
		game.Wait(2.5f);
		Assert.Equal(beaten.ToString(), TestGame.Text("KillCount"));
		game.Restart();
		Assert.Equal(beaten, Player.GetAdventureScore());
		Assert.Equal(gold + expectedGold, Player.Gold);
	}

	[Fact]
	public void AnswersHitByTheLevelsTablesAndACriticalHitsHarder()
	{
		using var game = new TestGame();
		Player.HpLv = 1;
		Player.AtkLv = 2;
		Player.AutoCureLv = 2;
		Game.Instance.Save();
		game.Restart();
		StartStage(game, 0);
		EnemyInfoTbl.EnemyInfo info = new EnemyInfoTbl().GetEnemyInfo(0);
		Slider player = Gauge("PlayerHp");
		Slider enemy = Gauge("EnemyHp");
		Assert.Equal(QuizDefine.PlayerHpTbl[1], player.maxValue);
		Assert.Equal(player.maxValue, player.value);
		Assert.Equal(info.mHp[0], enemy.maxValue);

		// A wrong answer costs the enemy's damage; the cure of that frame is added after it.
		float cure = QuizDefine.PlayreAutoCureTbl[2];
		game.Answer(false);
		// The HP drops by the enemy's damage, then one frame of auto cure is added.
		Assert.Equal(player.maxValue - info.mAtkDamage[0] + cure * Shell.FrameTime, player.value, 0.001);
		float hurt = player.value;
		// A second's cure, less the frame that sets the next question.
		game.Wait(1);
		Assert.Equal(hurt + cure, player.value, cure * Shell.FrameTime + 0.001);

		string hit = game.Answer(true);
		// A critical shows the "kaishin" voice and multiplies the attack by 1.5.
		float critical = hit.Contains("kaishin") ? 1.5f : 1.0f;
		Assert.Equal(enemy.maxValue - QuizDefine.PlayerAtkTbl[2] * critical, enemy.value, 0.001);
	}

	[Fact]
	public void EnemyGaugeFillsAtItsSpeedAndHitsAtHundred()
	{
		using var game = new TestGame();
		StartStage(game, 0);
		EnemyInfoTbl.EnemyInfo info = new EnemyInfoTbl().GetEnemyInfo(0);
		Slider gauge = Gauge("EnemyAttack");
		float before = gauge.value;
		game.Wait(1);
		Assert.Equal(before + info.mAtkGaugeSpeed[0], gauge.value, 0.01);
		Assert.Equal(Gauge("PlayerHp").maxValue, Gauge("PlayerHp").value);

		// The wait is the time left for the gauge to reach 100 at its speed, plus 0.2 seconds of
		// margin.
		string screen = game.Wait((100 - gauge.value) / info.mAtkGaugeSpeed[0] + 0.2f);
		Assert.Contains("damage", screen);
		Assert.Equal(Gauge("PlayerHp").maxValue - info.mAtkDamage[0], Gauge("PlayerHp").value);
		// The gauge restarts from near 0 after the hit.
		Assert.True(gauge.value < info.mAtkGaugeSpeed[0] * 0.3f);
	}

	[Fact]
	public void ProtectRingLeavesThePlayerAtOneHpOnce()
	{
		using var game = new TestGame();
		Player.DyingGuard = true;
		Game.Instance.Save();
		game.Restart();
		StartStage(game, 0);
		while (Gauge("PlayerHp").value > 1)
		{
			game.Answer(false);
			game.Wait(0.8f);
		}
		Assert.Equal(1, Gauge("PlayerHp").value);
		Assert.Null(TestGame.Find("GameOverGUI"));

		game.Answer(false);
		Assert.Contains("text   GameOver: GAME OVER", game.Wait(2));
		// The flag in memory is still set after the guard has been used.
		Assert.True(Player.DyingGuard);
	}
}

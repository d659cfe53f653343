/*
 * Exercises saving through a real Game component: a first start on an empty folder writes
 * system.dat and player.dat with the starting values, and changes made in memory come back when a
 * new Game is built on the same folder. A second test sends bytes through the AES helpers and
 * checks they come back unchanged.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void NewGameWritesDefaultsAndSavedValuesSurviveARestart()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "quiz-save-" + System.Guid.NewGuid().ToString("N"));
		// A GUID-named folder means no save files from an earlier run can be loaded.
		Application.persistentDataPath = dataPath;
		try
		{
			EngineHost.Reset();
			Game game = new GameObject("Game").AddComponent<Game>();
			Assert.True(File.Exists(Path.Combine(dataPath, "system.dat")));
			Assert.True(File.Exists(Path.Combine(dataPath, "player.dat")));
			Assert.Equal(1000, game.PlayerData.Gold);
			Assert.True(game.PlayerData.GetCharaPurchaseFlag(QuizDefine.CharaType.UnityChan));
			Assert.Equal(QuizDefine.CharaType.UnityChan, game.PlayerData.CharaType);
			Assert.Equal(-1, game.PlayerData.GetTimeAttackScore(0));

			game.SystemData.IsBGM = false;
			game.PlayerData.HpLv = 2;
			game.PlayerData.SetNormalCorrectNum(3, 5);
			game.PlayerData.SetAdventureClearFlag(1, true);
			game.AddPlayerGold(250);

			// The test makes no Save call after the changes above, so it expects them to be on
			// disk already; the new Game reads them back.
			EngineHost.Reset();
			Game again = new GameObject("Game").AddComponent<Game>();
			Assert.False(again.SystemData.IsBGM);
			Assert.Equal(2, again.PlayerData.HpLv);
			Assert.Equal(5, again.PlayerData.GetNormalCorrectNum(3));
			Assert.True(again.PlayerData.GetAdventureClearFlag(1));
			// The starting 1000 gold plus the 250 added gives 1250.
			Assert.Equal(1250, again.PlayerData.Gold);
		}
		finally
		{
			EngineHost.Reset();
			Directory.Delete(dataPath, true);
		}
	}

	[Fact]
	public void AesRoundTripGivesBackTheSourceLongerThanOneBlock()
	{
		byte[] source = Encoding.UTF8.GetBytes("セーブデータ: gold=1000, hp=2, atk=3, stages cleared 0..2, 71 bytes!");
		// The guard checks that the text is longer than one 16-byte block and ends in a partial
		// one.
		Assert.True(source.Length > 16 && source.Length % 16 != 0);

		SaveData.EncryptAes(source, out string iv, out byte[] encrypted);
		SaveData.DecryptAes(encrypted, iv, out byte[] decrypted);

		Assert.Equal(16, iv.Length);
		Assert.Equal(source, decrypted);
	}
}

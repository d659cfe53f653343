/*
 * Starts the game in English and in Japanese and checks the language-specific title and privacy
 * buttons. It then goes from the title to mode select and opens each mode screen in turn, checking
 * that its return button leads back.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Theory]
	[InlineData(SystemLanguage.English, "title_en", "En", "Voice: ON")]
	[InlineData(SystemLanguage.Japanese, "title_jp", "Jp", "ボイス：オン")]
	public void TitleLeadsToModeSelectAndEveryScreenComesBack(SystemLanguage language, string titleImage, string lang, string voiceText)
	{
		using var game = new TestGame(language);
		string title = game.Run("show");
		Assert.Contains("image  Title: " + titleImage, title);
		Assert.Contains("button PrivacyClose" + lang, title);
		// While the privacy notice is up, the mode buttons behind it do not take clicks.
		Assert.Contains("refused", game.Run("click NormalButton"));

		Assert.Contains("sounds: title_button", game.Run("click PrivacyClose" + lang).Replace("\n", "") + game.Run("tap"));
		string modeSelect = game.Wait(2);
		Assert.Contains("sounds: mode_select", modeSelect);
		Assert.Contains("button NormalButton", modeSelect);
		game.Wait(1.5f);

		// Each row holds the button that opens a screen, a button found only on that screen, and
		// the button that leaves it.
		string[,] screens =
		{
			{ "NormalButton", "NormalTohoku", "NormalReturn" },
			{ "TimeAttackButton", "TimeAttackTohoku", "TimeAttackReturn" },
			{ "SurvivalButton", "Stage00", "SurvivalReturn" },
			{ "ShopButton", "Item00", "ShopReturn" },
			{ "OptionButton", "CharaButton", "OptionReturn" },
		};
		for (int i = 0; i < screens.GetLength(0); i++)
		{
			string screen = game.Click(screens[i, 0]);
			Assert.Contains("button " + screens[i, 1], screen);
			Assert.DoesNotContain("button NormalButton", screen);
			if (screens[i, 0] == "OptionButton")
			{
				Assert.Contains("VoiceText: " + voiceText, screen);
			}
			game.Click(screens[i, 2]);
			// 2.5 seconds covers the fade back to mode select before its buttons are listed.
			Assert.Contains("button NormalButton\n", game.Wait(2.5f));
		}
	}
}

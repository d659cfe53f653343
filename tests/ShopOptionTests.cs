/*
 * Drives the shop and option screens through TestGame clicks and reads the text the screen dump
 * returns. Values are then checked again after Restart to see what was saved. Gold, levels and
 * character flags are set on Game.Instance.PlayerData before the first click, so the screens open
 * on that state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopOptionTests
{
	/// <summary>
	/// Each name's index is the numeric CharaType that CharaButtonStepsThroughBoughtCharactersOnly
	/// parses from its step string.
	/// </summary>
	private static readonly string[] CharaNames = { "Unity-chan", "Sakura", "Haruka", "Mizuki", "Aoi", "Hinata", "Yui" };

	private static SaveData.PlayerData Player
	{
		get { return Game.Instance.PlayerData; }
	}

	private static string ToShop(TestGame game)
	{
		game.ToModeSelect();
		return game.Click("ShopButton");
	}

	private static bool BgmPlaying(string name)
	{
		// A clip counts as playing if any AudioSource on SoundManager is playing a clip of that
		// name.
		return TestGame.Find("SoundManager").GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip.name == name);
	}

	[Fact]
	public void PurchaseSpendsThePriceRaisesTheFigureAndIsSaved()
	{
		using var game = new TestGame();
		string shop = ToShop(game);
		// A fresh save starts every level at 0, so the figures come from index 0 of each table.
		Assert.Contains("ShopHp: " + QuizDefine.PlayerHpTbl[0] + "\n", shop);
		Assert.Contains("ShopAtk: " + QuizDefine.PlayerAtkTbl[0] + "\n", shop);
		for (int row = 0; row < 5; row++)
		{
			Assert.Contains("ItemGold" + row.ToString("D2") + ": " + QuizDefine.ShopGoldTbl[row, 0] + "G\n", shop);
			// Stored level 0 is shown as 1, so each of the five level items reads "1/PlayerLvMax".
			Assert.Contains("ItemLv" + row.ToString("D2") + ": 1/" + QuizDefine.PlayerLvMax + "\n", shop);
		}
		// Item 05 is the protect ring and item 11 is a character, each with a fixed price.
		Assert.Contains("ItemGold05: " + QuizDefine.ProtectRingGold + "G\n", shop);
		Assert.Contains("ItemGold11: " + QuizDefine.CharaGold + "G\n", shop);

		string dialog = game.Click("Item01");
		Assert.Contains("image  ItemIcon: 01\n", dialog);
		Assert.Contains("ItemName: Attack Up", dialog);
		Assert.Matches("ItemDescription: \\S", dialog);

		// Buying Attack Up takes stored level 0 to 1, shown as Lv1 to Lv2. The next price becomes
		// ShopGoldTbl[1, 1], and the gold drops by ShopGoldTbl[1, 0].
		string bought = game.Click("ItemPurchase");
		Assert.Contains("sounds: lv_up", bought);
		Assert.Contains("BeforeLv: Lv1\n", bought);
		Assert.Contains("AfterLv: Lv2\n", bought);
		Assert.Contains("ShopAtk: " + QuizDefine.PlayerAtkTbl[1] + "\n", bought);
		Assert.Contains("ItemGold01: " + QuizDefine.ShopGoldTbl[1, 1] + "G\n", bought);
		Assert.Contains("GoldText: " + (1000 - QuizDefine.ShopGoldTbl[1, 0]) + "\n", bought);
		game.Click("PurchaseWindowClose");
		game.Click("ShopDialogClose");
		// DebugAddCoin adds 1000, so 1000 - price becomes 2000 - price.
		Assert.Contains("GoldText: " + (2000 - QuizDefine.ShopGoldTbl[1, 0]) + "\n", game.Click("DebugAddCoin"));

		game.Restart();
		// The displayed Lv2 is stored level 1; HP was not bought and stays 0.
		Assert.Equal(1, Player.AtkLv);
		Assert.Equal(0, Player.HpLv);
		Assert.Equal(2000 - QuizDefine.ShopGoldTbl[1, 0], Player.Gold);
		Assert.Contains("ItemLv01: 2/" + QuizDefine.PlayerLvMax + "\n", ToShop(game));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(11)]
	public void TooLittleGoldOpensTheRefusalAndChangesNothing(int item)
	{
		using var game = new TestGame();
		// 99 gold is set and saved before the shop opens, so the shop shows it. Every item tried
		// is expected to cost more than that.
		Player.Gold = 99;
		Game.Instance.Save();
		ToShop(game);
		game.Click("Item" + item.ToString("D2"));
		string refused = game.Click("ItemPurchase");
		Assert.Contains("image  CancelDialog", refused);
		Assert.DoesNotContain("sounds:", refused);
		Assert.DoesNotContain("PurchaseWindow", refused);
		Assert.Contains("GoldText: 99\n", refused);
		string closed = game.Click("CancelDialogClose");
		Assert.DoesNotContain("CancelDialog", closed);
		// Closing the refusal leaves the item dialog open with its purchase button.
		Assert.Contains("button ItemPurchase\n", closed);

		game.Restart();
		Assert.Equal(99, Player.Gold);
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { Player.HpLv, Player.AtkLv, Player.AutoCureLv, Player.CriticalLv, Player.AttackGaugeDownLv });
		Assert.False(Player.DyingGuard);
		// Item 11 is the character with CharaType 6, that is Chara06.
		Assert.False(Player.GetCharaPurchaseFlag(QuizDefine.CharaType.Chara06));
	}

	[Fact]
	public void OptionsRoundTripIsSavedWhenLeaving()
	{
		using var game = new TestGame();
		// Owning Chara03 (Mizuki) as well as Unity-chan gives CharaButton a second character to
		// step to.
		Player.SetCharaPurchaseFlag(QuizDefine.CharaType.Chara03);
		game.ToModeSelect();
		string options = game.Click("OptionButton");
		Assert.Contains("CharaName: Unity-chan\n", options);
		Assert.Contains("CharaName: Mizuki\n", game.Click("CharaButton"));
		Assert.Contains("VoiceText: Voice: OFF\n", game.Click("VoiceButton"));
		Assert.Contains("SeText: SE: OFF\n", game.Click("SeButton"));
		Assert.Contains("BgmText: BGM: OFF\n", game.Click("BgmButton"));
		Assert.Contains("button CreditClose", game.Click("CreditButton"));
		// While the credits are open, "show" marks the buttons beneath them as covered.
		Assert.Contains("button CharaButton (covered by CreditGUI)", game.Run("show"));
		Assert.DoesNotContain("CreditGUI", game.Click("CreditClose"));
		Assert.Contains("button NormalButton", game.Click("OptionReturn"));

		game.Restart();
		Assert.Equal(QuizDefine.CharaType.Chara03, Player.CharaType);
		Assert.False(Game.Instance.SystemData.IsVoice || Game.Instance.SystemData.IsSE || Game.Instance.SystemData.IsBGM);
		// BGM was switched off before the restart, so the title music must not start.
		Assert.False(BgmPlaying("title"));
		game.ToModeSelect();
		string again = game.Click("OptionButton");
		Assert.Contains("CharaName: Mizuki\n", again);
		Assert.Contains("VoiceText: Voice: OFF\n", again);
		Assert.Contains("SeText: SE: OFF\n", again);
		Assert.Contains("BgmText: BGM: OFF\n", again);
		Assert.Contains("VoiceText: Voice: ON\n", game.Click("VoiceButton"));
		Assert.Contains("SeText: SE: ON\n", game.Click("SeButton"));
		Assert.Contains("BgmText: BGM: ON\n", game.Click("BgmButton"));
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void SoundSettingsDecideWhatSoundManagerPlays(bool voice, bool se)
	{
		using var game = new TestGame();
		game.ToModeSelect();
		game.Click("OptionButton");
		Assert.True(BgmPlaying("mode_select"));
		game.Click("BgmButton");
		Assert.False(BgmPlaying("mode_select"));
		Assert.Contains("sounds: mode_select", game.Click("BgmButton"));
		Assert.True(BgmPlaying("mode_select"));
		// When voice is expected, only SE is switched off; otherwise only voice is. This leaves
		// exactly the other one on.
		game.Click(voice ? "SeButton" : "VoiceButton");
		game.Click("OptionReturn");

		game.Click("NormalButton");
		string start = game.Click("NormalTohoku") + game.Wait(2.5f);
		Assert.Contains("sounds: normal", start);
		// The voice clip names are matched as the last entry of a "sounds:" line.
		Assert.Equal(voice, new[] { "ouen", "yoroshiku", "sentou", "start" }.Any(v => start.Contains(", " + v + "\n")));
		Assert.Equal(se, game.Answer(true).Contains("sounds: correct"));
		Assert.True(Game.Instance.SystemData.IsBGM);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void LastLevelShowsLvMaxWithNoPriceAndTheButtonOff(int item)
	{
		using var game = new TestGame();
		// Stored levels run from 0 to last. Starting every level at last - 1 means one purchase
		// reaches the top, shown as Lv(last) to Lv Max.
		int last = QuizDefine.PlayerLvMax - 1;
		Player.HpLv = Player.AtkLv = Player.AutoCureLv = Player.CriticalLv = Player.AttackGaugeDownLv = last - 1;
		Player.Gold = 5000;
		string number = item.ToString("D2");
		ToShop(game);
		game.Click("Item" + number);
		string bought = game.Click("ItemPurchase");
		Assert.Contains("BeforeLv: Lv" + last + "\n", bought);
		Assert.Contains("AfterLv: Lv Max\n", bought);
		// The price paid is the one listed for the stored level before the purchase.
		Assert.Contains("GoldText: " + (5000 - QuizDefine.ShopGoldTbl[item, last - 1]) + "\n", bought);

		string shop = game.Click("PurchaseWindowClose");
		Assert.DoesNotContain("ShopDialogGUI", shop);
		Assert.Contains("ItemLv" + number + ": Lv Max\n", shop);
		Assert.Contains("ItemGold" + number + ": -\n", shop);
		Assert.Contains("ItemLabel" + number + ": Lv Max\n", shop);
		Assert.Contains("button Item" + number + " (not interactable)", shop);
		// Only the bought item changes, so the other four level items still read last/PlayerLvMax.
		Assert.Equal(4, shop.Split('\n').Count(line => line.EndsWith(": " + last + "/" + QuizDefine.PlayerLvMax)));
		if (item < 2)
		{
			// Of the five level items, only HP and attack show a figure on the shop screen.
			Assert.Contains((item == 0 ? "ShopHp: " + QuizDefine.PlayerHpTbl[last] : "ShopAtk: " + QuizDefine.PlayerAtkTbl[last]) + "\n", shop);
		}

		game.Restart();
		Assert.Contains("button Item" + number + " (not interactable)", ToShop(game));
	}

	[Theory]
	[InlineData(5, QuizDefine.ProtectRingGold)]
	[InlineData(6, QuizDefine.CharaGold)]
	[InlineData(11, QuizDefine.CharaGold)]
	public void ProtectRingAndCharactersAreBoughtOnce(int item, int price)
	{
		using var game = new TestGame();
		string number = item.ToString("D2");
		ToShop(game);
		game.Click("Item" + number);
		string bought = game.Click("ItemPurchase");
		Assert.Contains("sounds: lv_up", bought);
		Assert.DoesNotContain("ShopDialogGUI", bought);
		Assert.Contains("GoldText: " + (1000 - price) + "\n", bought);
		Assert.Contains("ItemGold" + number + ": -\n", bought);
		Assert.Contains("ItemLabel" + number + ": Lv Max\n", bought);
		Assert.Contains("button Item" + number + " (not interactable)", bought);
		// Only the item just bought is disabled; everything else can still be clicked.
		Assert.Single(bought.Split('\n'), line => line.EndsWith("(not interactable)"));

		game.Restart();
		Assert.Equal(1000 - price, Player.Gold);
		// Item 5 sets DyingGuard. Items 6 to 11 map to CharaType item - 5, so 6 is CharaType 1 and
		// 11 is CharaType 6.
		Assert.True(item == 5 ? Player.DyingGuard : Player.GetCharaPurchaseFlag((QuizDefine.CharaType)(item - 5)));
		Assert.Contains("button Item" + number + " (not interactable)", ToShop(game));
	}

	[Theory]
	[InlineData("", "0")]
	[InlineData("2,6", "2,6,0,2")]
	public void CharaButtonStepsThroughBoughtCharactersOnly(string bought, string steps)
	{
		using var game = new TestGame();
		foreach (string chara in bought.Split(',', System.StringSplitOptions.RemoveEmptyEntries))
		{
			Player.SetCharaPurchaseFlag((QuizDefine.CharaType)int.Parse(chara));
		}
		game.ToModeSelect();
		game.Click("OptionButton");
		foreach (string step in steps.Split(','))
		{
			Assert.Contains("CharaName: " + CharaNames[int.Parse(step)] + "\n", game.Click("CharaButton"));
			Assert.Equal((QuizDefine.CharaType)int.Parse(step), Player.CharaType);
		}
	}
}

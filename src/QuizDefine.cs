/// <summary>
/// クイズの定義とテーブル
/// </summary>
public static class QuizDefine
{
	/// <summary>
	/// リージョン数
	/// </summary>
	public const int RegionMaxNum = 8;

	/// <summary>
	/// リージョンごとの問題数(StageFlow.Region順)
	/// </summary>
	public static readonly int[] RegionMaxNumTbl = { 6, 7, 9, 7, 5, 4, 7, 47 };

	/// <summary>
	/// ノーマルモードの評価(正解数) 列1～2で星1、列3～4で星2、列5(全問正解)で星3
	/// </summary>
	public static readonly int[,] NormalResultRank =
	{
		{ 0, 1, 2, 3, 5, 6 },
		{ 0, 1, 3, 4, 6, 7 },
		{ 0, 1, 4, 5, 8, 9 },
		{ 0, 1, 3, 4, 6, 7 },
		{ 0, 1, 2, 3, 4, 5 },
		{ 0, 1, 1, 2, 3, 4 },
		{ 0, 1, 3, 4, 6, 7 },
		{ 0, 1, 23, 24, 46, 47 },
	};

	/// <summary>
	/// タイムアタックの評価(秒) 列0～1で星3、列1～2で星2、列2～3で星1
	/// </summary>
	public static readonly int[,] TimeAttackResultRank =
	{
		{ 0, 20, 40, 60 },
		{ 0, 25, 45, 70 },
		{ 0, 30, 55, 85 },
		{ 0, 25, 45, 70 },
		{ 0, 18, 35, 55 },
		{ 0, 15, 30, 45 },
		{ 0, 25, 45, 70 },
		{ 0, 150, 250, 400 },
	};

	/// <summary>
	/// 星の数ごとの獲得ゴールド
	/// </summary>
	public static readonly int[,] NormalResultGoldTbl =
	{
		{ 10, 30, 50, 100 },
		{ 10, 30, 50, 100 },
		{ 10, 30, 60, 120 },
		{ 10, 30, 50, 100 },
		{ 10, 20, 40, 80 },
		{ 10, 20, 40, 80 },
		{ 10, 30, 50, 100 },
		{ 50, 150, 300, 500 },
	};

	/// <summary>
	/// プレイヤーの最大レベル(各テーブルの長さ)
	/// </summary>
	public const int PlayerLvMax = 5;

	/// <summary>
	/// レベルごとの体力
	/// </summary>
	public static readonly int[] PlayerHpTbl = { 100, 120, 140, 170, 200 };

	/// <summary>
	/// レベルごとの攻撃力
	/// </summary>
	public static readonly int[] PlayerAtkTbl = { 10, 13, 16, 20, 25 };

	/// <summary>
	/// レベルごとの毎秒の回復量
	/// </summary>
	public static readonly float[] PlayreAutoCureTbl = { 0.0f, 0.5f, 1.0f, 1.5f, 2.0f };

	/// <summary>
	/// レベルごとのクリティカル率(10倍で%)
	/// </summary>
	public static readonly float[] PlayreCriticalTbl = { 0.0f, 0.5f, 1.0f, 1.5f, 2.0f };

	/// <summary>
	/// ショップの価格 行:体力、攻撃力、自動回復、クリティカル、ため時間 -1は最大レベル
	/// </summary>
	public static readonly int[,] ShopGoldTbl =
	{
		{ 100, 200, 400, 800, -1 },
		{ 100, 200, 400, 800, -1 },
		{ 150, 300, 600, 1000, -1 },
		{ 150, 300, 600, 1000, -1 },
		{ 150, 300, 600, 1000, -1 },
	};

	/// <summary>
	/// 瀕死守りリングの価格
	/// </summary>
	public const int ProtectRingGold = 500;

	/// <summary>
	/// キャラクターの価格
	/// </summary>
	public const int CharaGold = 300;

	/// <summary>
	/// キャラクターの種類
	/// </summary>
	public enum CharaType
	{
		UnityChan = 0,
		Chara01,
		Chara02,
		Chara03,
		Chara04,
		Chara05,
		Chara06,
		MAX
	}

	/// <summary>
	/// ショップのアイテム(6～11はキャラクター1～6)
	/// </summary>
	public enum Item
	{
		HpUp,
		AtkUp,
		AutoCureRing,
		CriticalRing,
		GaugeDownRing,
		ProtectRing
	}

	/// <summary>
	/// アドベンチャーステージごとの敵の数(最終ステージは終わりなし)
	/// </summary>
	public static readonly int[] StageEnemeyTbl = { 3, 3, 4, 4, 5, 5, 6, int.MaxValue };

	/// <summary>
	/// アドベンチャーステージごとのクリアゴールド
	/// </summary>
	public static readonly int[] AdventureResultGoldTbl = { 100, 150, 200, 250, 300, 400, 500 };

	/// <summary>
	/// 最終ステージの敵の種類
	/// </summary>
	public static readonly int[] LastStageEnemyTypeTbl = { 10, 11, 12 };

	/// <summary>
	/// 最終ステージの敵のパラメータの行
	/// </summary>
	public const int ParamHP = 0;
	public const int ParamATK = 1;
	public const int ParamSPEED = 2;

	/// <summary>
	/// 最終ステージの敵のパラメータ 行:HP、攻撃力、攻撃ゲージの速さ
	/// </summary>
	public static readonly float[,] LastStageEnemyParamTbl =
	{
		{ 40, 50, 60 },
		{ 15, 20, 25 },
		{ 12, 14, 16 },
	};

	/// <summary>
	/// 解答のフォント設定
	/// </summary>
	public const float FontSizeJp = 48.0f;
	public const float FontSpaceJp = 0.0f;
	public const float FontSizeEn = 40.0f;
	public const float FontSpaceEn = -5.0f;
}

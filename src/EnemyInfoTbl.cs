using UnityEngine;

/// <summary>
/// アドベンチャーモードの敵情報テーブル(ステージ0～6)
/// Each stage's arrays are as long as its QuizDefine.StageEnemeyTbl entry.
/// </summary>
public class EnemyInfoTbl : ScriptableObject
{
	/// <summary>
	/// ステージごとの敵情報
	/// </summary>
	[System.Serializable]
	public class EnemyInfo
	{
		/// <summary>敵のテクスチャ番号</summary>
		public int[] mEnemyType;

		/// <summary>敵のHP</summary>
		public int[] mHp;

		/// <summary>攻撃ゲージの速さ(毎秒、100で攻撃)</summary>
		public float[] mAtkGaugeSpeed;

		/// <summary>攻撃のダメージ</summary>
		public int[] mAtkDamage;
	}

	/// <summary>
	/// ステージごとの敵情報
	/// </summary>
	[SerializeField]
	private EnemyInfo[] mEnemyInfo =
	{
		new EnemyInfo { mEnemyType = new[] { 0, 1, 2 }, mHp = new[] { 20, 20, 30 }, mAtkGaugeSpeed = new[] { 10.0f, 10.0f, 12.0f }, mAtkDamage = new[] { 10, 10, 15 } },
		new EnemyInfo { mEnemyType = new[] { 1, 2, 3 }, mHp = new[] { 20, 30, 40 }, mAtkGaugeSpeed = new[] { 10.0f, 12.0f, 12.0f }, mAtkDamage = new[] { 10, 15, 15 } },
		new EnemyInfo { mEnemyType = new[] { 2, 3, 4, 5 }, mHp = new[] { 30, 30, 40, 50 }, mAtkGaugeSpeed = new[] { 12.0f, 12.0f, 14.0f, 14.0f }, mAtkDamage = new[] { 15, 15, 20, 20 } },
		new EnemyInfo { mEnemyType = new[] { 3, 4, 5, 6 }, mHp = new[] { 30, 40, 50, 60 }, mAtkGaugeSpeed = new[] { 12.0f, 14.0f, 14.0f, 16.0f }, mAtkDamage = new[] { 15, 20, 20, 25 } },
		new EnemyInfo { mEnemyType = new[] { 4, 5, 6, 7, 8 }, mHp = new[] { 40, 40, 50, 60, 70 }, mAtkGaugeSpeed = new[] { 14.0f, 14.0f, 16.0f, 16.0f, 18.0f }, mAtkDamage = new[] { 20, 20, 25, 25, 30 } },
		new EnemyInfo { mEnemyType = new[] { 5, 6, 7, 8, 9 }, mHp = new[] { 40, 50, 60, 70, 80 }, mAtkGaugeSpeed = new[] { 14.0f, 16.0f, 16.0f, 18.0f, 18.0f }, mAtkDamage = new[] { 20, 25, 25, 30, 30 } },
		new EnemyInfo { mEnemyType = new[] { 4, 5, 6, 7, 8, 9 }, mHp = new[] { 50, 60, 70, 80, 90, 100 }, mAtkGaugeSpeed = new[] { 16.0f, 16.0f, 18.0f, 18.0f, 20.0f, 20.0f }, mAtkDamage = new[] { 25, 25, 30, 30, 35, 35 } },
	};

	/// <summary>
	/// ステージの敵情報を取得
	/// </summary>
	public EnemyInfo GetEnemyInfo(int stage)
	{
		return mEnemyInfo[stage];
	}
}

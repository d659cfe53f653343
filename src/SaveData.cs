/*
 * Persists settings and player progress as two binary files, each starting with an eight-byte
 * version double followed by fields in a fixed order. Save and Load handle the system file first
 * and the player file second. Each nested class writes and reads its own fields, so its Save and
 * Load must keep the same sequence. When a file is missing at load time, defaults are built and
 * written at once. The static AES helpers work separately on byte arrays a caller supplies, and
 * they return a random IV string that must be kept for decryption.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// セーブデータのクラス
/// </summary>
[System.Serializable]
public class SaveData
{
	#region フィールド

	/// <summary>
	/// データファイル名(システムデータ)(本番)
	/// </summary>
	private const string SystemDataName = "system.dat";

	/// <summary>
	/// データファイル名(プレイヤーデータ)(本番)
	/// </summary>
	private const string PlayerDataName = "player.dat";

	/// <summary>
	/// 暗号化鍵
	/// </summary>
	private static readonly string EncryptKey = "ENCRYPTION_KEY_PLACEHOLDER_32CHR";

	/// <summary>
	/// 暗号化パスワードの文字数
	/// </summary>
	private static readonly int EncryptPasswordCount = 16;

	/// <summary>
	/// 暗号化文字
	/// </summary>
	private static readonly string PasswordChars =
		"0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

	/// <summary>
	/// 暗号化文字の文字数
	/// </summary>
	private static readonly int PasswordCharsLength = PasswordChars.Length;

	/// <summary>
	/// システム用セーブデータ
	/// </summary>
	public SystemData systemData;

	/// <summary>
	/// プレイヤー用セーブデータ
	/// </summary>
	public PlayerData playerData;

	#endregion

	#region メソッド

	/// <summary>
	/// 全セーブ処理
	/// </summary>
	public void Save()
	{
		// Both nested objects must already be assigned, because each step dereferences them. If
		// writing the system file throws, the player file is not written.
		SaveSystemData();
		SavePlayerData();

		Debug.Log("セーブを行いました");
	}

	/// <summary>
	/// 全ロード処理
	/// </summary>
	public void Load()
	{
		// If the system file is missing it is written from the current SystemData values before
		// the player file is handled, so one call can create both files on first launch.
		LoadSystemData();
		LoadPlayerData();
	}

	#region システムデータ用処理

	/// <summary>
	/// システム用セーブデータ(ディスクへ保存)
	/// </summary>
	private void SaveSystemData()
	{
		// The file name is appended directly to whatever Common.GetDocumentPath returns; no
		// separator is added here.
		string path = Common.GetDocumentPath() + SystemDataName;

		// FileMode.Create truncates any existing file before writing, so an exception partway
		// through leaves a shortened file in place of the previous save.
		using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			using (BinaryWriter writer = new BinaryWriter(fileStream))
			{
				// セーブデータのバージョン
				writer.Write(SystemData.Version);

				//セーブデータ
				systemData.Save(writer);
			}
		}
	}

	/// <summary>
	/// システム用セーブデータ(ディスクから読み込み)
	/// </summary>
	private void LoadSystemData()
	{
		string path = Common.GetDocumentPath() + SystemDataName;

		if (!File.Exists(path))
		{
			// ファイルが存在しない場合は作成
			SaveSystemData();
			Debug.Log("new system data created.");
			return;
		}

		using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			using (BinaryReader reader = new BinaryReader(fileStream))
			{
				// セーブデータのバージョン
				double version = reader.ReadDouble();
				// A different version is only logged; the four booleans are still read in the
				// current layout.
				if (version != SystemData.Version)
				{
					Debug.Log("system data version is different.");
				}

				// セーブデータ
				systemData.Load(reader);
			}
		}
	}
	
	#endregion

	#region プレイヤー用処理

	/// <summary>
	/// プレイヤー用セーブデータ(ディスクへ保存)
	/// </summary>
	private void SavePlayerData()
	{
		string path = Common.GetDocumentPath() + PlayerDataName;

		using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			using (BinaryWriter writer = new BinaryWriter(fileStream))
			{
				// セーブデータのバージョン
				writer.Write(PlayerData.Version);

				//セーブデータ
				playerData.Save(writer);
			}
		}
	}

	/// <summary>
	/// プレイヤー用セーブデータ(ディスクから読み込み)
	/// </summary>
	private void LoadPlayerData()
	{
		string path = Common.GetDocumentPath() + PlayerDataName;

		if (!File.Exists(path))
		{
			// プレイヤーデータの初期化
			playerData.HpLv = 0;
			playerData.AtkLv = 0;
			playerData.AutoCureLv = 0;
			playerData.CriticalLv = 0;
			playerData.AttackGaugeDownLv = 0;
			// New players start with 1000 gold and with UnityChan both marked as bought and
			// selected, so the purchase flag and the current character agree.
			playerData.Gold = 1000;
			playerData.SetCharaPurchaseFlag(QuizDefine.CharaType.UnityChan);
			playerData.CharaType = QuizDefine.CharaType.UnityChan;

			// 各国の解いた問題数とタイムアタックの記録を無しに
			// -1は無し
			for (int tableCount = 0; tableCount < QuizDefine.RegionMaxNum; tableCount++)
			{
				// -1 marks a region with no record; TimeAttackGUI shows it as --:-- instead of a
				// time.
				playerData.SetNormalCorrectNum(tableCount, -1);
				playerData.SetTimeAttackScore(tableCount, -1);
			}

			// アドベンチャーモードのスコアを無しに
			playerData.SetAdventureScore(-1);

			// Writing the defaults at once means the next Load takes the file branch instead of
			// rebuilding them.
			SavePlayerData();

			Debug.Log("new player data created.");
			return;
		}

		using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			using (BinaryReader reader = new BinaryReader(fileStream))
			{
				// セーブデータのバージョン
				double version = reader.ReadDouble();
				// The version double has already been consumed, so PlayerData.Load starts at the
				// gold field. Unlike the system file, the version is not compared here but passed
				// on.
				playerData.Load(version, reader);
			}
		}
	}

	#endregion
	
	#region セーブデータ暗号化処理

	/// <summary>
	/// 指定されたバイト列をAESで暗号化し、ivは保存して置いて復号化の時に使います。
	/// </summary>
	public static void EncryptAes(byte[] src, out string iv, out byte[] dst)
	{
		// The IV is 16 characters drawn from the ASCII alphabet below, so its UTF-8 encoding is
		// exactly 16 bytes, matching the 128-bit block size.
		iv = CreatePassword(EncryptPasswordCount);

		dst = null;
		using (RijndaelManaged aes = new RijndaelManaged())
		{
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			// A 256-bit key needs the UTF-8 bytes of EncryptKey to be 32 long. CreateEncryptor
			// uses the key and IV passed to it, not generated ones.
			aes.KeySize = 256;
			aes.BlockSize = 128;
			byte[] key = Encoding.UTF8.GetBytes(EncryptKey);
			byte[] iv1 = Encoding.UTF8.GetBytes(iv);
			using (ICryptoTransform ict = aes.CreateEncryptor(key, iv1))
			{
				using (MemoryStream ms = new MemoryStream())
				{
					using (CryptoStream css = new CryptoStream(ms, ict, CryptoStreamMode.Write))
					{
						css.Write(src, 0, src.Length);
						// FlushFinalBlock writes the PKCS7-padded last block before the buffer is
						// copied out. A 20-byte input becomes 32 bytes, and a 32-byte input
						// becomes 48 because a whole padding block is added.
						css.FlushFinalBlock();
						dst = ms.ToArray();
					}
				}
			}
		}
	}

	/// <summary>
	/// 指定した長さのパスワード作成
	/// </summary>
	public static string CreatePassword(int count)
	{
		// The builder gets the final length as its capacity, and each character costs one request
		// for four random bytes.
		StringBuilder builder = new StringBuilder(count);
		using (var rng = new RNGCryptoServiceProvider())
		{
			byte[] buffer = new byte[4];
			// The loop index is not used: the body runs count times, and a count of zero returns
			// an empty string.
			for (var i = count - 1; i >= 0; i--)
			{
				rng.GetBytes(buffer);
				// Four random bytes become an unsigned value reduced modulo 62. For example, 100
				// gives 100 % 62 = 38, which is 'C', since digits fill 0-9, lowercase 10-35 and
				// uppercase 36-61.
				var ch = PasswordChars[(int)(System.BitConverter.ToUInt32(buffer, 0) % (uint)PasswordCharsLength)];
				builder.Append(ch);
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// 復号化
	/// </summary>
	public static void DecryptAes(byte[] src, string iv, out byte[] dst)
	{
		// dst is cut to the plain data's length once the padding is stripped.
		dst = new byte[src.Length];
		using (var aes = new RijndaelManaged())
		{
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			aes.KeySize = 256;
			aes.BlockSize = 128;
			byte[] key = Encoding.UTF8.GetBytes(EncryptKey);
			byte[] iv1 = Encoding.UTF8.GetBytes(iv);
			using (ICryptoTransform ict = aes.CreateDecryptor(key, iv1))
			{
				using (MemoryStream ms = new MemoryStream(src))
				{
					using (CryptoStream css = new CryptoStream(ms, ict, CryptoStreamMode.Read))
					{
						// One Read may return only part of the plain text, so read until the stream ends.
						int offset = 0;
						int readCount;
						// Read returns 0 only at the end of the decrypted stream. The buffer
						// cannot overflow, because PKCS7 plain text is always shorter than its
						// cipher text.
						while ((readCount = css.Read(dst, offset, dst.Length - offset)) > 0)
						{
							offset += readCount;
						}
						// For a 32-byte cipher text holding 20 bytes of data, offset ends at 20
						// and the array shrinks from 32 to 20.
						System.Array.Resize(ref dst, offset);
					}
				}
			}
		}
	}
	#endregion

	#endregion

	#region セーブ用内部構造体

	/// <summary>
	/// システム用セーブデータ
	/// </summary>
	[System.Serializable]
	public class SystemData
	{
		#region フィールド

		/// <summary>
		/// データのバージョン番号
		/// </summary>
		public const double Version = 0.00;

		/// <summary>
		/// 初回起動フラグ
		/// </summary>
		[SerializeField]
		private bool mIsFirstStart = false;

		/// <summary>
		/// ボイスをオンにするかのフラグ
		/// </summary>
		[SerializeField]
		private bool mIsVoice = true;

		/// <summary>
		/// SEをオンにしているかのフラグ
		/// </summary>
		[SerializeField]
		private bool mIsSE = true;

		/// <summary>
		/// BGMをオンにしているかのフラグ
		/// </summary>
		[SerializeField]
		private bool mIsBGM = true;

		#endregion

		#region プロパティ

		/// <summary>
		/// 初回起動フラグ
		/// </summary>
		public bool FirstStart
		{
			get { return mIsFirstStart; }
			set { mIsFirstStart = value; }
		}

		/// <summary>
		/// ボイスをオンにしているかのフラグ
		/// </summary>
		public bool IsVoice
		{
			get { return mIsVoice; }
			set { mIsVoice = value; }
		}

		/// <summary>
		/// SEをオンにしているかのフラグ
		/// </summary>
		public bool IsSE
		{
			get { return mIsSE; }
			set { mIsSE = value; }
		}

		/// <summary>
		/// BGMをオンにしているかのフラグ
		/// </summary>
		public bool IsBGM
		{
			get { return mIsBGM; }
			set { mIsBGM = value; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// システム用セーブデータをセーブデータファイルに書き込む
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			// Four one-byte booleans follow the version double, in the same order Load reads them
			// back.
			writer.Write(mIsFirstStart);
			writer.Write(mIsVoice);
			writer.Write(mIsSE);
			writer.Write(mIsBGM);
		}

		/// <summary>
		/// システム用セーブデータをセーブデータファイルから取り出した物を参照する
		/// </summary>
		public void Load(BinaryReader reader)
		{
			mIsFirstStart = reader.ReadBoolean();
			mIsVoice = reader.ReadBoolean();
			mIsSE = reader.ReadBoolean();
			mIsBGM = reader.ReadBoolean();
		}
		
		#endregion
	}

	/// <summary>
	/// プレイヤー用セーブデータ
	/// </summary>
	[System.Serializable]
	public class PlayerData
	{
		#region フィールド

		/// <summary>
		/// データのバージョン番号
		/// </summary>
		public const double Version = 0.10;

		/// <summary>
		/// 所持ゴールド
		/// </summary>
		[SerializeField]
		private int mGold = 0;

		/// <summary>
		/// 体力強化レベル
		/// </summary>
		[SerializeField]
		private int mHpLv = 0;

		/// <summary>
		/// 与ダメージ強化レベル
		/// </summary>
		[SerializeField]
		private int mAtkLv = 0;

		/// <summary>
		/// 回復強化レベル
		/// </summary>
		[SerializeField]
		private int mAutoCureLv = 0;

		/// <summary>
		/// きゅうしょ強化レベル
		/// </summary>
		[SerializeField]
		private int mCriticalLv = 0;

		/// <summary>
		/// がまんづよさアップ強化レベル
		/// </summary>
		[SerializeField]
		private int mAttackGaugeDownLv = 0;

		/// <summary>
		/// ピンチ時HP低下防止フラグ
		/// </summary>
		[SerializeField]
		private bool mDyingGuard = false;

		/// <summary>
		/// アドベンチャーモードでの最終ステージ終了タイム
		/// </summary>
		[SerializeField]
		private int mAdventureScore = 0;

		/// <summary>
		/// 現在選択中のキャラクタ
		/// </summary>
		[SerializeField]
		private QuizDefine.CharaType mCharaType;

		/// <summary>
		/// 各キャラクター購入状況(bool)
		/// </summary>
		[SerializeField]
		private bool[] mCharaPurchaseFlag = new bool[(int)QuizDefine.CharaType.MAX];

		/// <summary>
		/// アドベンチャーモードのクリア状況(bool)
		/// </summary>
		[SerializeField]
		private bool[] mAdventurClearFlag = new bool[(int)StageFlow.AdventureStage.LastStage];

		/// <summary>
		/// 各リージョンの解いた問題数で最高1000
		/// </summary>
		[SerializeField]
		private int[] mNormalCorrectNum = new int[QuizDefine.RegionMaxNum];

		/// <summary>
		/// 各リージョンでのタイムアタック記録
		/// </summary>
		[SerializeField]
		private int[] mTimeAttackScore = new int[QuizDefine.RegionMaxNum];
		
		#endregion

		#region プロパティ

		/// <summary>
		/// 所持ゴールド
		/// </summary>
		public int Gold
		{
			get { return mGold; }
			set { mGold = value; }
		}

		/// <summary>
		/// 与ダメージ強化レベル
		/// </summary>
		public int AtkLv
		{
			get { return mAtkLv; }
			set { mAtkLv = value; }
		}

		/// <summary>
		/// 体力強化レベル
		/// </summary>
		public int HpLv
		{
			get { return mHpLv; }
			set { mHpLv = value; }
		}

		/// <summary>
		/// 回復強化レベル
		/// </summary>
		public int AutoCureLv
		{
			get { return mAutoCureLv; }
			set { mAutoCureLv = value; }
		}

		/// <summary>
		/// クリティカル強化レベル
		/// </summary>
		public int CriticalLv
		{
			get { return mCriticalLv; }
			set { mCriticalLv = value; }
		}

		/// <summary>
		/// 我慢強さアップ強化レベル
		/// </summary>
		public int AttackGaugeDownLv
		{
			get { return mAttackGaugeDownLv; }
			set { mAttackGaugeDownLv = value; }
		}

		/// <summary>
		/// ピンチ時HP低下防止フラグ
		/// </summary>
		public bool DyingGuard
		{
			get { return mDyingGuard; }
			set { mDyingGuard = value; }
		}

		/// <summary>
		/// 現在選択中のキャラクタープロパティ
		/// </summary>
		public QuizDefine.CharaType CharaType
		{
			get { return mCharaType; }
			set { mCharaType = value; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// キャラクターの購入済みかを確認
		/// </summary>
		public bool GetCharaPurchaseFlag(QuizDefine.CharaType charaType)
		{
			// Indexes by the enum's integer value, so valid characters run from 0 to CharaType.MAX
			// - 1.
			return mCharaPurchaseFlag[(int)charaType];
		}

		/// <summary>
		/// キャラクター購入済み
		/// </summary>
		public void SetCharaPurchaseFlag(QuizDefine.CharaType charaType)
		{
			// Only ever sets the flag to true; a flag becomes false again only when Load reads
			// false from a file.
			mCharaPurchaseFlag[(int)charaType] = true;
		}

		/// <summary>
		/// アドベンチャーモードのクリアフラグをセット
		/// </summary>
		public void SetAdventureClearFlag(int stageNo, bool isFlag)
		{
			// 最終ステージ以外
			if (stageNo != (int)StageFlow.AdventureStage.LastStage)
			{
				// The array has (int)LastStage = 7 entries, covering Stage00 to Stage06. LastStage
				// has no slot of its own and is ignored here.
				mAdventurClearFlag[stageNo] = isFlag;
			}
		}

		/// <summary>
		/// アドベンチャーモードでのクリアフラグを取得
		/// </summary>
		public bool GetAdventureClearFlag(int stageNo)
		{
			return mAdventurClearFlag[stageNo];
		}

		/// <summary>
		/// ノーマルモードでの解いた問題数をセットする
		/// リージョンごと
		/// </summary>
		public void SetNormalCorrectNum(int region,int num)
		{
			mNormalCorrectNum[region] = num;
		}

		/// <summary>
		/// ノーマルモードでの解いた問題数を取得する
		/// リージョンごと
		/// </summary>
		public int GetNormalCorrectNum(int region)
		{
			return mNormalCorrectNum[region];
		}

		/// <summary>
		/// タイムアタックモードでの記録をセットする
		/// リージョンごと
		/// </summary>
		public void SetTimeAttackScore(int region,int time)
		{
			mTimeAttackScore[region] = time;
		}

		/// <summary>
		/// タイムアタックモードでの記録を取得する
		/// リージョンごと
		/// </summary>
		public int GetTimeAttackScore(int region)
		{
			return mTimeAttackScore[region];
		}

		/// <summary>
		/// アドベンチャーモードの最終ステージのスコアをセット
		/// </summary>
		public void SetAdventureScore(int num)
		{
			mAdventureScore = num;
		}

		/// <summary>
		/// アドベンチャーモードの最終ステージのスコアを取得
		/// </summary>
		public int GetAdventureScore()
		{
			return mAdventureScore;
		}

		/// <summary>
		/// プレイヤー用セーブデータをセーブデータファイルに書き込む
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			// Layout after the version: six ints, one bool, the character as an int, one bool per
			// character, seven clear flags, RegionMaxNum normal counts, RegionMaxNum time records,
			// then the adventure score.
			writer.Write(mGold);
			writer.Write(mHpLv);
			writer.Write(mAtkLv);
			writer.Write(mAutoCureLv);
			writer.Write(mCriticalLv);
			writer.Write(mAttackGaugeDownLv);
			writer.Write(mDyingGuard);
			writer.Write((int)mCharaType);
			// Loop counts come from array lengths and from RegionMaxNum. Changing CharaType.MAX,
			// the stage enum or RegionMaxNum therefore changes the file layout, and files written
			// under the old layout would be read at the wrong offsets.
			for (int count = 0; count < mCharaPurchaseFlag.Length; count++)
			{
				writer.Write(mCharaPurchaseFlag[count]);
			}
			for (int count = 0; count < mAdventurClearFlag.Length;count++)
			{
				writer.Write(mAdventurClearFlag[count]);
			}
			for(int count = 0; count < QuizDefine.RegionMaxNum; count++)
			{
				writer.Write(mNormalCorrectNum[count]);
			}
			for (int count = 0; count < QuizDefine.RegionMaxNum; count++)
			{
				writer.Write(mTimeAttackScore[count]);
			}
			writer.Write(mAdventureScore);
		}

		/// <summary>
		/// プレイヤー用セーブデータをセーブデータファイルから取り出した物を参照する
		/// </summary>
		public void Load(double version, BinaryReader reader)
		{
			// Reads back exactly the sequence Save writes; any field added to one method must go
			// in the same position in the other.
			mGold = reader.ReadInt32();
			mHpLv = reader.ReadInt32();
			mAtkLv = reader.ReadInt32();
			mAutoCureLv = reader.ReadInt32();
			mCriticalLv = reader.ReadInt32();
			mAttackGaugeDownLv = reader.ReadInt32();
			mDyingGuard = reader.ReadBoolean();
			// The stored int is cast straight to the enum without a range check.
			mCharaType = (QuizDefine.CharaType)reader.ReadInt32();
			for (int count = 0; count < mCharaPurchaseFlag.Length; count++)
			{
				mCharaPurchaseFlag[count] = reader.ReadBoolean();
			}
			for (int count = 0; count < mAdventurClearFlag.Length; count++)
			{
				mAdventurClearFlag[count] = reader.ReadBoolean();
			}
			for (int count = 0; count < QuizDefine.RegionMaxNum; count++)
			{
				mNormalCorrectNum[count] = reader.ReadInt32();
			}
			for (int count = 0; count < QuizDefine.RegionMaxNum; count++)
			{
				mTimeAttackScore[count] = reader.ReadInt32();
			}
			mAdventureScore = reader.ReadInt32();
			if (version >= Version)
			{
				// 追加データがあればここで読み込む
			}
		}
		#endregion
	}
	#endregion
}

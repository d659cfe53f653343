using UnityEngine;

/// <summary>
/// ゲーム全体のデータ管理クラス
/// It owns the save data and loads it when it wakes, before the screens read it.
/// </summary>
public class Game : Singleton<Game>
{
	/// <summary>
	/// セーブデータ
	/// </summary>
	private SaveData mSaveData = new SaveData();

	private void Awake()
	{
		mSaveData.systemData = new SaveData.SystemData();
		mSaveData.playerData = new SaveData.PlayerData();
		mSaveData.Load();
	}

	/// <summary>
	/// システムデータ
	/// </summary>
	public SaveData.SystemData SystemData
	{
		get { return mSaveData.systemData; }
	}

	/// <summary>
	/// プレイヤーデータ
	/// </summary>
	public SaveData.PlayerData PlayerData
	{
		get { return mSaveData.playerData; }
	}

	/// <summary>
	/// セーブ
	/// </summary>
	public void Save()
	{
		mSaveData.Save();
	}

	/// <summary>
	/// ゴールドを加算して保存
	/// </summary>
	public void AddPlayerGold(int gold)
	{
		mSaveData.playerData.Gold += gold;
		Save();
	}
}

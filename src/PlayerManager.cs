using UnityEngine;

/// <summary>
/// プレイヤーキャラクターの表示管理クラス
/// </summary>
public class PlayerManager : Singleton<PlayerManager>
{
	/// <summary>
	/// モーションの種類
	/// </summary>
	public enum Motion
	{
		Appear
	}

	/// <summary>
	/// キャラクターのモデル(QuizDefine.CharaType順)
	/// </summary>
	[SerializeField]
	private GameObject[] mCharaModel = null;

	/// <summary>
	/// 現在のモーション
	/// </summary>
	private Motion mMotion;

	/// <summary>
	/// 選択中のキャラクターを表示してモーションを設定
	/// </summary>
	public void SetCurrentPlayerMotion(Motion motion)
	{
		int _chara = (int)Singleton<Game>.Instance.PlayerData.CharaType;
		for (int i = 0; i < mCharaModel.Length; i++)
		{
			mCharaModel[i].SetActive(i == _chara);
		}
		mMotion = motion;
	}
}

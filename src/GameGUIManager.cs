using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 画面共通のGUI管理クラス(タッチブロック、ゴールド、アイコン、バッジ)
/// </summary>
public class GameGUIManager : Singleton<GameGUIManager>
{
	/// <summary>
	/// タッチを止める全画面パネル
	/// </summary>
	[SerializeField]
	private GameObject mTouchBlockGUI = null;

	/// <summary>
	/// 所持ゴールドのGUI
	/// </summary>
	[SerializeField]
	private GameObject mGoldGUI = null;

	/// <summary>
	/// 所持ゴールドのテキスト
	/// </summary>
	[SerializeField]
	private TextMeshProUGUI mGoldText = null;

	/// <summary>
	/// アイコンGUI
	/// </summary>
	[SerializeField]
	private GameObject mIconGUI = null;

	/// <summary>
	/// リザルトGUIの背景画像
	/// </summary>
	[SerializeField]
	private Image mResultGUITexture = null;

	/// <summary>
	/// タッチブロックのフラグ
	/// </summary>
	public bool IsTouchBlock
	{
		get { return mTouchBlockGUI.activeSelf; }
		set { mTouchBlockGUI.SetActive(value); }
	}

	private void Update()
	{
		mGoldText.text = Singleton<Game>.Instance.PlayerData.Gold.ToString();
	}

	/// <summary>
	/// ゴールドGUIの表示切り替え
	/// </summary>
	public void SetActiveGoldGUI(bool isActive)
	{
		mGoldGUI.SetActive(isActive);
	}

	/// <summary>
	/// アイコンGUIの表示切り替え
	/// </summary>
	public void SetActiveIconGUI(bool isActive)
	{
		mIconGUI.SetActive(isActive);
	}

	/// <summary>
	/// レベルアップ音
	/// </summary>
	public void LvUpSe()
	{
		Singleton<SoundManager>.Instance.PlaySE("lv_up");
	}

	/// <summary>
	/// リージョンのバッジ番号 ノーマルモードで全問正解していなければ-1
	/// </summary>
	public int BadgeIndex(int region)
	{
		if (Singleton<Game>.Instance.PlayerData.GetNormalCorrectNum(region) == QuizDefine.RegionMaxNumTbl[region])
		{
			return region;
		}
		return -1;
	}

	/// <summary>
	/// リザルトGUIの背景テクスチャを設定
	/// </summary>
	public void setResultGUITexture()
	{
		var _tex = Resources.Load("Texture/BackGround/school") as Texture2D;
		mResultGUITexture.sprite = Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f, 0.5f));
	}
}

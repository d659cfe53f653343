using UnityEngine;

/// <summary>
/// モード選択GUI管理クラス
/// Each button sets the mode and phase that the chosen screen and QuizGUI read, then swaps to it.
/// </summary>
public class ModeSelectGUI : MonoBehaviour
{
	#region SerializeField

	/// <summary>
	/// ノーマルモードのリージョン選択GUI
	/// </summary>
	[SerializeField]
	private GameObject mNormalModeGUI = null;

	/// <summary>
	/// タイムアタックのリージョン選択GUI
	/// </summary>
	[SerializeField]
	private GameObject mTimeAttackGUI = null;

	/// <summary>
	/// サバイバルのステージ選択GUI
	/// </summary>
	[SerializeField]
	private GameObject mSurvivalGUI = null;

	/// <summary>
	/// ショップGUI
	/// </summary>
	[SerializeField]
	private GameObject mShopGUI = null;

	/// <summary>
	/// オプションGUI
	/// </summary>
	[SerializeField]
	private GameObject mOptionGUI = null;

	#endregion

	/// <summary>
	/// ノーマルモードボタン
	/// </summary>
	public void NormalButton()
	{
		ChangeMode(StageFlow.Mode.Normal, StageFlow.Phase.NormalModeSelect, mNormalModeGUI);
	}

	/// <summary>
	/// タイムアタックボタン
	/// </summary>
	public void TimeAttackButton()
	{
		ChangeMode(StageFlow.Mode.TimeAttack, StageFlow.Phase.TimeAttackSelect, mTimeAttackGUI);
	}

	/// <summary>
	/// サバイバルボタン
	/// </summary>
	public void SurvivalButton()
	{
		ChangeMode(StageFlow.Mode.Survival, StageFlow.Phase.SurvivalSelect, mSurvivalGUI);
	}

	/// <summary>
	/// ショップボタン
	/// </summary>
	public void ShopButton()
	{
		ChangeMode(StageFlow.Mode.Shop, StageFlow.Phase.Shop, mShopGUI);
	}

	/// <summary>
	/// オプションボタン
	/// </summary>
	public void OptionButton()
	{
		ChangeMode(StageFlow.Mode.Option, StageFlow.Phase.Option, mOptionGUI);
	}

	/// <summary>
	/// モードを設定して画面を切り替える
	/// </summary>
	private void ChangeMode(StageFlow.Mode mode, StageFlow.Phase phase, GameObject nextGUI)
	{
		Singleton<StageFlow>.Instance.ModeType = mode;
		Singleton<StageFlow>.Instance.FlowPhase = phase;
		gameObject.SetActive(false);
		nextGUI.SetActive(true);
	}
}

using UnityEngine;

/// <summary>
/// ゲーム全体の流れで処理する
/// </summary>
public class StageFlow : Singleton<StageFlow>
{
	/// <summary>
	/// 選択中のリージョン
	/// </summary>
	private Region mRegion;

	/// <summary>
	/// モードクラス
	/// </summary>
	private Mode mMode;

	/// <summary>
	/// アドベンチャーモードでのステージ
	/// </summary>
	private AdventureStage mAdventureStage;

	/// <summary>
	/// 解答中のフラグ
	/// </summary>
	private bool mIsInGame;

	/// <summary>
	/// タイトルGUI
	/// </summary>
	[SerializeField]
	private GameObject mTitleGUI;

	/// <summary>
	/// 初期化時に隠すGUIの配列
	/// </summary>
	[SerializeField]
	private GameObject[] mHideGUI;

	/// <summary>
	/// ステージの状態
	/// </summary>
	private Phase mPhase = Phase.Title;

	/// <summary>
	/// アドベンチャーモードのステージ種類
	/// </summary>
	public enum AdventureStage
	{
		Stage00,
		Stage01,
		Stage02,
		Stage03,
		Stage04,
		Stage05,
		Stage06,
		/// <summary>
		/// LastStage's value (7) sizes PlayerData's adventure clear array, so adding a stage before
		/// it changes the player save layout.
		/// </summary>
		LastStage
	}

	/// <summary>
	/// モードの種類
	/// </summary>
	public enum Mode
	{
		ModeSelect,
		Normal,
		TimeAttack,
		Survival,
		Shop,
		Option
	}

	/// <summary>
	/// ステージの状態の種類
	/// </summary>
	public enum Phase
	{
		None,
		Title,

		ModeSelect,

		NormalModeSelect,
		TimeAttackSelect,
		SurvivalSelect,
		Shop,
		Option,

		NormalTohoku,
		NormalKanto,
		NormalChubu,
		NormalKinki,
		NormalChugoku,
		NormalShikoku,
		NormalKyushu,
		NormalNationwide,

		TimeAttackTohoku,
		TimeAttackKanto,
		TimeAttackChubu,
		TimeAttackKinki,
		TimeAttackChugoku,
		TimeAttackShikoku,
		TimeAttackKyushu,
		TimeAttackNationwide,

		Adventure,
	}

	/// <summary>
	/// リージョンの種類
	/// </summary>
	public enum Region
	{
		/// <summary>
		/// Each TimeAttackGUI region button pairs one Region with the matching TimeAttack phase.
		/// </summary>
		Tohoku,
		Kanto,
		Chubu,
		Kinki,
		Chugoku,
		Shikoku,
		Kyushu,
		Nationwide
	}

	/// <summary>
	/// Multi-touch is turned off in Awake, so the setting applies before any Start or Update reads
	/// input.
	/// </summary>
	private void Awake()
	{
		// マルチタッチ無効
		Input.multiTouchEnabled = false;
	}

	private void Start()
	{
		// Only the in-memory flag is set here; nothing in this method writes it to disk.
		if(!Singleton<Game>.Instance.SystemData.FirstStart)
		{
			Singleton<Game>.Instance.SystemData.FirstStart = true;
		}

		// At start the title is the only GUI shown; every mHideGUI entry must be assigned, or the
		// loop fails on it.
		mTitleGUI.SetActive(true);
		for(int i = 0; i < mHideGUI.Length; i++)
		{
			mHideGUI[i].SetActive(false);
		}

		Singleton<StageFlow>.Instance.FlowPhase = Phase.Title;
	}

	private void Update()
	{
		switch (mPhase)
		{
			case Phase.Title:
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// フェーズ移行処理 結果スルー
	/// </summary>
	public void MovePhaseResultWait()
	{
		switch (mPhase)
		{
			case Phase.Title:
				break;
		}
	}

	/// <summary>
	/// フェーズ切り替え時の処理
	/// </summary>
	private void TitleFadeComp()
	{
		Singleton<GameGUIManager>.Instance.setResultGUITexture();
		Singleton<Fade>.Instance.FadeIn(1.0f);
	}

	/// <summary>
	/// シーン状態
	/// </summary>
	public Phase FlowPhase
	{
		get { return mPhase; }
		set { mPhase = value; }
	}

	/// <summary>
	/// リージョンタイプ
	/// </summary>
	public Region RegionType
	{
		get { return mRegion; }
		set { mRegion = value; }
	}

	/// <summary>
	/// モードタイプ
	/// </summary>
	public Mode ModeType
	{
		get { return mMode; }
		set { mMode = value; }
	}

	/// <summary>
	/// アドベンチャーモードのステージタイプ
	/// </summary>
	public AdventureStage AdventureStageType
	{
		get { return mAdventureStage; }
		set { mAdventureStage = value; }
	}

	/// <summary>
	/// 解答中のフラグ
	/// </summary>
	public bool IsInGame
	{
		get { return mIsInGame; }
		set { mIsInGame = value; }
	}

}

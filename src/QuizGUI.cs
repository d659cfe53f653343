/*
 * Runs a timed quiz in which the player names the prefecture whose map is shown, in Normal, Time
 * Attack and Survival modes. Update drives a phase machine: AnswerSetting draws one correct and
 * three wrong prefectures and fills the answer labels, then the InputButton handlers record a tap
 * that InputUpdate judges on the next frame. After a judgement, AnswerDelay shows the mark and
 * loops back to AnswerSetting, or a result coroutine ends the round. Survival adds enemy and
 * player HP gauges that SurvivalUpdate advances every frame. OnEnable sets up a round, OnDisable
 * resets it, and leaving goes through a fade to FadeComp, which reopens the mode menu and
 * deactivates this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class QuizGUI : MonoBehaviour
{
    /// <summary>
    /// Each region covers a half-open range [Min, Max) of indices into PrefecturesTblJp and
    /// PrefecturesTblEn. For example, Kanto is 7..13 (Ibaraki to Kanagawa). Each Max equals the
    /// next region's Min, so the ranges tile 0..46 without gaps.
    /// </summary>
    private const int HokkaidoMin = 0;
    private const int HokkaidoMax = 1;
    private const int TohokuMin = 1;
    private const int TohokuMax = 7;
    private const int KantoMin = 7;
    private const int KantoMax = 14;
    private const int ChubuMin = 14;
    private const int ChubuMax = 23;
    private const int KinkiMin = 23;
    private const int KinkiMax = 30;
    private const int ChugokuMin = 30;
    private const int ChugokuMax = 35;
    private const int ShikokuMin = 35;
    private const int ShikokuMax = 39;
    private const int KyushuMin = 39;
    private const int KyushuMax = 46;
    private const int OkinawaMin = 46;
    private const int OkinawaMax = 47;

    /// <summary>
    /// Question counts per region, taken from the range widths: Kanto gives 14 - 7 = 7 and
    /// Nationwide gives 47 - 0 = 47. OnEnable copies one of them into mProblemMax.
    /// </summary>
    private const int TohokuNum = (TohokuMax - TohokuMin);
    private const int KantoNum = (KantoMax - KantoMin);
    private const int ChubuNum = (ChubuMax - ChubuMin);
    private const int KinkiNum = (KinkiMax - KinkiMin);
    private const int ChugokuNum = (ChugokuMax - ChugokuMin);
    private const int ShikokuNum = (ShikokuMax - ShikokuMin);
    private const int KyushuNum = (KyushuMax - KyushuMin);
    private const int NationwideNum = (OkinawaMax - HokkaidoMin);

    /// <summary>
    /// Update advances one step per frame. StartWait lasts a single frame, AnswerSetting runs once
    /// and moves on to InputUpdate, and ClearResult and WaitComp keep the quiz from asking further
    /// questions.
    /// </summary>
    public enum Phase
	{
		StartWait ,
		AnswerSetting,
		InputUpdate,
		ClearResult,
		WaitComp
	}

    /// <summary>
    /// The order must match MapPosTbl, which MapPosSetting indexes with (int)mRegionIndex.
    /// </summary>
    public enum Region
    {
        Hokkaido,
        Tohoku,
        Kanto,
        Chubu,
        Kinki,
        Chugoku,
        Shikoku,
        Kyushu,
        Okinawa
    }

    /// <summary>
    /// One answer button label, paired with the prefecture index it currently shows.
    /// </summary>
    [System.Serializable]
    public struct AnswerText
    {
        [SerializeField] public TextMeshProUGUI mText;
        /// <summary>
        /// Prefecture index written by AnswerSetting. Judging compares button slots through
        /// mCorrectIndex, not this value.
        /// </summary>
        public int mIndex;
    }

    /// <summary>
    /// The slots that InputButton00 to InputButton03 report as 0 to 3. AnswerSetting puts the
    /// correct answer in one slot and fills the rest from the three wrong indices.
    /// </summary>
    [SerializeField] private AnswerText[] mAnswerText;
    [SerializeField] private SpriteRenderer mMapSprite;
    [SerializeField] private SpriteRenderer mMaru;
    [SerializeField] private SpriteRenderer mBatsu;
	[SerializeField] private TextMeshProUGUI mTimeNumText;
    [SerializeField] private GameObject mDialog;
    [SerializeField] private GameObject mNormalModeGUI;
    [SerializeField] private GameObject mTimeAttacGUI;
    [SerializeField] private GameObject mSurvivalGUI;
    [SerializeField] private GameObject mModeSelect3DModel;
    [SerializeField] private GameObject mNormalScoreGUI;
    [SerializeField] private GameObject mTimeAttackScoreGUI;
    [SerializeField] private GameObject mSurvivalScoreGUI;
    [SerializeField] private TextMeshProUGUI mCorrectNumText;
    [SerializeField] private GameObject mTatkPenaltyGUI;
    [SerializeField] private Slider mPlayerHpGauge;
    [SerializeField] private Slider mEnemyHpGauge;
    [SerializeField] private Slider mEnemyAttacGauge;
    [SerializeField] private Image mEnemyImage;
    [SerializeField] private Image mEnemyHitEffect;
    [SerializeField] private GameObject mPlayerHitEffect;
    [SerializeField] private GameObject mNormalClearResultGUI;
    [SerializeField] private GameObject mTimeAttackClearResultGUI;
    [SerializeField] private GameObject mAdventureClearResultGUI;
    [SerializeField] private GameObject mGameOverGUI;
    [SerializeField] private GameObject[] mClearResultPartsGUI;
    [SerializeField] private GameObject[] mTimeAttackClearResultPartsGUI;
    [SerializeField] private GameObject[] mAdventureClearResultPartsGUI;
    [SerializeField] private GameObject mRewardDialogGUI;
    [SerializeField] private Button[] mRewardButton;
    [SerializeField] private GameObject[] mInterstitialFilter;
    [SerializeField] private GameObject[] mCorrectImage;
    [SerializeField] private Image mBackGroundTex;
    /// <summary>
    /// Per-stage enemy data, looked up by adventure stage index. Its arrays are indexed by
    /// mKillEnemyCount, so the n-th enemy of a stage uses entry n.
    /// </summary>
    [SerializeField] private EnemyInfoTbl mEnemyInfoTbl;

    /// <summary>
    /// Japanese prefecture names. Their order matches PrefecturesTblEn and the region range
    /// constants.
    /// </summary>
    private string[] PrefecturesTblJp = {
		"北海道" ,
		"青森" ,
		"岩手" ,
		"宮城" ,
		"秋田" ,
		"山形" ,
		"福島" ,
		"茨城" ,
		"栃木" ,
		"群馬" ,
		"埼玉" ,
		"千葉" ,
		"東京" ,
		"神奈川",
		"新潟" ,
		"富山" ,
		"石川" ,
		"福井",
		"山梨",
		"長野",
		"岐阜",
		"静岡",
		"愛知",
		"三重",
		"滋賀",
		"京都",
		"大阪",
		"兵庫",
		"奈良",
		"和歌山",
		"鳥取",
		"島根",
		"岡山",
		"広島",
		"山口",
		"徳島",
		"香川",
		"愛媛",
		"高知",
		"福岡",
		"佐賀",
		"長崎",
		"熊本",
		"大分",
		"宮崎",
		"鹿児島",
		"沖縄",
	};

	/// <summary>
	/// English names in the same order as PrefecturesTblJp. AnswerSetting uses them when the system
	/// language is not Japanese.
	/// </summary>
	private string[] PrefecturesTblEn = {
		"Hokkaido" ,
		"Aomori" ,
		"Iwate" ,
		"Miyagi" ,
		"Akita" ,
		"Yamagata" ,
		"Fukushima" ,
		"Ibaraki" ,
		"Tochigi" ,
		"Gunma" ,
		"Saitama" ,
		"Chiba" ,
		"Tokyo" ,
		"Kanagawa" ,
		"Niigata" ,
		"Toyama" ,
		"Ishikawa" ,
		"Fukui",
		"Yamanashi" ,
		"Nagano",
		"Gifu",
		"Shizuoka",
		"Aichi",
		"Mie",
		"Shiga",
		"Kyoto",
		"Osaka",
		"Hyogo" ,
		"Nara" ,
		"Wakayama" ,
		"Tottori" ,
		"Shimane" ,
		"Okayama" ,
		"Hiroshima" ,
		"Yamaguchi" ,
		"Tokushima",
		"Kagawa",
		"Ehime",
		"Kochi",
		"Fukuoka",
		"Saga" ,
		"Nagasaki",
		"Kumamoto",
		"Oita",
		"Miyazaki" ,
		"Kagoshima",
		"Okinawa",
	};

	/// <summary>
	/// Voice clip names. OnEnable plays one of them at random when a round starts.
	/// </summary>
	private string[] StartVoiceTbl =
	{
		"ouen" ,
		"yoroshiku" ,
		"sentou",
		"start" ,
	};

	/// <summary>
	/// Map sprite positions in Region order. Kanto, Chubu and Kinki share one position, as do
	/// Chugoku and Shikoku.
	/// </summary>
	Vector2[] MapPosTbl =
	{
		new Vector2(-0.8f , -0.83f) ,		//Hokkaido
		new Vector2(-0.08f , -0.17f) ,	    //Tohoku
		new Vector2(0.35f , 0.47f) ,		//Kanto
		new Vector2(0.35f , 0.47f) ,		//Chubu
		new Vector2(0.35f , 0.47f) ,		//Kinki
		new Vector2(0.73f , 0.65f) ,		//Chugoku
		new Vector2(0.73f , 0.65f) ,		//Shikoku
		new Vector2(1.1f , 1.0f) ,			//Kyusyu
		new Vector2(-0.35f , 0.94f)			//Okinawa
	};


	/// <summary>
	/// Elapsed seconds in Time Attack and Survival. A wrong answer in Time Attack adds 10. Result
	/// scoring and saving truncate it to whole seconds.
	/// </summary>
	private float mTimeAtkTime;
    /// <summary>
    /// Fade progress of a defeated enemy, used as the Lerp t in SurvivalUpdate. It is 0 while an
    /// enemy is fully visible.
    /// </summary>
    private float mVanishLerp;
    /// <summary>
    /// Gold for the finished round, set by a result coroutine and added to the player by
    /// ClearResultToModeSelect.
    /// </summary>
    public int ClearResultGold { get { return mClearResultGold; } set { mClearResultGold = value; } }

    private Phase mPhase;
	/// <summary>
	/// Prefecture index of the correct answer. mCorrectIndex is the button slot that shows it.
	/// </summary>
	private int mAnswerIndex;
	private bool mIsButtonTap;
    private bool mIsEnemyVanish;
    private bool mIsGameOver;
	/// <summary>
	/// Slot of the last tapped button. mIsButtonTap tells InputUpdate that a tap is waiting to be
	/// judged.
	/// </summary>
	private int mInputButtonIndex;
	private int mCorrectIndex;
	private int mCorrectNum;
	/// <summary>
	/// Questions answered so far, right or wrong. In Normal and Time Attack the round ends when
	/// this reaches mProblemMax.
	/// </summary>
	private int mAnswerNum;
	private int mProblemMax;
	/// <summary>
	/// Wrong prefecture indices for the current question. The list must be empty before
	/// IncorrectAnswerSetting, because that method fills it until it holds three.
	/// </summary>
	private List<int> mIncorrectAnswerIndexList = new List<int>(); 
	private int mComboCount;
    /// <summary>
    /// Enemies defeated this Survival round. It indexes the per-stage enemy arrays and is compared
    /// with QuizDefine.StageEnemeyTbl to detect a stage clear.
    /// </summary>
    private int mKillEnemyCount;
    private int mClearResultGold;
    private int mCurrentEnemyIndex;
    /// <summary>
    /// Multipliers that grow only on the last stage, every third defeat. They scale enemy HP,
    /// damage from the attack gauge, and gauge speed.
    /// </summary>
    private float mEnemyHpRate;
    private float mEnemyAtkRate;
    private float mEnemySpeedRate;
    /// <summary>
    /// Set by OpenDialog. While it is true, Update skips input, timer and Survival updates.
    /// </summary>
    private bool mIsPause;
    /// <summary>
    /// Makes sure the Survival "owari" cue plays only once per round.
    /// </summary>
    private bool mIsLastVoice;
    /// <summary>
    /// One-time revive copied from player data in OnEnable. The first time HP drops to 0 or below,
    /// HP is set back to 1 and the flag is cleared.
    /// </summary>
    private bool mIsDyingGuard;

	private Region mRegionIndex;

    void Start()
    {
		
    }

    void Update()
    {
		// A new question is prepared only in AnswerSetting. Every other state waits for
		// InputUpdate, a coroutine, or a fade to change mPhase.
		switch(mPhase)
		{
			case Phase.StartWait:
				mPhase = Phase.AnswerSetting;
				break;
			case Phase.AnswerSetting:
				AnswerSetting();
				mPhase = Phase.InputUpdate;
				break;
			case Phase.InputUpdate:
                // InputUpdate runs before SurvivalUpdate, so a round that InputUpdate ended in
                // this frame is already in ClearResult when SurvivalUpdate checks the phase.
                if (!mIsPause)
                {
                    InputUpdate();
                    TimeUpdate();
                    SurvivalUpdate();
                }
				break;
			case Phase.ClearResult:
                // Only the game-over screen waits for a tap here. The other result screens leave
                // the scene through the public ModeSelect methods.
                if (mIsGameOver)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        mIsGameOver = false;
                        OptionToModeSelect();
                    }
                }
                break;
			case Phase.WaitComp:
				break;
		}
    }

    void OnEnable()
    {
        // Sets the question count for Normal and Time Attack. Any region value not listed leaves
        // mProblemMax unchanged.
        switch (Singleton<StageFlow>.Instance.RegionType)
        {
            case StageFlow.Region.Tohoku:
                mProblemMax = TohokuNum;
                break;
            case StageFlow.Region.Kanto:
                mProblemMax = KantoNum;
                break;
            case StageFlow.Region.Chubu:
                mProblemMax = ChubuNum;
                break;
            case StageFlow.Region.Kinki:
                mProblemMax = KinkiNum;
                break;
            case StageFlow.Region.Chugoku:
                mProblemMax = ChugokuNum;
                break;
            case StageFlow.Region.Shikoku:
                mProblemMax = ShikokuNum;
                break;
            case StageFlow.Region.Kyushu:
                mProblemMax = KyushuNum;
                break;
            case StageFlow.Region.Nationwide:
                mProblemMax = NationwideNum;
                break;
        }

        mNormalScoreGUI.SetActive(false);
        mTimeAttackScoreGUI.SetActive(false);
        mSurvivalScoreGUI.SetActive(false);

        if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Normal)
        {
            int regionIndex = (int)Singleton<StageFlow>.Instance.RegionType;
            Singleton<SoundManager>.Instance.PlayBGM("normal", SoundManager.BGMType.Primary);
            // The score label starts at zero over the region's maximum from
            // QuizDefine.RegionMaxNumTbl. InputUpdate rewrites it after each correct answer.
            mCorrectNumText.text = "0/" + QuizDefine.RegionMaxNumTbl[regionIndex];
            mNormalScoreGUI.SetActive(true);
        }
        else if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.TimeAttack)
        {
            Singleton<SoundManager>.Instance.PlayBGM("time_attack", SoundManager.BGMType.Primary);
            mTimeAttackScoreGUI.SetActive(true);
        }
        else if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival)
        {
            // The battle track name carries the stage number in two digits, so stage 3 plays
            // "Battle03".
            Singleton<SoundManager>.Instance.PlayBGM("Battle" + ((int)Singleton<StageFlow>.Instance.AdventureStageType).ToString("D2"), SoundManager.BGMType.Primary);
            mEnemyHpRate = 1.0f;
            mEnemyAtkRate = 1.0f;
            mEnemySpeedRate = 1.0f;

            Texture2D texture;
            if (Singleton<StageFlow>.Instance.AdventureStageType == StageFlow.AdventureStage.LastStage)
            {
                // The last stage draws a random enemy type. Other stages follow their table in
                // order, starting at entry 0 because OnDisable reset mKillEnemyCount.
                mCurrentEnemyIndex = Random.Range(0, QuizDefine.LastStageEnemyTypeTbl.Length);
                texture = Resources.Load("Texture/Enemy/" + QuizDefine.LastStageEnemyTypeTbl[mCurrentEnemyIndex].ToString("D2")) as Texture2D;

                mEnemyHpGauge.maxValue = QuizDefine.LastStageEnemyParamTbl[QuizDefine.ParamHP, mCurrentEnemyIndex];
            }
            else
            {
                texture = Resources.Load("Texture/Enemy/" + mEnemyInfoTbl.GetEnemyInfo((int)Singleton<StageFlow>.Instance.AdventureStageType).mEnemyType[mKillEnemyCount].ToString("D2")) as Texture2D;
                mEnemyHpGauge.maxValue = mEnemyInfoTbl.GetEnemyInfo((int)Singleton<StageFlow>.Instance.AdventureStageType).mHp[mKillEnemyCount];
            }

            mEnemyImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            // Alpha goes back to 1 because the previous round may have left the enemy faded out.
            mEnemyImage.color = new Color(mEnemyImage.color.r, mEnemyImage.color.g, mEnemyImage.color.b, 1.0f);

            // Player HP capacity depends on the HP level. The attack gauge always fills from 0 to
            // 100.
            mPlayerHpGauge.maxValue = QuizDefine.PlayerHpTbl[Singleton<Game>.Instance.PlayerData.HpLv];
            mPlayerHpGauge.value = mPlayerHpGauge.maxValue;
            mEnemyHpGauge.value = mEnemyHpGauge.maxValue;
            mEnemyAttacGauge.maxValue = 100;
            mEnemyAttacGauge.value = 0;

            mSurvivalScoreGUI.SetActive(true);
        }

        int voice = Random.Range(0, StartVoiceTbl.Length);
        Singleton<SoundManager>.Instance.PlayVoice(StartVoiceTbl[voice]);

        // Reward buttons are made usable again at the start of every round.
        for (int i = 0; i < mRewardButton.Length; i++)
        {
            mRewardButton[i].interactable = true;
        }

        for (int i = 0; i < mInterstitialFilter.Length; i++)
        {
            mInterstitialFilter[i].SetActive(false);
        }

        Singleton<GameGUIManager>.Instance.SetActiveGoldGUI(false);
        Singleton<GameGUIManager>.Instance.SetActiveIconGUI(false);
        Singleton<StageFlow>.Instance.IsInGame = true;

        mIsLastVoice = false;
        // The revive is granted once per round, according to the player's current data.
        mIsDyingGuard = Singleton<Game>.Instance.PlayerData.DyingGuard;

        Singleton<PlayerManager>.Instance.SetCurrentPlayerMotion(PlayerManager.Motion.Appear);

        Texture2D textureBG = null;
        // Adventure rounds use the stage's own map as background, named by the two-digit stage
        // index. All other rounds use the school background.
        if (Singleton<StageFlow>.Instance.FlowPhase == StageFlow.Phase.Adventure)
        {
            textureBG = Resources.Load("Texture/AdventureMap/" + ((int)Singleton<StageFlow>.Instance.AdventureStageType).ToString("D2")) as Texture2D;
        }
        else
        {
            textureBG = Resources.Load("Texture/BackGround/school") as Texture2D;
        }

        mBackGroundTex.sprite = Sprite.Create(textureBG, new Rect(0.0f, 0.0f, textureBG.width, textureBG.height), new Vector2(0.5f, 0.5f));
    }

    void OnDisable()
    {
        // Resets marks, result screens, counters, vanish state and pause, so that the next
        // OnEnable starts a clean round. Setting mPhase to StartWait makes the next Update ask a
        // fresh question.
        mMaru.gameObject.SetActive(false);
		mBatsu.gameObject.SetActive(false);
        mTatkPenaltyGUI.gameObject.SetActive(false);
        mModeSelect3DModel.SetActive(true);

        HideNormalClearResult();
        HideTimeAttackClearResult();
        HideAdventureClearResult();

        mAnswerNum = 0;
		mCorrectNum = 0;
		
		mTimeAtkTime = 0;

        mComboCount = 0;
        mKillEnemyCount = 0;
        mVanishLerp = 0;
        mIsEnemyVanish = false;
        mIsPause = false;

        for (int i = 0; i < mInterstitialFilter.Length; i++)
        {
            mInterstitialFilter[i].SetActive(false);
        }

        for (int i = 0; i < mCorrectImage.Length; i++)
        {
            mCorrectImage[i].SetActive(false);
        }

        Singleton<GameGUIManager>.Instance.SetActiveGoldGUI(true);
        Singleton<GameGUIManager>.Instance.SetActiveIconGUI(true);

        // Without this reset, a re-enabled object would resume in ClearResult or WaitComp and
        // never ask a question.
        mPhase = Phase.StartWait;
    }

    void InitInstance()
    {
        // Marks the game as out of play and switches the music back to the mode-select track.
        Singleton<StageFlow>.Instance.IsInGame = false;

        Singleton<SoundManager>.Instance.StopBGM(SoundManager.BGMType.Primary);
        Singleton<SoundManager>.Instance.PlayBGM("mode_select", SoundManager.BGMType.Primary);
    }

    void TimeUpdate()
    {
        // Formats the running time as minutes:seconds, so 125.4 s shows as "02:05".
        if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.TimeAttack || Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival)
        {
            mTimeAtkTime += Time.deltaTime;
            mTimeNumText.text = ((int)(mTimeAtkTime / 60)).ToString("D2") + ":" + ((int)(mTimeAtkTime % 60)).ToString("D2");
        }
    }

    void SurvivalUpdate()
    {
        // The gauges, the death check and the regeneration belong to Survival only; a player HP
        // left at 0 by an earlier Survival round must not end a Normal or Time attack round. Once
        // InputUpdate has ended the round in this frame, the death check must not start it again.
        if (Singleton<StageFlow>.Instance.ModeType != StageFlow.Mode.Survival || mPhase != Phase.InputUpdate)
        {
            return;
        }

        // The enemy attack gauge stops filling once the enemy's HP reaches 0, which means a
        // defeated enemy cannot hit the player while it fades out.
        if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival && mEnemyHpGauge.value > 0.0f)
        {
            if (Singleton<StageFlow>.Instance.AdventureStageType == StageFlow.AdventureStage.LastStage)
            {
                mEnemyAttacGauge.value += QuizDefine.LastStageEnemyParamTbl[QuizDefine.ParamSPEED, mCurrentEnemyIndex] * mEnemySpeedRate * Time.deltaTime;
            }
            else
            {
                mEnemyAttacGauge.value += mEnemyInfoTbl.GetEnemyInfo((int)Singleton<StageFlow>.Instance.AdventureStageType).mAtkGaugeSpeed[mKillEnemyCount] * Time.deltaTime;
            }
        }

        // When the gauge reaches 100, the enemy hits once and the gauge starts over from 0. On the
        // last stage the damage is scaled by mEnemyAtkRate.
        if (mEnemyAttacGauge.value >= 100)
        {
            Singleton<SoundManager>.Instance.PlaySE("damage");
            if (Singleton<StageFlow>.Instance.AdventureStageType == StageFlow.AdventureStage.LastStage)
            {
                mPlayerHpGauge.value -= QuizDefine.LastStageEnemyParamTbl[QuizDefine.ParamATK, mCurrentEnemyIndex] * mEnemyAtkRate;
            }
            else
            {
                mPlayerHpGauge.value -= mEnemyInfoTbl.GetEnemyInfo((int)Singleton<StageFlow>.Instance.AdventureStageType).mAtkDamage[mKillEnemyCount];
            }

            mEnemyAttacGauge.value = 0;

            mPlayerHitEffect.SetActive(true);
            Invoke("HidePlayerHitEffect", 0.075f);
        }

        // Mathf.Lerp clamps t to [0, 1], and mVanishLerp grows by 1.5 per second. The enemy is
        // therefore fully transparent after about 0.67 s, which is before AnswerDelay's 0.75 s
        // wait replaces it.
        mEnemyImage.color = new Color(mEnemyImage.color.r, mEnemyImage.color.g, mEnemyImage.color.b, Mathf.Lerp(1.0f, 0.0f, mVanishLerp));

        if (mIsEnemyVanish)
        {
            mVanishLerp += 1.5f * Time.deltaTime;
        }

        // Defeat on a normal stage shows the game-over screen. On the last stage, defeat is how
        // the run ends, so it shows the adventure result instead.
        if (mPlayerHpGauge.value <= 0.0f)
        {
            if (mIsDyingGuard)
            {
                mIsDyingGuard = false;
                mPlayerHpGauge.value = 1.0f;
            }
            else
            {
                mPhase = Phase.ClearResult;

                if (Singleton<StageFlow>.Instance.AdventureStageType != StageFlow.AdventureStage.LastStage)
                {
                    StartCoroutine("GameOver");
                }
                else
                {
                    StartCoroutine("ShowAdventureClearResult");
                }
            }
        }

        // Regeneration runs after the death check every frame. Its rate per second comes from the
        // auto-cure level table.
        mPlayerHpGauge.value += QuizDefine.PlayreAutoCureTbl[Singleton<Game>.Instance.PlayerData.AutoCureLv] * Time.deltaTime;
    }

    /// <summary>
    /// Draws random indices from [minIndex, maxIndex) until three are held, skipping the correct
    /// answer and repeats. The range must contain at least four indices or the loop never ends.
    /// Shikoku has exactly four, so all of them appear.
    /// </summary>
    void IncorrectAnswerSetting(int minIndex, int maxIndex)
    {
        while (mIncorrectAnswerIndexList.Count < 3)
        {
            int answerIndex = Random.Range(minIndex, maxIndex);

            if (answerIndex == mAnswerIndex)
            {
                continue;
            }

            if (mIncorrectAnswerIndexList.Contains(answerIndex))
            {
                continue;
            }

            mIncorrectAnswerIndexList.Add(answerIndex);
        }
    }

	void MapPosSetting()
	{
		// Finds the region whose half-open range contains the answer index. For example, index 20
		// falls in Chubu (14 to 22).
		if((mAnswerIndex >= HokkaidoMin) && ( mAnswerIndex < HokkaidoMax ) )
		{
			mRegionIndex = Region.Hokkaido;
		}
		else if((mAnswerIndex >= TohokuMin) && ( mAnswerIndex < TohokuMax ) )
		{
			mRegionIndex = Region.Tohoku;
		}
		else if((mAnswerIndex >= KantoMin) && ( mAnswerIndex < KantoMax ) )
		{
			mRegionIndex = Region.Kanto;
		}
		else if((mAnswerIndex >= ChubuMin) && ( mAnswerIndex < ChubuMax ) )
		{
			mRegionIndex = Region.Chubu;
		}
		else if((mAnswerIndex >= KinkiMin) && ( mAnswerIndex < KinkiMax ) )
		{
			mRegionIndex = Region.Kinki;
		}
		else if((mAnswerIndex >= ChugokuMin) && ( mAnswerIndex < ChugokuMax ) )
		{
			mRegionIndex = Region.Chugoku;
		}
		else if((mAnswerIndex >= ShikokuMin) && ( mAnswerIndex < ShikokuMax ) )
		{
			mRegionIndex = Region.Shikoku;
		}
		else if((mAnswerIndex >= KyushuMin) && ( mAnswerIndex < KyushuMax ) )
		{
			mRegionIndex = Region.Kyushu;
		}
		else if((mAnswerIndex >= OkinawaMin) && ( mAnswerIndex < OkinawaMax ) )
		{
			mRegionIndex = Region.Okinawa;
		}
		
		// Map textures are named by the two-digit prefecture index, so index 5 loads
		// "Texture/Map/05".
		Texture2D texture = Resources.Load("Texture/Map/" + mAnswerIndex.ToString("D2"))  as Texture2D;
		mMapSprite.sprite = Sprite.Create( texture , new Rect( 0.0f,0.0f,texture.width,texture.height ) , new Vector2( 0.5f,0.5f ) );
		mMapSprite.transform.position = MapPosTbl[(int)mRegionIndex];
	}

    /// <summary>
    /// Picks the answer from the selected region's range, or from all 47 prefectures in Nationwide.
    /// It then places the answer and the three wrong indices on the labels and plays the closing
    /// cue when the final question or enemy is near.
    /// </summary>
    void AnswerSetting()
    {
        if (Singleton<StageFlow>.Instance.RegionType == StageFlow.Region.Tohoku)
        {
			mAnswerIndex = Random.Range(TohokuMin, TohokuMax);
			IncorrectAnswerSetting(TohokuMin, TohokuMax);
        }
        else if (Singleton<StageFlow>.Instance.RegionType == StageFlow.Region.Kanto)
        {
            mAnswerIndex = Random.Range(KantoMin, KantoMax);
            IncorrectAnswerSetting(KantoMin, KantoMax);
        }
        else if (Singleton<StageFlow>.Instance.RegionType == StageFlow.Region.Chubu)
        {
			mAnswerIndex = Random.Range(ChubuMin, ChubuMax);
			IncorrectAnswerSetting(ChubuMin, ChubuMax);
        }
        else if (Singleton<StageFlow>.Instance.RegionType == StageFlow.Region.Kinki)
        {
			mAnswerIndex = Random.Range(KinkiMin, KinkiMax);
			IncorrectAnswerSetting(KinkiMin, KinkiMax);
        }
        else if (Singleton<StageFlow>.Instance.RegionType == StageFlow.Region.Chugoku)
        {
			mAnswerIndex = Random.Range(ChugokuMin, ChugokuMax);
			IncorrectAnswerSetting(ChugokuMin, ChugokuMax);
        }
        else if (Singleton<StageFlow>.Instance.RegionType == StageFlow.Region.Shikoku)
        {
			mAnswerIndex = Random.Range(ShikokuMin, ShikokuMax);
			IncorrectAnswerSetting(ShikokuMin, ShikokuMax);
        }
        else if (Singleton<StageFlow>.Instance.RegionType == StageFlow.Region.Kyushu)
        {
			mAnswerIndex = Random.Range(KyushuMin, KyushuMax);
			IncorrectAnswerSetting(KyushuMin, KyushuMax);
        }
        else if (Singleton<StageFlow>.Instance.RegionType == StageFlow.Region.Nationwide)
        {
			mAnswerIndex = Random.Range(HokkaidoMin, OkinawaMax);
			IncorrectAnswerSetting(HokkaidoMin, OkinawaMax);
        }

		MapPosSetting();

		int index = 0;
		// The correct answer goes into a random slot. The other slots take the wrong indices in
		// list order, with index advancing only on those slots.
		mCorrectIndex = Random.Range(0 , mAnswerText.Length);
		for(int i = 0; i < mAnswerText.Length; ++i)
		{
			if( mCorrectIndex == i )
			{
                if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    mAnswerText[i].mText.text = PrefecturesTblJp[mAnswerIndex];
                    mAnswerText[i].mText.fontSize = QuizDefine.FontSizeJp;
                    mAnswerText[i].mText.characterSpacing = QuizDefine.FontSpaceJp;
                }
                else
                {
                    mAnswerText[i].mText.text = PrefecturesTblEn[mAnswerIndex];
                    mAnswerText[i].mText.fontSize = QuizDefine.FontSizeEn;
                    mAnswerText[i].mText.characterSpacing = QuizDefine.FontSpaceEn;
                }

                mAnswerText[i].mIndex = mAnswerIndex;
			}
			else
			{
                if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    mAnswerText[i].mText.text = PrefecturesTblJp[mIncorrectAnswerIndexList[index]];
                    mAnswerText[i].mText.fontSize = QuizDefine.FontSizeJp;
                    mAnswerText[i].mText.characterSpacing = QuizDefine.FontSpaceJp;
                }
                else
                {
                    mAnswerText[i].mText.text = PrefecturesTblEn[mIncorrectAnswerIndexList[index]];
                    mAnswerText[i].mText.fontSize = QuizDefine.FontSizeEn;
                    mAnswerText[i].mText.characterSpacing = QuizDefine.FontSpaceEn;
                }
				mAnswerText[i].mIndex = mIncorrectAnswerIndexList[index];
				++index;
			}

		}

		// Emptying the list lets the next IncorrectAnswerSetting draw three new indices.
		mIncorrectAnswerIndexList.Clear();

        if (Singleton<StageFlow>.Instance.ModeType != StageFlow.Mode.Survival)
        {
            // The cue plays while the last question is being set up. For Kanto, with mProblemMax
            // 7, that happens after 6 answers.
            if (mAnswerNum == (mProblemMax - 1))
            {
                Singleton<SoundManager>.Instance.PlaySE("owari");
            }
        }
        else
        {
            // In Survival, the cue plays when the current enemy is the stage's last one.
            // mIsLastVoice stops it from repeating on every question against that enemy.
            if (mKillEnemyCount == QuizDefine.StageEnemeyTbl[(int)Singleton<StageFlow>.Instance.AdventureStageType] - 1 && !mIsLastVoice)
            {
                mIsLastVoice = true;
                Singleton<SoundManager>.Instance.PlaySE("owari");
            }
        }
    }

	/// <summary>
	/// Each button only records its slot. The answer is judged by InputUpdate on the next frame,
	/// and if several taps arrive before then, the last one wins.
	/// </summary>
	public void InputButton00()
	{
		mIsButtonTap = true;
		mInputButtonIndex = 0;
	}

	public void InputButton01()
	{
		mIsButtonTap = true;
		mInputButtonIndex = 1;
	}

	public void InputButton02()
	{
		mIsButtonTap = true;
		mInputButtonIndex = 2;
	}

	public void InputButton03()
	{
		mIsButtonTap = true;
		mInputButtonIndex = 3;
	}

	void InputUpdate()
	{
		if(mIsButtonTap)
		{
			// Touch stays blocked until AnswerDelay or a result coroutine unblocks it.
			Singleton<GameGUIManager>.Instance.IsTouchBlock = true;

			if(mCorrectIndex == mInputButtonIndex)
			{
				++mCorrectNum;
				++mAnswerNum;
                ++mComboCount;

                if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival)
                {
                    // Critical chance: the table value times 10 is truncated to an int, and a roll
                    // of 0..99 succeeds when it is at most that number. A table value of 1.5 gives
                    // 15, so 16 rolls out of 100 hit for 1.5 times damage.
                    int critical = (int)(QuizDefine.PlayreCriticalTbl[Singleton<Game>.Instance.PlayerData.CriticalLv] * 10);
                    float damage = 1.0f;
                    if (Random.Range(0, 100) <= critical)
                    {
                        damage = 1.5f;
                        Singleton<SoundManager>.Instance.PlaySE("kaishin");
                    }

                    mEnemyHpGauge.value -= QuizDefine.PlayerAtkTbl[Singleton<Game>.Instance.PlayerData.AtkLv] * damage;

                    Singleton<SoundManager>.Instance.PlaySE("attack");

                    mEnemyHitEffect.gameObject.SetActive(true);
                    Invoke("HideEnemyHitEffect", 0.075f);
                }
                else
                {
                    Singleton<SoundManager>.Instance.PlaySE("correct");
                }

				// The correct-count label is updated in every mode, against the region maximum.
				mCorrectNumText.text = mCorrectNum.ToString() + "/" + QuizDefine.RegionMaxNumTbl[(int)Singleton<StageFlow>.Instance.RegionType];
				mMaru.gameObject.SetActive(true);
			}
			else
			{
				++mAnswerNum;
                // A wrong answer still counts toward mAnswerNum, so Normal and Time Attack rounds
                // always last mProblemMax questions.
                mComboCount = 0;

                if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.TimeAttack)
				{
					//間違えたら10秒ペナルティ
					Singleton<SoundManager>.Instance.PlaySE("incorrect");
					mTimeAtkTime += 10;
					mTatkPenaltyGUI.gameObject.SetActive(true);
				}
                else if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival)
                {
                    // Damage from a wrong answer on the last stage uses the base table value,
                    // without mEnemyAtkRate.
                    if (Singleton<StageFlow>.Instance.AdventureStageType == StageFlow.AdventureStage.LastStage)
                    {
                        mPlayerHpGauge.value -= QuizDefine.LastStageEnemyParamTbl[QuizDefine.ParamATK, mCurrentEnemyIndex];
                    }
                    else
                    {
                        mPlayerHpGauge.value -= mEnemyInfoTbl.GetEnemyInfo((int)Singleton<StageFlow>.Instance.AdventureStageType).mAtkDamage[mKillEnemyCount];
                    }

                    if (mIsDyingGuard && mPlayerHpGauge.value <= 0.0f)
                    {
                        mIsDyingGuard = false;
                        mPlayerHpGauge.value = 1.0f;

                        StartCoroutine("AnswerDelay");
                    }

                    Singleton<SoundManager>.Instance.PlaySE("damage");
                    mPlayerHitEffect.SetActive(true);
                    Invoke("HidePlayerHitEffect", 0.075f);
                }
                else
                {
                    Singleton<SoundManager>.Instance.PlaySE("incorrect");
                }

                // The image in the correct answer's slot is shown so the player can see the right
                // choice.
                mCorrectImage[mCorrectIndex].SetActive(true);
				mBatsu.gameObject.SetActive(true);
			}

            // Survival ends only by player defeat here. It has no question limit, and a stage
            // clear is detected later in AnswerDelay.
            if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival && mPlayerHpGauge.value <= 0.0f)
            {
                mPhase = Phase.ClearResult;

                if (Singleton<StageFlow>.Instance.AdventureStageType != StageFlow.AdventureStage.LastStage)
                {
                    StartCoroutine("GameOver");
                }
                else
                {
                    StartCoroutine("ShowAdventureClearResult");
                }
            }
            else if (mAnswerNum == mProblemMax && Singleton<StageFlow>.Instance.ModeType != StageFlow.Mode.Survival)
            {
                if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Normal)
                {
                    StartCoroutine("ShowNormalClearResult");
                }
                else if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.TimeAttack)
                {
                    StartCoroutine("ShowTimeAttackClearResult");
                }

                mPhase = Phase.ClearResult;
            }
            else
			{
				StartCoroutine("AnswerDelay");
			}

			// Clearing the flag last makes one tap produce exactly one judgement.
			mIsButtonTap = false;
		}
	}

	/// <summary>
	/// Keeps the mark on screen for 0.75 seconds. In Survival it also swaps in the next enemy or
	/// ends the stage, then unblocks touch and, unless the round has ended, asks the next question.
	/// </summary>
	IEnumerator AnswerDelay()
	{
        // The fade starts before the wait, so SurvivalUpdate can fade the enemy out during the
        // 0.75 s.
        if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival && mEnemyHpGauge.value <= 0.0f)
        {
            mIsEnemyVanish = true;
        }

        yield return new WaitForSeconds(0.75f);

        if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival && mEnemyHpGauge.value <= 0.0f)
        {
            ++mKillEnemyCount;
            // Reaching the stage's enemy count from QuizDefine.StageEnemeyTbl clears the stage.
            // Otherwise the next enemy is loaded at full HP with an empty attack gauge.
            if (mKillEnemyCount == QuizDefine.StageEnemeyTbl[(int)Singleton<StageFlow>.Instance.AdventureStageType])
            {
                mPhase = Phase.ClearResult;
                StartCoroutine("ShowAdventureClearResult");
            }
            else
            {
                Texture2D texture;
                if (Singleton<StageFlow>.Instance.AdventureStageType == StageFlow.AdventureStage.LastStage)
                {
                    mCurrentEnemyIndex = Random.Range(0, QuizDefine.LastStageEnemyTypeTbl.Length);
                    texture = Resources.Load("Texture/Enemy/" + QuizDefine.LastStageEnemyTypeTbl[mCurrentEnemyIndex].ToString("D2")) as Texture2D;

                    // Every third defeat on the last stage raises HP and attack rates by 0.1 and
                    // speed by 0.025, capped at 2.0, 2.0 and 1.2. After the third defeat, the next
                    // enemy has 1.1 times its base HP.
                    if (mKillEnemyCount % 3 == 0)
                    {
                        mEnemyHpRate += 0.1f;
                        mEnemyAtkRate += 0.1f;
                        mEnemySpeedRate += 0.025f;

                        if (mEnemyHpRate >= 2.0f)
                        {
                            mEnemyHpRate = 2.0f;
                        }

                        if (mEnemyAtkRate >= 2.0f)
                        {
                            mEnemyAtkRate = 2.0f;
                        }

                        if (mEnemySpeedRate >= 1.2f)
                        {
                            mEnemySpeedRate = 1.2f;
                        }
                    }

                    mEnemyHpGauge.maxValue = QuizDefine.LastStageEnemyParamTbl[QuizDefine.ParamHP, mCurrentEnemyIndex] * mEnemyHpRate;
                }
                else
                {
                    texture = Resources.Load("Texture/Enemy/" + mEnemyInfoTbl.GetEnemyInfo((int)Singleton<StageFlow>.Instance.AdventureStageType).mEnemyType[mKillEnemyCount].ToString("D2")) as Texture2D;
                    mEnemyHpGauge.maxValue = mEnemyInfoTbl.GetEnemyInfo((int)Singleton<StageFlow>.Instance.AdventureStageType).mHp[mKillEnemyCount];
                }
                    
                mEnemyImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                mEnemyHpGauge.value = mEnemyHpGauge.maxValue;
                mEnemyAttacGauge.value = 0.0f;

                // Resetting the fade makes the new enemy fully opaque again on the next
                // SurvivalUpdate.
                mVanishLerp = 0.0f;

                mIsEnemyVanish = false;
            }
        }

        mMaru.gameObject.SetActive(false);
		mBatsu.gameObject.SetActive(false);

        mTatkPenaltyGUI.gameObject.SetActive(false);
        
        for(int i = 0; i < mCorrectImage.Length; ++i)
        {
            mCorrectImage[i].SetActive(false);
        }

        Singleton<GameGUIManager>.Instance.IsTouchBlock = false;

        // A round ended during the wait (stage cleared, or the player beaten by the enemy gauge)
        // stays on its result.
        if (mPhase != Phase.ClearResult)
        {
            mPhase = Phase.AnswerSetting;
        }
	}

    /// <summary>
    /// Reveals the Normal result step by step: filter, title, one star every 0.7 s, then score and
    /// gold. Gold is set only at the end, from NormalResultGoldTbl by region and stars.
    /// </summary>
    IEnumerator ShowNormalClearResult()
    {
        Singleton<GameGUIManager>.Instance.IsTouchBlock = false;

        mNormalClearResultGUI.SetActive(true);

        mNormalClearResultGUI.transform.Find("Filter").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        mNormalClearResultGUI.transform.Find("ClearResultText").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        int regionIndex = (int)Singleton<StageFlow>.Instance.RegionType;

        int starNum = 0;
        // Rank columns 1 to 2 give one star, 3 to 4 give two, and an exact match with column 5
        // gives three. Any other count earns no stars, which selects the zero-star gold entry.
        if (mCorrectNum >= QuizDefine.NormalResultRank[regionIndex, 1] && mCorrectNum <= QuizDefine.NormalResultRank[regionIndex, 2])
        {
            starNum = 1;
        }
        else if (mCorrectNum >= QuizDefine.NormalResultRank[regionIndex, 3] && mCorrectNum <= QuizDefine.NormalResultRank[regionIndex, 4])
        {
            starNum = 2;
        }
        else if (mCorrectNum == QuizDefine.NormalResultRank[regionIndex, 5])
        {
            starNum = 3;
        }

        for (int i = 0; i < starNum; ++i)
        {
            mNormalClearResultGUI.transform.Find("Star" + i).gameObject.SetActive(true);

            Singleton<SoundManager>.Instance.PlaySE("kira");

            yield return new WaitForSeconds(0.7f);
        }

        yield return new WaitForSeconds(0.5f);

        Singleton<SoundManager>.Instance.PlaySE("don");

        for (int i = 0; i < mClearResultPartsGUI.Length; ++i)
        {
            mClearResultPartsGUI[i].SetActive(true);
        }

        mNormalClearResultGUI.transform.Find("CorrectNum").gameObject.GetComponent<TextMeshProUGUI>().text = mCorrectNum.ToString() + "/" + QuizDefine.RegionMaxNumTbl[regionIndex];
        mClearResultGold = QuizDefine.NormalResultGoldTbl[regionIndex, starNum];
        mNormalClearResultGUI.transform.Find("GetGoldNum").gameObject.GetComponent<TextMeshProUGUI>().text = mClearResultGold.ToString() + "Gold";
    }

    IEnumerator ShowTimeAttackClearResult()
    {
        Singleton<GameGUIManager>.Instance.IsTouchBlock = false;

        mTimeAttackClearResultGUI.SetActive(true);

        mTimeAttackClearResultGUI.transform.Find("Filter").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        mTimeAttackClearResultGUI.transform.Find("ClearResultText").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        int regionIndex = (int)Singleton<StageFlow>.Instance.RegionType;

        int starNum = 0;
        // Less time is better. Columns 0 to 1 give three stars, 1 to 2 give two, and 2 to 3 give
        // one. A time equal to a shared boundary takes the higher rank because that branch is
        // checked first.
        if ((int)mTimeAtkTime >= QuizDefine.TimeAttackResultRank[regionIndex, 0] && (int)mTimeAtkTime <= QuizDefine.TimeAttackResultRank[regionIndex, 1])
        {
            starNum = 3;
        }
        else if ((int)mTimeAtkTime >= QuizDefine.TimeAttackResultRank[regionIndex, 1] && (int)mTimeAtkTime <= QuizDefine.TimeAttackResultRank[regionIndex, 2])
        {
            starNum = 2;
        }
        else if ((int)mTimeAtkTime >= QuizDefine.TimeAttackResultRank[regionIndex, 2] && (int)mTimeAtkTime <= QuizDefine.TimeAttackResultRank[regionIndex, 3])
        {
            starNum = 1;
        }

        for (int i = 0; i < starNum; ++i)
        {
            mTimeAttackClearResultGUI.transform.Find("Star" + i).gameObject.SetActive(true);

            Singleton<SoundManager>.Instance.PlaySE("kira");

            yield return new WaitForSeconds(0.7f);
        }

        yield return new WaitForSeconds(0.5f);

        Singleton<SoundManager>.Instance.PlaySE("don");

        for (int i = 0; i < mTimeAttackClearResultPartsGUI.Length; ++i)
        {
            mTimeAttackClearResultPartsGUI[i].SetActive(true);
        }

        mTimeAttackClearResultGUI.transform.Find("TimeNum").gameObject.GetComponent<TextMeshProUGUI>().text = ((int)(mTimeAtkTime / 60)).ToString("D2") + ":" + ((int)(mTimeAtkTime % 60)).ToString("D2");
        // Time Attack gold is read from the same table as Normal mode, by region and stars.
        mClearResultGold = QuizDefine.NormalResultGoldTbl[regionIndex, starNum];
        mTimeAttackClearResultGUI.transform.Find("GetGoldNum").gameObject.GetComponent<TextMeshProUGUI>().text = mClearResultGold.ToString() + "Gold";
    }

    /// <summary>
    /// Shown both for a cleared adventure stage and for the end of a last-stage run. It reports
    /// elapsed time and gold.
    /// </summary>
    IEnumerator ShowAdventureClearResult()
    {
        Singleton<GameGUIManager>.Instance.IsTouchBlock = false;

        mAdventureClearResultGUI.SetActive(true);

        mAdventureClearResultGUI.transform.Find("Filter").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        mAdventureClearResultGUI.transform.Find("ClearResultText00").gameObject.SetActive(true);
        mAdventureClearResultGUI.transform.Find("ClearResultText01").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        Singleton<SoundManager>.Instance.PlaySE("don");

        for (int i = 0; i < mAdventureClearResultPartsGUI.Length; ++i)
        {
            mAdventureClearResultPartsGUI[i].SetActive(true);
        }

        mAdventureClearResultGUI.transform.Find("TimeNum").gameObject.GetComponent<TextMeshProUGUI>().text = ((int)(mTimeAtkTime / 60)).ToString("D2") + ":" + ((int)(mTimeAtkTime % 60)).ToString("D2");

        if (Singleton<StageFlow>.Instance.AdventureStageType == StageFlow.AdventureStage.LastStage)
        {
            // Last-stage gold equals the number of defeats, clamped to 15..50. So 8 defeats give
            // 15 gold, 32 give 32, and 70 give 50.
            int gold = mKillEnemyCount;
            if (gold <= 15)
            {
                gold = 15;
            }

            if (gold >= 50)
            {
                gold = 50;
            }

            mClearResultGold = gold;
        }
        else
        {
            mClearResultGold = QuizDefine.AdventureResultGoldTbl[(int)Singleton<StageFlow>.Instance.AdventureStageType];
        }

        mAdventureClearResultGUI.transform.Find("GetGoldNum").gameObject.GetComponent<TextMeshProUGUI>().text = mClearResultGold.ToString() + "Gold";
    }

    /// <summary>
    /// Shows the game-over text after 2 s. Setting mIsGameOver lets Update turn the next tap into
    /// OptionToModeSelect, which neither saves nor awards gold.
    /// </summary>
    IEnumerator GameOver()
    {
        Singleton<GameGUIManager>.Instance.IsTouchBlock = false;

        mGameOverGUI.SetActive(true);

        mGameOverGUI.transform.Find("Filter").gameObject.SetActive(true);
        yield return new WaitForSeconds(2.0f);

        mGameOverGUI.transform.Find("GameOver").gameObject.SetActive(true);

        mGameOverGUI.transform.Find("TapToReturn").gameObject.SetActive(true);

        mIsGameOver = true;
    }

    void HideEnemyHitEffect()
    {
        mEnemyHitEffect.gameObject.SetActive(false);
    }

    void HidePlayerHitEffect()
    {
        mPlayerHitEffect.SetActive(false);
    }

    /// <summary>
    /// Switching every child off lets the result coroutines reveal them again one by one next time.
    /// </summary>
    void HideNormalClearResult()
    {
        foreach (Transform child in mNormalClearResultGUI.transform)
        {
            child.gameObject.SetActive(false);
        }

        mNormalClearResultGUI.SetActive(false);
    }

    void HideTimeAttackClearResult()
    {
        foreach (Transform child in mTimeAttackClearResultGUI.transform)
        {
            child.gameObject.SetActive(false);
        }

        mTimeAttackClearResultGUI.SetActive(false);
    }

    void HideAdventureClearResult()
    {
        foreach (Transform child in mAdventureClearResultGUI.transform)
        {
            child.gameObject.SetActive(false);
        }

        mAdventureClearResultGUI.SetActive(false);
    }

    /// <summary>
    /// The dialog pauses the quiz through mIsPause, but only when a dialog object is assigned.
    /// </summary>
    public void OpenDialog()
    {
        if (mDialog)
        {
            mDialog.SetActive(true);
            mIsPause = true;
        }
    }

    public void CloseDialog()
    {
        if (mDialog)
        {
            mDialog.SetActive(false);
            mIsPause = false;
        }
    }

    /// <summary>
    /// A stored score of -1 means no record yet. Normal keeps the higher correct count, and Time
    /// Attack keeps the lower whole-second time. Survival records defeats only on the last stage,
    /// but flags the stage as cleared in every case.
    /// </summary>
    void SettingSaveData()
    {
        int score = 0;
        if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Normal)
        {
            score = Singleton<Game>.Instance.PlayerData.GetNormalCorrectNum((int)Singleton<StageFlow>.Instance.RegionType);
            if ((score == -1) || (mCorrectNum > score))
            {
                Singleton<Game>.Instance.PlayerData.SetNormalCorrectNum((int)Singleton<StageFlow>.Instance.RegionType, mCorrectNum);
            }
        }
        else if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.TimeAttack)
        {
            score = Singleton<Game>.Instance.PlayerData.GetTimeAttackScore((int)Singleton<StageFlow>.Instance.RegionType);
            if ((score == -1) || (score > (int)mTimeAtkTime))
            {
                Singleton<Game>.Instance.PlayerData.SetTimeAttackScore((int)Singleton<StageFlow>.Instance.RegionType, (int)mTimeAtkTime);
            }
        }
        else if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival)
        {
            score = Singleton<Game>.Instance.PlayerData.GetAdventureScore();
            if ((score == -1) || (score < mKillEnemyCount))
            {
                if (Singleton<StageFlow>.Instance.AdventureStageType == StageFlow.AdventureStage.LastStage)
                {
                    Singleton<Game>.Instance.PlayerData.SetAdventureScore(mKillEnemyCount);
                }
            }

            Singleton<Game>.Instance.PlayerData.SetAdventureClearFlag((int)Singleton<StageFlow>.Instance.AdventureStageType, true);
        }
    }

    /// <summary>
    /// StageName=>ModeSelectへボタン
    /// </summary>
    public void ModeSelectReturn()
    {
        // WaitComp keeps Update from asking questions or running timers during the fade.
        mPhase = Phase.WaitComp;

        Singleton<Fade>.Instance.FadeOut(1.0f, gameObject, "FadeComp");
    }

    /// <summary>
    /// Leaves without saving or adding gold. Update calls it from the game-over screen.
    /// </summary>
    public void OptionToModeSelect()
    {
        Singleton<GameGUIManager>.Instance.IsTouchBlock = true;
        Singleton<Fade>.Instance.FadeOut(1.0f, gameObject, "FadeComp");
    }

    /// <summary>
    /// Saves the record and adds mClearResultGold before the fade starts.
    /// </summary>
    public void ClearResultToModeSelect()
    {
        Singleton<GameGUIManager>.Instance.IsTouchBlock = true;

        SettingSaveData();
        Singleton<Game>.Instance.AddPlayerGold(mClearResultGold);

        Singleton<Fade>.Instance.FadeOut(1.0f, gameObject, "FadeComp");
    }

    /// <summary>
    /// Undoes the touch block and fades the screen back in after the interstitial closes.
    /// </summary>
    public void CloseInterstitialAds()
    {
        Singleton<GameGUIManager>.Instance.IsTouchBlock = false;

        Singleton<Fade>.Instance.FadeIn(1.0f);
    }

    /// <summary>
    /// Runs at the end of the fade-out started by the ModeSelect methods. It tidies the dialog and
    /// the game-over screen, restores the menu music, requests an interstitial, and reopens the
    /// menu matching the current mode.
    /// </summary>
    void FadeComp()
    {
        if (mDialog)
        {
            mDialog.SetActive(false);
        }

        if (mGameOverGUI)
        {
            foreach (Transform child in mGameOverGUI.transform)
            {
                child.gameObject.SetActive(false);
            }

            mGameOverGUI.SetActive(false);
        }

        InitInstance();

        Singleton<AdMobManager>.Instance.RequestInterstitialAds();

        for (int i = 0; i < mInterstitialFilter.Length; i++)
        {
            mInterstitialFilter[i].SetActive(true);
        }

        if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Normal)
        {
            Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.NormalModeSelect;
            mNormalModeGUI.SetActive(true);
        }
        else if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.TimeAttack)
        {
            Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.TimeAttackSelect;
            mTimeAttacGUI.SetActive(true);
        }
        else if (Singleton<StageFlow>.Instance.ModeType == StageFlow.Mode.Survival)
        {
            Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.SurvivalSelect;
            mSurvivalGUI.SetActive(true);
        }

        // Deactivating this object last triggers OnDisable, which resets the quiz for the next
        // round.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only shows the reward dialog. OnEnable re-enables the reward buttons each round.
    /// </summary>
    public void OpenRewardUpDialog()
    {
        mRewardDialogGUI.SetActive(true);
    }
}

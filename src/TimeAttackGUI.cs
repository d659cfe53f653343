/*
 * Fills the time-attack region select screen each time it is enabled, setting record times and
 * earned badges in the Japanese or English layout chosen by device language. Each region button
 * stores the chosen phase and region on the StageFlow singleton and then starts a fade-out. The
 * fade's completion reaches FadeComp, which swaps this panel for the quiz GUI. Records come from
 * the Game singleton's PlayerData, where -1 means no record. Returning to mode select swaps panels
 * directly, without a fade.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// タイムアタックモードでリージョンを選択する時のクラス
/// </summary>
public class TimeAttackGUI : MonoBehaviour
{
	/// <summary>
	/// タイムアタックモードの最大ステージ数
	/// </summary>
	private const int TimeAttackModeMax = 8;

	#region SerializeField
	/// <summary>
	/// モード選択時のGUI
	/// </summary>
	[SerializeField]
	private GameObject mModeSelectGUI = null;

	/// <summary>
	/// クイズ画面のGUI
	/// </summary>
	[SerializeField]
	private GameObject mQuizGUI = null;

	/// <summary>
	/// 日本語GUI
	/// </summary>
	[SerializeField]
	private GameObject mJapaneseGUI = null;

	/// <summary>
	/// 英語GUI
	/// </summary>
	[SerializeField]
	private GameObject mEnglishGUI = null;
	
	/// <summary>
	/// 各リージョンモードのバッジ(日本語)
	/// </summary>
	[SerializeField]
	private Image[] mBadgeJp = null;

	/// <summary>
	/// 各リージョンモードのバッジ(英語)
	/// </summary>
	[SerializeField]
	private Image[] mBadgeEn = null;

	/// <summary>
	/// 時間表示テキスト(日本語)
	/// </summary>
	[SerializeField]
	private TextMeshProUGUI[] mTimeTextJp = null;

	/// <summary>
	/// 時間表示テキスト(英語)
	/// </summary>
	[SerializeField]
	private TextMeshProUGUI[] mTimeTextEn = null;

	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		
	}

	/// <summary>
	/// アクティブ時呼び出し
	/// </summary>
	private void OnEnable()
	{
		// Scores are set before badges. Both reread player data, so every showing reflects the
		// latest records.
		ScoreSetting();
		BadgeSetting();

	}

	/// <summary>
	/// タイムアタックスコアをGUIにセットして表示
	/// </summary>
	private void ScoreSetting()
	{
		// 日本語言語設定
		if (Application.systemLanguage == SystemLanguage.Japanese) {   // 端末
			// Only the matching layout is switched on; the other is not switched off here.
			mJapaneseGUI.SetActive(true);
		}
		else {
			mEnglishGUI.SetActive(true);
		}

		for(int i = 0; i < QuizDefine.RegionMaxNum; i++)
		{
			// -1 is the no-record value written for new players.
			if (Singleton<Game>.Instance.PlayerData.GetTimeAttackScore(i) == -1)
			{
				// Unity's bool conversion skips text entries that are unassigned or destroyed.
				if(mTimeTextJp[i])
				{
					mTimeTextJp[i].text = "--:--";
				}

				if(mTimeTextEn[i])
				{
					mTimeTextEn[i].text = "--:--";
				}
			}
			else
			{
				int _seconds = Singleton<Game>.Instance.PlayerData.GetTimeAttackScore(i);
				// Stored seconds become minutes and seconds. For example, 125 gives 2 and 5, shown
				// as 02:05. D2 only pads, so 6000 seconds shows as 100:00.
				int _sec = _seconds % 60;
				int _min = _seconds / 60;

				if (mTimeTextJp[i])
				{
					mTimeTextJp[i].text = _min.ToString("D2");
					mTimeTextJp[i].text += ":";
					mTimeTextJp[i].text += _sec.ToString("D2");
				}

				if (mTimeTextEn[i])
				{
					mTimeTextEn[i].text = _min.ToString("D2");
					mTimeTextEn[i].text += ":";
					mTimeTextEn[i].text += _sec.ToString("D2");
				}
			}

		}

	}

	/// <summary>
	/// リージョン取得済みのバッジをGUIにセットして表示
	/// </summary>
	private void BadgeSetting()
	{
		// Badges in both languages are hidden first, so a badge shown on an earlier visit
		// disappears if BadgeIndex now returns -1.
		for (int i = 0; i < QuizDefine.RegionMaxNum; i++)
		{
			mBadgeJp[i].gameObject.SetActive(false);
			mBadgeEn[i].gameObject.SetActive(false);
		}

		// 日本語言語設定
		if (Application.systemLanguage == SystemLanguage.Japanese) {   // 端末
			for (int i = 0; i < QuizDefine.RegionMaxNum; i++)
			{
				// -1 keeps the badge hidden. Any other value names the texture file, so 3 loads
				// Texture/Badge/badge03.
				int _index = Singleton<GameGUIManager>.Instance.BadgeIndex(i);
				if (_index == -1)
				{
					mBadgeJp[i].gameObject.SetActive(false);
				}
				else
				{
					mBadgeJp[i].gameObject.SetActive(true);
				}

				if (mBadgeJp[i] && _index != -1)
				{
					var _tex = Resources.Load("Texture/Badge/badge" + _index.ToString("D2")) as Texture2D;
					// The sprite covers the whole texture, with its pivot at the centre.
					mBadgeJp[i].sprite = Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f, 0.5f));
				}
			}
		}
		else {
			for (int i = 0; i < QuizDefine.RegionMaxNum; i++)
			{
				int _index = Singleton<GameGUIManager>.Instance.BadgeIndex(i);
				if (_index == -1)
				{
					mBadgeEn[i].gameObject.SetActive(false);
				}
				else
				{
					mBadgeEn[i].gameObject.SetActive(true);
				}

				if (mBadgeEn[i] && _index != -1)
				{
					var _tex = Resources.Load("Texture/Badge/badge" + _index.ToString("D2")) as Texture2D;
					mBadgeEn[i].sprite = Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f, 0.5f));
				}
			}
		}
	}

	/// <summary>
	/// 東北ボタン
	/// </summary>
	public void TohokuButton()
	{
		// Phase and region are set before the fade, so they are already in place when FadeComp
		// activates the quiz GUI.
		Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.TimeAttackTohoku;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Tohoku;
        PushTimeAttackButton();
	}

	/// <summary>
	/// 関東ボタン
	/// </summary>
	public void KantoButton()
	{
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.TimeAttackKanto;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Kanto;
        PushTimeAttackButton();
	}

	/// <summary>
	/// 中部ボタン
	/// </summary>
	public void ChubuButton()
	{
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.TimeAttackChubu;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Chubu;
        PushTimeAttackButton();
	}

	/// <summary>
	/// 近畿ボタン
	/// </summary>
	public void KinkiButton()
	{
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.TimeAttackKinki;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Kinki;
        PushTimeAttackButton();
	}

	/// <summary>
	/// 中国ボタン
	/// </summary>
	public void ChugokuButton()
	{
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.TimeAttackChugoku;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Chugoku;
        PushTimeAttackButton();
	}

	/// <summary>
	/// 四国ボタン
	/// </summary>
	public void ShikokuButton()
	{
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.TimeAttackShikoku;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Shikoku;
        PushTimeAttackButton();
	}

	/// <summary>
	/// 九州ボタン
	/// </summary>
	public void KyushuButton()
	{
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.TimeAttackKyushu;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Kyushu;
        PushTimeAttackButton();
	}

	/// <summary>
	/// 全国ボタン
	/// </summary>
	public void NationwideButton()
	{
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.TimeAttackNationwide;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Nationwide;
        PushTimeAttackButton();
	}

	/// <summary>
	/// タイムアタックモード選択時の共通処理
	/// </summary>
	private void PushTimeAttackButton()
	{
        // Passes this object and the name FadeComp, so renaming that method means changing this
        // string as well.
        Singleton<Fade>.Instance.FadeOut(1.0f, gameObject, "FadeComp");		// フェードアウト 終わったらクイズGUI
    }

	/// <summary>
	/// クイズ画面へ
	/// </summary>
	private void FadeComp()
	{
		// This panel is deactivated before the quiz GUI is activated and the fade-in starts.
		gameObject.SetActive(false);
		mQuizGUI.SetActive(true);
		Singleton<Fade>.Instance.FadeIn(1.0f);
	}

	/// <summary>
	/// ステージ選択に戻るボタン
	/// </summary>
	public void ReturnModeSelect()
	{
		// Phase and mode are reset, but RegionType keeps the last region chosen.
		Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.ModeSelect;
        Singleton<StageFlow>.Instance.ModeType = StageFlow.Mode.ModeSelect;

        gameObject.SetActive(false);
		mModeSelectGUI.SetActive(true);
	}
}

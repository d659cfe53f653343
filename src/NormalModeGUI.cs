/*
 * Shows the normal-mode region menu and starts a quiz for the chosen region. Each time the panel
 * becomes active, it picks the Japanese or English layout from the system language, fills every
 * region's score label and shows the earned badges. A region button stores its phase and region in
 * StageFlow, then starts a one-second fade-out. When the fade finishes, FadeComp swaps this panel
 * for the practice quiz panel and fades back in. ReturnModeSelect goes back to mode select at
 * once, with no fade.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NormalModeGUI : MonoBehaviour {
    [SerializeField]
    private GameObject mModeSelectGUI;
    [SerializeField]
    private GameObject mPracticeQuiz;
    [SerializeField]
    private TextMeshProUGUI[] mScoreNumTextJp;
    [SerializeField]
    private TextMeshProUGUI[] mScoreNumTextEn;
    [SerializeField]
    private Image[] mBadgeJp;
    [SerializeField]
    private Image[] mBadgeEn;
    [SerializeField]
    private GameObject mNormalJpGUI = null;
    [SerializeField]
    private GameObject mNormalEnGUI = null;

    void Start () {
	}
	
	void Update () {
	}

    /// <summary>
    /// Runs on every activation, so the scores and badges always reflect the current PlayerData,
    /// not the values from when the scene loaded.
    /// </summary>
    void OnEnable() {
        this.ScoreSetting();
        this.BadgeSetting();
    }

    private void ScoreSetting() {
        // Any language other than Japanese uses the English layout; only one of the two layouts is
        // shown at a time.
        if (Application.systemLanguage != SystemLanguage.Japanese) {
            this.mNormalJpGUI.SetActive(false);
            this.mNormalEnGUI.SetActive(true);
        } else {
            this.mNormalJpGUI.SetActive(true);
            this.mNormalEnGUI.SetActive(false);
        }

        // Both label arrays are filled whatever the language, so switching layouts never shows
        // stale text; each array needs at least RegionMaxNum entries.
        for (int i = 0; i < QuizDefine.RegionMaxNum; i++) {
            // A stored count of -1 is shown as "0"; for example, 7 correct answers with
            // RegionMaxNumTbl[i] of 10 gives "7/10", and -1 gives "0/10".
            if (Singleton<Game>.Instance.PlayerData.GetNormalCorrectNum(i) != -1) {
                this.mScoreNumTextJp[i].text = Singleton<Game>.Instance.PlayerData.GetNormalCorrectNum(i).ToString();
                this.mScoreNumTextEn[i].text = Singleton<Game>.Instance.PlayerData.GetNormalCorrectNum(i).ToString();
            } else {
                this.mScoreNumTextJp[i].text = "0";
                this.mScoreNumTextEn[i].text = "0";
            }
            this.mScoreNumTextJp[i].text += "/";
            this.mScoreNumTextEn[i].text += "/";
            this.mScoreNumTextJp[i].text += QuizDefine.RegionMaxNumTbl[i].ToString();
            this.mScoreNumTextEn[i].text += QuizDefine.RegionMaxNumTbl[i].ToString();
        }
    }

    private void BadgeSetting() {
        // Every badge in both layouts is hidden first; only the active language's set is turned
        // back on below.
        for (int i = 0; i < QuizDefine.RegionMaxNum; i++) {
            this.mBadgeJp[i].gameObject.SetActive(false);
            this.mBadgeEn[i].gameObject.SetActive(false);
        }
        if (Application.systemLanguage != SystemLanguage.Japanese) {
            for (int i = 0; i < QuizDefine.RegionMaxNum; i++) {
                // A BadgeIndex of -1 means the region has no badge, so its image stays hidden.
                int index = Singleton<GameGUIManager>.Instance.BadgeIndex(i);
                if (index == -1) {
                    this.mBadgeEn[i].gameObject.SetActive(false);
                } else {
                    this.mBadgeEn[i].gameObject.SetActive(true);
                }
                if (this.mBadgeEn[i] && index != -1) {
                    // The texture path uses the badge index padded to two digits; for example,
                    // index 3 loads "Texture/Badge/badge03".
                    var resource = Resources.Load("Texture/Badge/badge" + index.ToString("D2")) as Texture2D;
                    // The sprite covers the whole texture and is pivoted at its centre.
                    this.mBadgeEn[i].sprite = Sprite.Create(resource, new Rect(0.0f, 0.0f, resource.width, resource.height), new Vector2(0.5f, 0.5f));
                }
            }
        } else {
            for (int i = 0; i < QuizDefine.RegionMaxNum; i++) {
                int index = Singleton<GameGUIManager>.Instance.BadgeIndex(i);
                if (index == -1) {
                    this.mBadgeJp[i].gameObject.SetActive(false);
                } else {
                    this.mBadgeJp[i].gameObject.SetActive(true);
                }
                if (this.mBadgeJp[i] && index != -1) {
                    var resource = Resources.Load("Texture/Badge/badge" + index.ToString("D2")) as Texture2D;
                    this.mBadgeJp[i].sprite = Sprite.Create(resource, new Rect(0.0f, 0.0f, resource.width, resource.height), new Vector2(0.5f, 0.5f));
                }
            }
        }
    }

    public void TohokuButton () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.NormalTohoku;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Tohoku;
        this.PushNormalButton();
    }
    public void KantoButton () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.NormalKanto;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Kanto;
        this.PushNormalButton();
    }
    public void ChubuButton () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.NormalChubu;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Chubu;
        this.PushNormalButton();
    }
    public void KinkiButton () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.NormalKinki;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Kinki;
        this.PushNormalButton();
    }
    public void ChugokuButton () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.NormalChugoku;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Chugoku;
        this.PushNormalButton();
    }
    public void ShikokuButton () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.NormalShikoku;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Shikoku;
        this.PushNormalButton();
    }
    public void KyushuButton () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.NormalKyushu;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Kyushu;
        this.PushNormalButton();
    }
    public void NationwideButton () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.NormalNationwide;
        Singleton<StageFlow>.Instance.RegionType = StageFlow.Region.Nationwide;
        this.PushNormalButton();
    }

    /// <summary>
    /// The string names the private FadeComp method below, which nothing in this class calls
    /// directly; the compiler does not check that name, so renaming FadeComp also means updating
    /// this string.
    /// </summary>
    private void PushNormalButton () {
        Singleton<Fade>.Instance.FadeOut (1.0f, gameObject, "FadeComp");
    }

    /// <summary>
    /// Runs after the fade-out: it hides the menu before showing the quiz panel, then fades in over
    /// the same one second.
    /// </summary>
    private void FadeComp () {
        this.gameObject.SetActive (false);
        this.mPracticeQuiz.SetActive (true);
        Singleton<Fade>.Instance.FadeIn(1.0f);
    }

    /// <summary>
    /// Resets both the flow phase and the mode to ModeSelect and swaps panels right away, without
    /// any fade.
    /// </summary>
    public void ReturnModeSelect () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.ModeSelect;
        Singleton<StageFlow>.Instance.ModeType = StageFlow.Mode.ModeSelect;
        this.gameObject.SetActive (false);
        this.mModeSelectGUI.SetActive (true);
    }
}

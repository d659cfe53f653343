/*
 * Shows the title screen in the device language and waits for a click once the privacy policy
 * panel is closed. It then fades to the mode select screen and sets the ModeSelect phase on
 * StageFlow.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タイトルGUI管理クラス
/// </summary>
public class TitleGUI : MonoBehaviour
{
	#region SerializeField

	/// <summary>
	/// モード選択GUI
	/// </summary>
	[SerializeField]
	private GameObject mModeSelectGUI = null;

	/// <summary>
	/// モード選択時の背景モデル
	/// </summary>
	[SerializeField]
	private GameObject mModeSelect3DModel = null;

	/// <summary>
	/// タイトル画像
	/// </summary>
	[SerializeField]
	private Image mTitle = null;

	/// <summary>
	/// プライバシーポリシー日本語
	/// </summary>
	[SerializeField]
	private GameObject mPrivacyPolicyJp = null;

	/// <summary>
	/// 英語
	/// </summary>
	[SerializeField]
	private GameObject mPrivacyPolicyEn = null;

	#endregion

	/// <summary>
	/// タイトル画面タップ後処理開始フラグ
	/// </summary>
	private bool mIsTap = false;

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
    {

	}

    /// <summary>
    /// アクティブになった時に呼ばれる
    /// </summary>
    private void OnEnable()
    {
		// Japanese devices load Texture/BackGround/title_jp and all others load title_en; the
		// sprite pivot is the bottom-left corner.
		string _textureName = "Texture/BackGround/title";
		if (Application.systemLanguage == SystemLanguage.Japanese) {   // 端末
			_textureName += "_jp";
		}
		else {
			_textureName += "_en";
		}

		var _tex = Resources.Load(_textureName) as Texture2D;
		mTitle.sprite = Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), Vector2.zero);
		Singleton<SoundManager>.Instance.PlayBGM("title", SoundManager.BGMType.Primary);

		// 日本語言語設定
		if (Application.systemLanguage == SystemLanguage.Japanese) {   // 端末
			// Opening the policy panel here blocks the tap check in Update until the panel is
			// closed.
			mPrivacyPolicyJp.SetActive(true);
		}
		else {
			mPrivacyPolicyEn.SetActive(true);
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// プライバシーポリシー時はタップで進めない
		if (!mPrivacyPolicyJp.activeSelf && !mPrivacyPolicyEn.activeSelf)
		{
			if (Input.GetMouseButtonDown(0) && !mIsTap)
			{
				// Set before the fade, so further clicks during the fade-out do not start another
				// one.
				mIsTap = true;
				Singleton<SoundManager>.Instance.PlaySE("title_button");
				Singleton<Fade>.Instance.FadeOut(1.5f, gameObject, "TitleFadeComp");		// フェードアウト 終わったらモード選択画面
			}
		}
	}

	/// <summary>
	/// タイトルフェード終了タイミングで呼ばれる
	/// </summary>
	private void TitleFadeComp()
	{
		mModeSelect3DModel.SetActive(true);
		Singleton<SoundManager>.Instance.PlayBGM("mode_select", SoundManager.BGMType.Primary);
		mModeSelectGUI.SetActive(true);

		// The title object is deactivated only after the mode select GUI is active, and then the
		// screen fades back in.
		gameObject.SetActive(false);
		Singleton<Fade>.Instance.FadeIn(1.5f);
		Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.ModeSelect;
	}
}

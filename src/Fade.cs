using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面全体のフェード
/// FadeOut takes the full-screen image to opaque, then calls the target's method by name;
/// FadeIn takes it back to clear and hides it.
/// </summary>
public class Fade : Singleton<Fade>
{
	/// <summary>
	/// フェード用の全画面画像
	/// </summary>
	[SerializeField]
	private Image mFadeImage = null;

	/// <summary>
	/// フェードにかける時間
	/// </summary>
	private float mFadeTime;

	/// <summary>
	/// 経過時間
	/// </summary>
	private float mElapsedTime;

	/// <summary>
	/// フェード中のフラグ
	/// </summary>
	private bool mIsFade;

	/// <summary>
	/// フェードアウトのフラグ(falseはフェードイン)
	/// </summary>
	private bool mIsFadeOut;

	/// <summary>
	/// フェードアウト終了時に呼ぶ対象とメソッド名
	/// </summary>
	private GameObject mTarget;
	private string mMethodName;

	/// <summary>
	/// フェードアウト 終わったら対象のメソッドを名前で呼ぶ
	/// </summary>
	public void FadeOut(float time, GameObject target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		StartFade(time, true);
	}

	/// <summary>
	/// フェードイン 終わったら画像を隠す
	/// </summary>
	public void FadeIn(float time)
	{
		StartFade(time, false);
	}

	private void StartFade(float time, bool isFadeOut)
	{
		mFadeTime = time;
		mElapsedTime = 0.0f;
		mIsFadeOut = isFadeOut;
		mIsFade = true;
		mFadeImage.gameObject.SetActive(true);
		SetAlpha(isFadeOut ? 0.0f : 1.0f);
	}

	private void Update()
	{
		if (!mIsFade)
		{
			return;
		}

		mElapsedTime += Time.deltaTime;
		float rate = Mathf.Lerp(0.0f, 1.0f, mElapsedTime / mFadeTime);
		SetAlpha(mIsFadeOut ? rate : 1.0f - rate);
		if (mElapsedTime < mFadeTime)
		{
			return;
		}

		// The callback may start the next fade, so this one is ended first.
		mIsFade = false;
		if (mIsFadeOut)
		{
			mTarget.SendMessage(mMethodName);
		}
		else
		{
			mFadeImage.gameObject.SetActive(false);
		}
	}

	private void SetAlpha(float alpha)
	{
		Color color = mFadeImage.color;
		mFadeImage.color = new Color(color.r, color.g, color.b, alpha);
	}
}

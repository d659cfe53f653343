// Stand-in for the ad service (not its SDK): there is never an ad. The interstitial reports itself
// closed on a later frame, and the rewarded video reports a failed load a second later (the loading
// panel shows meanwhile), so no reward is granted.
using UnityEngine;

public class AdMobManager : Singleton<AdMobManager>
{
	/// <summary>
	/// クイズGUI(インタースティシャル終了の通知先)
	/// </summary>
	[SerializeField]
	private QuizGUI mQuizGUI;

	/// <summary>
	/// 読み込み中GUI
	/// </summary>
	[SerializeField]
	private GameObject mNowLoadingGUI;

	/// <summary>
	/// 報酬失敗GUI
	/// </summary>
	[SerializeField]
	private GameObject mRewardFailedGUI;

	public void RequestInterstitialAds()
	{
		Invoke("InterstitialClosed", 0.0f);
	}

	public void RequestVideoAds()
	{
		Invoke("VideoFailedToLoad", 1.0f);
	}

	private void InterstitialClosed()
	{
		mQuizGUI.CloseInterstitialAds();
	}

	private void VideoFailedToLoad()
	{
		mNowLoadingGUI.SetActive(false);
		mRewardFailedGUI.SetActive(true);
	}
}

/*
 * Offers a rewarded video. Closing only hides this dialog, while accepting asks the ad manager to
 * request video ads, shows the loading panel and hides this dialog.
 */
using UnityEngine;

public class RewardDialogGUI : MonoBehaviour {
    //-----------------------------------
    // 列挙型
    //-----------------------------------

    //-----------------------------------
    // 定数
    //-----------------------------------

    //-----------------------------------
    // インスペクタプロパティ
    //-----------------------------------
    // 読み込み中GUI
    [SerializeField]
    private GameObject mNowLoadingGUI;


    //-----------------------------------
    // 静的プロパティ
    //-----------------------------------

    //-----------------------------------
    // プロパティ
    //-----------------------------------

    //-----------------------------------
    // メンバ変数
    //-----------------------------------

    public void CloseDialog()
    {
        this.gameObject.SetActive(false);
    }
    
    public void OpenNowLoadingGUI()
    {
        AdMobManager.Instance.RequestVideoAds();
        // The loading panel is shown and this dialog hidden in the same call, so only one of the
        // two is visible afterwards.
        mNowLoadingGUI.SetActive(true);
        this.gameObject.SetActive(false);
    }
}

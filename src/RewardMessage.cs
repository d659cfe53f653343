/*
 * Each time the object is enabled, shows the quiz clear gold beside a doubled amount, reading the
 * value from the assigned quiz GUI. The two text fields can also be swapped through the public
 * properties.
 */
using UnityEngine;
using TMPro;

public class RewardMessage : MonoBehaviour {
    //-----------------------------------
    // 列挙型
    //-----------------------------------

    //-----------------------------------
    // 定数
    //-----------------------------------

    //-----------------------------------
    // インスペクタプロパティ
    //-----------------------------------
    // 元の獲得ゴールド数
    [SerializeField]
    private TextMeshProUGUI mPreGold;

    // アップ後の獲得ゴールド数
    [SerializeField]
    private TextMeshProUGUI mUpGold;

    // クイズGUI
    [SerializeField]
    private QuizGUI mQuizGUI;


    //-----------------------------------
    // 静的プロパティ
    //-----------------------------------

    //-----------------------------------
    // プロパティ
    //-----------------------------------
    public TextMeshProUGUI PreGold
    {
        // The setter replaces the serialized reference, so OnEnable writes into whichever text
        // object was assigned last.
        set { mPreGold = value; }
        get { return mPreGold; }
    }

    public TextMeshProUGUI UpGold
    {
        set { mUpGold = value; }
        get { return mUpGold; }
    }

    //-----------------------------------
    // メンバ変数
    //-----------------------------------

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    //-----------------------------------
    // メンバ関数
    //-----------------------------------
    void OnEnable()
    {
        // ゴールドの表示
        if (mQuizGUI)
        {
            // Both labels are filled only when a quiz GUI is assigned; otherwise they keep their
            // previous text. Example: a clear result of 150 shows 150Gold and 300Gold.
            mPreGold.text = mQuizGUI.ClearResultGold.ToString() + "Gold";
            mUpGold.text = (mQuizGUI.ClearResultGold * 2).ToString() + "Gold";
        }
    }

}

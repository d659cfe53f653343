/*
 * Adventure stage select screen. On enable it shows the saved adventure score and a lock overlay
 * for each stage not yet cleared. A stage button writes the adventure phase, stage and nationwide
 * region into the shared stage flow, fades out, then swaps in the quiz screen when the fade
 * finishes. The back button switches to mode select at once, with no fade.
 */
using UnityEngine;
using TMPro;

public class SurvivalGUI : MonoBehaviour
{
    //-----------------------------------
    // 列挙型
    //-----------------------------------

    //-----------------------------------
    // 定数
    //-----------------------------------

    //-----------------------------------
    // インスペクタプロパティ
    //-----------------------------------
    // モードセレクトGUI
    [SerializeField]
    private GameObject mModeSelectGUI;

    // クイズGUI
    [SerializeField]
    private GameObject mQuizGUI;

    // LockGUI
    [SerializeField]
    private GameObject[] mLockGUI;

    // エネミーを倒した数テキスト
    [SerializeField]
    private TextMeshProUGUI mEnemyKillCountText;

    //-----------------------------------
    // メンバ変数
    //-----------------------------------

    //-----------------------------------
    // メンバ関数
    //-----------------------------------
    void OnEnable()
    {
        // スコアの更新
        if (Game.Instance.PlayerData.GetAdventureScore() == -1)
        {
            // A stored score of -1 is shown as 0.
            mEnemyKillCountText.text = "0";
        }
        else
        {
            int score = Game.Instance.PlayerData.GetAdventureScore();

            mEnemyKillCountText.text = score.ToString();
        }

        // アイテム開放状態の更新
        for(int i = 0; i < mLockGUI.Length; i++)
        {
            // Lock i maps to clear flag i, so the mLockGUI order must match the clear flag
            // indices.
            if(Game.Instance.PlayerData.GetAdventureClearFlag(i) == true)
            {
                mLockGUI[i].SetActive(false);
            }
            else
            {
                mLockGUI[i].SetActive(true);
            }
        }
    }

    // 冒険ステージボタン
    public void StageSelectButton(int stageIndex)
    {
        // The stage flow is already set when FadeComp activates the quiz screen. The int index is
        // cast straight to AdventureStage.
        StageFlow.Instance.FlowPhase = StageFlow.Phase.Adventure;
        StageFlow.Instance.AdventureStageType = (StageFlow.AdventureStage)stageIndex;
        StageFlow.Instance.RegionType = StageFlow.Region.Nationwide;
        PushSurvivalButton();
    }

    private void PushSurvivalButton()
    {
        // 徐々にフェードアウト
        Fade.Instance.FadeOut(1.0f, this.gameObject, "FadeComp");
    }

    void FadeComp()
    {
        // SurvivalGUIを非表示に
        this.gameObject.SetActive(false);
        // クイズGUIの表示
        mQuizGUI.SetActive(true);

        // フェードイン
        Fade.Instance.FadeIn(1.0f);
    }

    // 戻るボタン
    public void ReturnModeSelect()
    {
        // Both the flow phase and the mode are reset to mode select before the screens are
        // swapped.
        StageFlow.Instance.FlowPhase = StageFlow.Phase.ModeSelect;
        StageFlow.Instance.ModeType = StageFlow.Mode.ModeSelect;

        // SurvivalGUIを非表示に
        this.gameObject.SetActive(false);

        // モードセレクトGUIの表示
        mModeSelectGUI.SetActive(true);
    }
}

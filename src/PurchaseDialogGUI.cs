/*
 * Fills the level-up dialog's before and after level labels; a label that is not assigned is
 * skipped.
 */
using UnityEngine;
using TMPro;

public class PurchaseDialogGUI : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI mBeforeLv;
    [SerializeField]
    private TextMeshProUGUI mAfterLv;

    void Start () {
	}

    void Update () {
	}

    public void SettingDialogMessage(int beforeLv, int afterLv) {
        if (this.mBeforeLv) {
            this.mBeforeLv.text = "Lv" + beforeLv.ToString();
        }
        if (this.mAfterLv) {
            // Reaching PlayerLvMax shows "Lv Max" instead of a number; for example, 5 shows "Lv5".
            if (afterLv == QuizDefine.PlayerLvMax) {
                this.mAfterLv.text = "Lv Max";
            } else {
                this.mAfterLv.text = "Lv" + afterLv.ToString();
            }
        }
    }
}

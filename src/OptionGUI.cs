/*
 * Drives the options screen, where the player picks the character and toggles voice, sound effects
 * and background music. OnEnable reads the current settings and sets each label from a text key
 * built from a prefix plus "on" or "off". Each button changes a flag in SystemData or PlayerData
 * and updates its label at once. Settings are saved to storage only when ReturnModeSelect calls
 * Game.Save.
 */
using UnityEngine;

public class OptionGUI : MonoBehaviour {
    [SerializeField]
    private AutoTextSetter mCharName;
    [SerializeField]
    private AutoTextSetter mVoiceText;
    [SerializeField]
    private AutoTextSetter mSeText;
    [SerializeField]
    private AutoTextSetter mBgmText;
    [SerializeField]
    private GameObject mModeSelectGUI;
    [SerializeField]
    private GameObject mCreditGUI;

    /// <summary>
    /// A cached copy of the player's character type, loaded in OnEnable and advanced by
    /// PushCharaButton.
    /// </summary>
    private QuizDefine.CharaType mCharaType;

    private void OnEnable() {
        this.mCharaType = Singleton<Game>.Instance.PlayerData.CharaType;
        // The name key uses the enum value padded to two digits; for example, type 2 gives
        // "chara/name02".
        this.mCharName.setTextFileName("chara/name" + ((int)this.mCharaType).ToString("D2"), 0);
        string voiceString = "system/voice_";
        if (Singleton<Game>.Instance.SystemData.IsVoice) {
            voiceString += "on";
        } else {
            voiceString += "off";
        }
        this.mVoiceText.setTextFileName(voiceString, 0);
        string seString = "system/se_";
        if (Singleton<Game>.Instance.SystemData.IsSE) {
            seString += "on";
        } else {
            seString += "off";
        }
        this.mSeText.setTextFileName(seString, 0);
        string bgmString = "system/bgm_";
        if (Singleton<Game>.Instance.SystemData.IsBGM) {
            bgmString += "on";
        } else {
            bgmString += "off";
        }
        this.mBgmText.setTextFileName(bgmString, 0);
    }


    public void PushCharaButton () {
        // Steps forward through the character types, wrapping from MAX back to UnityChan, and
        // stops at the first purchased one. The loop runs at most MAX steps; if none is purchased,
        // the type left by the last step is still shown and stored.
        for (int counter = 0; counter < (int)QuizDefine.CharaType.MAX; counter++) {
            ++this.mCharaType;
            if (this.mCharaType == QuizDefine.CharaType.MAX) {
                this.mCharaType = QuizDefine.CharaType.UnityChan;
            }
            if (Singleton<Game>.Instance.PlayerData.GetCharaPurchaseFlag(this.mCharaType) == true) {
                break;
            }
        }
        this.mCharName.setTextFileName("chara/name" + ((int)this.mCharaType).ToString("D2"), 0);
        // This change reaches PlayerData at once, but it is written to storage only by Save in
        // ReturnModeSelect.
        Singleton<Game>.Instance.PlayerData.CharaType = this.mCharaType;
    }

    public void PushVoiceButton() {
        if (Singleton<Game>.Instance.SystemData.IsVoice) {
            Singleton<Game>.Instance.SystemData.IsVoice = false;
            this.mVoiceText.setTextFileName("system/voice_off", 0);
        } else {
            Singleton<Game>.Instance.SystemData.IsVoice = true;
            this.mVoiceText.setTextFileName("system/voice_on", 0);
        }
    }

    public void PushSeButton() {
        if (Singleton<Game>.Instance.SystemData.IsSE) {
            Singleton<Game>.Instance.SystemData.IsSE = false;
            this.mSeText.setTextFileName("system/se_off", 0);
        } else {
            Singleton<Game>.Instance.SystemData.IsSE = true;
            this.mSeText.setTextFileName("system/se_on", 0);
        }
    }

    public void PushBgmButton() {
        if (Singleton<Game>.Instance.SystemData.IsBGM) {
            Singleton<Game>.Instance.SystemData.IsBGM = false;
            this.mBgmText.setTextFileName("system/bgm_off", 0);
            // Turning BGM off also stops the primary track, and turning it on restarts
            // "mode_select", so the audio matches the flag right away.
            Singleton<SoundManager>.Instance.StopBGM(SoundManager.BGMType.Primary);
        } else {
            Singleton<Game>.Instance.SystemData.IsBGM = true;
            this.mBgmText.setTextFileName("system/bgm_on", 0);
            Singleton<SoundManager>.Instance.PlayBGM("mode_select", SoundManager.BGMType.Primary);
        }
    }

    /// <summary>
    /// The credit panel opens as an overlay; this options panel stays active underneath.
    /// </summary>
    public void PushCreditButton() {
        this.mCreditGUI.SetActive(true);
    }

    public void CloseCreditGUI() {
        this.mCreditGUI.SetActive(false);
    }

    public void ReturnModeSelect () {
        Singleton<StageFlow>.Instance.FlowPhase = StageFlow.Phase.ModeSelect;
        Singleton<StageFlow>.Instance.ModeType = StageFlow.Mode.ModeSelect;
        this.gameObject.SetActive (false);
        this.mModeSelectGUI.SetActive (true);
        // Saves after switching panels, which stores every change made on this screen.
        Singleton<Game>.Instance.Save();
    }
}

/*
 * Each frame this shop screen redraws the HP and attack stats, disables and relabels the buttons
 * of maxed or owned items, refreshes prices and shows item levels, all read from player data and
 * the shop gold table. Item buttons pass an item index to the item dialog. The back button fades
 * out; when the fade finishes, it sets the flow phase to mode select and swaps in the mode select
 * screen. Enabling the screen hides the shared icon GUI, and disabling it shows the icon GUI
 * again.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ShopGUI : MonoBehaviour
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
    // 選択レベル画面
    [SerializeField]
    private GameObject mModeSelectGUI;

    // アイテム確認画面
    [SerializeField]
    private ShopDialogGUI mShopDialogGUI;

    // 攻撃力テキスト
    [SerializeField]
    private TextMeshProUGUI mAtk;

    // 体力テキスト
    [SerializeField]
    private TextMeshProUGUI mHp;

    // アイテムのゴールドテキスト
    [SerializeField]
    private TextMeshProUGUI[] mItemGoldText;

    // 購入ボタンのテキスト
    [SerializeField]
    private TextMeshProUGUI[] mPurchaseButtonText;

    // アイテム購入ボタン
    [SerializeField]
    private Button[] mItemPurchaseButton;

    // アイテムレベル
    [SerializeField]
    private TextMeshProUGUI[] mLvGUI;

    //-----------------------------------
    // 静的プロパティ
    //-----------------------------------

    //-----------------------------------
    // プロパティ
    //-----------------------------------

    //-----------------------------------
    // メンバ変数
    //-----------------------------------


    //-----------------------------------
    // メンバ関数
    //-----------------------------------
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // 情報の反映
        mHp.text = QuizDefine.PlayerHpTbl[Game.Instance.PlayerData.HpLv].ToString();
        mAtk.text = QuizDefine.PlayerAtkTbl[Game.Instance.PlayerData.AtkLv].ToString();


        // アイテム購入ボタンのチェック
        ItemPurchaseButtonCheck();

        // アイテムのゴールドを更新
        ItemGoldUpdate();

        // アイテムのレベルを更新
        LvUpdate();
    }

    // 開いたときにアイコンをしまう
    void OnEnable()
    {
        // 情報の反映
        mHp.text = QuizDefine.PlayerHpTbl[Game.Instance.PlayerData.HpLv].ToString();
        // The stats are also set here, so the first frame shows current values before Update runs.
        mAtk.text = QuizDefine.PlayerAtkTbl[Game.Instance.PlayerData.AtkLv].ToString();

        // アイコンしまう
        GameGUIManager.Instance.SetActiveIconGUI(false);
    }

    /// <summary>
    /// Pairs with OnEnable: hiding the shop restores the shared icon GUI that was hidden while it
    /// was open.
    /// </summary>
    void OnDisable()
    {
        // アイコン開ける
        GameGUIManager.Instance.SetActiveIconGUI(true);
    }

    // 売り切れのテキストを入れて返す関数
    TextMeshProUGUI SoldOutText()
    {
        TextMeshProUGUI soldOutText = new TextMeshProUGUI();
        soldOutText.text = "完売";

        // Starts from the Japanese label and swaps to the English one only when the system
        // language is English; every other language keeps the default.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                soldOutText.text = "Sold Out";
                break;
        }

        return soldOutText;
    }

    // アイテム購入ボタンの制御
    private void ItemPurchaseButtonCheck()
    {
        // HpUp
        if (QuizDefine.ShopGoldTbl[0, Game.Instance.PlayerData.HpLv] == -1)
        {
            // A price of -1 in the shop gold table marks the max level for that row. Slots 0 to 4
            // follow the gold table rows, and slot 5 is the protect ring.
            mItemPurchaseButton[0].interactable = false;
            mPurchaseButtonText[0].text = "Lv Max";
        }

        // AtkUp
        if (QuizDefine.ShopGoldTbl[1, Game.Instance.PlayerData.AtkLv] == -1)
        {
            mItemPurchaseButton[1].interactable = false;
            mPurchaseButtonText[1].text = "Lv Max";
        }

        // 自動回復リング
        if (QuizDefine.ShopGoldTbl[2, Game.Instance.PlayerData.AutoCureLv] == -1)
        {
            mItemPurchaseButton[2].interactable = false;
            mPurchaseButtonText[2].text = "Lv Max";
        }

        // クリティカルリング
        if (QuizDefine.ShopGoldTbl[3, Game.Instance.PlayerData.CriticalLv] == -1)
        {
            mItemPurchaseButton[3].interactable = false;
            mPurchaseButtonText[3].text = "Lv Max";
        }

        // ため時間リング
        if (QuizDefine.ShopGoldTbl[4, Game.Instance.PlayerData.AttackGaugeDownLv] == -1)
        {
            mItemPurchaseButton[4].interactable = false;
            mPurchaseButtonText[4].text = "Lv Max";
        }

        // 瀕死守りリングのチェック
        if (Game.Instance.PlayerData.DyingGuard == true)
        {
            mItemPurchaseButton[5].interactable = false;
            mPurchaseButtonText[5].text = "Lv Max";
        }

        // Character slots start at 6: character type i uses slot 6 + (i - 1), so type 1 is slot 6.
        // This matches the item values that ShopDialogGUI maps to characters.
        int iCnt = 0;

        // キャラのチェック
        for (int i = 1; i < (int)QuizDefine.CharaType.MAX; i++)
        {
            if (Game.Instance.PlayerData.GetCharaPurchaseFlag((QuizDefine.CharaType)i) == true)
            {
                mItemPurchaseButton[6 + iCnt].interactable = false;
                mPurchaseButtonText[6 + iCnt].text = "Lv Max";
            }

            iCnt++;
        }
    }

    // アイテムのゴールドの表示
    private void ItemGoldUpdate()
    {
        // 初期化
        for (int i = 0; i < mItemGoldText.Length; i++)
        {
            // Every price label is reset to a dash each frame, and a price is written back only
            // for items still for sale, so maxed or owned items keep the dash.
            mItemGoldText[i].text = "-";
        }

        // HpUp
        if (QuizDefine.ShopGoldTbl[0, Game.Instance.PlayerData.HpLv] != -1)
        {
            // Example: a table entry of 500 at the current HP level shows 500G.
            mItemGoldText[0].text = QuizDefine.ShopGoldTbl[0, Game.Instance.PlayerData.HpLv].ToString() +"G";
        }

        // AtkUp
        if (QuizDefine.ShopGoldTbl[1, Game.Instance.PlayerData.AtkLv] != -1)
        {
            mItemGoldText[1].text = QuizDefine.ShopGoldTbl[1, Game.Instance.PlayerData.AtkLv].ToString() + "G";
        }

        // 自動回復リング
        if (QuizDefine.ShopGoldTbl[2, Game.Instance.PlayerData.AutoCureLv] != -1)
        {
            mItemGoldText[2].text = QuizDefine.ShopGoldTbl[2, Game.Instance.PlayerData.AutoCureLv].ToString() + "G";
        }

        // クリティカルリング
        if (QuizDefine.ShopGoldTbl[3, Game.Instance.PlayerData.CriticalLv] != -1)
        {
            mItemGoldText[3].text = QuizDefine.ShopGoldTbl[3, Game.Instance.PlayerData.CriticalLv].ToString() + "G";
        }

        // ため時間リング
        if (QuizDefine.ShopGoldTbl[4, Game.Instance.PlayerData.AttackGaugeDownLv] != -1)
        {
            mItemGoldText[4].text = QuizDefine.ShopGoldTbl[4, Game.Instance.PlayerData.AttackGaugeDownLv].ToString() + "G";
        }

        // 瀕死守りリング
        if (Game.Instance.PlayerData.DyingGuard == false)
        {
            mItemGoldText[5].text = QuizDefine.ProtectRingGold.ToString() + "G";
        }

        int iCnt = 0;
        // キャラ
        for(int i = 1; i < (int)QuizDefine.CharaType.MAX; i++)
        {
            if (Game.Instance.PlayerData.GetCharaPurchaseFlag((QuizDefine.CharaType)i) == false)
            {
                // Unowned characters all share the single CharaGold price, laid out from slot 6
                // like the buttons.
                mItemGoldText[6 + iCnt].text = QuizDefine.CharaGold.ToString() +"G";
            }

            iCnt++;
        }
    }

    // アイテムのレベルを更新
    private void LvUpdate()
    {
        SaveData.PlayerData playerData = Game.Instance.PlayerData;

        // The order must match the mLvGUI slots. The loop indexes this five-entry array by
        // mLvGUI's length, so mLvGUI can hold at most five labels.
        int[] playerLv = new int[]{
            playerData.HpLv,
            playerData.AtkLv,
            playerData.AutoCureLv,
            playerData.CriticalLv,
            playerData.AttackGaugeDownLv
        };

        for(int i = 0; i < mLvGUI.Length; i++)
        {
            // 最大レベルかどうか
            if (playerLv[i] + 1 == QuizDefine.PlayerLvMax)
            {
                // Levels are stored zero-based and shown one-based. With PlayerLvMax 5, a stored
                // level of 2 reads 3/5 and a stored level of 4 reads Lv Max.
                mLvGUI[i].text = "Lv Max";
            }
            else
            {
                mLvGUI[i].text = (playerLv[i] + 1).ToString() + "/" + QuizDefine.PlayerLvMax;
            }
        }
    }

    // 選択レベルに戻るボタン
    public void ReturnModeSelect()
    {
        // 徐々にフェードアウト
        Fade.Instance.FadeOut(1.0f, this.gameObject, "FadeComp");
    }

    // ショップダイアログを開く
    public void ShowShopDialog(int itemIndex)
    {
        mShopDialogGUI.gameObject.SetActive(true);
        // Open stores the index that the dialog's purchase button later acts on.
        mShopDialogGUI.Open(itemIndex);
    }

    // フェードが終わったら
    void FadeComp()
    {
        // Run by the fade-out callback named in ReturnModeSelect. It switches the flow phase,
        // swaps this screen for mode select and fades back in over one second.
        StageFlow.Instance.FlowPhase = StageFlow.Phase.ModeSelect;


        // ショップGUIを非表示に
        gameObject.SetActive(false);
        // モードセレクトGUIの表示
        mModeSelectGUI.SetActive(true);

        // フェードイン
        Fade.Instance.FadeIn(1.0f);
    }

    public void DebugAddCoin()
    {
        // Debug helper that adds 1000 gold to the player.
        Game.Instance.AddPlayerGold(1000);
    }
}

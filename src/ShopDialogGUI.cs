/*
 * Shop item dialog. Open loads the description, name and icon for an item index and stores the
 * index, and ItemPurchase dispatches on that stored item to a purchase routine. Upgrades check a
 * level cap and a price from the shop gold table, deduct gold, open the confirmation window with
 * the old and new level, raise the level and save. The protect ring and characters are one-time
 * buys that hide the dialog instead, and too little gold opens the refusal dialog. mNowSelectLv
 * keeps the level reached by the last upgrade, so ClosePurchaseWindow can close the whole dialog
 * at the top level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopDialogGUI : MonoBehaviour {
    //-----------------------------------
    // 列挙型
    //-----------------------------------
    

    //-----------------------------------
    // 定数
    //-----------------------------------

    //-----------------------------------
    // インスペクタプロパティ
    //-----------------------------------
    // アイテム画像
    [SerializeField]
    private Image mItemIcon;

    // アイテムの名前
    [SerializeField]
    private Text mItemNameText;

    // アイテムのインデックス
    [SerializeField]
    private QuizDefine.Item mItemIndex;

    // アイテム説明
    [SerializeField]
    private AutoTextSetter mItemDescription;

    // 購入確認ウィンドウ
    [SerializeField]
    private PurchaseDialogGUI mPurchaseWindow;

    // アイテムの名前
    [SerializeField]
    private AutoTextSetter mItemName;

    // 現在選んでいるレベル
    [SerializeField]
    private int mNowSelectLv;

    // 拒否反応ダイアログ
    [SerializeField]
    private GameObject mCencelDialog;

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

    public void Open(int itemIndex)
    {
        // Item files and the icon are keyed by the index written as two digits, so index 7 loads
        // item/item07, item/item_name07 and Texture/Icon/07.
        string fileName = "item/item" + itemIndex.ToString("D2");
        mItemDescription.setTextFileName(fileName, 0);
        mItemName.setTextFileName("item/item_name" + itemIndex.ToString("D2"), 0);

        // The cast yields null when the resource is missing or is not a texture, and the next step
        // reads its width and height, so every index passed in needs a matching icon.
        Texture2D texture = Resources.Load("Texture/Icon/" + itemIndex.ToString("D2")) as Texture2D;

        // 画像の設定
        mItemIcon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        // 情報の更新
        mItemIndex = (QuizDefine.Item)itemIndex;
    }

    public void CloseShopDialog()
    {
        this.gameObject.SetActive(false);

        // Clearing the remembered level means a later close of the purchase window only hides that
        // window, unless a new upgrade sets the level again.
        mNowSelectLv = 0;
    }

    // 購入確認ウィンドウを閉じる
    public void ClosePurchaseWindow()
    {
        // An upgrade that left the level at PlayerLvMax - 1 makes closing the window also hide the
        // whole dialog and clear the level; lower levels hide only the window, so the player can
        // buy again. Example: with PlayerLvMax 5, reaching stored level 4 closes both.
        if(mNowSelectLv == QuizDefine.PlayerLvMax - 1)
        {
            mNowSelectLv = 0;
            this.gameObject.SetActive(false);
        }
        mPurchaseWindow.gameObject.SetActive(false);
    }

    // ItemPurchase
    public void ItemPurchase()
    {
        // どのアイテムが選ばれてるか判断
        switch(mItemIndex)
        {
            // 体力
            case QuizDefine.Item.HpUp:

                // 購入確認ウィンドウ
                PurchaseHpUp();

                break;
            // 攻撃力
            case QuizDefine.Item.AtkUp:

                // 購入確認ウィンドウ
                PurchaseAtkUp();

                break;

            // The rings follow the same pattern, each with its own routine. Any item value without
            // a case, including the character items, falls to the default and is treated as a
            // character purchase.
            case QuizDefine.Item.AutoCureRing:

                // 購入確認ウィンドウ
                PurchaseAutoCureRing();
                break;

            case QuizDefine.Item.CriticalRing:

                // 購入確認ウィンドウ
                PurchaseCriticalRing();
                break;

            case QuizDefine.Item.GaugeDownRing:

                // 購入確認ウィンドウ
                PurchaseGaugeDownRing();
                break;

            case QuizDefine.Item.ProtectRing:

                // 購入確認ウィンドウ
                PurchaseProtectRing();
                break;

            // キャラ
            default:

                // 購入確認ダイアログ
                PurchaseChara();

                break;
        }
    }

    // 体力購入
    private void PurchaseHpUp()
    {
        // 最大レベルかどうか
        if (Game.Instance.PlayerData.HpLv < (QuizDefine.PlayerHpTbl.Length - 1))
        {
            // 足りているかどうか
            if (Game.Instance.PlayerData.Gold >= QuizDefine.ShopGoldTbl[0, Game.Instance.PlayerData.HpLv])
            {
                // レベルアップ音
                GameGUIManager.Instance.LvUpSe();

                // ゴールド、レベル更新
                UseGold(QuizDefine.ShopGoldTbl[0, Game.Instance.PlayerData.HpLv], Game.Instance.PlayerData.HpLv);
                // The increment comes after UseGold because the price and the confirmation levels
                // use the old level. Example: HpLv 2 charges ShopGoldTbl[0, 2], shows levels 3 to
                // 4, then stores 3; the cap is the last index of PlayerHpTbl.
                Game.Instance.PlayerData.HpLv++;
                // Kept so that ClosePurchaseWindow can tell whether this upgrade reached the top.
                mNowSelectLv = Game.Instance.PlayerData.HpLv;

                // 保存
                Game.Instance.Save();
            }
            else
            {
                // Too little gold opens the refusal dialog. At the level cap nothing happens at
                // all: no dialog and no sound.
                mCencelDialog.SetActive(true);
            }
        }
    }

    // 攻撃力購入
    private void PurchaseAtkUp()
    {
        // 最大レベルかどうか
        if (Game.Instance.PlayerData.AtkLv < (QuizDefine.PlayerAtkTbl.Length - 1))
        {
            // 足りているかどうか
            if (Game.Instance.PlayerData.Gold >= QuizDefine.ShopGoldTbl[1, Game.Instance.PlayerData.AtkLv])
            {
                // レベルアップ音
                GameGUIManager.Instance.LvUpSe();

                // ゴールド、レベル更新
                UseGold(QuizDefine.ShopGoldTbl[1, Game.Instance.PlayerData.AtkLv], Game.Instance.PlayerData.AtkLv);
                // Same flow as the HP upgrade, using row 1 of the shop gold table and
                // PlayerAtkTbl's length as the cap.
                Game.Instance.PlayerData.AtkLv++;
                mNowSelectLv = Game.Instance.PlayerData.AtkLv;

                // 保存
                Game.Instance.Save();
            }
            else
            {
                mCencelDialog.SetActive(true);
            }
        }
    }

    // 自動回復リング購入
    private void PurchaseAutoCureRing()
    {
        // 最大レベルかどうか
        if (Game.Instance.PlayerData.AutoCureLv < (QuizDefine.PlayreAutoCureTbl.Length - 1))
        {
            // 足りているかどうか
            if (Game.Instance.PlayerData.Gold >= QuizDefine.ShopGoldTbl[2, Game.Instance.PlayerData.AutoCureLv])
            {
                // レベルアップ音
                GameGUIManager.Instance.LvUpSe();

                // ゴールド、レベル更新
                UseGold(QuizDefine.ShopGoldTbl[2, Game.Instance.PlayerData.AutoCureLv], Game.Instance.PlayerData.AutoCureLv);
                // Row 2 of the shop gold table, capped by the auto cure table's length.
                Game.Instance.PlayerData.AutoCureLv++;
                mNowSelectLv = Game.Instance.PlayerData.AutoCureLv;

                // 保存
                Game.Instance.Save();
            }
            else
            {
                mCencelDialog.SetActive(true);
            }
        }
    }

    // クリティカルリング購入
    private void PurchaseCriticalRing()
    {
        // 最大レベルかどうか
        if (Game.Instance.PlayerData.CriticalLv < (QuizDefine.PlayreCriticalTbl.Length - 1))
        {
            // 足りているかどうか
            if (Game.Instance.PlayerData.Gold >= QuizDefine.ShopGoldTbl[3, Game.Instance.PlayerData.CriticalLv])
            {
                // レベルアップ音
                GameGUIManager.Instance.LvUpSe();

                // ゴールド、レベル更新
                UseGold(QuizDefine.ShopGoldTbl[3, Game.Instance.PlayerData.CriticalLv], Game.Instance.PlayerData.CriticalLv);
                // Row 3 of the shop gold table, capped by the critical table's length.
                Game.Instance.PlayerData.CriticalLv++;
                mNowSelectLv = Game.Instance.PlayerData.CriticalLv;

                // 保存
                Game.Instance.Save();
            }
            else
            {
                mCencelDialog.SetActive(true);
            }
        }
    }

    // ため時間短縮リング購入
    private void PurchaseGaugeDownRing()
    {
        // 最大レベルかどうか
        if (Game.Instance.PlayerData.AttackGaugeDownLv < (QuizDefine.ShopGoldTbl.GetLength(1) - 1))
        {
            // 足りているかどうか
            if (Game.Instance.PlayerData.Gold >= QuizDefine.ShopGoldTbl[4, Game.Instance.PlayerData.AttackGaugeDownLv])
            {
                // レベルアップ音
                GameGUIManager.Instance.LvUpSe();

                // ゴールド、レベル更新
                UseGold(QuizDefine.ShopGoldTbl[4, Game.Instance.PlayerData.AttackGaugeDownLv], Game.Instance.PlayerData.AttackGaugeDownLv);
                // Unlike the other upgrades, the cap here is the column count of the shop gold
                // table itself, so this level can rise to the table's last column index.
                Game.Instance.PlayerData.AttackGaugeDownLv++;
                mNowSelectLv = Game.Instance.PlayerData.AttackGaugeDownLv;

                // 保存
                Game.Instance.Save();
            }
            else
            {
                mCencelDialog.SetActive(true);
            }
        }
    }

    // 瀕死守りリング購入
    private void PurchaseProtectRing()
    {
        // 購入済みかどうか
        if (Game.Instance.PlayerData.DyingGuard == false)
        {
            // 足りているかどうか
            if (Game.Instance.PlayerData.Gold >= QuizDefine.ProtectRingGold)
            {
                // レベルアップ音
                GameGUIManager.Instance.LvUpSe();

                // ゴールド、レベル更新
                Game.Instance.PlayerData.Gold -= QuizDefine.ProtectRingGold;
                // A one-time buy: gold is deducted directly, without UseGold, so no confirmation
                // window opens and the shop dialog is hidden instead. Once DyingGuard is true,
                // further taps do nothing.
                Game.Instance.PlayerData.DyingGuard = true;

                // 保存
                Game.Instance.Save();

                // ショップダイアログアウト
                this.gameObject.SetActive(false);
            }
            else
            {
                mCencelDialog.SetActive(true);
            }
        }
    }

    // キャラ購入
    private void PurchaseChara()
    {
        // キャラの数だけループ
        for (int i = 0; i <= 11; i++)
        {
            // アイテムのIndexを参照して、どのキャラが選ばれているか判断
            if ((int)mItemIndex == (i + 6))
            {
                // 購入しているかどうか
                if (Game.Instance.PlayerData.GetCharaPurchaseFlag((QuizDefine.CharaType)(i + 1)) == false)
                {
                    // 足りているかどうか
                    if (Game.Instance.PlayerData.Gold >= QuizDefine.CharaGold)
                    {
                        // レベルアップ音
                        GameGUIManager.Instance.LvUpSe();

                        // ゴールド、レベル更新
                        Game.Instance.PlayerData.Gold -= QuizDefine.CharaGold;
                        // Item values 6 to 17 map to character types one above the loop index, so
                        // item 6 buys type 1 and item 17 buys type 12. An owned character, or a
                        // value outside that range, does nothing.
                        Game.Instance.PlayerData.SetCharaPurchaseFlag((QuizDefine.CharaType)(i + 1));

                        // 保存
                        Game.Instance.Save();

                        // ショップダイアログアウト
                        this.gameObject.SetActive(false);
                    }
                    else
                    {
                        mCencelDialog.SetActive(true);
                    }
                }
            }
        }
    }

    // ゴールドを使って、購入読み込みのレベルを設定
    private void UseGold(int useGold, int itemLv)
    {
        // itemLv + 1 and itemLv + 2 turn the zero-based stored level into the one-based levels
        // before and after the upgrade. Gold is deducted here without a balance check, so callers
        // must check it first.
        mPurchaseWindow.gameObject.SetActive(true);
        mPurchaseWindow.SettingDialogMessage(itemLv + 1, itemLv + 2);
        Game.Instance.PlayerData.Gold -= useGold;
    }

    /// <summary>
    /// Dismisses the refusal dialog that failed purchases open.
    /// </summary>
    public void CloseCancelDialog()
    {
        mCencelDialog.SetActive(false);
    }
}

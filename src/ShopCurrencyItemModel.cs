/*
 * Shop entry that sells an amount of currency, backed by CurrencyItemData. The amount received is
 * the base Amount plus the Amount of another currency entry named by Extra, which is looked up in
 * GameDataSet on every read. ItemName formats a localized string with the amount, and Owner
 * formats one with the player's current Diamond balance.
 */
using Gravity.DataBinding;
using Gravity.DontDance;

public class ShopCurrencyItemModel : ShopItemModel
{
    #region Field

    private CurrencyItemData nestedCurrencyItemData;
    #endregion

    #region Property
    public CurrencyItemData NestedCurrencyItemData {
        get { return nestedCurrencyItemData; }
    }

    public int SellAmount {
        get { return nestedCurrencyItemData.Amount; }
    }

    /// <summary>
    /// Returns 0 when Extra is empty or names no entry, so AllAmount then equals SellAmount.
    /// </summary>
    public int ExtraAmount {
        get {
            if (string.IsNullOrEmpty(nestedCurrencyItemData.Extra)) {
                return 0;
            }
            var extraData = GameDataSet.Instance.GetCurrencyItemData(nestedCurrencyItemData.Extra);
            if (extraData == null) {
                return 0;
            }
            return extraData.Amount;
        }
    }

    public string Owner {
        get {
            // Only Diamond currency shows the player's balance; every other type returns an empty
            // string.
            if (nestedCurrencyItemData.CurrencyType == CurrencyType.Diamond) {
                return string.Format(Localization.Instance.Get("ShopOwner_Desc"), PlayerCharacter.Instance.Diamond);
            }
            return "";
        }
    }

    public int AllAmount {
        // For example, Amount 100 with an Extra entry of 20 gives 120.
        get { return SellAmount + ExtraAmount; }
    }
    
    public override string IconName {
        get { return nestedCurrencyItemData.IconName; }
    }

    public override string ItemName {
        get {
            return string.Format(Localization.Instance.Get(nestedCurrencyItemData.Name), nestedCurrencyItemData.Amount);
        }
    }

    public override string Description {
        get { return nestedCurrencyItemData.Description; }
    }

    public bool IsExtra {
        get {
            return !string.IsNullOrEmpty(nestedCurrencyItemData.Extra);
        }
    }
    #endregion
    #region Constructor
    public ShopCurrencyItemModel(string shopItemID, ShopItemData shopItemData, CurrencyItemData currencyItemData) : base(shopItemID, shopItemData) {
        nestedCurrencyItemData = currencyItemData;
    }
    #endregion
}

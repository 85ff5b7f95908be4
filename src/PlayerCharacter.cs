/*
 * Exposes server-pushed player data as bindable properties registered with BindingManager under
 * "PlayerInfo". CreateInstance creates the PlayerMessage, registers this object, listens to the
 * message's property changes and subscribes to ClientService pushes. Each push is deserialized
 * into playerMsg, and the property changes it raises are turned into notifications for derived
 * properties, bag updates and a refresh of GameStateManager's clue nodes. Most getters dereference
 * playerMsg, so CreateInstance must run before they are read.
 */
using Gravity.DataBinding;
using Gravity.DontDance;
using Lidgren.Network;
using UnityEngine;

public class PlayerCharacter : BindableObject
{
    public const string BindingName = "PlayerInfo";
    #region Singleton

    /// <summary>
    /// Stays false while the first push is being deserialized, because it is set only after
    /// Deserialize returns.
    /// </summary>
    private bool isInitPlayerMsg = false;
    private ClientService clientService;
    private PlayerMessage playerMsg;
    private PlayerCharacter()
    {
    }
    public static PlayerCharacter Instance
    {
        get
        {
            return Nested.instance;
        }
    }

    private class Nested
    {
        internal static readonly PlayerCharacter instance = new PlayerCharacter();
    }

    public void CreateInstance()
    {
        // Captured once; if it is null here, register and unregister only log an error.
        clientService = ClientService.Instance;
        playerMsg = new PlayerMessage();
        BindingManager.Instance.AddSource(this, BindingName);
        playerMsg.PropertyChanged += OnPlayerMsgPropertyChanged;
        RegisterClientService();
    }
    public void ClearInstance()
    {
        playerMsg.PropertyChanged -= OnPlayerMsgPropertyChanged;
        UnregisterClientService();
        BindingManager.Instance.RemoveSource(this);
        clientService = null;
    }
    #endregion Singleton

    #region ClientServer
    private void RegisterClientService()
    {
        if (clientService == null)
        {
            Debug.LogError("ClientService is null.");
            return;
        }
        clientService.PushPlayerDataEvent += this.OnPushPlayerDataEvent;
    }

    private void UnregisterClientService()
    {
        if (clientService == null)
        {
            Debug.LogError("ClientService is null.");
            return;
        }
        clientService.PushPlayerDataEvent -= this.OnPushPlayerDataEvent;
    }
    private void OnPushPlayerDataEvent(NetBuffer buffer)
    {
        playerMsg.Deserialize(buffer);
        // Changes raised during the first deserialization see false, so they do not set the
        // ladder-reward flag.
        isInitPlayerMsg = true;
    }
    #endregion

    /// <summary> 用户名 </summary>
    public string PlayerName
    {
        get
        {
            // When UserID equals Username, the name gets a fixed prefix.
            if (playerMsg.UserID == playerMsg.Username)
            {
                return "游客" + playerMsg.Username;
            }
            return playerMsg.Username;
        }
    }

    public string PlayerIcon
    {
        get
        {
            // An empty icon string is returned as null.
            if (string.IsNullOrEmpty(playerMsg.UserIcon))
            {
                return null;
            }
            return playerMsg.UserIcon;
        }
    }

    public long Gold { get { return playerMsg.Gold; } }
    public long Diamond { get { return playerMsg.Diamond; } }
    public long BestScore { get { return playerMsg.BestScore; } }

    /// <summary>
    /// Returns LadderScore divided by the next level's Score; for example 150 against 600 gives
    /// 0.25. With no next level in the table it returns 1. A result approximately equal to zero
    /// returns 0.01.
    /// </summary>
    public float PlayerLevelProgress
    {
        get
        {
            int nextPlayerLevel = playerMsg.PlayerLevel + 1;
            if (!GameDataSet.Instance.playerLevelDictionary.ContainsKey(nextPlayerLevel))
            {
                return 1;
            }

            PlayerLevelData nexPlayerLevelData = GameDataSet.Instance.GetPlayerLevelData(nextPlayerLevel);
            if (nexPlayerLevelData == null)
                return 0;

            float progress = playerMsg.LadderScore * 1f / nexPlayerLevelData.Score;
            if (Mathf.Approximately(progress, 0))
                return 0.01f;
            return progress;

        }
    }

    /// <summary>
    /// Formats "score / target" against the next level's Score, for example "150 / 600". At the top
    /// level, or when the next level's data is null, it uses the current level's Score.
    /// </summary>
    public string PlayerLevelProgressFormat
    {
        get
        {
            PlayerLevelData curPlayerLevelData = GameDataSet.Instance.GetPlayerLevelData(playerMsg.PlayerLevel);

            int nextPlayerLevel = playerMsg.PlayerLevel + 1;
            if (!GameDataSet.Instance.playerLevelDictionary.ContainsKey(nextPlayerLevel))
            {
                return string.Format("{0} / {1}", playerMsg.LadderScore, curPlayerLevelData.Score);
            }

            PlayerLevelData nexPlayerLevelData = GameDataSet.Instance.GetPlayerLevelData(nextPlayerLevel);
            if (nexPlayerLevelData == null)
                return string.Format("{0} / {1}", playerMsg.LadderScore, curPlayerLevelData.Score);
            return string.Format("{0} / {1}", playerMsg.LadderScore, nexPlayerLevelData.Score);
        }
    }

    public string PlayerTitle { get { return GameDataSet.Instance.GetPlayerLevelData(playerMsg.PlayerLevel).Title; } }

    public string PlayerIconName { get { return GameDataSet.Instance.GetPlayerLevelData(playerMsg.PlayerLevel).IconName; } }

    /// <summary>
    /// Falls back to the current level's icon when there is no next level.
    /// </summary>
    public string PlayerNextIconName
    {
        get
        {
            int nextPlayerLevel = playerMsg.PlayerLevel + 1;
            if (!GameDataSet.Instance.playerLevelDictionary.ContainsKey(nextPlayerLevel))
            {
                return PlayerIconName;
            }
            PlayerLevelData nexPlayerLevelData = GameDataSet.Instance.GetPlayerLevelData(nextPlayerLevel);
            if (nexPlayerLevelData == null)
                return PlayerIconName;
            return nexPlayerLevelData.IconName;
        }
    }

    /// <summary>
    /// BarName and BarBgName are hex strings that HexToColor turns into colors.
    /// </summary>
    public Color PlayerBarName { get { return HexToColor(GameDataSet.Instance.GetPlayerLevelData(playerMsg.PlayerLevel).BarName); } }
    public Color PlayerBarBgName { get { return HexToColor(GameDataSet.Instance.GetPlayerLevelData(playerMsg.PlayerLevel).BarBgName); } }

    /// <summary>
    /// True when PlayerLevel is 3 or more.
    /// </summary>
    public bool IsBestPlayerLevel { get { return 3 <= playerMsg.PlayerLevel; } }

    /// <summary> 当前关卡数量 </summary>
    public int CurLevel { get { return playerMsg.PlayerLevel; } }

    /// <summary> 当前最后一关排名 </summary>
    public int MaxLevel { get { return playerMsg.MaxLevel; } }

    /// <summary> 玩家数据对象 </summary>
    public PlayerMessage PlayerMsg { get { return playerMsg; } }

    /// <summary>
    /// Turns PlayerMessage property names into notifications for the derived properties that depend
    /// on them, or into bag refreshes for equipment selections.
    /// </summary>
    private void OnPlayerMsgPropertyChanged(object sender, string propertyName)
    {
        switch (propertyName)
        {
            case "Diamond":
                NotifyPropertyChanged("Diamond");
                break;
            case "BestScore":
                NotifyPropertyChanged("BestScore");
                break;
            case "SelectedCharacter":
                BagManager.Instance.UpdateEquipedCharacterItem();
                break;
            case "SelectedTrail":
                BagManager.Instance.UpdateEquipedTrailItem();
                break;
            case "SelectedRoad":
                BagManager.Instance.UpdateEquipedRoadItem();
                break;
            case "LadderScore":
                NotifyPropertyChanged("PlayerLevelProgress");
                NotifyPropertyChanged("PlayerLevelProgressFormat");
                break;
            case "PlayerLevel":
                NotifyPropertyChanged("PlayerLevel");
                NotifyPropertyChanged("PlayerIconName");
                NotifyPropertyChanged("PlayerBarName");
                NotifyPropertyChanged("PlayerBarBgName");
                NotifyPropertyChanged("PlayerNextIconName");
                NotifyPropertyChanged("PlayerLevelProgressFormat");
                NotifyPropertyChanged("IsBestPlayerLevel");
                // Only pushes after the first set the ladder-reward flag.
                if (isInitPlayerMsg)
                    GameSettingViewModel.PlayerPrefsSetBool(PlayerViewModel.NeedPopLadderRewardKey, true);
                // Clue node states depend on CurLevel, which reads PlayerLevel, so they are
                // recomputed here.
                GameStateManager.Instance.OnPlayerMsgChanged();
                break;
            case "MaxLevel":
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// CN gets the yuan sign and every other language gets the dollar sign.
    /// </summary>
    public static string GetLocalizedCurrencySymbol()
    {
        if (Localization.Instance.Language == Language.CN)
        {
            return "￥";
        }
        else
        {
            return "$";
        }
    }

    /// <summary>
    /// Any type not listed falls back to the coin icon.
    /// </summary>
    public static string ConvertCurrenyTypeToIconName(CurrencyType type)
    {
        switch (type)
        {
            case CurrencyType.Coin:
                return "Icon_jinbi";
            case CurrencyType.Diamond:
                return "ICON_Store_Dia_02";
            case CurrencyType.CNY:
                return "Icon_hun";
            default:
                return "Icon_jinbi";
        }
    }


    /// <summary>
    /// Expects RRGGBBAA with no leading '#'; for example "FF800080" gives about (1, 0.5, 0, 0.5).
    /// Fewer than 8 characters makes Substring throw, and a non-hex digit makes byte.Parse throw.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte br = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte bg = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte ba = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        float r = br / 255f;
        float g = bg / 255f;
        float b = bb / 255f;
        float a = ba / 255f;
        return new Color(r, g, b, a);
    }
}

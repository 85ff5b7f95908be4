/*
 * Gathers game-wide state into seven keyed collections: chapter states, level states, avatar,
 * daily and player-level missions, achievement missions, and advertisement item states. Each
 * public ObservableDictionary is paired with a private plain Dictionary cache, and Serialize hands
 * every pair to WriteMessageDictionaryDelta in a fixed order. Deserialize passes only the live
 * dictionaries to ReadMessageDictionaryDelta in that same order, so the caches take no part in
 * reading. The collections have getters only, and their fields are assigned only by their
 * initializers.
 */
using Gravity.DataBinding;
using Lidgren.Network;
using System;
using System.Collections.Generic;

namespace Gravity.DontDance
{
  [MessageCodeGeneration(true, true)]
  public class StateMessage : MarkableObject, IMessage, INotifyPropertyChanged
  {
    #region reactive property - LevelChapterStates

    /// <summary>
    /// Never reassigned, so anything holding LevelChapterStates keeps the same dictionary that
    /// Deserialize passes to ReadMessageDictionaryDelta.
    /// </summary>
    private ObservableDictionary<int, LevelChapterState> levelChapterStates = new ObservableDictionary<int, LevelChapterState>();

    public ObservableDictionary<int, LevelChapterState> LevelChapterStates
    {
      get { return levelChapterStates; }
    }

    #endregion
    #region reactive property - LevelStates

    private ObservableDictionary<int, LevelState> levelStates = new ObservableDictionary<int, LevelState>();

    public ObservableDictionary<int, LevelState> LevelStates
    {
      get { return levelStates; }
    }

    #endregion
    #region reactive property - AvatarMissions

    /// <summary>
    /// AvatarMissions, DailyMissions and PlayerLevelMissions all hold int-keyed MissionMessage
    /// values, so in the stream only the order of the calls in Serialize and Deserialize tells them
    /// apart.
    /// </summary>
    private ObservableDictionary<int, MissionMessage> avatarMissions = new ObservableDictionary<int, MissionMessage>();

    public ObservableDictionary<int, MissionMessage> AvatarMissions
    {
      get { return avatarMissions; }
    }

    #endregion
    #region reactive property - AdItemStates

    /// <summary>
    /// Keyed by string, unlike the six int-keyed collections.
    /// </summary>
    private ObservableDictionary<string, AdvertisementItemState> adItemStates = new ObservableDictionary<string, AdvertisementItemState>();

    public ObservableDictionary<string, AdvertisementItemState> AdItemStates
    {
      get { return adItemStates; }
    }

    #endregion

    #region reactive property - DailyMission
    private ObservableDictionary<int, MissionMessage> dailyMissions = new ObservableDictionary<int, MissionMessage>();

    public ObservableDictionary<int, MissionMessage> DailyMissions
    {
      get { return dailyMissions; }
    }
        
    #endregion

    #region reactive property - AchievementMissions
    /// <summary>
    /// Holds LevelMissionMessage, whose field bits differ from MissionMessage, so its entries
    /// cannot be read as the other type.
    /// </summary>
    private ObservableDictionary<int, LevelMissionMessage> achievementMissions = new ObservableDictionary<int, LevelMissionMessage>();

    public ObservableDictionary<int, LevelMissionMessage> AchievementMissions
    {
      get { return achievementMissions; }
    }

    #endregion
    #region reactive property - PlayerLevelMissions

    private ObservableDictionary<int, MissionMessage> playerLevelMissions = new ObservableDictionary<int, MissionMessage>();

    public ObservableDictionary<int, MissionMessage> PlayerLevelMissions
    {
      get { return playerLevelMissions; }
    }

    #endregion
    #region cache fileds - [_LevelChapterStates]

    /// <summary>
    /// Used only as the second argument to WriteMessageDictionaryDelta for levelChapterStates, and
    /// touched nowhere else in this class; the other six caches follow the same pattern.
    /// </summary>
    private Dictionary<int, LevelChapterState> _levelChapterStates = new Dictionary<int, LevelChapterState>();

    #endregion

    #region cache fileds - [_LevelStates]

    private Dictionary<int, LevelState> _levelStates = new Dictionary<int, LevelState>();

    #endregion

    #region cache fileds - [_AvatarMissions]

    private Dictionary<int, MissionMessage> _avatarMissions = new Dictionary<int, MissionMessage>();

    #endregion

    #region cache fileds - [_AdItemStates]

    private Dictionary<string, AdvertisementItemState> _adItemStates = new Dictionary<string, AdvertisementItemState>();

    #endregion

    #region cache fileds - [_DailyMissions]

    private Dictionary<int, MissionMessage> _dailyMissions = new Dictionary<int, MissionMessage>();

    #endregion

    #region cache fileds - [_AchievementMissions]

    private Dictionary<int, LevelMissionMessage> _achievementMissions = new Dictionary<int, LevelMissionMessage>();

    #endregion

    #region cache fileds - _PlayerLevelMissions
    private Dictionary<int, MissionMessage> _playerLevelMissions = new Dictionary<int, MissionMessage>();
    #endregion

    #region implement method - Serialize

    public void Serialize(NetBuffer buffer)
    {
      // No property of this class passes an index to SetProperty, so the mask is cleared without
      // being written, and the stream holds only the seven collection deltas.
      dirtyFlags = 0;
      // Each call pairs a live dictionary with its own cache. Swapping caches between calls would
      // compare one collection against another collection's state.
      buffer.WriteMessageDictionaryDelta(levelChapterStates, _levelChapterStates);
      buffer.WriteMessageDictionaryDelta(levelStates, _levelStates);
      buffer.WriteMessageDictionaryDelta(avatarMissions, _avatarMissions);
      buffer.WriteMessageDictionaryDelta(adItemStates, _adItemStates);
      buffer.WriteMessageDictionaryDelta(dailyMissions, _dailyMissions);
      buffer.WriteMessageDictionaryDelta(achievementMissions, _achievementMissions);
      buffer.WriteMessageDictionaryDelta(playerLevelMissions, _playerLevelMissions);
    }

    #endregion

    #region implement method - Deserialize

    public void Deserialize(NetBuffer buffer)
    {
      // The read order must match the seven writes exactly, since nothing written in this method
      // tags which collection follows.
      buffer.ReadMessageDictionaryDelta(levelChapterStates);
      buffer.ReadMessageDictionaryDelta(levelStates);
      buffer.ReadMessageDictionaryDelta(avatarMissions);
      buffer.ReadMessageDictionaryDelta(adItemStates);
      buffer.ReadMessageDictionaryDelta(dailyMissions);
      buffer.ReadMessageDictionaryDelta(achievementMissions);
      buffer.ReadMessageDictionaryDelta(playerLevelMissions);
    }

    #endregion

    #region implement interface - INotifyPropertyChanged

    public event Action<object, string> PropertyChanged;

    protected void NotifyPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null) handler(this, propertyName);
    }

    #endregion
  }
}

/*
 * Loads every static game table once at startup and keeps each one in memory as a dictionary keyed
 * by its ID, type, grade, day or level. Init runs LoadData only on its first successful call, and
 * LoadData reads each container through DataManager and copies its rows into the matching
 * dictionary. The typed Get methods then look up a single row and either log a warning or return
 * null when the key is missing. Every lookup reads these dictionaries, so Init must have completed
 * first; before that the dictionaries are null and any Get call throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Gravity.DontDance
{
    /// <summary>
    /// One shared holder for the tables. Fields are public and can be replaced from outside, but
    /// this class only assigns them inside LoadData.
    /// </summary>
    public class GameDataSet
    {
        #region Singleton

        /// <summary>
        /// Returns the single instance. It does not load any data, so callers still need to call
        /// Init before using a getter.
        /// </summary>
        public static GameDataSet Instance => Nested.instance;

        /// <summary>
        /// The nested holder delays building the instance until Instance is first read. The runtime
        /// runs a type's static initialization only once, even when several threads reach it at the
        /// same time.
        /// </summary>
        class Nested
        {
            internal static readonly GameDataSet instance = new GameDataSet();
        }

        #endregion

        #region Logger

        /// <summary>
        /// In a static field initializer the current method is the type's static initializer, so
        /// DeclaringType resolves to GameDataSet and log lines are tagged with this class.
        /// </summary>
        static readonly ILogger logger = new UnityLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion

        #region Variables

        // Data Dictionary Defines
        public Dictionary<string, CurrencyItemData> currencyItemDataDictionary;
        /// <summary>
        /// The character, tail and road tables all come from the same CharacterItemContainer and
        /// hold the same row type, but each has its own key space. The same ItemID may appear in
        /// more than one of them without a clash.
        /// </summary>
        public Dictionary<string, CharacterItemData> characterItemDataDictionary;
        public Dictionary<string, CharacterItemData> tailItemDataDictionary;
        public Dictionary<string, CharacterItemData> roadItemDataDictionary;
        public Dictionary<CharacterGrade, CharacterGradeItemData> characterGradeItemDic;
        public Dictionary<string, RoadColorItemData> roadColorItemDic;
        public Dictionary<int, LevelChapterData> levelChapterDataDictionary;
        public Dictionary<int, LevelData> levelDataDictionary;
        public Dictionary<int, LevelTaskData> levelTaskDic;
        public Dictionary<KPIType, KPIConfig> kpiConfigDictionary; 
        public Dictionary<int, DailyMissionData> dailyMissionDataDictionary;
        public Dictionary<int, AchievementMissionData> achievementMissionDataDictionary;
        /// <summary>
        /// Built from the same DailyMissions rows as dailyMissionDataDictionary, grouped by
        /// MissionType. Each list keeps the rows in the order they appear in the container.
        /// </summary>
        public Dictionary<DailyMissionType, List<DailyMissionData>> dailyMissionGroupDictionary;
        public Dictionary<string, FragmentItemData> fragmentItemDataDictionary;
        public Dictionary<string, EndlessLevelData> endlessLevelDataDictionary;
        public Dictionary<string, ShopItemData> shopItemDataDictionary;
        public Dictionary<string, PackageItemData> packageItemDataDictionary;
        public Dictionary<string, SpecialItemData> specialItemDataDictionary;
        public Dictionary<string, AdvertisementItem> advertisementItemDictionary;
        public Dictionary<AdCategory, AdvertisementItem> advertisementItemCategoryDictionary;
        public Dictionary<int, ReviveItemData> reviveItemDataDictionary;
        public Dictionary<string, ProductData> productDataDictionary;
        public Dictionary<int, AvatarMissionData> avatarMissionDic;
        public Dictionary<GachaboxType, Gachabox> gachaboxDictionary;
        /// <summary>
        /// Built from all ads gachabox entries, whatever their IsNeedShowAd value.
        /// </summary>
        public AdsGachabox adsGacahbox;
        /// <summary>
        /// Built only from the entries whose IsNeedShowAd is false, so it is a subset of
        /// adsGacahbox's entries.
        /// </summary>
        public AdsGachabox normalAdsGachabox;
        // SkyLine (daily Reward)
        public Dictionary<int, DailyRewardData> dailyRewardDataDictionary;

        // Ladder Tournament
        public Dictionary<LadderTournamentGroup, LadderGroupData> ladderGroupDataDictionary;
        public Dictionary<string, LadderMissionData> ladderMissionDataDictionary;
        public Dictionary<string, LadderRewardData> ladderGroupRewardDictionary;

        // Player Level
        public Dictionary<int, PlayerLevelData> playerLevelDictionary;
        public Dictionary<int, PlayerMissionData> playerMissionDictionary;

        /// <summary>
        /// Becomes true only after LoadData has returned. If loading throws, it stays false and the
        /// next Init call tries the whole load again.
        /// </summary>
        bool initialized = false;
        private DataManager dm;

        // from ItemSO, to support local DB architecture
        public Dictionary<int, ItemData> itemDataDic;
        /// <summary>
        /// Maps an item's name to its itemID so that GetItemIdByName and GetItemDataById can be
        /// chained. For duplicates it holds only the first name seen.
        /// </summary>
        public Dictionary<string, int> itemNameMapId;
        // from LevelSO, to support local DB architecture
        public Dictionary<int, ClueData> clueDataDic;
        #endregion

        #region Method

        /// <summary>
        /// Init
        /// </summary>
        public void Init()
        {
            // Makes repeated calls to Init cheap: once loading has succeeded, nothing is reloaded
            // or rebuilt.
            if (initialized)
            {
                return;
            }

            // dm has to be assigned before LoadData runs, because several sections (advertisement,
            // player level, item and clue tables) load through dm rather than
            // DataManager.Instance. Otherwise they would hit a null reference.
            dm = DataManager.Instance;
            LoadData();
            initialized = true;
        }

        /// <summary>
        /// Every section creates a new dictionary and fills it with Add, which throws
        /// ArgumentException on a duplicate key. One duplicated ID in any table therefore stops the
        /// load part-way. The item table is the only exception: it logs duplicates and keeps the
        /// first row. Sections run in a fixed order, so after a failure the earlier dictionaries
        /// are filled and the later ones are left as they were.
        /// </summary>
        void LoadData()
        {
            // SkyLine KPI
            KPIContainer kpiContainer = DataManager.Instance.Load<KPIContainer>("Common/KPIConfig");
            kpiConfigDictionary = new Dictionary<KPIType, KPIConfig>();

            foreach (var kpiConfig in kpiContainer.Configs)
            {
                // Each KPIType may appear only once in the config. A second entry of the same type
                // throws here.
                kpiConfigDictionary.Add(kpiConfig.Type, kpiConfig);
            }

            // 1. Currency Item Data
            CurrencyItemContainer currencyItemContainer = DataManager.Instance.Load<CurrencyItemContainer>("Common/CurrencyItems");
            currencyItemDataDictionary = new Dictionary<string, CurrencyItemData>();

            foreach (var currencyItemData in currencyItemContainer.CurrencyItems)
            {
                currencyItemDataDictionary.Add(currencyItemData.ItemID, currencyItemData);
            }

            // 2. Character Item Data
            CharacterItemContainer characterItemContainer = DataManager.Instance.Load<CharacterItemContainer>("Common/CharacterItems");
            characterItemDataDictionary = new Dictionary<string, CharacterItemData>();
            foreach (var characterItemData in characterItemContainer.CharacterItems)
            {
                characterItemDataDictionary.Add(characterItemData.ItemID, characterItemData);
            }

            tailItemDataDictionary = new Dictionary<string, CharacterItemData>();
            foreach (var characterItemData in characterItemContainer.TailItems)
            {
                tailItemDataDictionary.Add(characterItemData.ItemID, characterItemData);
            }
            
            roadItemDataDictionary = new Dictionary<string, CharacterItemData>();
            foreach (var characterItemData in characterItemContainer.RoadItems)
            {
                roadItemDataDictionary.Add(characterItemData.ItemID, characterItemData);
            }
            
            characterGradeItemDic = new Dictionary<CharacterGrade, CharacterGradeItemData>();
            foreach (var item in characterItemContainer.CharacterGradeItems)
            {
                // Keyed by the grade enum, so the container may hold at most one row per
                // CharacterGrade.
                characterGradeItemDic.Add(item.Grade, item);
            }
            
            roadColorItemDic = new Dictionary<string, RoadColorItemData>();
            foreach (var item in characterItemContainer.RoadColorItems)
            {
                roadColorItemDic.Add(item.ItemID, item);
            }
            
            // 3. Level Data
            LevelContainer levelContainer = DataManager.Instance.Load<LevelContainer>("Common/Level");
            levelChapterDataDictionary = new Dictionary<int, LevelChapterData>();
            levelDataDictionary = new Dictionary<int, LevelData>();
            levelTaskDic = new Dictionary<int, LevelTaskData>();
            // Chapters, levels and tasks come from one container but go into three independent
            // dictionaries, keyed by ChapterID, LevelID and TaskID respectively.
            foreach (var levelPageData in levelContainer.LevelChapterList)
            {
                levelChapterDataDictionary.Add(levelPageData.ChapterID, levelPageData);
            }

            foreach (var levelData in levelContainer.LevelList)
            {
                levelDataDictionary.Add(levelData.LevelID, levelData);
            }

            foreach (var levelTaskData in levelContainer.LevelTaskList)
            {
                levelTaskDic.Add(levelTaskData.TaskID, levelTaskData);
            }

            // 4. Fragment Item Data
            FragmentItemContainer fragmentItemContainer = DataManager.Instance.Load<FragmentItemContainer>("Common/FragmentItems");
            fragmentItemDataDictionary = new Dictionary<string, FragmentItemData>();

            foreach (var fragmentItemData in fragmentItemContainer.FragmentItems)
            {
                fragmentItemDataDictionary.Add(fragmentItemData.ItemID, fragmentItemData);
            }

            // 5. Endless Level Data
            EndlessDataContainer endlessLevelDataContainer = DataManager.Instance.Load<EndlessDataContainer>("Common/EndlessData");
            endlessLevelDataDictionary = new Dictionary<string, EndlessLevelData>();

            foreach (var endlessLevelItemData in endlessLevelDataContainer.LevelDataItems)
            {
                endlessLevelDataDictionary.Add(endlessLevelItemData.ItemID, endlessLevelItemData);
            }
            
            // 6. Package Item Data
            PackageItemContainer packageItemContainer = DataManager.Instance.Load<PackageItemContainer>("Common/PackageItemData");
            packageItemDataDictionary = new Dictionary<string, PackageItemData>();

            foreach (var packageItemData in packageItemContainer.PackageItems)
            {
                packageItemDataDictionary.Add(packageItemData.ItemID, packageItemData);
            }
            
            // 7. Special Item Data
            SpecialItemContainer specialItemContainer = DataManager.Instance.Load<SpecialItemContainer>("Common/SpecialItemData");
            specialItemDataDictionary = new Dictionary<string, SpecialItemData>();

            foreach (var specialItemData in specialItemContainer.SpecialItems)
            {
                specialItemDataDictionary.Add(specialItemData.ItemID, specialItemData);
            }
            
            // 8. Advertisement Item Data
            AdvertisementContainer advertisementContainer = dm.Load<AdvertisementContainer>("Common/AdvertisementData");
            advertisementItemDictionary = new Dictionary<string, AdvertisementItem>();
            advertisementItemCategoryDictionary = new Dictionary<AdCategory, AdvertisementItem>();
            
            foreach (var advertisementItem in advertisementContainer.AdvertisementItems)
            {
                // Every advertisement row goes into both dictionaries, by ItemID and by Category.
                advertisementItemDictionary.Add(advertisementItem.ItemID, advertisementItem);
                // Because this is keyed by Category, two advertisement rows that share a category
                // make Add throw. Each category may therefore be used by only one row.
                advertisementItemCategoryDictionary.Add(advertisementItem.Category, advertisementItem);
            }
            
            // 9. Shop Item Data
            ShopItemContainer shopItemContainer = DataManager.Instance.Load<ShopItemContainer>("Common/ShopItems");
            // The shop table is not rebuilt here. The field is assigned the container's own
            // ShopItems dictionary, so its keys are whatever that container already uses.
            shopItemDataDictionary = shopItemContainer.ShopItems;
            
            // 10. Revive Item Data 
            ReviveItemContainer reviveItemContainer = DataManager.Instance.Load<ReviveItemContainer>("Common/ReviveItemData");
            reviveItemDataDictionary = new Dictionary<int, ReviveItemData>();

            foreach (var reviveItemData in reviveItemContainer.ReviveItems)
            {
                reviveItemDataDictionary.Add(reviveItemData.ItemID, reviveItemData);
            }

            // 12. Product Data
            ProductContainer productContainer = DataManager.Instance.Load<ProductContainer>("Common/ProductData");
            productDataDictionary = new Dictionary<string, ProductData>();

            foreach (var data in productContainer.Products)
            {
                // Products are keyed by their productID field, not by an ItemID as most other
                // tables are.
                productDataDictionary.Add(data.productID, data);
            }   
            
            // 13. Avatar Mission Data
            {
                var container = DataManager.Instance.Load<AvatarMissionContainer>("Common/AvatarMissionData");
                avatarMissionDic = new Dictionary<int, AvatarMissionData>();
                foreach (var avatarMissionData in container.AvatarMissions)
                {
                    avatarMissionDic.Add(avatarMissionData.MissionID, avatarMissionData);
                }
            }

             // Gachabox Data
            var gachaboxContainer = DataManager.Instance.Load<GachaboxContainer>("Common/GachaboxData");
            var configs = gachaboxContainer.Configs;
            gachaboxDictionary = new Dictionary<GachaboxType, Gachabox>();
            // Only the Normal type is registered, so GetGachabox returns null for any other
            // GachaboxType. First throws InvalidOperationException if the configs contain no
            // Normal entry, which aborts the rest of the load.
            gachaboxDictionary.Add(GachaboxType.Normal, new Gachabox(gachaboxContainer.Normal, configs.First(x=>x.Type== GachaboxType.Normal) ));
            
            adsGacahbox = new AdsGachabox(gachaboxContainer.AdsGachabox);

            var normalAdsEntries = new List<AdGachaboxEntry>();
            foreach (var entry in gachaboxContainer.AdsGachabox)
            {
                // Keeps only the entries that do not need an ad. For example, with three entries
                // of which one has IsNeedShowAd set, normalAdsGachabox is built from the other
                // two.
                if (!entry.IsNeedShowAd)
                {
                    normalAdsEntries.Add(entry);
                }
            }

            normalAdsGachabox = new AdsGachabox(normalAdsEntries);
            
            // SkyLine (daily Reward)
            var dailyRewardContainer = DataManager.Instance.Load<DailyRewardContainer>("Common/DailyRewardData");
            dailyRewardDataDictionary = new Dictionary<int, DailyRewardData>();

            foreach (var rewardData in dailyRewardContainer.DailyRewards)
            {
                // Keyed by the reward's Day number, so GetDailyRewardData takes a day, not an ID.
                dailyRewardDataDictionary.Add(rewardData.Day, rewardData);
            }

            // Mission Data
            var missionDataContainter = DataManager.Instance.Load<MissionContainer>("Common/MissionData");
            dailyMissionDataDictionary = new Dictionary<int, DailyMissionData>();

            foreach (var dailyMissionData in missionDataContainter.DailyMissions)
            {
                dailyMissionDataDictionary.Add(dailyMissionData.MissionID, dailyMissionData);
            }

            achievementMissionDataDictionary = new Dictionary<int, AchievementMissionData>();
            foreach (var achievementMissionData in missionDataContainter.AchievementMissions)
            {
                achievementMissionDataDictionary.Add(achievementMissionData.MissionID, achievementMissionData);
            }

            dailyMissionGroupDictionary = new Dictionary<DailyMissionType, List<DailyMissionData>>();

            // The first row of each MissionType creates that type's list, and later rows are
            // appended. For example, rows of types A, B, A produce A → [row1, row3] and B →
            // [row2].
            foreach (var dailyMissionData in missionDataContainter.DailyMissions)
            {
                if (!dailyMissionGroupDictionary.ContainsKey(dailyMissionData.MissionType))
                {
                    dailyMissionGroupDictionary.Add(dailyMissionData.MissionType, new List<DailyMissionData>());
                }

                dailyMissionGroupDictionary[dailyMissionData.MissionType].Add(dailyMissionData);
            }
            
            // SkyLine (Ladder Tournament)
            var ladderTournamentContainer = DataManager.Instance.Load<LadderTournamentContainer>("Common/LadderTournament");
            ladderGroupDataDictionary = new Dictionary<LadderTournamentGroup, LadderGroupData>();
            ladderMissionDataDictionary = new Dictionary<string, LadderMissionData>();
            ladderGroupRewardDictionary = new Dictionary<string, LadderRewardData>();
            
            // Ladder groups are keyed by the group enum, while missions and rewards are keyed by
            // their string IDs.
            foreach (var data in ladderTournamentContainer.Groups)
            {
                ladderGroupDataDictionary.Add(data.Group, data);
            }
            
            foreach (var data in ladderTournamentContainer.Missions)
            {
                ladderMissionDataDictionary.Add(data.MissionID, data);
            }
            
            foreach (var data in ladderTournamentContainer.Rewards)
            {
                ladderGroupRewardDictionary.Add(data.RewardID, data);
            }

            // Player Level
            PlayerLevelDataContainer playerLevelDataContainer = dm.Load<PlayerLevelDataContainer>("Common/PlayerLevelData");
            playerLevelDictionary = new Dictionary<int,PlayerLevelData>();
            playerMissionDictionary = new Dictionary<int,PlayerMissionData>();
            
            foreach (var data in playerLevelDataContainer.PlayerLevels)
            {
                playerLevelDictionary.Add(data.Level, data);
            }
            
            foreach (var data in playerLevelDataContainer.PlayerMissions)
            {
                playerMissionDictionary.Add(data.MissionID, data);
            }
            
            // from ItemSO, to support local DB architecture
            ItemDataContainer itemSO = dm.Load<ItemDataContainer>("Common/ItemData");
            itemDataDic = new Dictionary<int, ItemData>();
            itemNameMapId = new Dictionary<string, int>();
            foreach (var item in itemSO.Items)
            {
                // Unlike the other tables, a duplicate ID here is only logged with Unity's
                // Debug.LogError and the first row is kept, so the load continues.
                if (itemDataDic.ContainsKey(item.itemID))
                {
                    Debug.LogError("There are duplicate id in the table");
                }
                else
                {
                    itemDataDic.Add(item.itemID, item);
                }

                // The name check is separate from the ID check. For example, rows {id 5, "a"} and
                // {id 5, "b"} give itemDataDic[5] = the first row and map both "a" and "b" to 5,
                // so "b" resolves to the "a" row.
                if (itemNameMapId.ContainsKey(item.name))
                {
                    Debug.LogError("There are duplicate names in the table");
                }
                else
                {
                    itemNameMapId.Add(item.name, item.itemID);
                }
            }

            // from LevelSO, to support local DB architecture
            LevelDataContainer levelSO = dm.Load<LevelDataContainer>("Common/LevelData");
            clueDataDic = new Dictionary<int, ClueData>();
            foreach (var item in levelSO.Clues)
            {
                // Clues are keyed by their level number. A level with two clue rows makes Add
                // throw.
                clueDataDic.Add(item.level, item);
            }
        }

        /// <summary>
        /// Like the other TryGetValue getters below, a missing key logs a warning and returns the
        /// type's default value (null for a class). A null string key throws ArgumentNullException
        /// from the dictionary.
        /// </summary>
        public CurrencyItemData GetCurrencyItemData(string itemID)
        {
            CurrencyItemData item;
            if (!currencyItemDataDictionary.TryGetValue(itemID, out item))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return item;
        }
        
        /// <summary>
        /// get shopitem info
        /// </summary>
        public ShopItemData GetShopItemData(string id)
        {
            ShopItemData item;
            // Reads the dictionary taken directly from the shop container, so the IDs are the
            // container's keys.
            if (!shopItemDataDictionary.TryGetValue(id, out item))
            {
                logger.Warn("Invalid ShopItem ID {0}", id);
            }

            return item;
        }
        
        /// <summary>
        /// Looks only in the character table. Tail and road rows with the same ItemID are reached
        /// through their own getters.
        /// </summary>
        public CharacterItemData GetCharacterItemData(string itemID)
       {
           CharacterItemData item;
           if(!characterItemDataDictionary.TryGetValue(itemID, out item))
           {
               logger.Warn("Invalid itemID {0}", itemID);
           }
           return item;
       }
        
        public CharacterItemData GetTailItemData(string itemID)
        {
            CharacterItemData item;
            if(!tailItemDataDictionary.TryGetValue(itemID, out item))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return item;
        }
        
        public CharacterItemData GetRoadItemData(string itemID)
        {
            CharacterItemData item;
            if(!roadItemDataDictionary.TryGetValue(itemID, out item))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }
            return item;
        }
        
        public CharacterGradeItemData GetCharacterGradeItemData(CharacterGrade grade)
        {
            CharacterGradeItemData item;
            if (!characterGradeItemDic.TryGetValue(grade, out item))
            {
                logger.Warn("Invalid CharacterGrade type {0}", grade);
            }
            return item;
        }
        
        /// <summary>
        /// Looks up the road color table by ItemID. A miss logs a warning and returns the default
        /// value.
        /// </summary>
        public RoadColorItemData GetRoadColorItemData(string itemID)
        {
            RoadColorItemData item;
            if (!roadColorItemDic.TryGetValue(itemID, out item))
            {
                logger.Warn("Invalid CharacterGrade type {0}", itemID);
            }
            return item;
        }
         public FragmentItemData GetFragmentItemData(string itemID)
        {
            FragmentItemData item;
            if(!fragmentItemDataDictionary.TryGetValue(itemID, out item))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return item;
        }

        /// <summary>
        /// Matches the KPI type against the one config loaded for it. A type with no config row
        /// returns the default value.
        /// </summary>
        public KPIConfig GetKPIConfig(KPIType type)
        {
            KPIConfig config;
            if (!kpiConfigDictionary.TryGetValue(type, out config))
            {
                logger.Warn("Invalid kpi type {0}", type);
            }

            return config;
        }

        public LevelChapterData GetLevelChapterData(int chapterID)
        {
            LevelChapterData stage;
            if(!levelChapterDataDictionary.TryGetValue(chapterID, out stage))
            {
                 logger.Warn("Invalid page ID {0}", chapterID);
            }
            
            return stage;
        }
        
        public LevelData GetLevelData(int levelID)
        {
            LevelData level;
            if(!levelDataDictionary.TryGetValue(levelID, out level))
            {
                logger.Warn("Invalid level ID {0}", levelID);
            }
            
            return level;
        }

        /// <summary>
        /// Reads the same level table as GetLevelData but logs the miss through Unity's
        /// Debug.LogWarningFormat instead of the class logger.
        /// </summary>
        public LevelData GetLeveData(int levelID)
        {
            LevelData level;
            if (!levelDataDictionary.TryGetValue(levelID, out level))
            {
                Debug.LogWarningFormat("Invalid levelID {0}", levelID);
            }
        
            return level;
        }

        /// <summary>
        /// levelTaskDic is keyed by each task's TaskID, so the argument is compared against TaskID
        /// values.
        /// </summary>
        public LevelTaskData GetLevelTaskData(int levelID)
        {
            LevelTaskData levelTask;
            if (!levelTaskDic.TryGetValue(levelID, out levelTask))
            {
                Debug.LogWarningFormat("Invalid levelID {0}", levelID);
            }

            return levelTask;
        }
        
        public EndlessLevelData  GetEndlessLevelData(string itemID)
        {
            EndlessLevelData endless;
            if(!endlessLevelDataDictionary.TryGetValue(itemID, out endless))
            {
                logger.Warn("Invalid endless data ID {0}", itemID);
            }

            return endless;
        }
        
        public PackageItemData GetPackageItemData(string itemID)
        {
            PackageItemData item;
            if(!packageItemDataDictionary.TryGetValue(itemID, out item))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return item;
        }

        public PackageItemData GetPackageItemData(PackageCategoryFlag category)
        {
            // This is a linear scan of all package rows using exact equality on the category
            // value. It returns the first match in the dictionary's enumeration order, so a
            // combined flag value only matches a row that stores exactly that combination.
            var data = packageItemDataDictionary.Values.FirstOrDefault(x => x.ItemCategory == category);
            if (data == null)
            {
                logger.Warn("Invalid PackageCategoryFlag {0}", category);
            }

            return data;
        }
        
        public SpecialItemData GetSpecialItemData(string itemID)
        {
            SpecialItemData item;
            if(!specialItemDataDictionary.TryGetValue(itemID, out item))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return item;
        }
        
        public AdvertisementItem GetAdvertisementItemData(AdCategory category)
        {
            AdvertisementItem item;
            // Looks up by category, which was filled with at most one row per category during
            // loading.
            if(!advertisementItemCategoryDictionary.TryGetValue(category, out item))
            {
                logger.Warn("Invalid AdCategory {0}", category);
            }

            return item;
        }

        public AdvertisementItem GetAdvertisementItemData(string itemID)
        {
            AdvertisementItem item;
            if(!advertisementItemDictionary.TryGetValue(itemID, out item))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return item;
        }
        
        public ReviveItemData GetReviveItemData(int itemID)
        {
            ReviveItemData item;
            if(!reviveItemDataDictionary.TryGetValue(itemID, out item))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return item;
        }
        
        public ProductData GetProductData(string productID)
        {
            ProductData data;
            if( !productDataDictionary.TryGetValue(productID, out data))
            {
                logger.Warn("Invalid product ID {0}", productID);
            }

            return data;
        }

        public AvatarMissionData GetAvatarMissionData(int missionID)
        {
            AvatarMissionData data = null;
            if (!avatarMissionDic.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid product ID {0}", missionID);
            }

            return data;
        }

        /// <summary>
        /// Only GachaboxType.Normal is ever stored, so any other type logs a warning and returns
        /// null.
        /// </summary>
        public Gachabox GetGachabox(GachaboxType type)
        {
            Gachabox data = null;
            if (!gachaboxDictionary.TryGetValue(type, out data))
            {
                logger.Warn("Invalid GachaboxType {0}", type);
            }

            return data;
        }
        
        public DailyRewardData GetDailyRewardData(int day)
        {
            DailyRewardData data;
            if (!dailyRewardDataDictionary.TryGetValue(day, out data))
            {
                logger.Warn("Invalid day {0}", day);
            }

            return data;
        }

        public DailyMissionData GetDailyMissionData(int missionID)
        {
            DailyMissionData data;
            if (!dailyMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid mission ID {0}", missionID);
            }

            return data;
        }

        public AchievementMissionData GetAchievementMissionData(int missionID)
        {
            AchievementMissionData data;
            if (!achievementMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid mission ID {0}", missionID);
            }

            return data;
        }

        public LadderRewardData GetLadderRewardData(string itemID)
        {
            // Checks ContainsKey and then uses the indexer, so each hit costs two lookups. A miss
            // is reported with Debug.Log rather than a warning and returns null.
            if (!ladderGroupRewardDictionary.ContainsKey(itemID))
            {
                Debug.Log("Invalid item id " + itemID);
                return null;
            }

            return ladderGroupRewardDictionary[itemID];
        }

        public LadderGroupData GetLadderGroupData(LadderTournamentGroup group)
        {
            // A missing group returns null without logging anything.
            if (!ladderGroupDataDictionary.ContainsKey(group))
            {
                return null;
            }

            return ladderGroupDataDictionary[group];
        }

        public LadderMissionData GetLadderMissionData(string itemID)
        {
            if (!ladderMissionDataDictionary.ContainsKey(itemID))
            {
                Debug.Log("Invalid item id " + itemID);
                return null;
            }

            return ladderMissionDataDictionary[itemID];
        }

        public PlayerLevelData GetPlayerLevelData(int itemID)
        {
            // Keyed by player level number. A level with no row returns null silently, as does
            // GetPlayerMissionData.
            if (!playerLevelDictionary.ContainsKey(itemID))
            {
                return null;
            }

            return playerLevelDictionary[itemID];
        }

        public PlayerMissionData GetPlayerMissionData(int itemID)
        {
            if (!playerMissionDictionary.ContainsKey(itemID))
            {
                return null;
            }

            return playerMissionDictionary[itemID];
        }
        
        /// <summary>
        /// A missing name logs a warning and returns 0, the default for int. A caller cannot tell
        /// this from a real item whose itemID is 0, and passing the result to GetItemDataById then
        /// looks up ID 0.
        /// </summary>
        public int GetItemIdByName(string name)
        {
            int id;
            if (!itemNameMapId.TryGetValue(name, out id))
            {
                logger.Warn("Invalid itemName {0}", name);
            }

            return id;
        }

        public ItemData GetItemDataById(int id)
        {
            ItemData item;
            if (!itemDataDic.TryGetValue(id, out item))
            {
                logger.Warn("Invalid id {0}", id);
            }

            return item;
        }

        /// <summary>
        /// Looks up the clue loaded for that level number. A level with no clue row logs a warning
        /// and returns the default value.
        /// </summary>
        public ClueData GetClueDataByLevel(int level)
        {
            ClueData item;
            if (!clueDataDic.TryGetValue(level, out item))
            {
                logger.Warn("Invalid level {0}", level);
            }

            return item;
        }


        #endregion
    }
}

/*
 * Upgrades the save of an older game version into DatabaseService's documents. The documents keep
 * their layout across versions, so each is read as it is (a missing or unreadable one is taken from
 * the new-user data), and the levels and chapters that the new-user data has and the old save
 * lacks are added to its state.
 */
namespace Gravity.DontDance
{
    public class GameSaveManager
    {
        public bool UpdateSave(string oldSaveVersion)
        {
            if (string.IsNullOrEmpty(oldSaveVersion))
            {
                return false;
            }

            var db = DatabaseService.Instance;
            var newUserData = DataManager.Instance.Load<NewUserData>("Local/NewUserData");
            db.playerDoc = db.LoadFromJson<Player>(db.PlayerDocPath) ?? newUserData.player;
            db.inventoryDoc = db.LoadFromJson<Inventory>(db.InventoryDocPath) ?? newUserData.inventory;
            db.stateDoc = db.LoadFromJson<State>(db.StateDocPath) ?? newUserData.state;
            db.metadataDoc = db.metadataDoc ?? new Metadata();

            foreach (var kvp in newUserData.state.LevelStates)
            {
                if (!db.stateDoc.LevelStates.ContainsKey(kvp.Key))
                {
                    db.stateDoc.LevelStates.Add(kvp.Key, kvp.Value);
                }
            }
            foreach (var kvp in newUserData.state.LevelChapterStates)
            {
                if (!db.stateDoc.LevelChapterStates.ContainsKey(kvp.Key))
                {
                    db.stateDoc.LevelChapterStates.Add(kvp.Key, kvp.Value);
                }
            }
            return true;
        }
    }
}

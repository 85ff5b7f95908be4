/*
 * Owns the four local save documents (player, inventory, state, version) plus a metadata document
 * that holds a change counter for each one. Load reads them from persistentDataPath, falling back
 * to underscore-prefixed backups, and upgrades saves whose version is not "1.0.0". When anything
 * is missing or unreadable, it creates fresh documents from the new-user data. Callers change a
 * document in memory and call the matching Update, which marks it dirty and wakes the worker;
 * SaveDocuments writes only the dirty documents, bumps their counters and always rewrites the
 * metadata. CreateDocumentPackage turns the documents and those counters into the package that
 * CloudStorageService syncs.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Gravity.DontDance
{
	public class DatabaseService
	{
        /// <summary>
        /// Set once in the constructor to files directly under Application.persistentDataPath, such
        /// as ".../Player.json".
        /// </summary>
        public readonly string PlayerDocPath;
        public readonly string InventoryDocPath;
        public readonly string StateDocPath;
        public readonly string VersionDocPath;
        public readonly string MetadataDocPath;

        private NewUserData          newUserData;
        /// <summary>
        /// Null until Load reads or creates them. FindPlayer, FindInventory and FindState return
        /// these same references, so changes made through them are what the next save writes.
        /// </summary>
        internal Player              playerDoc;
		internal Inventory         inventoryDoc;
		internal State                 stateDoc;
		internal Version             versionDoc;
		internal Metadata          metadataDoc;

        /// <summary>
        /// Dirty flags set by Update and cleared by SaveDocuments just before the matching file is
        /// written.
        /// </summary>
        private bool                 savePlayer;
        private bool              saveInventory;
        private bool                  saveState;
        private bool                saveVersion;

        private WorkerThread                worker;
        private EncryptionService encryptionService;
        private StringEnumConverter    enumConverter;
        private GameSaveManager        gameSaveManager;
        private Stopwatch                           sw;
        /// <summary>
        /// Held by every SaveDocuments run, so the worker and UpdateAll never write the files or
        /// bump the counters at the same time.
        /// </summary>
        private readonly object saveLock = new object();

        private bool enableDebug;

        public static DatabaseService Instance
        {
            get { return Nested.instance; }
        }

        class Nested
        {
            /// <summary>
            /// Built by the nested class's static initializer, so the private constructor runs once
            /// for the whole process.
            /// </summary>
            static internal readonly DatabaseService instance = new DatabaseService();
        }

        private DatabaseService()
        {
            PlayerDocPath    = string.Format("{0}/{1}", Application.persistentDataPath, "Player.json");
            InventoryDocPath = string.Format("{0}/{1}", Application.persistentDataPath, "Inventory.json");
            StateDocPath     = string.Format("{0}/{1}", Application.persistentDataPath, "State.json");
            VersionDocPath   = string.Format("{0}/{1}", Application.persistentDataPath, "Version.json");
            MetadataDocPath  = string.Format("{0}/{1}", Application.persistentDataPath, "Metadata.json");

            enumConverter    = new StringEnumConverter();
            gameSaveManager  = new GameSaveManager();
            // EncryptionService.Instance is a scene lookup, so this field is null if that
            // component does not exist when this singleton is first used.
            encryptionService= EncryptionService.Instance;

            this.sw = new Stopwatch();

            // Every Update call wakes this worker, whose job is SaveDocuments.
            this.worker = new WorkerThread(() => { lock (saveLock) SaveDocuments(); });
            this.worker.Start();
        }

        public void Shutdown()
        {
            this.worker.Stop();
        }       

        /// <summary>
        /// Returns true when fresh save files were created from the new-user data, and false when
        /// existing saves were loaded or upgraded.
        /// </summary>
        public bool Load()
        {
            bool createFile = true;
            if (VerifyFile())
            {
                if (LoadData())
                {
                    createFile = false;
                }
                else
                {
                    if (enableDebug)
                    {
                        Debug.LogFormat("Load data failed");
                    }
                }
            }
            
            if (createFile)
            {
                // Load new user data
                if (enableDebug)
                {
                    Debug.Log("Create new save files.");
                }
                // Reached when a required file is missing, the read failed, or the upgrade failed;
                // every document is replaced by the bundled new-user data.
                newUserData = DataManager.Instance.Load<NewUserData>("Local/NewUserData");
                versionDoc  = newUserData.version;
                playerDoc   = newUserData.player;
                inventoryDoc= newUserData.inventory;
                stateDoc    = newUserData.state;
                metadataDoc = new Metadata();

                // Save documents
                Update(versionDoc);
                // Each Update marks a document dirty and wakes the worker, so all four new
                // documents reach disk along with the metadata that SaveDocuments always writes.
                Update(playerDoc);
                Update(inventoryDoc);
                Update(stateDoc);
            }

            return createFile;
        }       

        /// <summary>
        /// Verifies whether should create new file or  update exist file
        /// </summary>
        bool VerifyFile()
        {
            // Verify process
            if(!File.Exists(VersionDocPath))
            {
                if(enableDebug)
                {
                    Debug.LogFormat("File {0} not exist", VersionDocPath);
                }
                return false;
            }
            if(!File.Exists(PlayerDocPath))
            {
                if(enableDebug)
                {
                    Debug.LogFormat("File {0} not exist", PlayerDocPath);
                }
                return false;
            }
            if(!File.Exists(InventoryDocPath))
            {
                if(enableDebug)
                {
                    Debug.LogFormat("File {0} not exist", InventoryDocPath);
                }
                return false;
            }
            if(!File.Exists(StateDocPath))
            {
                if(enableDebug)
                {
                    Debug.LogFormat("File {0} not exist", StateDocPath);
                }
                return false;
			}

			// The metadata file is not checked here; if it is missing on the current-version path,
			// LoadData returns false.
			return true;
        }

        /// <summary>
        /// Load Document from Json file
        /// @Return True if User Data exits and is loaded
        /// </summary>
        bool LoadData()
        {
            try
            {
                // The version document is read first because its saveVersion decides between the
                // normal path and the upgrade path.
                versionDoc = LoadFromJson<Version>(VersionDocPath);

                if (versionDoc == null)
                {
                    return false;
                }

                // On this path only the version and metadata documents are read; a false result
                // from UpgradeSave makes Load start over with new-user data.
                if (versionDoc.saveVersion != Version.CurrentVersion)
                {
                    // Load the old version data
                    metadataDoc = LoadFromJson<Metadata>(MetadataDocPath);

                    // Upgrade local data to the newest version
                    return UpgradeSave();
                }

                playerDoc       = LoadFromJson<Player>(PlayerDocPath);
                inventoryDoc    = LoadFromJson<Inventory>(InventoryDocPath);
                stateDoc        = LoadFromJson<State>(StateDocPath);
                metadataDoc     = LoadFromJson<Metadata>(MetadataDocPath);

                // One null document rejects the whole load, and Load then replaces all the
                // documents with new-user data.
                if (playerDoc == null
                    || inventoryDoc == null
                    || stateDoc == null
                    || metadataDoc == null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                // Any exception while reading, such as a failed decode, is treated like a missing
                // save.
                Debug.LogWarning("Save file corrupted");
                return false;
            }
        }

        /// <summary>
        /// Tries the main file, then its backup, and returns default(T) only when both are absent
        /// or read as null. A main file that fails to read or decode reads as null, so the backup
        /// is tried.
        /// </summary>
        public T LoadFromJson<T>(string path)
        {
            T t = TryLoadFromJson<T>(path);
            if (t != null)
            {
                return t;
            }

            string backupPath = GetBackupPath(path);
            t = TryLoadFromJson<T>(backupPath);
            if (t != null)
            {
                return t;
            }

            return default(T);
        }

        private T TryLoadFromJson<T>(string path)
        {
            if (!File.Exists(path))
            {
                return default(T);
            }

            return SaveHelper.Load<T>(path, encryptionService);
        }

        public void SaveToJson(object obj, string path)
        {
            if (File.Exists(path))
            {
                // The previous file is copied over the backup before being replaced, so an
                // interrupted save still leaves the last written version where LoadFromJson looks
                // for it.
                string backupPath = GetBackupPath(path);
                // Keep the backup of the file
                File.Copy(path, backupPath, true);
            }

            SaveHelper.Save(obj, path, encryptionService, enumConverter);
        }

        string GetBackupPath(string path)
        {
            // Example: ".../Player.json" maps to ".../_Player.json" in the same folder.
            return string.Format("{0}/_{1}", Path.GetDirectoryName(path), Path.GetFileName(path));
        }

        bool UpgradeSave()
        {
            if (enableDebug)
            {
                Debug.LogFormat("UpgradeSave");
            }

            // UpdateSave receives the old version string; on failure nothing is stamped or queued,
            // and Load falls back to new-user data.
            if (!gameSaveManager.UpdateSave(versionDoc.saveVersion))
            {
                return false;
            }

            // Stamped as current so the next Load takes the normal path.
            versionDoc.saveVersion = Version.CurrentVersion;

            // Save the documents after they're upgraded
            Update(versionDoc);
            Update(playerDoc);
            Update(inventoryDoc);
            Update(stateDoc);

            return true;
        }

        /// <summary>
        /// Saves the total documents.
        /// </summary>
        private void SaveDocuments()
        {
            if (enableDebug)
            {
                sw.Reset();
                sw.Start();
            }

            if (savePlayer)
            {
                // The flag is cleared before the write, so an Update that arrives during the write
                // marks the document again.
                savePlayer = false;
                SaveToJson(playerDoc, PlayerDocPath);
                // This counter becomes the docVersion in CreateDocumentPackage, which is how cloud
                // sync detects a save.
                metadataDoc.playerDocVersion++;
            }
            if (saveInventory)
            {
                saveInventory = false;
                SaveToJson(inventoryDoc, InventoryDocPath);
                metadataDoc.inventoryDocVersion++;
            }
            if (saveState)
            {
                saveState = false;
                SaveToJson(stateDoc, StateDocPath);
                metadataDoc.stateDocVersion++;
            }
            if (saveVersion)
            {
                saveVersion = false;
                SaveToJson(versionDoc, VersionDocPath);
                metadataDoc.versionDocVersion++;
            }

            // Written on every run and after the documents, so the stored counters include this
            // run's increments.
            SaveToJson(metadataDoc, MetadataDocPath);

            if (enableDebug)
            {
                sw.Stop();
                Debug.LogFormat("SaveDocuments cost: {0}ms", sw.Elapsed.TotalMilliseconds);
            }
        }

        /// <summary>
        /// The doc argument is only used for the debug log; what gets saved is the stored
        /// playerDoc.
        /// </summary>
        public void Update(Player doc)
        {
            if (enableDebug)
            {
                Debug.LogFormat("Update {0}", doc.GetType().Name);
            }

            savePlayer = true;

            // Setting an already-set flag again still gives one write of that document per
            // SaveDocuments run.
            worker.DoWork();
        }

        public void Update(Inventory doc)
        {
            if (enableDebug)
            {
                Debug.LogFormat("Update {0}", doc.GetType().Name);
            }

            saveInventory = true;

            worker.DoWork();
        }

        public void Update(State doc)
        {
            if (enableDebug)
            {
                Debug.LogFormat("Update {0}", doc.GetType().Name);
            }

            saveState = true;

            worker.DoWork();
        }

        public void Update(Version doc)
        {
            if (enableDebug)
            {
                Debug.LogFormat("Update {0}", doc.GetType().Name);
            }

            saveVersion = true;

            worker.DoWork();
        }

        /// <summary>
        /// Calls SaveDocuments directly instead of through the worker, so every document and the
        /// metadata are written by the time this returns.
        /// </summary>
        public void UpdateAll()
        {
            savePlayer = true;
            saveInventory = true;
            saveState = true;
            saveVersion = true;

            lock (saveLock) SaveDocuments();
        }

        public Player FindPlayer()
        {
            return playerDoc;
        }

        public Inventory FindInventory()
        {
            return inventoryDoc;
        }

        public State FindState()
        {
            return stateDoc;
        }

        /// <summary>
        /// Requires loaded documents. Each entry holds the document's JSON from ToJson, the MD5
        /// hash of that JSON and its metadata counter as docVersion.
        /// </summary>
        public CloudDocumentPackage CreateDocumentPackage()
        {
            CloudDocumentPackage package = new CloudDocumentPackage();

            string playerData = playerDoc.ToJson();
            string playerHash = HashUtility.GetMD5Hash(playerData);
            package.player.data         = playerData;
            package.player.hash         = playerHash;
            package.player.docVersion   = metadataDoc.playerDocVersion;

            string inventoryData = inventoryDoc.ToJson();
            string inventoryHash = HashUtility.GetMD5Hash(inventoryData);
            package.inventory.data          = inventoryData;
            package.inventory.hash          = inventoryHash;
            package.inventory.docVersion    = metadataDoc.inventoryDocVersion;

            string stateData = stateDoc.ToJson();
            string stateHash = HashUtility.GetMD5Hash(stateData);
            package.state.data          = stateData;
            package.state.hash          = stateHash;
            package.state.docVersion    = metadataDoc.stateDocVersion;

            string versionData = versionDoc.ToJson();
            string versionHash = HashUtility.GetMD5Hash(versionData);
            package.version.data        = versionData;
            package.version.hash        = versionHash;
            package.version.docVersion  = metadataDoc.versionDocVersion;

            return package;
        }
    }
}

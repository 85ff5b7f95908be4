/*
 * Checks the save database's recovery paths: a damaged save falling back to its backup and then to
 * new user data, saves written while the worker thread saves, and an old save version being
 * upgraded. StartScene points the data path at a new temp folder and builds a scene whose
 * EncryptionService holds the key settings; Start then makes a new DatabaseService through its
 * non-public constructor to imitate a new program start. Each start is Load, changes through
 * Update, then Shutdown before the next start.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Gravity.DontDance;
using Newtonsoft.Json.Converters;
using UnityEngine;
using Xunit;

public class DataTests
{
    // A Start scene with its EncryptionService (key material is a setting of the scene) over a fresh save folder.
    static EncryptionService StartScene(out string dir)
    {
        dir = Directory.CreateTempSubdirectory("data-tests").FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        EngineLoop.Reset();
        EncryptionService enc = null;
        EngineLoop.BuildScene(() =>
        {
            enc = new GameObject("EncryptionService").AddComponent<EncryptionService>();
            (enc.password, enc.passwordSalt, enc.ivPassword, enc.ivSalt, enc.keySize, enc.ivSize) = ("test-password", "test-salt", "test-iv", "test-iv-salt", 32, 16);
        });
        return enc;
    }

    // One program start's database (the singleton's constructor, run again as a new process would).
    static DatabaseService Start() => (DatabaseService)Activator.CreateInstance(typeof(DatabaseService), true);

    static void Tamper(string path)
    {
        var bytes = File.ReadAllBytes(path);
        // Flipping every bit of the middle byte damages the encrypted file.
        bytes[bytes.Length / 2] ^= 0xFF;
        File.WriteAllBytes(path, bytes);
    }

    [Fact]
    public void TamperedSave_FallsBackToItsBackup_ThenToNewUserData()
    {
        StartScene(out var dir);
        var db = Start();
        db.Load();
        db.FindPlayer().Diamond = 42;
        db.Update(db.FindPlayer());
        db.Shutdown();
        db = Start();
        db.Load();
        db.FindPlayer().Diamond = 7;
        db.Update(db.FindPlayer());
        db.Shutdown();

        Tamper($"{dir}/Player.json");
        db = Start();
        // Load gives false when it found a save: the damaged Player.json falls back to the backup,
        // which holds the earlier 42, not the latest 7.
        Assert.False(db.Load());
        Assert.Equal(42, db.FindPlayer().Diamond);
        db.Shutdown();

        Tamper($"{dir}/_Player.json");
        db = Start();
        // With the backup damaged as well, Load gives true and the player is new user data with 0
        // diamonds.
        Assert.True(db.Load());
        Assert.Equal(0, db.FindPlayer().Diamond);
        db.Shutdown();
    }

    [Fact]
    public void UpdateAll_WhileTheWorkerSaves_LeavesALoadableSave()
    {
        StartScene(out _);
        var db = Start();
        db.Load();
        // 100 rounds of Update and UpdateAll overlap with the worker's saving; the next start must
        // still read an existing save, so Load gives false.
        for (int i = 0; i < 100; i++)
        {
            db.Update(db.FindPlayer());
            db.UpdateAll();
        }
        db.Shutdown();
        db = Start();
        Assert.False(db.Load());
        db.Shutdown();
    }

    [Fact]
    public void OlderSaveVersion_IsUpgraded()
    {
        var enc = StartScene(out var dir);
        var old = Gravity.DataManager.Instance.Load<NewUserData>("Local/NewUserData");
        old.player.Diamond = 5;
        // Level 3 is absent from the old save; after the upgrade it reads as Lock, while level 1
        // keeps Finish.
        old.state.LevelStates.Remove(3);
        old.state.LevelStates[1].UnlockState = LevelUnlockState.Finish;
        SaveHelper.Save(new Gravity.DontDance.Version { saveVersion = "0.9.0" }, $"{dir}/Version.json", enc, new StringEnumConverter());
        SaveHelper.Save(old.player, $"{dir}/Player.json", enc, new StringEnumConverter());
        SaveHelper.Save(old.inventory, $"{dir}/Inventory.json", enc, new StringEnumConverter());
        SaveHelper.Save(old.state, $"{dir}/State.json", enc, new StringEnumConverter());

        // The upgrade fills the process-wide DatabaseService, so point that one at this test's folder.
        var db = DatabaseService.Instance;
        // Every field ending in DocPath is pointed at the name without DocPath plus .json in this
        // folder, and encryptionService at this scene's service; the old values are restored in
        // finally.
        var fields = typeof(DatabaseService).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.Name.EndsWith("DocPath") || f.Name == "encryptionService").ToList();
        var saved = fields.Select(f => f.GetValue(db)).ToList();
        try
        {
            foreach (var f in fields)
                f.SetValue(db, f.FieldType == typeof(string) ? $"{dir}/{f.Name.Replace("DocPath", "")}.json" : enc);
            Assert.False(db.Load());
            Assert.Equal(5, db.FindPlayer().Diamond);
            Assert.Equal(LevelUnlockState.Finish, db.FindState().GetLevelState(1).UnlockState);
            Assert.Equal(LevelUnlockState.Lock, db.FindState().GetLevelState(3).UnlockState);
            // Waits up to 100 × 50 ms = 5 s for Metadata.json, after which the upgraded
            // Version.json reads "1.0.0".
            for (int i = 0; i < 100 && !File.Exists($"{dir}/Metadata.json"); i++)
                Thread.Sleep(50);
            Assert.Equal("1.0.0", SaveHelper.Load<Gravity.DontDance.Version>($"{dir}/Version.json", enc).saveVersion);
            Assert.Equal(5, SaveHelper.Load<Player>($"{dir}/Player.json", enc).Diamond);
        }
        finally
        {
            // The pause before restoring the fields lets background work that uses them finish
            // first.
            Thread.Sleep(100);
            for (int i = 0; i < fields.Count; i++)
                fields[i].SetValue(db, saved[i]);
        }
    }
}

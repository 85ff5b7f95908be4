/*
 * Checks the game's start sequence by running it in a separate process against a fresh temporary
 * save directory and reading back the key-value results it reports. The second test runs twice on
 * one directory, so its second start loads what the first run saved.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartFromEmptySave_RunsEveryTask_AndEndsInMainMenuWithTheNewUserData()
    {
        var read = StartScene.InNewProcess(Directory.CreateTempSubdirectory("start-tests").FullName);

        Assert.Equal(StartScene.MainMenu, read["scene"]);
        Assert.Equal("True,True,True", read["tasksDone"]);
        Assert.Equal("游客Guest gold 0 diamond 0 level 0", read["player"]);
        Assert.Equal("Avatar_1", read["character"]);
        // An empty save shows 26 nodes, with only the first unlocked.
        Assert.Equal("Unlock," + string.Join(",", System.Linq.Enumerable.Repeat("Lock", 25)), read["nodes"]);
        Assert.Equal("9,9,8", read["pages"]);
        Assert.Equal("0/3", read["chapters"]);
        Assert.Equal("Unlock,Lock,Lock", read["storyLevels"]);
        Assert.Equal("13 models, 13 with state", read["ads"]);
        Assert.Equal("2", read["dailyMissions"]); // one per mission group
        Assert.Equal("4 avatars (1 own), 2 packages, 34 props in 4 pages", read["bag"]);
        Assert.Equal("None", read["tutorial"]);
        Assert.Equal("0", read["tutorialFlag"]);
    }

    [Fact]
    public void SecondStart_AfterEndLevel1_ShowsLevel2Unlocked_AndTheSavedTutorialFlag()
    {
        string dir = Directory.CreateTempSubdirectory("start-tests").FullName;
        // This first run also ends level 1 and saves tutorial flag 1 before reporting.
        var first = StartScene.InNewProcess(dir, endLevel: 1, tutorialFlag: 1);
        Assert.Equal(("1", "1"), (first["levelAfterEnd"], first["tutorialFlagAfterSave"]));

        var read = StartScene.InNewProcess(dir);
        Assert.Equal("游客Guest gold 0 diamond 0 level 1", read["player"]);
        // Ending level 1 marks the first node Finish and unlocks the second.
        Assert.StartsWith("Finish,Unlock,Lock,Lock", read["nodes"]);
        Assert.Equal("1", read["tutorialFlag"]);
    }
}

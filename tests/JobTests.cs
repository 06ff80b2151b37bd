/*
 * Plays the game through Host.Run in the same line format a player types, then checks the strings
 * from Host.State, the console output or the saved PlayerPrefs. xUnit builds a new instance for
 * each test, and the constructor restarts the host with in-memory prefs, so no test sees another's
 * progress. Helpers chain lines together: See runs some lines and reads one state entry, and Play
 * selects a level and waits for it to load. Waits are counted in frames at the target rate, so the
 * tests run through timed coroutines and tweens without real time passing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test launches the game with empty prefs in memory and plays it as the example does, with
// typed lines; it asserts what the player sees or what is saved.
public class JobTests
{
    /// <summary>
    /// The "shown" value when the start scene shows its home buttons.
    /// </summary>
    const string Home = "main, home panel, home buttons";

    /// <summary>
    /// A null file means progress lives only in memory and nothing is written to disk.
    /// </summary>
    public JobTests() => Host.Start(null);

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Host.Run(line);
    }

    static string See(string what, params string[] lines)
    {
        Run(lines);
        return Host.State()[what];
    }

    /// <summary>
    /// Six seconds, or 360 frames, is enough for the loading screen to finish and the level to be
    /// in play.
    /// </summary>
    static Dictionary<string, string> Play(int level)
    {
        Run("OnLevelSelect Level" + level, "wait 6");
        return Host.State();
    }

    [Fact]
    public void LaunchKeepsRecordsAndUnlocksUpToTheLevelAfterTheLastCompleted()
    {
        // On a fresh launch only level 1 is open and sound defaults to ON. Every one of the 45
        // level records is saved, with only level 1 unlocked.
        Assert.Equal("1", See("unlocked"));
        Assert.Equal("ON", See("SOUND"));
        Assert.All(Enumerable.Range(1, 45), i =>
            Assert.Contains("\"isLocked\":" + (i > 1 ? "true" : "false"), PlayerPrefs.GetString("Lvl" + i)));
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Host.Start(file);
        // Marking three levels completed and giving level 2 three stars, then launching again from
        // the same file, should unlock levels 1 to 4 and show level 2's stars.
        PlayerPrefs.SetInt("LevelCompleted", 3);
        PlayerPrefs.SetInt("2", 3);
        Host.Start(file);
        File.Delete(file);
        Assert.Equal("1 2*** 3 4", See("unlocked"));
    }

    [Fact]
    public void LevelListSlidesInAndBack()
    {
        // A second is long enough for the home panel to slide away and the level list to slide in.
        // The left arrow is hidden on the first page.
        Assert.Equal("main, level panel, right arrow", See("shown", "OnPlay", "wait 1"));
        Assert.Equal(Home, See("shown", "OnBack", "wait 1"));
    }

    [Fact]
    public void LevelPagesMoveBy800AndHideTheArrowAtTheEnds()
    {
        // Each press moves the page target by -800, so three presses give -2400. The target
        // changes at once, before the page has eased there.
        Assert.Equal("-2400", See("level page", "OnPlay", "OnRightArrow", "OnRightArrow", "OnRightArrow"));
        Assert.Equal("main, level panel, left arrow", See("shown", "wait 1"));
        Assert.Equal("main, level panel, left arrow, right arrow", See("shown", "OnLeftArrow"));
    }

    [Fact]
    public void PlayingALevelEndsInGameWithItsLabelsAndShowsInstructionsOnlyOnce()
    {
        Dictionary<string, string> state = Play(1);
        Assert.Equal("instructions, in game", state["shown"]);
        Assert.Equal("Level 1", state["level"]);
        Assert.Equal("0/10", state["coins"]);
        Assert.Equal("on", state["engine sound"]);
        Assert.True(UIManager.isGameStart);
        Host.Run("OnMenu");
        Assert.Equal("in game", Play(1)["shown"]);
    }

    [Fact]
    public void ScoreShowsInPlay()
    {
        Play(1);
        Assert.Equal("1234", See("score", "score 1234"));
    }

    [Fact]
    public void PauseStopsTimeAndContinueRunsIt()
    {
        Play(1);
        Assert.Equal("instructions, pause", See("shown", "OnPause"));
        // While paused the time scale is 0.000001, which prints as "1E-06".
        Assert.Equal("1E-06", See("time scale"));
        Assert.Equal("instructions, in game", See("shown", "OnContinue"));
        Assert.Equal("1", See("time scale"));
    }

    [Fact]
    public void ReplayFadesOutAndBackIntoPlay()
    {
        Play(1);
        // A score is set before replaying so the test can check that replay resets it to zero.
        Assert.Equal("instructions, fade", See("shown", "score 900", "OnPause", "OnReplay"));
        Assert.Equal("instructions, in game", See("shown", "wait 3"));
        Assert.Equal("0", See("score"));
        Assert.Equal("1", See("time scale"));
    }

    [Fact]
    public void CompletingALevelCountsTheScoreLightsStarsAndSaves()
    {
        Play(1);
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Assert.Equal("2", See("stars", "score 2600", "OnGameComplete", "wait 3"));
        // A score of 2600 earns two stars, and each star plays the star sound once.
        Assert.Equal(2, output.ToString().Split("play star sound").Length - 1);
        Assert.Equal("2600", See("complete score"));
        Assert.Equal("instructions, level complete, next level button", See("shown"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted"));
        // The key "1" holds level 1's star count.
        Assert.Equal(2, PlayerPrefs.GetInt("1"));
        // Completing level 1 again after three levels are done must not lower the saved progress.
        PlayerPrefs.SetInt("LevelCompleted", 3);
        Run("OnMenu");
        Play(1);
        Run("score 2100", "OnGameComplete", "wait 3");
        Assert.Equal(3, PlayerPrefs.GetInt("LevelCompleted"));
    }

    [Fact]
    public void NextLevelLoadsTheFollowingOne()
    {
        Play(1);
        Run("score 2600", "OnGameComplete", "wait 3", "OnNextLevel", "wait 6");
        Assert.Equal("Level 2", See("level"));
        // Level 2 has 11 coins.
        Assert.Equal("0/11", See("coins"));
        Assert.Equal("0", See("stars"));
    }

    [Fact]
    public void RespawnPutsTheBikeBackAndPlayGoesOnLater()
    {
        Play(1);
        Assert.Equal("instructions, game over", See("shown", "OnGameOver"));
        // The ragdoll and the bike's position are disturbed first, so the test can see OnRepos
        // reset both.
        BikeController.instance.characterRagdoll.SetActive(true);
        BikeController.instance.transform.localPosition = new Vector3(500, 0, 0);
        Assert.Equal("instructions, in game", See("shown", "OnRepos"));
        Assert.False(BikeController.instance.characterRagdoll.activeSelf);
        Assert.Equal(0, BikeController.instance.transform.localPosition.x);
        // Play doesn't restart at once after a respawn; it starts again within a second.
        Assert.False(UIManager.isGameStart);
        Host.Run("wait 1");
        Assert.True(UIManager.isGameStart);
    }

    [Fact]
    public void MenuAndResetReloadTheStartSceneWithSavedProgress()
    {
        Play(1);
        PlayerPrefs.SetInt("LevelCompleted", 1);
        Assert.Equal("StartScene", See("scene", "OnPause", "OnMenu"));
        Assert.Equal("1", See("time scale"));
        Assert.Equal("1 2", See("unlocked"));
        PlayerPrefs.SetInt("LevelCompleted", 2);
        Assert.Equal("1 2 3", See("unlocked", "OnReset"));
    }

    [Fact]
    public void SoundSettingIsStoredAndKeepsTheEngineQuiet()
    {
        Assert.Equal("main, home panel, settings panel", See("shown", "OnSetting"));
        Assert.Equal("OFF", See("SOUND", "OnSoundOnOff OFF"));
        Assert.Equal(Home, See("shown", "Escape"));
        Assert.Equal("OFF", See("SOUND", "OnReset"));
        Assert.Equal("off", Play(1)["engine sound"]);
        Assert.Equal("on", See("engine sound", "OnMenu", "OnSoundOnOff ON", "OnLevelSelect Level1", "wait 6"));
    }

    [Fact]
    public void HelpOpensAndCloses()
    {
        Assert.Equal("main, instructions, help page", See("shown", "OnHelp"));
        Assert.Equal(Home, See("shown", "OnHelpback"));
    }

    [Fact]
    public void BikesSlideOneAtATimeWithinTheEnds()
    {
        Assert.Equal("main, bike selection, bike right arrow", See("shown", "OnupGrade"));
        // The two presses come in back-to-back frames, and only one counts, so the counter reads 1
        // and each bike has moved by 1000.
        Assert.Equal("1", See("bike", "OnRightArrowBike", "OnRightArrowBike"));
        Host.Run("wait 2");
        Assert.Equal(new float[] { 1000, 0, -1000 }, UIManager.instance.Bikes.Select(b => b.localPosition.x));
        // A third press reaches the last bike, and the right arrow is hidden.
        Assert.Equal("main, bike selection, bike left arrow", See("shown", "OnRightArrowBike", "wait 2"));
        Assert.Equal(Home, See("shown", "OnSelectBike"));
    }

    [Fact]
    public void StoreLinksOpenTheirAddresses()
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Run("OnMoreGames", "OnReview", "OnMoreButnClick");
        // Each of the three handlers opens a store address and prints it.
        Assert.Equal(3, output.ToString().Split("open https://play.google.com/").Length - 1);
    }

    [Fact]
    public void ExitAsksThenQuitsAndEscapeQuitsTheStartScene()
    {
        Assert.Equal("main, home panel, exit panel", See("shown", "OnExit"));
        Assert.Equal(Home, See("shown", "OnExitNoBtn"));
        Assert.False(Application.quit);
        Host.Run("onExitYesBtn");
        Assert.True(Application.quit);
        Application.quit = false;
        // Escape in the settings closes them, and Escape on the level list goes back home instead
        // of quitting.
        Run("OnSetting", "Escape", "OnPlay", "wait 1", "Escape");
        Assert.False(Application.quit);
        Assert.Equal(Home, See("shown", "wait 1"));
        // Escape on the plain home screen quits.
        Host.Run("Escape");
        Assert.True(Application.quit);
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(2000, 0)]
    [InlineData(2500, 1)]
    [InlineData(3001, 3)]
    public void StarsNeedMoreThanEachThresholdAndTheLevelIsSavedAnyway(int score, int stars)
    {
        Play(1);
        Assert.Equal(stars.ToString(), See("stars", "score " + score, "OnGameComplete", "wait 3"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted"));
        Assert.Equal(stars, PlayerPrefs.GetInt("1"));
    }

    [Fact]
    public void Level45UnlocksAfter44AndHasNoNextLevel()
    {
        // With 44 levels completed, level 45 is open. It has no next level button, and completing
        // it still lists all 45 levels as unlocked.
        PlayerPrefs.SetInt("LevelCompleted", 44);
        Assert.EndsWith(" 43 44 45", See("unlocked", "OnReset"));
        Play(45);
        Assert.DoesNotContain("next level button", See("shown", "OnGameComplete", "wait 1"));
        Assert.Equal(45, See("unlocked", "OnMenu").Split(' ').Length);
    }

    [Fact]
    public void ALockedLevelLoadsNothing()
    {
        // Selecting a locked level leaves the home screen shown and the start scene loaded.
        Assert.Equal(Home, See("shown", "OnLevelSelect Level2", "wait 6"));
        Assert.Equal("StartScene", See("scene"));
    }

    [Fact]
    public void EscapeInPlayPausesAndContinuesOnlyOnceTheDelayedFlagIsSet()
    {
        Play(1);
        Assert.Equal("instructions, pause", See("shown", "Escape"));
        // An Escape right after pausing doesn't resume the game. Once 1.5 seconds have passed, the
        // next Escape does.
        Assert.Equal("instructions, pause", See("shown", "Escape"));
        Assert.Equal("instructions, in game", See("shown", "wait 1.5", "Escape"));
        Assert.Equal("instructions, pause", See("shown", "Escape", "OnContinue", "wait 1", "Escape"));
        Assert.False(Application.quit);
    }
}

/*
 * Drives the game through Program.Run with a script of text commands (wait, click, key, trigger,
 * collide, show, state) and checks the console text it prints. Play writes saved progress to the
 * file at PlayerPrefs.file and captures output. PlayLevel builds on Play to open a level from the
 * menu, and Ordered checks that expected fragments appear in sequence. Every test shares that
 * prefs file and the redirected console, so the assembly attribute runs tests one at a time. One
 * test calls GameStateManager.instance directly instead of scripting.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the example host with typed commands, as a player would.
public class GameTests
{
    /// <summary>
    /// After 0.3 seconds the menu's loader has closed (see LoaderShowsItsBarWhileLoadingAndStays),
    /// so menu clicks that follow act on a loaded scene.
    /// </summary>
    const string menu = "wait 0.3\n";
    /// <summary>
    /// Dismisses the story panel. After the 1.1 second wait the HUD and RccCanvas are shown and
    /// volume is back to 1, so driving commands can follow.
    /// </summary>
    const string drive = "click StoryPanel btnOK\nwait 1.1\n";

    // Runs the host on the commands; saved progress is replaced by prefs unless it is null.
    static string Play(string commands, string prefs = "")
    {
        // Null skips the write, so the file left by the previous run is kept; the default writes
        // empty prefs so no earlier test's progress carries over.
        if (prefs != null) File.WriteAllText(PlayerPrefs.file, prefs);
        var output = new StringWriter();
        // The writer is not restored afterwards; the next Play call replaces it.
        Console.SetOut(output);
        // Output is read only after Run returns, so it holds everything the script printed.
        Program.Run(new StringReader(commands));
        return output.ToString();
    }

    // Level n, chosen from the menu with the levels before it completed.
    static string PlayLevel(int n, string commands)
    {
        // PlayLevel(3, ...) writes "levelComp=2", waits 0.3, picks level 3, and waits 0.2 before
        // the given commands; n-1 completed levels make n the one level just past them, which the
        // menu opens.
        return Play(menu + "click MainMenu LevelSelected " + n + "\nwait 0.2\n" + commands, "levelComp=" + (n - 1));
    }

    /// <summary>
    /// Each search starts where the previous match ended, so fragments must occur in the given
    /// order without overlapping. For "a b a" with parts "b", "a", the second search starts after
    /// "b" and finds the last "a". A failure message includes the whole output.
    /// </summary>
    static void Ordered(string output, params string[] parts)
    {
        int at = 0;
        foreach (var part in parts)
        {
            int found = output.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(found >= 0, "not found in order: " + part + "\n" + output);
            at = found + part.Length;
        }
    }

    /// <summary>
    /// With no prefs file, sound reports on. Completing level 3 and then level 2 leaves 3 as
    /// completed, while the current level follows the last one set.
    /// </summary>
    [Fact]
    public void CompletedLevelOnlyRisesAndSoundIsOnWhenUnset()
    {
        File.Delete(PlayerPrefs.file);
        var gsm = GameStateManager.instance;
        Assert.True(gsm.GetSoundState());
        gsm.CurrentLevel(3);
        gsm.LevelCompete();
        gsm.CurrentLevel(2);
        gsm.LevelCompete();
        Assert.Equal(3, gsm.GetCompletedLevel());
        Assert.Equal(2, gsm.GetCurrentLevel());
    }

    /// <summary>
    /// The canvas is up at 0.04 seconds and gone by 0.24 with the bar full. Picking a level then
    /// shows Loader and reaches GamePlay.
    /// </summary>
    [Fact]
    public void LoaderShowsItsBarWhileLoadingAndStays()
    {
        var output = Play("wait 0.04\nshow LoaderCanvas\nwait 0.2\nshow LoaderCanvas\nshow LoadingBar\nstate\n" +
            "click MainMenu LevelSelected 1\nwait 0.2\nshow Loader\nstate\n");
        Ordered(output, "LoaderCanvas active=True", "LoaderCanvas active=False", "fillAmount=1", "scene=mainMenu",
            "Loader active=True", "scene=GamePlay");
        // A level picked while the menu's load is finishing still loads it.
        Ordered(Play("wait 0.1\nclick MainMenu LevelSelected 1\nwait 0.3\nstate\n"), "scene=GamePlay");
    }

    /// <summary>
    /// ButtonPanel rises from y -3.3 to -0.99. Play brings LevelPanel to x 0, and Escape sends it
    /// to 8.39. A second Escape lowers ButtonPanel and brings in ExitPanel, which btnNo reverses.
    /// </summary>
    [Fact]
    public void MainMenuSlidesItsPanelsAndQuits()
    {
        var output = Play("wait 0.1\nshow ButtonPanel\nwait 0.6\nshow ButtonPanel\nclick MainMenu Play\nwait 0.7\nshow LevelPanel\n" +
            "key Escape\nwait 0.7\nshow LevelPanel\nkey Escape\nwait 0.7\nshow ButtonPanel\nshow ExitPanel\n" +
            "click MainMenu btnNo\nwait 0.7\nshow ButtonPanel\nshow ExitPanel\nclick MainMenu OpenUrl\n" +
            "click MainMenu exitGame\nstate\n");
        Ordered(output, "ButtonPanel active=True position=(0, -3.3, 0)", "ButtonPanel active=True position=(0, -0.99, 0)",
            "LevelPanel active=True position=(0, 0, 0)", "LevelPanel active=True position=(8.39, 0, 0)",
            "ButtonPanel active=True position=(0, -3.3, 0)", "ExitPanel active=True position=(0, 0, 0)",
            "ButtonPanel active=True position=(0, -0.99, 0)", "ExitPanel active=True position=(8.39, 0, 0)",
            "Ad: rate-us page", "game quit");
        // Even the final state command yields no scene= text after exitGame.
        Assert.DoesNotContain("scene=", output);
    }

    /// <summary>
    /// With two levels completed, Overlay2 is hidden and Overlay3 shown. Picking level 4 stays on
    /// mainMenu, while level 3 shows an interstitial and loads GamePlay.
    /// </summary>
    [Fact]
    public void LevelSelectOpensOneLevelPastTheCompletedOnes()
    {
        var output = Play(menu + "show Overlay2\nshow Overlay3\nclick MainMenu LevelSelected 4\nwait 0.2\nstate\n" +
            "click MainMenu LevelSelected 3\nwait 0.1\nshow LoaderCanvas\nstate\n", "levelComp=2");
        Ordered(output, "Overlay2 active=False", "Overlay3 active=True", "scene=mainMenu", "Ad: AdMob interstitial",
            "LoaderCanvas active=True", "scene=GamePlay");
        // The chosen level is saved to prefs as cLevel.
        Assert.Contains("cLevel=3", output);
    }

    [Fact]
    public void IntroButtonSlidesThenScalesUp()
    {
        // At 2.3 seconds the button has reached x -1.41 but is still below full scale; by 4.4
        // seconds it is at scale 1.
        Ordered(Play("wait 2.3\nshow BtnTest\nwait 2.1\nshow BtnTest\n"),
            "BtnTest active=True position=(-1.41, 0, 0)", "scale=(0.", "BtnTest active=True position=(-1.41, 0, 0)", "scale=(1, 1, 1)");
    }

    [Fact]
    public void SoundButtonTurnsTheSavedFlagOver()
    {
        // Each click flips the saved flag: Sound=1 goes with volume 0 and Sound=0 with volume 1.
        Ordered(Play(menu + "click MainMenu Sound\nstate\nclick MainMenu Sound\nstate\n"),
            "volume=0 prefs=Sound=1", "volume=1 prefs=Sound=0");
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        PlayLevel(1, "trigger Checkpoint1 Truck1\ntrigger Goal1 Truck1\n");
        // Null keeps the prefs saved when level 1 was won, so level 2's overlay is hidden and it
        // loads.
        var output = Play(menu + "show Overlay1\nclick MainMenu LevelSelected 2\nwait 0.2\nstate\n", null);
        Ordered(output, "Overlay1 active=False", "scene=GamePlay");
    }

    [Fact]
    public void LevelSetsUpItsTruckTimerMapAndBuses()
    {
        // Level 3 uses Truck2 and hides Truck1 and its icon. The minimap has no target at first
        // and follows Truck2 after 0.3 seconds.
        var output = PlayLevel(3, "show Level3\nshow Story3\nshow Truck1\nshow TruckIcon1\nshow Truck2\nshow TimerText\n" +
            "show Minimap\nwait 0.3\nshow Minimap\nshow Bus1\nshow Bus2\nshow Bus3\n");
        Ordered(output, "Level3 active=True", "Story3 active=True", "Truck1 active=False", "visible=False", "Truck2 active=True",
            "text=02:49", "target=null", "target=Truck2");
        // Exactly three buses are active, each on one of four spots at z 40.
        Assert.Equal(3, Regex.Matches(output, @"Bus\d active=True position=\((20|40|60|80), 0, 40\)").Count);
    }

    [Fact]
    public void StoryMutesUntilOkThenShowsTheDrivingUi()
    {
        Ordered(PlayLevel(1, "state\n" + drive + "show StoryPanel\nshow HUD\nshow RccCanvas\nstate\n"),
            "volume=0", "StoryPanel active=False", "HUD active=True", "RccCanvas active=True", "volume=1");
    }

    [Fact]
    public void CheckpointWithCutsceneHoldsTheTruckForEightSeconds()
    {
        // The truck turns kinematic and the props hide. It is still held at 7.8 seconds but free
        // at 8.1, when props and seeds appear. A second trigger finds the collider disabled, so
        // the checkpoint fires once.
        var output = PlayLevel(1, drive + "trigger Checkpoint1 Truck1\nshow Truck1\nshow Goal1\nshow Marker1\n" +
            "show MarkerIcon1\nshow Props1\nwait 0.1\nshow Pointer\nwait 7.7\nshow Truck1\nwait 0.3\nshow Truck1\nshow Props1\n" +
            "show Seeds1\ntrigger Checkpoint1 Truck1\n");
        Ordered(output, "isKinematic=True", "Goal1 active=True", "Marker1 active=False", "visible=False", "Props1 active=False",
            "Pointer active=True position=(0, 5, 0) local=(0, 5, 0) rotation=(1.39, 14.04, 0)", "isKinematic=True",
            "isKinematic=False", "Props1 active=True", "Seeds1 active=True", "Checkpoint1 has no enabled collider");
    }

    [Fact]
    public void CheckpointWithoutCutsceneReleasesAtOnce()
    {
        // Level 2 has no cutscene, so the truck is released at once and the checkpoint's collider
        // is switched off.
        Ordered(PlayLevel(2, drive + "trigger Checkpoint2 Truck1\nshow Goal2\nshow Truck1\nshow Props2\nshow Checkpoint2\nstate\n"),
            "Goal2 active", "isKinematic=False", "Props2 active=True", "BoxCollider enabled=False", "volume=1");
    }

    [Fact]
    public void GoalSavesTheLevelAndSlidesInTheWinPanelAfterFourSeconds()
    {
        // A bus reaching the goal saves nothing; prefs still read levelComp=0. The truck then
        // freezes and the driving UI hides. The win panel is still at y 10 at 3.9 seconds and in
        // place at 4.6.
        var output = PlayLevel(1, drive + "trigger Checkpoint1 Truck1\ntrigger Goal1 Bus1\nstate\ntrigger Goal1 Truck1\n" +
            "show Truck1\nshow HUD\nshow RccCanvas\nshow RccCamera\nshow PickDropAnimation\nwait 3.9\nshow WinPanel\n" +
            "wait 0.7\nshow WinPanel\nstate\n");
        Ordered(output, "prefs=levelComp=0,cLevel=1\n", "constraints=FreezeAll", "HUD active=False", "RccCanvas active=False",
            "RccCamera active=False", "PickDropAnimation active=True", "WinPanel active=True position=(0, 10, 0)",
            "WinPanel active=True position=(0, 0, 0)", "levelComp=1");
    }

    [Fact]
    public void NoneWinsAtOnceAndTheFinalLevelMutes()
    {
        // Level 5 shows the win panel in place 0.6 seconds after the goal, with no four-second
        // delay. Level 8 drives Truck2 and ends on the final panel, muted, with all eight levels
        // saved.
        Ordered(PlayLevel(5, drive + "trigger Checkpoint5 Truck1\ntrigger Goal5 Truck1\nwait 0.6\nshow WinPanel\n"),
            "WinPanel active=True position=(0, 0, 0)");
        Ordered(PlayLevel(8, drive + "trigger Checkpoint8 Truck2\ntrigger Goal8 Truck2\nshow FinalPanel\nshow FinalAnimation\nstate\n"),
            "FinalPanel active=True", "FinalAnimation active=True", "volume=0", "levelComp=8");
    }

    [Fact]
    public void RockOrTrailerContactFailsButBusesDoNot()
    {
        // Trailer against bus changes nothing. Truck against rock slides FailPanel from y 10 to 0
        // and stops time and sound; a trailer against a rock fails as well.
        Ordered(PlayLevel(1, drive + "collide Trailer1 Bus1\nwait 0.7\nstate\ncollide Truck1 Rock\nshow FailPanel\nwait 0.7\n" +
            "show FailPanel\nstate\n"),
            "timeScale=1 volume=1", "FailPanel active=True position=(0, 10, 0)", "FailPanel active=True position=(0, 0, 0)",
            "timeScale=0 volume=0");
        Ordered(PlayLevel(1, drive + "collide Trailer1 Rock\nwait 0.7\nstate\n"), "timeScale=0 volume=0");
    }

    [Fact]
    public void TimerRunningOutFailsTheLevel()
    {
        // Once the timer reads 00:00, the time-out panel is in place and time and sound stop.
        Ordered(PlayLevel(1, "wait 199\nshow TimerText\nwait 1.7\nshow TimerText\nshow TimeOutPanel\nstate\n"),
            "text=00:00", "TimeOutPanel active=True position=(0, 0, 0)", "timeScale=0 volume=0");
    }

    [Fact]
    public void PauseStopsTimeAndResumeBringsItBack()
    {
        // Pause hides the driving UI and stops time and sound; Resume restores both, and the pause
        // panel is gone 0.6 seconds later.
        Ordered(PlayLevel(1, drive + "click UI Pause\nshow HUD\nshow RccCanvas\nwait 0.7\nstate\nshow PausePanel\n" +
            "click UI Resume\nstate\nwait 0.6\nshow HUD\nshow PausePanel\n"),
            "HUD active=False", "RccCanvas active=False", "timeScale=0 volume=0", "PausePanel active=True position=(0, 0, 0)",
            "timeScale=1 volume=1", "HUD active=True", "PausePanel active=False");
    }

    [Fact]
    public void EndOfLevelButtonsPlayNextReplayAndGoHome()
    {
        // Next from level 7 opens story 8 after a Chartboost ad, and Next from 8 goes round to
        // level 1.
        Ordered(PlayLevel(7, "click UI BtnNext\nwait 0.1\nclick UI BtnNext\nwait 0.1\nshow Level1\n"),
            "Ad: Chartboost", "Story :8", "Story :1", "Level1 active=True");
        Ordered(PlayLevel(2, "click UI Reset\nwait 0.1\nstate\n"), "Ad: Unity video ad", "Story :2", "cLevel=2");
        // After the win, GotoHome loads mainMenu with time running again, and level 2 is open
        // because level 1 was saved.
        Ordered(PlayLevel(1, drive + "trigger Checkpoint1 Truck1\ntrigger Goal1 Truck1\nwait 5\nclick UI GotoHome\nwait 0.1\n" +
            "show LoaderCanvas\nwait 0.1\nstate\nshow Overlay1\n"),
            "Ad: AdMob interstitial", "LoaderCanvas active=True", "scene=mainMenu timeScale=1", "Overlay1 active=False");
    }

    [Fact]
    public void BusTriggerLogsCarCollide()
    {
        Assert.Contains("Car Collide", PlayLevel(1, "trigger Bus1 Truck1\n"));
    }

    [Fact]
    public void BusesUseAllFourPositions()
    {
        // Fifteen reloads each place three buses; across them the x 80 spot appears at least once.
        var output = PlayLevel(1, string.Concat(Enumerable.Repeat("click UI Reset\nwait 0.1\nshow Bus1\nshow Bus2\nshow Bus3\n", 15)));
        Assert.Contains("position=(80, 0, 40)", output);
    }

    [Fact]
    public void MarkersSpinAndThePointerFacesItsTarget()
    {
        var rotation = new Regex(@"Marker1 active=True .* rotation=\(0, ([\d.]+), 0\)");
        var output = PlayLevel(1, "show Marker1\nwait 1\nshow Marker1\nshow Pointer\n");
        var turns = rotation.Matches(output).Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        // The marker turns 50 degrees in one second; adding 360 before the modulo handles
        // wrap-around, e.g. readings 340 and 30 give (30 - 340 + 360) % 360 = 50.
        Assert.Equal(50, (turns[1] - turns[0] + 360) % 360, 1);
        // The pointer's rotation shows a tilt of 2.86 about x with no turn about y.
        Assert.Contains("Pointer active=True position=(0, 5, 0) local=(0, 5, 0) rotation=(2.86, 0, 0)", output);
    }
}

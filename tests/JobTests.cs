/*
 * Runs each user job of the game as a separate process through GameRun. Each test builds a prefs
 * file, passes commands joined by '|' along with switches such as --seed, --lang, --offline and
 * --remote Key=Value, and then checks what was printed. Screens holds the screen lines in order,
 * one after each command the game answers, so run.Screens[i] is the state after the i-th command
 * and Last is the final state. Text and Number pull single values out of such a line, and Pref
 * reads back what the game saved. Lines tagged [ads], [social], [analytics], [iap] and [url] show
 * what the game asked of those services, and a tap on an absent button prints "no button" followed
 * by the usual screen line.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

/// <summary>One test a job of JOBS.md, each on the example started as a user starts it.</summary>
public class JobTests
{
    /// <summary>
    /// These prefs mark the policy as accepted and the tutorial as done, so a run opens straight on
    /// the menu. Without them the policy screen comes first (Job02), and with Policy=1 alone the
    /// tutorial comes first (Job03).
    /// </summary>
    private const string Accepted = "Policy=1 TutorialFinished=1";
    /// <summary>
    /// Seed 1 with every non-brick a Destroy power-up reaches game over within four seconds, with
    /// score 3 and no damage (Job10). Job11, Job12, Job21 and Job23 use this for a quick game over.
    /// </summary>
    private static readonly string[] DestroyRun = { "--seed", "1", "--remote", "NotBrickProbability=5", "--remote", "Destroy_Probability=100" };

    [Fact]
    public void Job01_LaunchAppliesSavedSoundLevelsAndSystemLanguage()
    {
        // Screens[0] follows the 10 s wait on the menu, Screens[2] is the settings screen after
        // its wait, and Last is the upgrades screen. The saved LVL_0 of 5 shows up as the AddBall
        // level, and --lang Russian picks the labels.
        GameRun run = Play(NewPrefs(Accepted + " IsSoundOn=0 LVL_0=5"),
            "wait 10|tap Button_Settings|wait 1|tap Button_MainMenu|wait 1|tap Button_Upgrades|wait 1", "--seed", "1", "--lang", "Russian");

        Assert.Contains("[social] signed in", run.Output);
        Assert.Contains("[ads] banner shown", run.Output);
        // The menu ball keeps bouncing on the Play button.
        Assert.StartsWith("screens: Screen_Start, Panel_Game | balls: 1 |", run.Screens[0]);
        Assert.Equal("Играть", Text(run.Screens[0], "Text_Play"));
        // IsSoundOn=0 is read at launch, so the settings label already reads sound off.
        Assert.Equal("Звук: выкл.", Text(run.Screens[2], "Text_Sound_Off"));
        Assert.Equal("Управление: пальцем", Text(run.Screens[2], "Text_ControlType_Finger"));
        Assert.Equal("5", Text(run.Last, "Text_Lvl_AddBall"));
    }

    [Fact]
    public void Job02_PolicyGoButtonFollowsReadToggleAndLeadsToTutorial()
    {
        string prefs = NewPrefs();
        GameRun run = Play(prefs, "wait 0.5|tap Button_Play|tap Button_GoToGame|toggle Toggle_PolicyRead|toggle Toggle_PolicyRead"
            + "|tap Button_GoToGame|tap Button_PolicyLink|toggle Toggle_PolicyRead|tap Button_GoToGame|wait 2");

        // Splitting at each echoed toggle gives three stretches: before the first toggle (Read
        // unticked), between the first and second (ticked), and after the second (unticked again).
        // The go button is missing in both unticked stretches.
        string[] byToggle = run.Output.Split("> toggle");
        Assert.Contains("Screen_Policy", run.Screens[0]);
        // The Play button cannot be reached while the policy screen is up. A failed tap still
        // prints a screen line, which keeps Screens aligned with the commands.
        Assert.Contains("> tap Button_Play\nno button Button_Play\nscreens: Screen_Start, Panel_Game, Screen_Policy |", run.Output);
        Assert.Contains("no button Button_GoToGame", byToggle[0]);
        Assert.Contains("no button Button_GoToGame", byToggle[2]);
        Assert.Contains("[url] https://privacy-policy.example/document", run.Output);
        // Screens[8] answers the third go tap, made after the third toggle ticked Read again. That
        // tap leads to the tutorial, and the acceptance is saved as Policy=1.
        Assert.StartsWith("screens: Screen_Start, Panel_Game, Screen_Tutorial |", run.Screens[8]);
        // No banner appears before both the policy and the tutorial are done; compare Job23.
        Assert.DoesNotContain("[ads] banner shown", run.Output);
        Assert.Equal(1, Pref(prefs, "Policy"));
    }

    [Fact]
    public void Job03_TutorialStepsExitToMenuAndAreNotShownAgain()
    {
        string prefs = NewPrefs("Policy=1");
        GameRun run = Play(prefs, "wait 0.5|tap Button_Next|tap Button_Next|tap Button_Back|tap Button_Back|tap Button_Back|wait 1");

        // The digit in the Text_Tutorial name gives the step on each of the first five screens.
        // Two Next taps go 1, 2, 3, and two Back taps return 2, 1; the third Back, on step 1,
        // leaves for the menu on Screens[5].
        int[] steps = run.Screens.Take(5).Select(s => int.Parse(Regex.Match(s, @"Text_Tutorial(\d)=").Groups[1].Value)).ToArray();
        Assert.Equal(new[] { 1, 2, 3, 2, 1 }, steps);
        Assert.StartsWith("screens: Screen_Start, Panel_Game |", run.Screens[5]);
        // The text after the last echoed tap holds the banner's show, so the banner comes once the
        // Back tap closes the tutorial.
        Assert.Contains("[ads] banner shown", run.Output.Split("> tap").Last());
        // A second run on the same prefs skips the tutorial, so its end was saved.
        Assert.DoesNotContain("Screen_Tutorial", Play(prefs, "wait 1").Last);
    }

    [Fact]
    public void Job04_BackKeyStepsBackPausesReturnsToMenuAndQuits()
    {
        // Screens[i] answers the i-th command. An escape on tutorial step 2 goes to step 1 and the
        // next escape closes the tutorial; an escape leaves settings. During play the first escape
        // pauses, the second resumes and the third pauses again.
        GameRun run = Play(NewPrefs("Policy=1"), "wait 0.5|tap Button_Next|key escape|key escape|wait 1|tap Button_Settings|wait 1"
            + "|key escape|wait 1|tap Button_Play|wait 2|key escape|key escape|key escape|tap Button_MainMenu|wait 1|key escape|wait 1",
            "--seed", "1");

        Assert.Contains("Text_Tutorial1=", run.Screens[2]);
        Assert.DoesNotContain("Screen_Tutorial", run.Screens[3]);
        Assert.Contains("Screen_Settings", run.Screens[6]);
        Assert.Contains("Screen_Start", run.Screens[8]);
        Assert.Contains("Screen_Pause", run.Screens[11]);
        Assert.DoesNotContain("Screen_Pause", run.Screens[12]);
        Assert.Contains("Screen_Pause", run.Screens[13]);
        Assert.Contains("Screen_Start", run.Screens[15]);
        // Only the last escape, on the title card, quits, and the game ends there.
        Assert.True(run.Output.IndexOf("[quit]") > run.Output.LastIndexOf("> key escape"));
        // There are eighteen commands but only 17 screen lines, so the game stopped before
        // answering them all.
        Assert.Equal(17, run.Screens.Count);
    }

    [Fact]
    public void Job05_PlayStartsRunWithRowsScoreAndLevels()
    {
        // Screens[2] comes 0.2 s after the Play tap and still shows the menu. The run's HUD is up
        // by Screens[3], 1.4 s after the tap.
        GameRun run = PlayAccepted("wait 1|tap Button_Play|wait 0.2|wait 1.2|wait 30", "--seed", "1");

        Assert.Contains("Screen_Start", run.Screens[2]);
        Assert.StartsWith("screens: HUD, Panel_Game | balls: 1 |", run.Screens[3]);
        // Number reads a "| cells: N" field of the line. For names with no such field, such as
        // Text_HudScore below, it falls back to the text of that name.
        Assert.True(Number(run.Screens[3], "cells") > 0);
        Assert.Equal("1", Text(run.Screens[3], "LevelNumber"));
        // After the 30 s wait, Brick and Tri-digit clones are both on the board, in either order,
        // along with a coin, and the level has moved to 2.
        Assert.Matches(@"Brick\(Clone\).*Tri\d\(Clone\)|Tri\d\(Clone\).*Brick\(Clone\)", run.Last);
        Assert.Contains("Coin(Clone)=$", run.Last);
        Assert.True(Number(run.Last, "Text_HudScore") > 25);
        Assert.Equal("2", Text(run.Last, "LevelNumber"));
    }

    [Fact]
    public void Job06_FingerAndTiltSteerAndControlButtonCyclesLabel()
    {
        // Steering changes how a run goes: held left, held right or not at all.
        int Outcomes(string control, params string[] inputs)
        {
            // Each input gets its own run on seed 4 with the same commands, and only the final
            // screen line is kept. More than one distinct line means the input changed how the run
            // went.
            return inputs.Select(i => PlayAccepted("wait 1|" + control + "tap Button_Play|" + i + "|wait 15", "--seed", "4").Last).Distinct().Count();
        }
        Assert.True(Outcomes("", "release", "touch 0", "touch 1") > 1);
        // This prefix switches to tilt in settings before play starts, so the tilt values are what
        // steer.
        Assert.True(Outcomes("tap Button_Settings|wait 1|tap Button_ControlType|wait 0.1|tap Button_MainMenu|wait 1|", "tilt 0", "tilt -1", "tilt 1") > 1);

        // Two taps on the control button cycle finger, tilt, finger, and each label appears under
        // its own text name.
        GameRun run = PlayAccepted("wait 1|tap Button_Settings|wait 1|tap Button_ControlType|tap Button_ControlType");
        Assert.Equal("Control: finger", Text(run.Screens[2], "Text_ControlType_Finger"));
        Assert.Equal("Control: tilt", Text(run.Screens[3], "Text_ControlType_Gyroscope"));
        Assert.Equal("Control: finger", Text(run.Screens[4], "Text_ControlType_Finger"));
    }

    [Fact]
    public void Job07_HitsBreakCellsCountDamageAndCellsLeaveAtTheTop()
    {
        string prefs = NewPrefs(Accepted);
        // Six waits of 5 s give 30 s of play, and each wait is answered by a screen line.
        GameRun run = Play(prefs, "wait 1|tap Button_Play" + string.Concat(Enumerable.Repeat("|wait 5", 6)), "--seed", "1");

        // Every value written after a "(Clone)_digit" name anywhere in the output is captured,
        // including negatives through the -?, and each must stay above zero.
        MatchCollection counts = Regex.Matches(run.Output, @"\(Clone\)_\d=(-?\d+)");
        Assert.NotEmpty(counts);
        Assert.All(counts, c => Assert.True(int.Parse(c.Groups[1].Value) > 0));
        // No screen line during the run may show more than 60 cells.
        Assert.All(run.Screens, s => Assert.True(Number(s, "cells") <= 60));
        // The damage done is saved to prefs.
        Assert.True(Pref(prefs, "Damage") > 0);
    }

    /// <summary>
    /// The trailing " |" or ";" in each expected text keeps it from matching a longer number, such
    /// as 30 balls when 3 is expected.
    /// </summary>
    [Theory]
    [InlineData("AddBall", "balls: 3 |")]
    [InlineData("Multiply", "balls: 100 |")]
    [InlineData("Coin", "Text_HudCoins=2;")]
    [InlineData("HorizontalLaser", "LaserHorizontal(Clone)=laser")]
    [InlineData("VerticalLaser", "LaserVertical(Clone)=laser")]
    [InlineData("Destroy", "balls: 0 |")]
    public void Job08_PowerUpsActWhenCaught(string powerUp, string shown)
    {
        // Each case makes its power-up the one non-brick kind (probability 100) with
        // NotBrickProbability 5. Screens[3], 2 s after Play, must not show the effect yet, but the
        // effect must appear somewhere in the output.
        GameRun run = PlayAccepted("wait 1|tap Button_Play" + string.Concat(Enumerable.Repeat("|wait 1", 6)), "--seed", "1",
            "--remote", "NotBrickProbability=5", "--remote", powerUp + "_Probability=100");

        Assert.DoesNotContain(shown, run.Screens[3]);
        Assert.Contains(shown, run.Output);
    }

    [Fact]
    public void Job09_LostBallsGoOneByOneAndTheLastEndsTheRun()
    {
        // AddBall and Destroy are both at 100 on seed 2, with a screen line every 0.5 s.
        GameRun run = PlayAccepted("wait 1|tap Button_Play" + string.Concat(Enumerable.Repeat("|wait 0.5", 20)), "--seed", "2",
            "--remote", "NotBrickProbability=5", "--remote", "AddBall_Probability=100", "--remote", "Destroy_Probability=100");

        int[] balls = run.Screens.Select(s => Number(s, "balls")).ToArray();
        // over is the first game-over screen, and most is the peak ball count before it, at least
        // 3. Some count strictly between 0 and that peak after the peak, for example 3, 2, 0,
        // shows that balls go one by one rather than all at once.
        int over = run.Screens.FindIndex(s => s.Contains("Screen_GameOver"));
        int most = balls.Take(over).Max();
        Assert.True(most >= 3);
        Assert.Contains(balls.Skip(System.Array.IndexOf(balls, most)).Take(over), b => b > 0 && b < most);
        // At game over no ball is left, and the GameOver event is logged only once.
        Assert.Equal(0, balls[over]);
        Assert.Single(Regex.Matches(run.Output, "GameOver score"));
    }

    [Fact]
    public void Job10_GameOverShowsInterstitialScreenBoardsAndAnalytics()
    {
        // Starting bests of score 20 and damage 2, with rare Destroy power-ups, give a long run.
        // That run beats the damage best but not the score best, as the assertion below checks.
        GameRun run = Play(NewPrefs(Accepted + " BestScore=20 BestDamage=2"), "wait 1|tap Button_Play|wait 60", "--seed", "3",
            "--remote", "NotBrickProbability=2", "--remote", "Destroy_Probability=1");

        // score and damage come from the analytics GameOver line and are matched against the
        // social and screen output below.
        Match over = Regex.Match(run.Output, @"\[analytics\] GameOver score=(\d+) playtime=\S+ damage=(\d+)");
        string score = over.Groups[1].Value;
        string damage = over.Groups[2].Value;
        Assert.True(int.Parse(damage) > 2 && int.Parse(score) < 20);
        Assert.Contains("[social] score damageBoard " + damage, run.Output);
        // The interstitial is requested after the GameOver event is logged.
        Assert.True(run.Output.IndexOf("[ads] interstitial") > over.Index);
        Assert.DoesNotContain("instantLose", run.Output);
        // The screen keeps the score best at 20 but shows this run's damage as the new damage
        // best.
        Assert.Contains("Text_GameOverScore=" + score + "; Text_GameOverDamage=" + damage
            + "; Text_GameOverBest=Best: 20; Text_GameOverBestDamage=Best: " + damage + ";", run.Last);

        // No damage at all: the instant-lose achievement.
        GameRun instant = PlayAccepted("wait 1|tap Button_Play|wait 4", DestroyRun);
        // The quick Destroy run ends with score 3 and damage 0, and that zero damage reports the
        // instant-lose achievement at 100.
        Assert.Matches(@"\[analytics\] GameOver score=3 playtime=\S+ damage=0", instant.Output);
        Assert.Contains("[social] achievement instantLoseAchievement 100", instant.Output);
    }

    [Fact]
    public void Job11_ContinueForVideoOnceARunSkippedVideoOnlyReports()
    {
        // Screens[2] is the game over after 4 s. "ad skipped" makes the next video skip, so the
        // continue tap at command 4 only reports; the video from the tap at command 6 finishes.
        GameRun run = PlayAccepted("wait 1|tap Button_Play|wait 4|ad skipped|tap Button_Ad_Continue|wait 2"
            + "|tap Button_Ad_Continue|wait 3|wait 3|tap Button_Ad_Continue", DestroyRun);

        Assert.Equal("3", Text(run.Screens[2], "Text_GameOverScore"));
        // The skip is reported in the output of the 2 s wait that follows the first continue tap,
        // up to the next echoed tap.
        string skipped = run.Output.Split("> wait 2")[1].Split("> tap")[0];
        Assert.Contains("[ads] rewardedVideo", skipped);
        Assert.Contains("[analytics] continue_ad_skipped", skipped);
        Assert.StartsWith("screens: Panel_Game, Screen_GameOver | balls: 0 |", run.Screens[5]);
        // Finished: the run goes on from row 3.
        Assert.StartsWith("screens: HUD, Panel_Game | balls: 1 |", run.Screens[7]);
        // Screens[7] comes after the second continue and a 3 s wait: the HUD is back with one ball
        // and a score of at least 5.
        Assert.True(Number(run.Screens[7], "Text_HudScore") >= 5);
        // The second game over of the run has no continue.
        Assert.Contains("Screen_GameOver", run.Screens[8]);
        // Screens[8] is the second game over. It has no continue text, and the last continue tap
        // finds no button.
        Assert.Null(Text(run.Screens[8], "Text_Continue"));
        Assert.Contains("no button Button_Ad_Continue", run.Output);
    }

    [Fact]
    public void Job12_ReplayAndMainMenuFromEveryScreen()
    {
        // The commands try replay from game over and from pause, then main menu from game over,
        // pause, settings and upgrades, each followed by a wait; the indices below count these
        // commands.
        GameRun run = PlayAccepted("wait 1|tap Button_Play|wait 4|tap Button_Replay|wait 2|tap Button_Pause|tap Button_Replay"
            + "|wait 4|tap Button_MainMenu|wait 1|tap Button_Play|wait 1|tap Button_Pause|tap Button_MainMenu|wait 1"
            + "|tap Button_Settings|wait 1|tap Button_MainMenu|wait 1|tap Button_Upgrades|wait 1|tap Button_MainMenu|wait 1|tap Button_Pause", DestroyRun);

        const string Menu = "screens: Screen_Start, Panel_Game |";
        Assert.Contains("Screen_GameOver", run.Screens[2]);
        Assert.StartsWith("screens: HUD, Panel_Game | balls: 1 |", run.Screens[4]);
        Assert.Contains("Screen_Pause", run.Screens[5]);
        // Replay from pause restarts the run: the score drops from 2 on the pause screen to 1 on
        // Screens[6].
        Assert.Equal("2", Text(run.Screens[5], "Text_HudScore"));
        Assert.StartsWith("screens: HUD, Panel_Game | balls: 1 |", run.Screens[6]);
        Assert.Equal("1", Text(run.Screens[6], "Text_HudScore"));
        Assert.Contains("Screen_GameOver", run.Screens[7]);
        Assert.StartsWith(Menu, run.Screens[9]);
        Assert.Contains("Screen_Pause", run.Screens[12]);
        Assert.StartsWith(Menu, run.Screens[14]);
        Assert.Contains("Screen_Settings", run.Screens[16]);
        Assert.StartsWith(Menu, run.Screens[18]);
        Assert.Contains("Screen_Upgrades", run.Screens[20]);
        // The pause button is on the HUD, which the menus hide.
        Assert.StartsWith(Menu, run.Last);
        // The final Pause tap finds no button, and the screen line it still prints is Last.
        Assert.Contains("> tap Button_Pause\nno button Button_Pause", run.Output);
    }

    [Fact]
    public void Job13_PauseByButtonAndBackKeyHoldsTheGame()
    {
        GameRun run = PlayAccepted("wait 1|tap Button_Play|wait 3|tap Button_Pause|wait 5|tap Button_Resume|wait 2"
            + "|key escape|wait 3|key escape|wait 2", "--seed", "1");

        // Screens[3] is the pause screen and Screens[4] comes after 5 s paused. An identical line
        // shows that nothing moved or scored.
        Assert.Contains("Screen_Pause", run.Screens[3]);
        Assert.Equal(run.Screens[3], run.Screens[4]);
        Assert.DoesNotContain("Screen_Pause", run.Screens[6]);
        // After Resume and a 2 s wait, the score has grown.
        Assert.True(Number(run.Screens[6], "Text_HudScore") > Number(run.Screens[4], "Text_HudScore"));
        // Escape pauses the same way, since Screens[7] and Screens[8] match across 3 s. A second
        // escape resumes, after which the score grows again.
        Assert.Contains("Screen_Pause", run.Screens[7]);
        Assert.Equal(run.Screens[7], run.Screens[8]);
        Assert.True(Number(run.Last, "Text_HudScore") > Number(run.Screens[8], "Text_HudScore"));
    }

    [Fact]
    public void Job14_MainMenuFromPauseOrBackgroundSavesRowAndPlayResumesEightBefore()
    {
        // row is the HUD score on the pause screen after about 15 s of play.
        GameRun run = PlayAccepted("wait 1|tap Button_Play|wait 15|tap Button_Pause|tap Button_MainMenu|wait 1|tap Button_Play|wait 0.6", "--seed", "1");
        int row = Number(run.Screens[3], "Text_HudScore");
        // For example, row 20 resumes at 12, and the first row coming at once makes 13, which is
        // row - 8 + 1.
        Assert.True(row > 8);
        // Resumed 8 rows before it, then the first row comes at once.
        Assert.Equal(row - 8 + 1, Number(run.Last, "Text_HudScore"));

        string prefs = NewPrefs(Accepted);
        // Going to the background for 0.1 s saves the shown score as CurrentScore. The next start
        // on the same prefs then resumes 8 rows before it.
        int saved = Number(Play(prefs, "wait 1|tap Button_Play|wait 15|background 0.1", "--seed", "1").Last, "Text_HudScore");
        Assert.Equal(saved, Pref(prefs, "CurrentScore"));
        Assert.Equal(saved - 8 + 1, Number(Play(prefs, "wait 1|tap Button_Play|wait 0.6", "--seed", "1").Last, "Text_HudScore"));

        // Resumed at row 52 the run is at level 2, as a fresh run is there, and level 3 comes at row 55.
        GameRun resumed = Play(NewPrefs(Accepted + " CurrentScore=60"), "wait 1|tap Button_Play|wait 1.2|wait 4", "--seed", "1");
        // Screens[2] follows the 1.2 s wait after Play.
        Assert.Equal("2", Text(resumed.Screens[2], "LevelNumber"));
        Assert.True(Number(resumed.Last, "Text_HudScore") >= 55);
        Assert.Equal("3", Text(resumed.Last, "LevelNumber"));
    }

    [Fact]
    public void Job15_UpgradesShowCoinsAndLevelsBuySpendsAndLevelsAreKept()
    {
        // With 30 coins and LVL_1=3, shown as the Multiply level, one buy takes the level to 4 and
        // the coins to 10, so that buy cost 20.
        string prefs = NewPrefs(Accepted + " Coins=30 LVL_1=3");
        GameRun run = Play(prefs, "wait 1|tap Button_Upgrades|wait 1|tap Button_Buy_Multiply|tap Button_Buy_Multiply");

        Assert.Contains("Text_Lvl_Multiply=3; Text_Probability_Multiply=Chance of doubling the balls; Text_Increase_Multiply=+0.01 per level;", run.Screens[2]);
        Assert.Equal("30", Text(run.Screens[2], "Text_UpgradesCoins"));
        Assert.Equal("4", Text(run.Screens[3], "Text_Lvl_Multiply"));
        Assert.Equal("10", Text(run.Screens[3], "Text_UpgradesCoins"));
        // Not enough coins for the next one.
        Assert.Equal(run.Screens[3], run.Screens[4]);

        // A new run on the same prefs shows level 4 and 10 coins, so both were saved.
        GameRun next = Play(prefs, "wait 1|tap Button_Upgrades|wait 1");
        Assert.Equal("4", Text(next.Last, "Text_Lvl_Multiply"));
        Assert.Equal("10", Text(next.Last, "Text_UpgradesCoins"));
    }

    [Fact]
    public void Job16_DailyRewardForVideoOnceADaySkippedGivesNothing()
    {
        // The first reward tap's video is skipped and gives nothing; the second tap's video
        // finishes and pays.
        GameRun run = PlayAccepted("wait 1|tap Button_Upgrades|wait 1|ad skipped|tap Button_RewardForAd|tap Button_RewardForAd"
            + "|tap Button_MainMenu|wait 1|tap Button_Upgrades|wait 1");

        Assert.Contains("[analytics] reward_ad_skipped", run.Output);
        // Screens[4] follows the skipped video: no coins, and the button is still there.
        // Screens[5] follows the finished video: 100 coins, and the button is gone.
        Assert.Equal("0", Text(run.Screens[4], "Text_UpgradesCoins"));
        Assert.NotNull(Text(run.Screens[4], "Text_RewardForAd"));
        Assert.Equal("100", Text(run.Screens[5], "Text_UpgradesCoins"));
        Assert.Null(Text(run.Screens[5], "Text_RewardForAd"));
        // Leaving upgrades and opening it again does not bring the reward button back.
        Assert.Contains("Screen_Upgrades", run.Last);
        Assert.Null(Text(run.Last, "Text_RewardForAd"));
    }

    [Fact]
    public void Job17_LastUpgradeToTopLevelBringsPrestige()
    {
        // LVL_0 to LVL_8 are at 21 and LVL_9 is at 20, with 100 coins. One Destroy buy raises the
        // last upgrade, and the prestige screen shows on the line after that buy, not before.
        string levels = string.Concat(Enumerable.Range(0, 9).Select(i => " LVL_" + i + "=21"));
        GameRun run = Play(NewPrefs(Accepted + " Coins=100 LVL_9=20" + levels),
            "wait 1|tap Button_Upgrades|wait 1|tap Button_Buy_Destroy|tap Button_Prestige|tap Button_MainMenu|wait 1|tap Button_Play|wait 10",
            "--seed", "1");

        Assert.DoesNotContain("Screen_Prestige", run.Screens[2]);
        Assert.Equal("Prestige!", Text(run.Screens[3], "Text_PrestigeTitle"));
        Assert.Contains("[social] score prestigeBoard 90", run.Output);
        Assert.DoesNotContain("Screen_Prestige", run.Screens[4]);
        // After the Prestige tap closes the screen, the next run drops PrestigeCoin clones instead
        // of ordinary coins. "; Coin(Clone)" needs its separator so that PrestigeCoin does not
        // match.
        Assert.Contains("PrestigeCoin(Clone)=P$", run.Last);
        Assert.DoesNotContain("; Coin(Clone)", run.Last);
    }

    [Fact]
    public void Job18_SoundButtonSwitchesLabelAndIsSaved()
    {
        string prefs = NewPrefs(Accepted);
        GameRun run = Play(prefs, "wait 1|tap Button_Settings|wait 1|tap Button_Sound");

        // One tap on the sound button turns the label from on to off and saves IsSoundOn=0.
        Assert.Equal("Sound: on", Text(run.Screens[2], "Text_Sound_On"));
        Assert.Equal("Sound: off", Text(run.Last, "Text_Sound_Off"));
        Assert.Equal(0, Pref(prefs, "IsSoundOn"));
    }

    [Fact]
    public void Job19_LanguageArrowsAndButtonsSwitchEveryTextIconsOnNextEnable()
    {
        GameRun run = PlayAccepted("wait 1|tap Button_Settings|wait 1|tap Button_LanguageNext|tap Button_LanguageNext"
            + "|tap Button_LanguagePrev|tap Button_English|tap Button_Russian|tap Button_MainMenu|wait 1|tap Button_Settings|wait 1");

        // Screens 2 to 5 show settings opened in English, then the results of Next, Next and Prev.
        // Next from Russian gives English again, so the arrows wrap.
        string[] chosen = run.Screens.Skip(2).Take(4).Select(s => Text(s, "Text_Language") + "/" + Text(s, "Text_MainMenu")).ToArray();
        Assert.Equal(new[] { "English/Main menu", "Русский/Главное меню", "English/Main menu", "Русский/Главное меню" }, chosen);
        // Switching the language changes other labels too, such as the sound label on the same
        // screen line.
        Assert.Equal("Звук: вкл.", Text(run.Screens[3], "Text_Sound_On"));
        // The English icon is still shown right after switching to Russian, because icons follow
        // the language only when the screen is enabled again.
        Assert.Equal("EN", Text(run.Screens[3], "Icon_English"));
        // The English and Russian buttons set the language directly (Screens[6] and Screens[7]).
        Assert.Equal("Main menu", Text(run.Screens[6], "Text_MainMenu"));
        Assert.Equal("Главное меню", Text(run.Screens[7], "Text_MainMenu"));
        // Back on the menu the Play label is in Russian, and on reopening settings only the
        // Russian icon is shown.
        Assert.Equal("Играть", Text(run.Screens[9], "Text_Play"));
        Assert.Equal("RU", Text(run.Last, "Icon_Russian"));
        Assert.Null(Text(run.Last, "Icon_English"));
    }

    [Fact]
    public void Job20_RestoreFindsNothingSoAdsStay()
    {
        string prefs = NewPrefs(Accepted);
        GameRun run = Play(prefs, "wait 1|tap Button_Settings|wait 1|tap Button_Restore|wait 1");

        // Restore finds nothing, so the banner is never hidden and AdPurchased is never written to
        // prefs.
        Assert.Contains("[iap] restore: nothing to restore", run.Output);
        Assert.Contains("[ads] banner shown", run.Output);
        Assert.DoesNotContain("[ads] banner hidden", run.Output);
        Assert.Null(Pref(prefs, "AdPurchased"));
    }

    [Fact]
    public void Job21_ReportsBestsAndProgressAndOpensPlatformUi()
    {
        // BestScore is 5 on seed 5. The leaderboard and achievements buttons each print what the
        // platform UI lists before the run starts.
        GameRun run = Play(NewPrefs(Accepted + " BestScore=5"),
            "wait 2|tap Button_Leaderboard|wait 1|tap Button_Achievements|wait 1|tap Button_Play|wait 12", "--seed", "5");

        Assert.Contains("[social] leaderboards: none", run.Output);
        Assert.Contains("[social] achievements: achievement_balls_20=5 achievement_score_100=5", run.Output);
        // Only scores above the saved best are posted: 5 never is, while later scores such as 6
        // and 9 are.
        Assert.DoesNotContain("[social] score leaderBoard 5", run.Output);
        Assert.Contains("[social] score leaderBoard 6", run.Output);
        Assert.Contains("[social] score leaderBoard 9", run.Output);
        // Progress for the score achievement is sent along with the score, here 9.
        Assert.Contains("[social] achievement achievement_score_100 9", run.Output);
        Assert.Contains("[social] score damageBoard 5", run.Output);
    }

    [Fact]
    public void Job21_OfflineTheButtonsSignInAgainInsteadOfOpeningTheUi()
    {
        // DestroyRun plus --offline: the commands visit the leaderboard, achievements and upgrades
        // (with a reward tap), then play a quick run to game over.
        GameRun run = Play(NewPrefs(Accepted), "wait 1|tap Button_Leaderboard|wait 1|tap Button_Achievements|wait 1"
            + "|tap Button_Upgrades|wait 1|tap Button_RewardForAd|tap Button_MainMenu|wait 1|tap Button_Play|wait 4", DestroyRun.Append("--offline").ToArray());

        // There are three sign-in failures: one at launch and one for each of the two platform
        // buttons, which never open their UI.
        Assert.Equal(3, Regex.Matches(run.Output, Regex.Escape("[social] sign-in failed")).Count);
        Assert.DoesNotContain("[social] leaderboards", run.Output);
        Assert.DoesNotContain("[social] achievements", run.Output);
        // Offline no ad loads or is ready: no banner, no daily reward, no continue at game over.
        Assert.DoesNotContain("[ads] banner shown", run.Output);
        Assert.Contains("no button Button_RewardForAd", run.Output);
        Assert.StartsWith("screens: Panel_Game, Screen_GameOver |", run.Last);
        Assert.Null(Text(run.Last, "Text_Continue"));
    }

    [Fact]
    public void Job22_LinksOpenAndFollowPaysAfterSixSecondsAway()
    {
        string prefs = NewPrefs(Accepted);
        // Screens[8] follows the 0.5 s background after the first Follow tap, and Screens[11]
        // follows the 7 s background after the second. The third tap, command 13, finds no button.
        GameRun run = Play(prefs, "wait 1|tap Button_Rate|wait 1|tap Button_OtherGame|wait 1|tap Button_MoreGames|wait 1"
            + "|tap Button_Follow|background 0.5|wait 1.5|tap Button_Follow|background 7|wait 1.5|tap Button_Follow");

        Assert.Contains("[url] market://details?id=com.torderio.ballsbricksfall", run.Output);
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.torderio.swipecraft", run.Output);
        Assert.Contains("[url] https://play.google.com/store/apps/developer?id=Sample+Developer", run.Output);
        // Both Follow taps open the link, but only the second, after a long enough absence, pays.
        Assert.Equal(2, Regex.Matches(run.Output, Regex.Escape("[url] https://social.example/follow")).Count);
        // Back too soon: nothing; after more than 6 s: the coins, and the button goes.
        Assert.NotNull(Text(run.Screens[8], "Text_Follow"));
        Assert.Null(Text(run.Screens[11], "Text_Follow"));
        Assert.Contains("no button Button_Follow", run.Output);
        // Starting from prefs with no coins, 100 coins are saved, so the follow reward is 100.
        Assert.Equal(100, Pref(prefs, "Coins"));

        GameRun offline = PlayAccepted("wait 1|tap Button_Follow", "--offline");
        // Offline, the Follow button is not offered at all.
        Assert.Null(Text(offline.Screens[0], "Text_Follow"));
        Assert.Contains("no button Button_Follow", offline.Output);
    }

    [Fact]
    public void Job23_BannerAfterPolicyAndTutorialNoneWithAdsOff()
    {
        // Fresh prefs go through the policy and the three tutorial steps, and the banner is first
        // shown after the last Next, which ends the tutorial.
        GameRun first = Play(NewPrefs(), "wait 0.5|toggle Toggle_PolicyRead|tap Button_GoToGame|wait 1|tap Button_Next|tap Button_Next|wait 1|tap Button_Next|wait 1");
        Assert.True(first.Output.IndexOf("[ads] banner shown") > first.Output.LastIndexOf("> tap Button_Next"));

        // With AdPurchased=1, the quick run reaches game over with neither a banner nor an
        // interstitial.
        GameRun adsOff = Play(NewPrefs(Accepted + " AdPurchased=1"), "wait 1|tap Button_Play|wait 4", DestroyRun);
        Assert.Contains("Screen_GameOver", adsOff.Last);
        Assert.DoesNotContain("[ads] banner shown", adsOff.Output);
        Assert.DoesNotContain("[ads] interstitial", adsOff.Output);
    }

    [Fact]
    public void Job24_RemoteSettingsReplaceInspectorValues()
    {
        // The inspector's coin upgrade costs 5.
        GameRun run = Play(NewPrefs(Accepted + " Coins=3"), "wait 1|tap Button_Upgrades|wait 1|tap Button_Buy_Coin", "--remote", "Coin_Cost=1");

        // Three coins would not cover a cost of 5. With the remote cost of 1 the buy goes through,
        // so the level goes to 2 and 2 coins remain.
        Assert.Equal("2", Text(run.Last, "Text_Lvl_Coin"));
        Assert.Equal("2", Text(run.Last, "Text_UpgradesCoins"));
    }

    [Fact]
    public void Job25_LaserIsShownThenRemovedByItsAnimation()
    {
        // After the first 2 s of play, a screen line comes every 0.1 s for 4 s, with the
        // horizontal laser as the one non-brick kind.
        GameRun run = PlayAccepted("wait 1|tap Button_Play|wait 2" + string.Concat(Enumerable.Repeat("|wait 0.1", 40)), "--seed", "1",
            "--remote", "NotBrickProbability=5", "--remote", "HorizontalLaser_Probability=100");

        // lasers counts the laser objects on each line. The first appears after the first line, a
        // later line has none again, so the animation removed it, and at most 3 are up at once.
        int[] lasers = run.Screens.Select(s => Regex.Matches(s, Regex.Escape("LaserHorizontal(Clone)=laser")).Count).ToArray();
        int shown = System.Array.FindIndex(lasers, n => n > 0);
        Assert.True(shown > 0);
        Assert.Contains(0, lasers.Skip(shown));
        Assert.True(lasers.Max() <= 3);
    }
}

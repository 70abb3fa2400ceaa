/*
 * Exercises the game's rules directly on its own classes by building small scenes in this process.
 * Each test creates objects with Make (whose last argument false leaves the object inactive until
 * SetActive) or with BuildScene (which takes key=value start values such as Coins=25 or LVL_0=20).
 * Private fields are written through Scene.Set and read back through Field. Time moves only
 * through EngineHost.Step and Wait, so a destroyed object reads as null only after the next step.
 * Several rules live in static state (Admob flags, Ball values, PlayerPrefs, the store's owned
 * set), and the ad-off test clears that set itself so later tests do not see the item.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using BallsNBricksFall;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, on the game's classes in this process.</summary>
public class RuleTests : InProcessTest
{
    /// <summary>
    /// Three distinct colours, so a cell's sprite colour shows which band of three counts its count
    /// falls in.
    /// </summary>
    private static readonly Color[] Colors = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };

    /// <summary>
    /// Builds a hitable cell with a 0.9 box collider and wires its text and sprite into its private
    /// fields before any count is set, so SetCount and SetColors have something to draw on.
    /// </summary>
    private static Cell MakeCell(float x, float y, int count)
    {
        GameObject go = Make("Cell", x, y);
        go.tag = Constants.HITABLE_TAG;
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
        Cell cell = go.AddComponent<Cell>();
        Scene.Set(cell, "_countText", go.AddComponent<TextMesh>());
        Scene.Set(cell, "_spriteRenderer", go.AddComponent<SpriteRenderer>());
        // Count is set both directly and through SetCount, so the cell's value and its shown text
        // start equal.
        cell.Count = count;
        cell.SetCount(count);
        cell.SetColors(Colors, 3);
        return cell;
    }

    /// <summary>
    /// The power-up handlers are given this as the pickup that was hit; the laser handlers fire
    /// along its x and y.
    /// </summary>
    private static Pickable MakePickable(float x, float y)
    {
        return Make("Pickable", x, y, false).AddComponent<Pickable>();
    }

    [Fact]
    public void CellHit_TakesAtMostItsCountStepsColoursAndBreaksAtZero()
    {
        Cell cell = MakeCell(0, 0, 10);
        SpriteRenderer sprite = cell.GetComponent<SpriteRenderer>();
        List<IHitableByBall> told = new List<IHitableByBall>();
        cell.OnDestroyedByBall += told.Add;
        // Counts 1-3 take the first colour, 4-6 the second, 7-9 the third, 10 the first again.
        Assert.Equal(Colors[0], sprite.color);

        // 10 - 4 = 6, which falls in the 4-6 band and so takes the second colour.
        cell.BallHit(null, 4);
        Assert.Equal(6, cell.Count);
        Assert.Equal("6", cell.GetComponent<TextMesh>().text);
        Assert.Equal(Colors[1], sprite.color);
        // 6 - 3 = 3 takes the first colour again, and the cell is not yet reported as destroyed.
        cell.BallHit(null, 3);
        Assert.Equal(Colors[0], sprite.color);
        Assert.Empty(told);

        // Only 3 is left, so a hit of 5 takes 3: the damage total is 4 + 3 + 3 = 10, not 12.
        cell.BallHit(null, 5);
        Assert.Equal(10, Utils.GetDamage());
        Assert.Equal(new IHitableByBall[] { cell }, told);
        // The destroy event fires during the hit, but the object itself is gone only after a step.
        EngineHost.Step();
        Assert.True(cell == null);
    }

    [Fact]
    public void UtilsBests_KeepTheHigherAndTellOnlyWhenTheScoreIsBeaten()
    {
        // SetBestScore returns true only when the old best is beaten; an equal score of 10 does
        // not count.
        Assert.True(Utils.SetBestScore(10));
        Assert.False(Utils.SetBestScore(10));
        Assert.False(Utils.SetBestScore(4));
        Assert.Equal(10, Utils.GetBestScore());
        // The lower damage of 3 does not replace the best of 8.
        Utils.SetBestDamage(8);
        Utils.SetBestDamage(3);
        Assert.Equal(8, Utils.GetBestDamage());
    }

    [Fact]
    public void NormalizeProbabilities_SharesOfBothGroupsSumToOneAndRepeatTheSame()
    {
        // Made inactive so the manager's own start-up does not run before the probabilities are
        // set.
        GameObject go = Make("GameManager", 0, 0, false);
        GameManagerBehaviour gm = go.AddComponent<GameManagerBehaviour>();
        Scene.Set(gm, "_brickProbability", 0.3f);
        Scene.Set(gm, "_triangleProbability", 0.25f);
        Scene.Set(gm, "_notBrickProbabilty", 0.2f);
        Scene.Set(gm, "_startEmptyProbability", 0.2f);
        gm._powerUps = new[] { new GameManagerBehaviour.PowerUp { Probability = 0.2f }, new GameManagerBehaviour.PowerUp { Probability = 0.4f } };

        // Bricks, triangles and not-bricks form one group: 0.3 + 0.25 + 0.2 = 0.75, so the brick
        // share is 0.3 / 0.75 = 0.4. The start-empty value and the power-ups form the other: 0.2 +
        // 0.2 + 0.4 = 0.8, giving 0.25, 0.25 and 0.5.
        gm.NormalizeProbabilities();
        // A second call must leave every share as the first call left it.
        gm.NormalizeProbabilities();

        Assert.Equal(0.4f, Field<float>(gm, "_brickProbability"), 4);
        Assert.Equal(0.25f / 0.75f, Field<float>(gm, "_triangleProbability"), 4);
        Assert.Equal(0.2f / 0.75f, Field<float>(gm, "_notBrickProbabilty"), 4);
        Assert.Equal(0.25f, Field<float>(gm, "_emptyProbabilty"), 4);
        Assert.Equal(0.25f, gm._powerUps[0].NormalizedProbability, 4);
        Assert.Equal(0.5f, gm._powerUps[1].NormalizedProbability, 4);
    }

    [Fact]
    public void Tutorial_StepsOneAtATimeAndLeavesPastEitherEnd()
    {
        TutorialBehaviour tutorial = Make("Tutorial", 0, 0).AddComponent<TutorialBehaviour>();
        GameObject[] steps = { Make("1", 0, 0, false), Make("2", 0, 0, false), Make("3", 0, 0, false) };
        Scene.Set(tutorial, "_tutorialObjects", steps);
        int exits = 0;
        tutorial.ExitToMenu = () => exits++;
        // Reports which steps are shown, in step order.
        bool[] Shown()
        {
            return steps.Select(s => s.activeSelf).ToArray();
        }

        tutorial.CurrentStep = 0;
        // Back from the first step leaves the tutorial, yet step 0 stays shown.
        tutorial.Back();
        Assert.Equal(1, exits);
        Assert.Equal(new[] { true, false, false }, Shown());
        tutorial.Next();
        tutorial.Next();
        Assert.Equal(new[] { false, false, true }, Shown());
        // Next from the last step leaves as well and keeps step 2 as the current step, so the Back
        // below shows step 1.
        tutorial.Next();
        Assert.Equal(2, exits);
        tutorial.Back();
        Assert.Equal(new[] { false, true, false }, Shown());
        // Each out-of-range step leaves once (3 and then 4 exits) and keeps the current step at 1.
        tutorial.CurrentStep = 3;
        tutorial.CurrentStep = -1;
        Assert.Equal(4, exits);
        Assert.Equal(1, tutorial.CurrentStep);
    }

    [Fact]
    public void LanguageChooser_WrapsByOneLengthAndSetsTheLocalizationLanguage()
    {
        // Created inactive and activated only after AllTexts and UpgradesGrid are set, so whatever
        // it runs on activation finds them.
        GameObject locObject = Make("Localization", 0, 0, false);
        LocalizationUpdateComponentText localization = locObject.AddComponent<LocalizationUpdateComponentText>();
        localization.AllTexts = new Text[0];
        localization.UpgradesGrid = Make("Grid", 0, 0).transform;
        locObject.SetActive(true);
        GameObject chooserObject = Make("Chooser", 0, 0);
        // The chooser's shown language is read from this child label.
        Text label = Make("Text_Language", 0, 0).AddComponent<Text>();
        label.transform.SetParent(chooserObject.transform);
        LangChooserBehaviour chooser = chooserObject.AddComponent<LangChooserBehaviour>();
        chooser.Localizator = localization;
        chooser.Languages = new[]
        {
            new GameManagerBehaviour.LanguagePair { Short = "EN", Long = "English" },
            new GameManagerBehaviour.LanguagePair { Short = "RU", Long = "Русский" },
        };

        // Moving back from the first of two languages wraps to the last, and also changes the
        // static language.
        chooser.MoveText(-1);
        Assert.Equal("Русский", label.text);
        Assert.Equal("RU", LocalizationUpdateComponentText.GetLanguage());
        // From index 1, one step forward wraps to index 0.
        chooser.MoveText(1);
        Assert.Equal("English", label.text);
        Assert.Equal("EN", localization.Language);
        // Placing at index 2 with two languages shows index 0, one full length round.
        chooser.PlaceText(2);
        Assert.Equal("English", label.text);
        chooser.SetLang("Русский");
        // An unknown name leaves the shown language as it was.
        chooser.SetLang("Deutsch");
        Assert.Equal("Русский", label.text);
    }

    [Fact]
    public void ShippedTexts_EveryKeyOnceAndNonEmptyInBothLanguages()
    {
        XmlDocument xml = new XmlDocument();
        xml.Load(Path.Combine(System.AppContext.BaseDirectory, "Resources", "LocalizationText.xml"));
        XmlNodeList sections = xml.DocumentElement.ChildNodes;
        // Each table's key count is checked against the XML section at the same position, so this
        // order must match the order of the file's sections.
        string[] tables = { "Other", "ConstantWordsDictionary", "UpgradesProbabilityDictionary", "UpgradesIncreaseDictionary" };
        foreach (SystemLanguage language in new[] { SystemLanguage.English, SystemLanguage.Russian })
        {
            // Initialize picks its language from the system language, so it is set before each
            // load.
            Application.systemLanguage = language;
            LocalizationUpdateComponentText.Initialize();
            for (int i = 0; i < tables.Length; i++)
            {
                IDictionary<string, string> texts = Field<IDictionary<string, string>>(typeof(LocalizationUpdateComponentText), tables[i]);
                Assert.Equal(sections[i].SelectNodes("TextKey").Count, texts.Count);
                // The tables are checked for neither the text the loader gives a key found more
                // than once nor the text for a key with no value.
                Assert.All(texts, t => Assert.DoesNotContain("found multiple times", t.Value));
                Assert.All(texts, t => Assert.NotEqual("No Text for " + t.Key + " found", t.Value));
            }
        }
        // The Russian table is the one still loaded, since the loop ends with Russian.
        Assert.Equal("Рекорд: ", LocalizationUpdateComponentText.GetConstText("Text_Best"));
    }

    [Theory]
    [InlineData(1200, 96f)]
    [InlineData(2160, 150f)]
    [InlineData(2400, 270f)]
    public void BannerHeight_SmallMiddleOrLargeByScreenDpAndNoneWithAdsOff(int height, float pixels)
    {
        // At 480 dpi one dp is 3 pixels, so the heights are 400, 720 and 800 dp; the banners are
        // 32, 50 and 90 dp, which is 96, 150 and 270 pixels.
        Screen.height = height;
        Screen.dpi = 480f;

        Assert.Equal(pixels, Admob.CalculateBannerHeight(), 3);
        // BannerHeight is 0.8 of the calculated height, cut to an int: 96 * 0.8 = 76.8 gives 76.
        Assert.Equal((int)(pixels * 0.8f), Admob.BannerHeight());
        // With ads bought off, there is no banner height at all.
        Admob.AdOffPurchased = true;
        Assert.Equal(0, Admob.BannerHeight());
    }

    [Theory]
    [InlineData(false, 120f)]
    [InlineData(true, 0f)]
    public void BannerPanel_MakesRoomForTheLoadedBannerOnlyWithAdsOn(bool adOff, float room)
    {
        BuildScene("Policy=1 TutorialFinished=1 AdPurchased=" + (adOff ? 1 : 0));
        // One second lets the banner finish loading before the panel's bottom offset is read.
        Wait(1);

        Assert.True(Admob.BannerLoaded);
        Assert.Equal(room, Scene.CanvasRoot.Find("Panel_Game").GetComponent<RectTransform>().offsetMin.y, 3);
    }

    [Fact]
    public void BuyUpgrade_SpendsTheCostRaisesTheLevelAndStopsAt21()
    {
        // 25 coins pay for two upgrades at 10 each, and level 20 is one short of the cap of 21.
        GameManagerBehaviour gm = BuildScene("Policy=1 TutorialFinished=1 Coins=25 LVL_0=20");
        UpgradeScript[] rows = Scene.CanvasRoot.GetComponentsInChildren<UpgradeScript>(true);
        float addBall = gm._powerUps[0].Probability;
        float destroy = gm._powerUps[9].Probability;

        // 25 - 10 = 15 coins, level 21, and the add-ball chance rises by 0.01.
        gm.BuyUpgrade(rows[0]);
        Assert.Equal(21, Utils.GetLVL(0));
        Assert.Equal(15, Utils.GetCoins());
        Assert.Equal(addBall + 0.01f, gm._powerUps[0].Probability, 4);
        Assert.Equal("21", rows[0].TextLvl.text);
        // At level 21 the purchase is refused: neither level nor coins change.
        gm.BuyUpgrade(rows[0]);
        Assert.Equal(21, gm._powerUps[0].LVL);
        Assert.Equal(15, Utils.GetCoins());

        // The ball trap goes down a step and shows the levels left.
        gm.BuyUpgrade(rows[9]);
        Assert.Equal(5, Utils.GetCoins());
        Assert.Equal(destroy - 0.01f, gm._powerUps[9].Probability, 4);
        Assert.Equal("20", rows[9].TextLvl.text);
        // One upgrade at its cap does not reach prestige.
        Assert.False(GameManagerBehaviour.PrestigeAchieved);
    }

    [Fact]
    public void OwnedAdOff_RestoredOrFoundAtSetUp_TurnsAdsOff()
    {
        try
        {
            BuildScene();
            Assert.False(Admob.AdOffPurchased);
            // The item is owned only in the store, so the restore button must find it there.
            StandInStore.MarkOwned("ad_off");
            Scene.CanvasRoot.GetComponent<UIManagerBehaviour>().OnRestoreButton();
            Assert.True(Admob.AdOffPurchased);
            Assert.Equal(1, PlayerPrefs.GetInt("AdPurchased"));

            // A fresh set-up with the flag cleared by hand must turn ads off again on its own.
            EngineHost.Reset();
            Admob.AdOffPurchased = false;
            BuildScene();
            Assert.True(Admob.AdOffPurchased);
        }
        finally
        {
            // The owned set is static and would otherwise leak ad_off into later tests.
            Field<HashSet<string>>(typeof(StandInStore), "s_Owned").Clear();
        }
    }

    [Fact]
    public void SoundOff_SilencesTheGame()
    {
        BuildScene();
        GameManagerBehaviour.PlayOneShot(new AudioClip { name = "a" });
        // playedCount counts clips played through the shared audio source.
        Assert.Equal(1, GameManagerBehaviour.Audio.playedCount);

        // The sound button turns sound off and stores 0 under IsSoundOn.
        Scene.CanvasRoot.GetComponent<UIManagerBehaviour>().OnSoundButton();
        GameManagerBehaviour.PlayOneShot(new AudioClip { name = "b" });
        Assert.Equal(1, GameManagerBehaviour.Audio.playedCount);
        Assert.Equal(0, PlayerPrefs.GetInt("IsSoundOn"));
    }

    [Fact]
    public void FingerAndTilt_PushTheBallsTowardTheirSide()
    {
        GameManagerBehaviour gm = BuildScene();
        gm.OnPlayButtonClicked();
        Wait(0.5f);
        Ball ball = GameManagerBehaviour.Balls[0];
        // Centres the ball and zeroes its motion, steps once, and returns the horizontal push that
        // step gave it.
        float Push()
        {
            ball.transform.position = new Vector3(0, ball.transform.position.y, 0);
            ball.Direction = Vector2.zero;
            EngineHost.Step();
            return ball.Direction.x;
        }

        // A press at the screen's left edge pushes left and one further right pushes right.
        Input.mousePosition = new Vector3(0, 960, 0);
        Input.SetMouseButton(0, true);
        Assert.True(Push() < 0);
        Input.mousePosition = new Vector3(1080, 960, 0);
        Assert.True(Push() > 0);
        Input.SetMouseButton(0, false);

        // Changing the control type turns the gyroscope on, and tilt takes over from the finger.
        Scene.CanvasRoot.GetComponent<UIManagerBehaviour>().OnControlTypeButton();
        Assert.True(Input.gyro.enabled);
        Input.gyro.gravity = new Vector3(-1, 0, 0);
        Wait(0.5f);
        Assert.True(Push() < 0);
        Input.gyro.gravity = new Vector3(1, 0, 0);
        Wait(0.5f);
        Assert.True(Push() > 0);
    }

    [Fact]
    public void TimedPowerUps_DamageStacksForFiveSecondsEachAndPauseHoldsIt()
    {
        GameManagerBehaviour gm = BuildScene();
        gm.OnPlayButtonClicked();
        EngineHost.Step();

        // Damage goes from 1 to 2 at t = 0 and to 3 at t = 2, each pick lasting 5 s.
        gm.Damage_OnCollision(null, null);
        Wait(2);
        gm.Damage_OnCollision(null, null);
        Assert.Equal(3, Ball.Damage);
        // At t = 5.5 the first pick has ended, while the second has 1.5 s left.
        Wait(3.5f);
        Assert.Equal(2, Ball.Damage);
        GameManagerBehaviour.pause = true;
        // While paused the second pick's time does not run, so damage stays 2.
        Wait(3);
        Assert.Equal(2, Ball.Damage);
        GameManagerBehaviour.pause = false;
        // The 2 s after the pause use up its last 1.5 s.
        Wait(2);
        Assert.Equal(1, Ball.Damage);
        Assert.True(gm.GameIsOn);
    }

    [Fact]
    public void TimedPowerUps_BoosterRenewsWithoutStackingAndExplodeLastsTwoSeconds()
    {
        GameManagerBehaviour gm = BuildScene();
        gm.OnPlayButtonClicked();
        EngineHost.Step();

        gm.Booster_OnCollision(null, null);
        Wait(2);
        // A second booster renews the first instead of stacking: the multiplier stays 70, not
        // higher.
        gm.Booster_OnCollision(null, null);
        Assert.Equal(70f, Ball.GravityMultiplier, 3);
        Wait(3.5f);
        Assert.Equal(70f, Ball.GravityMultiplier, 3);
        // By t = 6.5 the renewed booster has ended and the multiplier is back at 7.
        Wait(1);
        Assert.Equal(7f, Ball.GravityMultiplier, 3);

        // Explode divides the multiplier by 50 (7 becomes 0.14) for 2 s.
        gm.Explode_OnCollision(MakePickable(0, 0), null);
        Assert.Equal(7f / 50f, Ball.GravityMultiplier, 3);
        Wait(2.5f);
        Assert.Equal(7f, Ball.GravityMultiplier, 3);
        Assert.True(gm.GameIsOn);
    }

    [Fact]
    public void Contract_PullsEveryBallToThePickupThenFlingsThem()
    {
        GameManagerBehaviour gm = BuildScene();
        gm.OnPlayButtonClicked();
        Wait(0.5f);
        float y = Camera.main.transform.position.y;
        // With the first ball these make three, one on each side of the pickup.
        gm.AddBall(Make("At", -2, y).transform);
        gm.AddBall(Make("At", 2, y).transform);
        Pickable pickable = MakePickable(0, y - 1);

        gm.Contrate_OnCollision(pickable, null);
        // Within one step of the pick, picking stops, speed drops to 0 and every ball is disabled
        // while it is pulled in.
        EngineHost.Step();
        Assert.False(Ball.PickAllowed);
        Assert.Equal(0f, GameManagerBehaviour.RealSpeed);
        Assert.All(GameManagerBehaviour.Balls, b => Assert.False(b.enabled));
        bool together = false;
        // Up to 120 steps are allowed; the loop records whether all balls were once within 0.2 of
        // the pickup, and stops when picking is allowed again.
        for (int i = 0; i < 120 && !Ball.PickAllowed; i++)
        {
            together |= GameManagerBehaviour.Balls.All(b => (b.transform.position - pickable.transform.position).magnitude < 0.2f);
            EngineHost.Step();
        }
        Assert.True(together);
        Assert.True(Ball.PickAllowed);
        Assert.True(GameManagerBehaviour.RealSpeed > 0);
        Assert.Equal(3, GameManagerBehaviour.Balls.Count);
        Assert.All(GameManagerBehaviour.Balls, b => Assert.True(b.enabled));
        // At least one ball leaves with a sideways direction, so the balls are flung rather than
        // left at rest.
        Assert.Contains(GameManagerBehaviour.Balls, b => b.Direction.x != 0);
    }

    [Fact]
    public void Lasers_DamageEveryCellInTheirLineAndShowTheLaser()
    {
        GameManagerBehaviour gm = BuildScene();
        // Two cells share y = 1 with the pickup at (2, 1), and two share x = 2, one above and one
        // below.
        Cell left = MakeCell(-1, 1, 5);
        Cell weak = MakeCell(1, 1, 1);
        Cell above = MakeCell(2, 3, 5);
        Cell below = MakeCell(2, -2, 5);

        // One ball of damage 1: 2 to each cell in line.
        gm.HorizontalLaser_OnCollision(MakePickable(2, 1), null);
        Assert.Equal(3, left.Count);
        Assert.Equal(5, above.Count);
        Assert.NotNull(Object.FindObjectOfType<LaserScript>());
        // The vertical laser reaches above and below but leaves the cell at y = 1 and x = -1 at 3.
        gm.VerticalLaser_OnCollision(MakePickable(2, 1), null);
        Assert.Equal(3, above.Count);
        Assert.Equal(3, below.Count);
        Assert.Equal(3, left.Count);
        // The weak cell, with count 1, broke under the horizontal laser and is gone after a step.
        EngineHost.Step();
        Assert.True(weak == null);
    }

    [Fact]
    public void LostBall_OnFloorOrDestroyWallGoesWithKaboomAndTheLastEndsTheRun()
    {
        GameManagerBehaviour gm = BuildScene();
        gm.OnPlayButtonClicked();
        Wait(0.5f);
        Vector3 camera = Camera.main.transform.position;
        // The camera follows a falling ball: only a fast one reaches the floor.
        Ball extra = gm.AddBall(Make("At", 0, camera.y - 4.9f).transform);
        // Starting 4.9 below the camera at a speed of 20, the ball is past the floor within 0.2 s.
        extra.Direction = Vector2.down * 20;

        Wait(0.2f);
        Assert.True(extra == null);
        Assert.Single(GameManagerBehaviour.Balls);
        // The kaboom shows as a particle system, and the run goes on while a ball is left.
        Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
        Assert.True(gm.GameIsOn);

        Ball last = GameManagerBehaviour.Balls[0];
        // 2.3 to the left of the wall and moving right at 3, the last ball reaches the wall within
        // 1 s.
        last.transform.position = new Vector3(gm.LeftDestroyWall.transform.position.x - 2.3f, camera.y, 0);
        last.Direction = Vector2.right * 3;
        Wait(1);
        Assert.Empty(GameManagerBehaviour.Balls);
        Assert.False(gm.GameIsOn);
        Assert.True(gm.UIManager.IsGameOverActive());
    }

    [Fact]
    public void ReplayFromPause_AfterALongRunShowsTheHudKeepsTheFirstRowsAndStartsAfresh()
    {
        GameManagerBehaviour gm = BuildScene();
        gm.OnPlayButtonClicked();
        Wait(30);
        // A booster is picked just before the pause so the test can see that it does not survive
        // the replay.
        gm.Booster_OnCollision(null, null);
        gm.UIManager.OnPauseButton();
        Wait(1);
        gm.UIManager.OnReplayButton();
        Wait(0.1f);
        Assert.True(gm.UIManager.IsHUDActive());
        // After the replay some of the first rows of cells are still there.
        Assert.Contains(Field<List<Transform>>(gm, "cells"), c => c != null);
        // Neither the level-up nor the booster of the cleared run carries into the new one, after
        // the booster's 4 s and its one more second.
        Wait(6);
        Assert.Equal(0.3f, Field<float>(gm, "_maxSpeedChange"));
        Assert.Equal(Ball.DefaultGravity, Ball.Gravity);
    }

    [Fact]
    public void PullToTheLowestBall_NoneThroughABrickBetween()
    {
        // The balls' own colliders are on layer 8, which their rays leave out.
        Ball MakeBall(float y)
        {
            // Each ball gets a 0.3 box collider so the other ball's ray has something to reach.
            GameObject go = Make("Ball", 0, y);
            go.layer = 8;
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
            return go.AddComponent<Ball>();
        }
        Ball lowest = MakeBall(-2);
        Ball upper = MakeBall(2);
        Cell brick = MakeCell(0, 0, 5);
        // One step lets the new colliders take part in ray casts.
        EngineHost.Step();
        upper.Direction = lowest.Direction = Vector2.zero;
        upper.CalculateToLowestVector(lowest);
        // The brick at y = 0 stands between the balls at 2 and -2, so the upper ball gets no
        // downward pull.
        Assert.Equal(0f, upper.Direction.y);

        Object.Destroy(brick.gameObject);
        EngineHost.Step();
        upper.Direction = lowest.Direction = Vector2.zero;
        upper.CalculateToLowestVector(lowest);
        // With the brick gone the ray reaches the lower ball and the pull points down.
        Assert.True(upper.Direction.y < 0);
    }

    [Fact]
    public void AddCoin_TellsItsListenersWhenABallEntersThenGoes()
    {
        GameObject coin = Make("Coin", 0, 0);
        coin.AddComponent<BoxCollider2D>().isTrigger = true;
        AddCoin addCoin = coin.AddComponent<AddCoin>();
        List<AddCoin> told = new List<AddCoin>();
        addCoin.OnCollision += c => told.Add(c);
        GameObject rock = Make("Rock", 5, 0);
        rock.AddComponent<BoxCollider2D>();
        GameObject ball = Make("Ball", 5, 5);
        ball.tag = Constants.BALL_TAG;
        ball.AddComponent<BoxCollider2D>();

        // A collider on an object without the ball tag overlaps the trigger without telling anyone
        // or removing the coin.
        rock.transform.position = Vector3.zero;
        EngineHost.Step();
        Assert.Empty(told);
        Assert.True(coin != null);
        // The tagged ball overlaps the trigger: the listener is told once, then the coin is
        // destroyed.
        ball.transform.position = new Vector3(0.5f, 0, 0);
        EngineHost.Step();
        Assert.Equal(new[] { addCoin }, told);
        Assert.True(coin == null);
    }

    [Fact]
    public void LaserScript_RemovesItsLaserAtTheEndOfItsAnimation()
    {
        GameObject laser = Make("Laser", 0, 0);
        laser.AddComponent<LaserScript>();
        Animator animation = laser.AddComponent<Animator>();
        // The animation's event calls DestroyLaser at 0.5 s.
        animation.eventTime = 0.5f;
        animation.eventFunction = "DestroyLaser";

        // At 0.4 s the event has not fired; by 0.6 s it has.
        Wait(0.4f);
        Assert.True(laser != null);
        Wait(0.2f);
        Assert.True(laser == null);
    }

    [Fact]
    public void TintingButton_TintsEveryChildGraphicInactiveOnesToo()
    {
        GameObject go = Make("Button", 0, 0);
        Image image = go.AddComponent<Image>();
        Text label = Make("Label", 0, 0).AddComponent<Text>();
        label.transform.SetParent(go.transform);
        // The hidden child is inactive, yet it must be tinted like the others.
        Image hidden = Make("Hidden", 0, 0, false).AddComponent<Image>();
        hidden.transform.SetParent(go.transform);
        TintingButton button = go.AddComponent<TintingButton>();
        button.targetGraphic = image;

        button.interactable = false;
        Assert.All(new Graphic[] { image, label, hidden }, g => Assert.Equal(button.colors.disabledColor, g.color));
        button.interactable = true;
        Assert.All(new Graphic[] { image, label, hidden }, g => Assert.Equal(button.colors.normalColor, g.color));
    }

    [Fact]
    public void PolicyGoButton_TintFollowsTheReadToggle()
    {
        BuildScene("");
        Transform policy = Scene.CanvasRoot.Find("Screen_Policy");
        Graphic[] graphics = policy.Find("Button_GoToGame").GetComponentsInChildren<Graphic>(true);
        // The first toggle on the policy screen is the one that says the policy was read.
        Toggle toggle = policy.GetComponentsInChildren<Toggle>()[0];
        Color disabled = ColorBlock.defaultColorBlock.disabledColor;

        // The go button's image and its label are the two graphics that are tinted.
        Assert.Equal(2, graphics.Length);
        Assert.All(graphics, g => Assert.Equal(disabled, g.color));
        toggle.isOn = true;
        Assert.All(graphics, g => Assert.Equal(ColorBlock.defaultColorBlock.normalColor, g.color));
        toggle.isOn = false;
        Assert.All(graphics, g => Assert.Equal(disabled, g.color));
    }

    [Fact]
    public void CameraTools_ScreenRectIsTheCamerasVisibleWorldRectangle()
    {
        Camera camera = Make("Camera", 1, 2).AddComponent<Camera>();
        camera.orthographicSize = 4f;
        camera.aspect = 0.5f;

        Rect rect = CameraTools.GetScreenRect();

        // Size 4 is half the height, so the height is 8 and the width 8 * 0.5 = 4. Centred on (1,
        // 2), the corner is at 1 - 2 = -1 and 2 - 4 = -2.
        Assert.Equal(new[] { -1f, -2f, 4f, 8f }, new[] { rect.x, rect.y, rect.width, rect.height });
    }
}

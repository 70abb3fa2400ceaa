/*
 * Runs a downward-scrolling ball-and-brick game: the camera moves down at a speed that follows the
 * balls, and every two column widths of travel a new row of bricks, triangles, empty cells and
 * power-up pickups is generated at the grid's bottom row. Update ties the parts together each
 * frame: it advances the sound throttles, sets RealSpeed from how fast the low balls fall, spawns
 * rows, raises difficulty and level, then applies the chosen control function to every ball.
 * Pickups reach the *_OnCollision handlers through each PowerUp's event, and timed effects run as
 * coroutines through TemporaryEffect, checking the shared pause flag and _runNumber. A run starts
 * in StartGame and ends when the last ball is removed. The score, the second-chance flag and the
 * sound and ad settings persist in PlayerPrefs, and UI buttons reach the game only through
 * listeners added in SubscribeToUIManager.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Xml.Schema;
using UnityEngine.Events;

namespace BallsNBricksFall
{

    /// <summary>
    /// Much of the game state is static (Balls, RealSpeed, pause, Control, Audio), so every
    /// instance of this component would share it.
    /// </summary>
    public class GameManagerBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Serializable so the inspector can wire a handler per power-up; the arguments are the
        /// touched pickup and the ball that touched it, passed on by CreatePickable.
        /// </summary>
        [Serializable]
        public class PowerUpEvent : UnityEvent<Pickable, Ball> { }

        /// <summary>
        /// When set, Awake replaces the inspector tuning values with RemoteSettings values, using
        /// each current value as the fallback.
        /// </summary>
        [SerializeField] bool _takeRemote;

        /// <summary>
        /// Awake compares LongEn with the name of Application.systemLanguage; Long is what
        /// LangChooser.SetLang receives, and the whole array becomes LangChooser.Languages.
        /// </summary>
        [Serializable]
        public struct LanguagePair
        {
            public string Short;
            public string Long;
            public string LongEn;
        }


        /// <summary>
        /// Tuning for one pickup kind. Probability is a raw weight raised by ProbabilityStep times
        /// Multiplier per level; NormalizedProbability is its share of the empty-plus-pickups total
        /// set by NormalizeProbabilities; LVL runs up to the cap of 21 in BuyUpgrade; Act is
        /// invoked when a ball touches the pickup.
        /// </summary>
        [Serializable]
        public struct PowerUp
        {
            public Pickable Prefab;
            public float Probability;
            public float ProbabilityStep;
            public float NormalizedProbability;
            public int LVL;
            public int Cost;
            public int Multiplier;
            public PowerUpEvent Act;
        }

        /// <summary>
        /// Only Gyroscope and Finger are in AvailableControls; the array order gives the index
        /// stored in Control and the order the control button cycles through.
        /// </summary>
        public enum ControlType { Keyboard, SideScreen, Gyroscope, Finger }
        public static readonly ControlType[] AvailableControls = {ControlType.Gyroscope, ControlType.Finger};

        /// <summary>
        /// Per-column outcome in CreateLine; Null is the default enum value, so a new array starts
        /// with every column undecided.
        /// </summary>
        private enum CellType { Null, Empty, Brick, Triangle, Pickable }

        /// <summary>
        /// Guards a timed power-up effect. Timer holds the remaining seconds and is counted down by
        /// the coroutine the actor starts; a Timer of 0 means no coroutine of a non-stackable
        /// effect is running.
        /// </summary>
        private class TemporaryEffect
        {
            /// <summary>
            /// Shared by every coroutine started for this effect; non-stackable coroutines
            /// decrement it directly, so a new pickup extends them by rewriting it.
            /// </summary>
            public int Timer;
            private Action<Pickable, Ball, TemporaryEffect> CoroutineActor;
            private bool _stackable;

            public TemporaryEffect(Action<Pickable, Ball, TemporaryEffect> Corout, bool stackable = false)
            {
                _stackable = stackable;
                CoroutineActor = Corout;
            }

            /// <summary>
            /// Non-stackable: the first pickup starts the actor, and later ones while Timer is
            /// above 0 only reset the remaining time, e.g. a booster with 1 second left picked
            /// again goes back to 4 with one coroutine. Stackable: every call starts another actor.
            /// </summary>
            public void Do(Pickable sender, Ball ball, int time)
            {
                if (Timer == 0 || _stackable)
                {
                    Timer = time;
                    CoroutineActor(sender, ball, this);
                }
                else
                {
                    Timer = time;
                }
            }
        }

        /// <summary>
        /// Grid size in cells; SetUpGrid divides the screen width and height by these to get stepX
        /// and stepY.
        /// </summary>
        public int RowCount;
        public int ColumnCount;

        /// <summary>
        /// Weights for a new column: brick, triangle and open (empty or pickup).
        /// NormalizeProbabilities rescales the three to sum to 1; the defaults 0.3, 0.25 and 0.2
        /// become 0.4, about 0.33 and about 0.27.
        /// </summary>
        [SerializeField] float _brickProbability = 0.3f;
        [SerializeField] float _triangleProbability = 0.25f;
        [SerializeField] float _notBrickProbabilty = 0.2f;
        /// <summary>
        /// _startEmptyProbability is the raw empty weight; _emptyProbabilty is overwritten with its
        /// normalized share when Start runs, before any line is created.
        /// </summary>
        [SerializeField] float _startEmptyProbability = 0.2f;
        [SerializeField] float _emptyProbabilty = 0.2f;

        /// <summary>
        /// Lines per color before a level ends: NextLevel fires once currentMaxCellCount has grown
        /// cellColors.Length times _colorStep past startMaxCellCount, and _colorStep starts from
        /// this value each run.
        /// </summary>
        [SerializeField] int _startColorStep =  30;

        /// <summary>
        /// Per-line growth of the hit-count range of new cells, applied in UpgradeDifficulty; the
        /// minimum grows more slowly than the maximum, so the range widens.
        /// </summary>
        [SerializeField] float _upgradeMaxCellCount = 1f;
        [SerializeField] float _upgradeMinCellCount = 0.8f;

        /// <summary>
        /// Largest allowed gap between the maximum and minimum hit counts; _findLowestLimit is the
        /// height margin FindLowestBall needs before switching its pick on most calls.
        /// </summary>
        [SerializeField] float _maxDiffCellCount = 10f;
        [SerializeField] float _findLowestLimit = 0.4f;

        /// <summary>
        /// Hit-count base of the current level; StartGame resets it from the base values and
        /// NextLevel raises it by 10.
        /// </summary>
        private int startMinCellCount = 1;
        private int startMaxCellCount = 2;
        private int basestartMinCellCount = 1;
        private int basestartMaxCellCount = 2;

        /// <summary>
        /// Largest change to RealSpeed per frame; the booster doubles it and levels scale it, and
        /// StartGame restores it from _baseMaxSpeedChange.
        /// </summary>
        [SerializeField] float _maxSpeedChange = 0.3f;
        private float _baseMaxSpeedChange;

        private bool _soundOn = true;
        /// <summary>
        /// Index into AvailableControls of the active control, or -1 when the active type is not
        /// listed there.
        /// </summary>
        public static int Control;

        public BoxCollider2D LeftWall;
        public BoxCollider2D RightWall;
        public BoxCollider2D TopWall;
        public BoxCollider2D StartButton;
        public BoxCollider2D LeftDestroyWall;
        public BoxCollider2D RightDestroyWall;

        /// <summary>
        /// Parent of every cell and pickup; each one's local position under it comes from
        /// GetPositionFromModel.
        /// </summary>
        private static Transform _gridContainer;
        private const string CurrentScorePref = "CurrentScore";
            
        public UIManagerBehaviour UIManager;

        /// <summary>
        /// Current downward camera speed in world units per second; Update moves it toward the fall
        /// speed of the low balls within DefaultSpeed and MaxSpeed.
        /// </summary>
        public static float RealSpeed = 0f;


        [SerializeField] float _startDefaultSpeed;
        [SerializeField] float _startMaxVerticalSpeed;
        private float DefaultSpeed;
        
        /// <summary>
        /// World size of one grid column and row; stepX also sets the scale of cells and balls and
        /// the distance between new lines.
        /// </summary>
        private float stepX;
        private float stepY;
        private static Rect _screenRect;
        private List<Transform> cells;
        [SerializeField] private Cell brickPrefab;
        [SerializeField] private Cell[] trianglePrefabs;

        [SerializeField] private Color[] cellColors;
        /// <summary>
        /// Color step passed to each cell; it grows by 1 per level, which also makes each level
        /// need cellColors.Length more lines.
        /// </summary>
        private int _colorStep;

        /// <summary>
        /// Float hit-count range for new cells, widened per line in UpgradeDifficulty and truncated
        /// to an int in CreateCell.
        /// </summary>
        private float currentMinCellCount = 0;
        private float currentMaxCellCount = 0;

        /// <summary>
        /// Gyroscope target as a fraction from the left wall (0) to the right wall (1); starts in
        /// the middle.
        /// </summary>
        private float Gyrox = 0.5f;

        [SerializeField] private Transform AchievementParent;
        [SerializeField] private AudioSource _audio;
        [SerializeField] private GameObject _upgradeGrid;
        public static AudioSource Audio;

        private bool _gameIsOn;
        /// <summary>
        /// Incremented whenever a run is cleared; BoosterCoroutine compares it with a copy to tell
        /// whether its run has ended.
        /// </summary>
        private int _runNumber;

        /// <summary>
        /// Distance the camera has moved since the last line; a line is created once it exceeds two
        /// column widths. NextLevel sets it negative to leave a longer gap.
        /// </summary>
        private float _downpoint;
        /// <summary>
        /// Lines created in this run; it is the score that is shown, saved and reported.
        /// </summary>
        private int nTurn;
        [SerializeField] private int _currentLevel = 1;
        
        [SerializeField] private float _startMaxSpeed;
        private float MaxSpeed;
    
        [SerializeField] private float _startPlayerPower;
        private float _playerPower;
        [SerializeField] private Pickable prestigeCoinPrefab;
        
        [SerializeField] public PowerUp[] _powerUps;

        [SerializeField]
        private GameObject _horizontalLaserPrefab;
        [SerializeField]
        private GameObject _verticalLaserPrefab;


        public bool GameIsOn { get { return _gameIsOn; } private set { _gameIsOn = value; } }

        /// <summary>
        /// Static list of live balls; AddBall also puts the menu ball here, so the count is not 0
        /// in the menu.
        /// </summary>
        public static List<Ball> Balls = new List<Ball>();

        [SerializeField] private Ball _ballPrefab;
        [SerializeField] private Transform _ballStartPos;
        /// <summary>
        /// Set while a rewarded ad is showing, so a second tap does not start another.
        /// </summary>
        private bool _adStarted;
        /// <summary>
        /// True once this run has been continued through a rewarded ad; GameOver offers the
        /// continue only while it is false. It is saved along with the score.
        /// </summary>
        private bool _secondChanceGained;

        [SerializeField]
        private Transform _cameraTransform;

        [SerializeField]
        private ParticleSystem _ballKaboom;


        public LanguagePair[] LanguageCorrelation;
        public LangChooserBehaviour LangChooser;




        /// <summary>
        /// Remote values are read first, so the per-level power-up bonus below is added on top of
        /// them.
        /// </summary>
        private void Awake()
        {
            if (_takeRemote)
            {
                _startDefaultSpeed = RemoteSettings.GetFloat("StartDefaultSpeed", _startDefaultSpeed);

                _brickProbability = RemoteSettings.GetFloat("BrickProbability", _brickProbability);
                _triangleProbability = RemoteSettings.GetFloat("TriangleProbability", _triangleProbability);
                _notBrickProbabilty = RemoteSettings.GetFloat("NotBrickProbability", _notBrickProbabilty);
                _startEmptyProbability = RemoteSettings.GetFloat("EmptyProbability", _startEmptyProbability);

                _startColorStep = RemoteSettings.GetInt("ColorStep", _startColorStep);

                _upgradeMaxCellCount = RemoteSettings.GetFloat("UpgradeMaxCellCount", _upgradeMaxCellCount);
                _upgradeMinCellCount = RemoteSettings.GetFloat("UpgradeMinCellCount", _upgradeMinCellCount);

                _maxDiffCellCount = RemoteSettings.GetFloat("MaxDiffCellCount", _maxDiffCellCount);
                _findLowestLimit = RemoteSettings.GetFloat("FindLowestLimit", _findLowestLimit);
            
                _maxSpeedChange = RemoteSettings.GetFloat("MaxSpeedChange", _maxSpeedChange);

                _startMaxSpeed = RemoteSettings.GetFloat("StartMaxSpeed", _startMaxSpeed);

                _startPlayerPower = RemoteSettings.GetFloat("PlayerPower", _startPlayerPower);
                
                
                // Remote keys for power-ups are the prefab name plus a suffix, so renaming a
                // prefab changes which remote values it reads.
                for (int i = 0; i < _powerUps.Length; i++)
                {
                    
                    _powerUps[i].Probability = RemoteSettings.GetFloat(_powerUps[i].Prefab.name + "_Probability", _powerUps[i].Probability);
                    _powerUps[i].ProbabilityStep = RemoteSettings.GetFloat(_powerUps[i].Prefab.name + "_ProbabilityStep", _powerUps[i].ProbabilityStep);
                     _powerUps[i].Cost = RemoteSettings.GetInt(_powerUps[i].Prefab.name + "_Cost", _powerUps[i].Cost);
                    
                }
                
            }

            SetControl(ControlType.Finger);
            
            // Re-applies saved upgrade levels: each level above 1 adds ProbabilityStep times
            // Multiplier, e.g. a step of 0.05, Multiplier 1 and LVL 4 add 0.15 to the base weight.
            for (int i = 0; i < _powerUps.Length; i++)
            {
                _powerUps[i].LVL = Utils.GetLVL(i);
                _powerUps[i].Probability += _powerUps[i].ProbabilityStep * (_powerUps[i].LVL - 1) * _powerUps[i].Multiplier; 
            }
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Admob.AdOffPurchased = PlayerPrefs.GetInt(_adPurchasePref, 0) == 1;

            SocialPlatformStatic.LeaderBoardCode = _leaderBoardCode;
            SocialPlatformStatic.PrestigeBoardCode = _prestigeBoardCode;
            SocialPlatformStatic.DamageBoardCode = _damageBoardCode;
            SocialPlatformStatic.LeaderBoardCodeIOS = _leaderBoardCodeIOS;
            SocialPlatformStatic.PrestigeBoardCodeIOS = _prestigeBoardCodeIOS;
            SocialPlatformStatic.DamageBoardCodeIOS = _damageBoardCodeIOS;
            SocialPlatformStatic.InitiateLogin();
            Audio = _audio;
            UIManager.SetSound(_soundOn = GetSound());
            Audio.enabled = _soundOn;
            DefaultSpeed = _startDefaultSpeed;
            MaxSpeed = _startMaxSpeed;
            _baseMaxSpeedChange = _maxSpeedChange;
            // Booster and exploder are not stackable, so a repeat pickup only extends their
            // timers; damager and the start booster start a new coroutine for each pickup.
            _booster = new TemporaryEffect((pickable, ball, controller) => StartCoroutine(BoosterCoroutine(controller)));

            _exploder = new TemporaryEffect((pickable, ball, controller) => StartCoroutine(ExplodeCoroutine(controller)));

            _damager = new TemporaryEffect((pickable, ball, controller) => StartCoroutine(DamageCoroutine(controller)), true);

            _startBooster = new TemporaryEffect((pickable, ball, controller) => StartCoroutine(StartBoosterCoroutine(controller)), true);
            Debug.Log(Application.systemLanguage.ToString());

            LangChooser.Languages = LanguageCorrelation;

            // The first entry whose LongEn equals the system language name is used; with no match
            // SetLang is not called.
            for (int i = 0; i < LanguageCorrelation.Length; i++)
            {
                if (LanguageCorrelation[i].LongEn == Application.systemLanguage.ToString())
                {
                    LangChooser.SetLang(LanguageCorrelation[i].Long);
                    break;
                }
            }

            Admob.LoadBanner();
        }

        // Use this for initialization
        void Start()
        {

            // Runs before any line exists, so a prestige prefab swap is in place before the first
            // row is generated.
            CheckPrestige();

            _secondChanceGained = PlayerPrefs.GetInt(_secondChancePref, 0) == 1;

            _screenRect = GetScreenRect();

            // Ball caps are static and shared by all balls; here the cap is 1.2 times the camera's
            // maximum, while StartGame later sets 1.3 times.
            Ball.MaxSpeed = MaxSpeed * 1.2f;
            Ball.MaxVerticalSpeed = _startMaxVerticalSpeed;
            NormalizeProbabilities();

            SubscribeToUIManager();

            // SetUpGrid must come before SetUpLevelBounds, which needs stepX, stepY and the grid
            // container; _screenRect is set above for the same reason.
            SetUpGrid();

            SetUpLevelBounds();

            // These three coroutines loop for the life of the object: the screen rect refresh,
            // achievement reporting and the follow button, each once per second.
            StartCoroutine(RefreshScreenRect());

            StartCoroutine(AchievementHandler());

            StartCoroutine(FollowButtonHandler());

            SpawnMenuBall();
        }

        private IEnumerator Subscribe()
        {
            while (UIManager.PlayButtonClicked == null)
            {
                SubscribeToUIManager();
                yield return new WaitForEndOfFrame();
            }
        }


        private Ball MenuBall;
        /// <summary>
        /// The menu ball is created through AddBall, so it is in Balls, and it is set to stand
        /// still; StartGame replaces it with a moving ball at the same spot.
        /// </summary>
        private void SpawnMenuBall()
        {
            MenuBall = AddBall(_ballStartPos);
            MenuBall.Direction = Vector3.zero;
            MenuBall.MenuBall = true;
        }

        /// <summary>
        /// Keeps the ad-off state in the static ad setting and in PlayerPrefs under
        /// _adPurchasePref, saving at once.
        /// </summary>
        public static void TurnAdOff(bool value)
        {
            Admob.AdOffPurchased = value;
            PlayerPrefs.SetInt(_adPurchasePref, value ? 1 : 0);
            PlayerPrefs.Save();
        }

        private static bool _adOffPurchased = false;

        /// <summary>
        /// Throttles each clip by name: a clip is skipped if it played less than 0.05 seconds ago.
        /// The timers grow in Update, which returns before that while paused, so a clip played just
        /// before a pause stays blocked until play resumes.
        /// </summary>
        public static void PlayOneShot(AudioClip clip, float value = 1f)
        {
            float time;

            if (_soundTimers.TryGetValue(clip.name, out time))
            {
                if (time < 0.05f)
                    return;

                Audio.PlayOneShot(clip, value);
                _soundTimers[clip.name] = 0f;
            }
            else
            {
                Audio.PlayOneShot(clip, value);
                _soundTimers.Add(clip.name, 0f);
            }


        }

        /// <summary>
        /// Seconds since each clip name last played; a key is added on first play and no shown code
        /// removes it.
        /// </summary>
        private static Dictionary<string, float> _soundTimers = new Dictionary<string, float>();

        /// <summary>
        /// Flips the sound setting, disables the shared AudioSource when sound is off, and saves
        /// the new value at once.
        /// </summary>
        private void ChangeSound()
        {
            UIManager.SetSound(_soundOn = !_soundOn);
            Audio.enabled = _soundOn;
            PlayerPrefs.SetInt(_soundPref, _soundOn ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The default of 1 means sound is on when no setting has been saved.
        /// </summary>
        private bool GetSound()
        {
            return PlayerPrefs.GetInt(_soundPref, 1) == 1;
        }
        
        /// <summary>
        /// Runs when the last ball is gone. After a short delay the run is cleared, results are
        /// reported, the saved score is reset, and the game-over screen waits for the interstitial
        /// callback.
        /// </summary>
        private IEnumerator GameOver()
        {
            if (nextLevelParent != null)
            {
                Destroy(nextLevelParent);
            }

            yield return new WaitForSeconds(0.25f);

            ClearGameProgress();

            Utils.SetBestDamage(Utils.GetDamage());
            SocialPlatformStatic.ReportDamage(Utils.GetDamage());

            Analytics.CustomEvent("GameOver", new Dictionary<string, object>()
            {
                { "score", nTurn },
                { "playtime", _playtime },
                { "damage", Utils.GetDamage() }
            });

            // A run that ends with zero damage completes that achievement.
            if (Utils.GetDamage() == 0)
            {
                SocialPlatformStatic.ProgressAchievement(_instantLoseAchievementCode, 100f);
            }

            if (PrestigeAchieved)
            {
                SetPrestige();
            }

            PlayerPrefs.SetInt(CurrentScorePref, 0);

            // WaitForExecute is started before the interstitial call because it clears
            // _executionBool when it starts; in the other order a callback that fired at once
            // would be cleared and the game-over screen would not appear. The continue is offered
            // only when none was used this run and a rewarded ad is ready, and the flag is then
            // reset for the next run.
            StartCoroutine(WaitForExecute(() =>
            {
                ShowGameOver(!_secondChanceGained && Advertisement.IsReady(_rewardedPlacement));
                _secondChanceGained = false;
            }));
            

            Admob.ShowInterstitial(() => _executionBool = true);
        }

        #region AdHandlers

        /// <summary>
        /// Tears down a run: resets time scale, gravity and camera, and destroys every cell and
        /// ball. Incrementing _runNumber makes a running booster coroutine stop at its next check.
        /// </summary>
        private void ClearGameProgress()
        {
            
            Time.timeScale = 1;
            GameIsOn = false;
            _runNumber++;
            Ball.Gravity = Ball.DefaultGravity;
            _cameraTransform.position = new Vector3(0,0,-10);
            _screenRect = GetScreenRect();

            // Walks backward so RemoveAt does not shift entries not yet visited. Entries already
            // destroyed compare equal to null and are skipped, and they stay in the list.
            for (int i = cells.Count - 1; i > -1 ; i--)
            {
                if (cells[i] == null)
                    continue;
                Destroy(cells[i].gameObject);
                cells.RemoveAt(i);
            }

            for (int i = 0; i < Balls.Count; i++)
            {
                Destroy(Balls[i].gameObject);
            }

            Balls.Clear();
            Debug.Log("CLEARED");
        }

        /// <summary>
        /// Polls once a second until the follow reward is saved; the button shows only while a
        /// network is reachable.
        /// </summary>
        private IEnumerator FollowButtonHandler()
        {
            while (PlayerPrefs.GetInt("Followed", 0) == 0)
            {
                _followButton.SetActive(Application.internetReachability != NetworkReachability.NotReachable);
                yield return new WaitForSeconds(1);
            }
            _followButton.SetActive(false);
        }

        /// <summary>
        /// Waits frame by frame until something sets _executionBool, then runs the action once.
        /// </summary>
        private IEnumerator WaitForExecute(Action Execute)
        {
            _executionBool = false;

            while (!_executionBool)
            {
                yield return null;
            }

            Execute();
        }

        #endregion

        #region UnityAdsHandlers

        /// <summary>
        /// Only a finished ad grants the continue: the game-over screen closes, a menu ball is
        /// spawned, and StartGame(nTurn) replays the difficulty growth for the lines already
        /// scored. Failed and skipped results are only logged.
        /// </summary>
        private void HandleContinueShowResult(ShowResult result)
        {
            _adStarted = false;
            switch (result)
            {
                case ShowResult.Failed:
                    Analytics.CustomEvent("continue_ad_failed");
                    break;
                case ShowResult.Skipped:
                    Analytics.CustomEvent("continue_ad_skipped");
                    break;
                case ShowResult.Finished:
                    _secondChanceGained = true;
                    UIManager.DisplayGameOver(false, false);
                    SpawnMenuBall();
                    GameIsOn = true;
                    StartGame(nTurn);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }
        /// <summary>
        /// A finished reward ad adds 100 coins and refreshes the coin count on the upgrade screen.
        /// </summary>
        private void HandleDayRewardShowResult(ShowResult result)
        {
            _adStarted = false;
            switch (result)
            {
                case ShowResult.Failed:
                    Analytics.CustomEvent("reward_ad_failed");
                    break;
                case ShowResult.Skipped:
                    Analytics.CustomEvent("reward_ad_skipped");
                    break;
                case ShowResult.Finished:
                    Utils.AddCoins(100);
                    UIManager.SetUpgradesCoins(Utils.GetCoins());
                    UIManager.RewardForAdTaken();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }

        #endregion
        /// <summary>
        /// Keeps _screenRect within about a second of the moving camera; IsOffScreen reads it.
        /// </summary>
        private IEnumerator RefreshScreenRect()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                _screenRect = GetScreenRect();
            }
        }

        /// <summary>
        /// Sets a flag that OnApplicationPause checks when the app returns, to pay the follow
        /// reward; the page to open comes from localized text.
        /// </summary>
        public void FollowUs()
        {
            PlayerPrefs.SetInt("followStarted", 1);
            Application.OpenURL(LocalizationUpdateComponentText.GetConstText("FollowURL"));
        }

        public int BallsCount()
        {
            return Balls.Count;
        }

        /// <summary>
        /// Achievement components are collected once, so any added under AchievementParent later
        /// are not reported.
        /// </summary>
        private IEnumerator AchievementHandler()
        {
            var achievements = AchievementParent.GetComponentsInChildren<IAchievement>();

            while (true)
            {
                yield return new WaitForSeconds(1);
                for (int i = 0; i < achievements.Length; i++)
                {
                    achievements[i].ReportProgress();
                }
            }
        }

        /// <summary>
        /// Sets Control to the type's index in AvailableControls, or -1, and picks the per-ball
        /// movement function; the gyroscope is switched off first and back on only for gyroscope
        /// control.
        /// </summary>
        private void SetControl(ControlType type)
        {
            Control = -1;

            for (int i = 0; i < AvailableControls.Length; i++)
            {
                if (type == AvailableControls[i])
                {
                    Control = i;
                    break;
                }
            }

            Debug.Log(type.ToString());


            Input.gyro.enabled = false;

            switch (type)
            {
                case ControlType.Keyboard:
                    _getMoveFunc = KeyBoardControl;
                    break;

                case ControlType.SideScreen:
                    _getMoveFunc = SideScreenControl;
                    break;

                case ControlType.Gyroscope:
                    Input.gyro.enabled = true;
                    _getMoveFunc = GyroscopeControl;
                    break;

                case ControlType.Finger:
                    _getMoveFunc = FingerControl;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Advances a level: moves the level label, delays the next line, raises the hit-count base
        /// by 10, resets the current range to it and raises the color step. How much the speeds
        /// grow then depends on the score.
        /// </summary>
        private void NextLevel()
        {
            _currentLevel++;
            Debug.Log("NEW LEVEL: " + _currentLevel);
            MoveNextLevel();
            // Sets the distance counter to -6 column widths, so the next line comes after 8 column
            // widths of travel instead of 2.
            _downpoint = -stepX * 6;
            startMaxCellCount += 10;
            startMinCellCount += 10;
            currentMaxCellCount = startMaxCellCount;
            currentMinCellCount = startMinCellCount;
            _colorStep++;

            if (nTurn <= (_startColorStep * 4 + 6) * cellColors.Length)
            {
                _playerPower *= 1.2f;
                _maxSpeedChange *= 1.2f;
                DefaultSpeed *= 1.2f;
                MaxSpeed *= 1.2f;
                Ball.MaxSpeed = MaxSpeed * 1.2f;
                Ball.Gravity *= 1.3f;
            }
            else if (nTurn <= (_startColorStep * 7 + 15) * cellColors.Length)
            {
                _playerPower *= 1.1f;
                _maxSpeedChange *= 1.1f;
                DefaultSpeed *= 1.1f;
                MaxSpeed *= 1.1f;
                Ball.MaxSpeed = MaxSpeed * 1.2f;
                Ball.Gravity *= 1.2f;
            }
            else
            {
                _playerPower *= 1.02f;
                _maxSpeedChange *= 1.02f;
                DefaultSpeed *= 1.02f;
                MaxSpeed *= 1.02f;
                Ball.MaxSpeed = MaxSpeed * 1.2f;
                Ball.Gravity *= 1.03f;
            }

        }

        /// <summary>
        /// Moves the existing label below the grid relative to the current camera and writes the
        /// new level number into its second TextMesh.
        /// </summary>
        private void MoveNextLevel()
        {
            Debug.Log("NTURN " + nTurn);
            if (nextLevelParent != null)
            {
                nextLevelParent.GetComponentsInChildren<TextMesh>()[1].text = _currentLevel.ToString();
                nextLevelParent.transform.localPosition = new Vector3((ColumnCount / 2f - stepX * 0.6f) * stepX + _cameraTransform.position.x, -(RowCount) * 1.18f * stepY + _cameraTransform.position.y, 0);
            }
        }

        /// <summary>
        /// Picks the ball the others are steered toward, with hysteresis: for 50 calls a ball
        /// replaces the current pick only if it is more than _findLowestLimit lower, and the 51st
        /// call uses a plain comparison and restarts the count. E.g. with a limit of 0.4, the pick
        /// at y -3.0 and another ball at -3.3, the pick changes only on the plain call.
        /// </summary>
        private Ball FindLowestBall()
        {
            // A destroyed ball also compares equal to null, so the pick falls back to the first
            // ball; Balls must not be empty here, which Update checks before calling.
            if (LowestBall == null)
            {
                LowestBall = Balls[0];
            }

            if (_lowestballframe < 50)
            {
                for (int i = 0; i < Balls.Count; i++)
                {
                    if (Balls[i].transform.position.y + _findLowestLimit < LowestBall.transform.position.y)
                    {
                        LowestBall = Balls[i];
                    }
                }
                _lowestballframe++;
            }
            else
            {
                for (int i = 0; i < Balls.Count; i++)
                {
                    if (Balls[i].transform.position.y < LowestBall.transform.position.y)
                    {
                        LowestBall = Balls[i];
                    }
                }
                _lowestballframe = 0;
            }


            return LowestBall;
        }

        private Ball LowestBall;
        private int _lowestballframe;

        // Update is called once per frame
        void Update()
        {
            // While paused nothing below runs, not even the sound timers or score reporting.
            if (pause == true) return;

            // Checked every frame, so the score is reported each time SetBestScore returns true.
            if (Utils.SetBestScore(nTurn))
            {
                SocialPlatformStatic.ReportScore(nTurn);
            }

            // The keys are copied first because writing to a Dictionary while enumerating its keys
            // throws.
            List<string> keys = _soundTimers.Keys.ToList();
            foreach (var key in keys)
            {
                _soundTimers[key] += Time.deltaTime;
            }

            if (!GameIsOn)
            {
                return;
            }
            _playtime += Time.deltaTime;
            
            // Speed step for this frame: it starts at the largest allowed drop and is raised to
            // match the fastest-falling ball below row RowCount-3, e.g. RealSpeed 2 and a low ball
            // falling at 3 ask for +1. The checks below then clamp it. The step is applied per
            // frame, not per second.
            float addSpeed = -_maxSpeedChange;
            
            for (int i = 0; i < Balls.Count; i++)
            {
                // The threshold is the world height a cell of row RowCount-3 would get if placed
                // now, so it moves with the camera.
                if (Balls[i].transform.position.y < _gridContainer.position.y + GetPositionFromModel(0, RowCount-3).y)
                {
                    if (-1 * Balls[i].Direction.y - RealSpeed > addSpeed)
                    {
                        addSpeed = -1 * Balls[i].Direction.y - RealSpeed;
                    }
                }
            }

            // The speed does not go below DefaultSpeed: RealSpeed 1.6 with a step of -0.3 and
            // DefaultSpeed 1.5 gets a step of -0.1.
            if (RealSpeed + addSpeed < DefaultSpeed)
            {
                addSpeed = DefaultSpeed - RealSpeed;
            }

            // The request is capped at _maxSpeedChange, so the +1 from the example above becomes
            // +0.3 with the default of 0.3.
            if (addSpeed > _maxSpeedChange)
            {
                addSpeed = _maxSpeedChange;
            }
            // At the MaxSpeed ceiling the camera speed is clamped, and any ball below row
            // RowCount-2 that falls faster than MaxSpeed is slowed to it, so balls fall no faster
            // than the camera may move.
            if (RealSpeed + addSpeed > MaxSpeed)
            {
                addSpeed = MaxSpeed - RealSpeed;
                for (int i = 0; i < Balls.Count; i++)
                {
                    if (Balls[i].transform.position.y < _gridContainer.position.y + GetPositionFromModel(0, RowCount-2).y)
                    {
                        if (-1 * Balls[i].Direction.y > MaxSpeed)
                        {
                            Balls[i].Direction = new Vector3(Balls[i].Direction.x, -1 * MaxSpeed);
                        }
                    }
                }
            }

            RealSpeed += addSpeed;



            // The camera and the distance counter advance by the same amount, so lines are created
            // per distance travelled, not per unit of time.
            _cameraTransform.position += Vector3.down * RealSpeed * Time.deltaTime;

            _downpoint += Time.deltaTime * RealSpeed;

            // Order: the new line uses the hit counts from before this line's difficulty step, and
            // the level check runs after the range and nTurn have moved.
            if (_downpoint > stepX * 2)
            {
                CreateLine();
                UpgradeDifficulty();
                nTurn++;
                _downpoint = 0;
                // A level ends when the maximum count has grown cellColors.Length times _colorStep
                // above the level base; with growth of 1 per line, 5 colors and a step of 30 that
                // takes 150 lines.
                if (currentMaxCellCount - startMaxCellCount >= cellColors.Length * _colorStep)
                {
                    NextLevel();
                }
                UIManager.SetHUDCurrentScore(nTurn);
            }

            // The movement function adds a per-frame push to each ball's direction, then each ball
            // is aimed relative to the chosen lowest ball.
            if (Balls.Count > 0)
            {
                Ball currentLowestBall = FindLowestBall();
                for (int i = 0; i < Balls.Count; i++)
                {
                    Balls[i].Direction += _getMoveFunc(Balls[i]);
                    Balls[i].CalculateToLowestVector(currentLowestBall);
                }
            }

        }

        /// <summary>
        /// Set by SetControl; returns the change to one ball's direction for this frame.
        /// </summary>
        private Func<Ball, Vector2> _getMoveFunc;

        /// <summary>
        /// Arrow keys add unit vectors, so opposite keys cancel and diagonals are longer than one;
        /// the sum is scaled by player power and frame time.
        /// </summary>
        private Vector2 KeyBoardControl(Ball ball)
        {
            Vector2 direction = Vector2.zero;

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                direction += Vector2.left;
            }

            if (Input.GetKey(KeyCode.RightArrow))
            {
                direction += Vector2.right;
            }

            if (Input.GetKey(KeyCode.UpArrow))
            {
                direction += Vector2.up;
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                direction += Vector2.down;
            }
            return direction * _playerPower * Time.deltaTime;
        }

        /// <summary>
        /// Steers the ball toward the touch: delta is the touch's fraction of the screen width
        /// minus the ball's fraction of the distance between the walls. Beyond 0.1 it pushes at
        /// full power; under 0.1 the push scales with the gap, e.g. -0.08 gives 0.8 of a full left
        /// push; between 0.02 and 0.06 it pushes against 9/10 of the ball's sideways speed, scaled
        /// by power and frame time, to settle it. With no touch it returns zero.
        /// </summary>
        private Vector2 FingerControl(Ball ball)
        {
            if (Input.GetMouseButton(0))
            {
                float delta = Input.mousePosition.x / Camera.main.pixelWidth - (ball.transform.position.x - LeftWall.transform.position.x) / (RightWall.transform.position.x - LeftWall.transform.position.x);
                if(delta<0)
                {
                    if (Mathf.Abs(delta) < 0.06f && Mathf.Abs(delta) > 0.02f)
                        return (new Vector2(-ball.Direction.x + ball.Direction.x / 10f, 0) * _playerPower * Time.deltaTime);

                    if (Mathf.Abs(delta) < 0.1f )
                        return Mathf.Abs(delta) * 10 * Vector2.left * _playerPower * Time.deltaTime;
                    
                    return Vector2.left * _playerPower * Time.deltaTime;
                }
                else
                {
                    if (Mathf.Abs(delta) < 0.06f && Mathf.Abs(delta) > 0.02f)
                        return (new Vector2(-ball.Direction.x + ball.Direction.x / 10f, 0) * _playerPower * Time.deltaTime);

                    if (Mathf.Abs(delta) < 0.1f)
                        return Mathf.Abs(delta) * 10 * Vector2.right * _playerPower * Time.deltaTime;

                    return Vector2.right * _playerPower * Time.deltaTime;
                }
                
            }

            return Vector2.zero;
        }

        /// <summary>
        /// A press on the left half of the screen pushes left, anywhere else pushes right, at full
        /// power.
        /// </summary>
        private Vector2 SideScreenControl(Ball ball)
        {
            if (Input.GetMouseButton(0))
            {
                if (Input.mousePosition.x < Camera.main.pixelWidth / 2.0f)
                {
                    return Vector2.left * _playerPower * Time.deltaTime;
                }
                else
                {
                    return Vector2.right * _playerPower * Time.deltaTime;
                }
            }

            return Vector2.zero;
        }

        /// <summary>
        /// Tilt moves a target point rather than the ball: Gyrox integrates gravity.x within 0 to
        /// 1, and the ball is steered toward it as with a touch, except that the settling band is
        /// 0.03 to 0.06 and pushes against 4/5 of the sideways speed.
        /// </summary>
        private Vector2 GyroscopeControl(Ball ball)
        {
            // The rate is 100/24 times the tilt below 0.6 and a fixed 2.5 per second above it;
            // both give 2.5 at exactly 0.6, so the rate has no jump. A full sweep from 0 to 1
            // takes at least 0.4 seconds.
            Gyrox += Time.deltaTime * (Mathf.Abs(Input.gyro.gravity.x) > 0.6f ? 2.5f * Mathf.Sign(Input.gyro.gravity.x) : 100/24f * Input.gyro.gravity.x);
            if(Gyrox < 0)
            {
                Gyrox = 0;
            }
            else if (Gyrox > 1)
            {
                Gyrox = 1;
            }
            float delta = Gyrox - (ball.transform.position.x - LeftWall.transform.position.x) / (RightWall.transform.position.x - LeftWall.transform.position.x);
            
            if(delta < 0)
            {
                if (Mathf.Abs(delta) < 0.06f && Mathf.Abs(delta) > 0.03f)
                    return (new Vector2(-ball.Direction.x + ball.Direction.x / 5f, 0) * _playerPower * Time.deltaTime);

                if (Mathf.Abs(delta) < 0.1f )
                    return Mathf.Abs(delta) * 10 * Vector2.left * _playerPower * Time.deltaTime;
                    
                return Vector2.left * _playerPower * Time.deltaTime;
            }
            else
            {
                if (Mathf.Abs(delta) < 0.06f && Mathf.Abs(delta) > 0.03f)
                    return (new Vector2(-ball.Direction.x + ball.Direction.x / 5f, 0) * _playerPower * Time.deltaTime);

                if (Mathf.Abs(delta) < 0.1f)
                    return Mathf.Abs(delta) * 10 * Vector2.right * _playerPower * Time.deltaTime;

                return Vector2.right * _playerPower * Time.deltaTime;
            }
            
        }

        /// <summary>
        /// Raises both ends of the hit-count range by one line's worth, then keeps the gap at most
        /// _maxDiffCellCount by lifting the minimum. With a range of 1 to 2 and steps of 0.8 and 1,
        /// the gap grows by 0.2 per line and reaches 10 after 45 lines.
        /// </summary>
        private void UpgradeDifficulty()
        {
            currentMinCellCount += _upgradeMinCellCount;
            currentMaxCellCount += _upgradeMaxCellCount;
            if(currentMaxCellCount - currentMinCellCount > _maxDiffCellCount)
            {
                currentMinCellCount = currentMaxCellCount - _maxDiffCellCount;
            }
        }

        /// <summary>
        /// Only the top edge is checked: a position counts as off screen once it is above the last
        /// refreshed view rectangle, which can trail the camera by up to a second.
        /// </summary>
        public static bool IsOffScreen(Vector3 position)
        {
            return (position.y) > _screenRect.yMax;
        }

        /// <summary>
        /// The three column weights are rescaled in place to sum to 1, so a second call leaves them
        /// unchanged. The empty and pickup weights are divided by their own total, e.g. empty 0.2
        /// with pickups 0.3 and 0.1 gives 1/3, 1/2 and 1/6. The raw pickup weights are kept, so
        /// upgrades can raise them and call this again.
        /// </summary>
        public void NormalizeProbabilities()
        {
            float sum = _brickProbability + _notBrickProbabilty + _triangleProbability;
            _brickProbability /= sum;
            _notBrickProbabilty /= sum;
            _triangleProbability /= sum;

            sum = _startEmptyProbability;
            for (int i = 0; i < _powerUps.Length; i++)
            {
                sum += _powerUps[i].Probability;
            }

            for (int i = 0; i < _powerUps.Length; i++)
            {
                _powerUps[i].NormalizedProbability = _powerUps[i].Probability / sum;
            }

            _emptyProbabilty = _startEmptyProbability / sum;
        }

        private DateTime _lastpause;
        /// <summary>
        /// Going to the background records the time and saves a running game. On return, a pending
        /// follow flag is cleared and rewarded only if the app was away for more than 6 seconds.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                _lastpause = DateTime.Now;
            }
            else if (PlayerPrefs.HasKey("followStarted"))
            {
                PlayerPrefs.DeleteKey("followStarted");
                if ((DateTime.Now - _lastpause).TotalSeconds > 6)
                {
                    FollowReward();
                }
            }
            if (pauseStatus && GameIsOn)
            {
                Debug.Log("Called");
                SaveProgress();

            }
        }


        /// <summary>
        /// Stores the score and the continue flag; OnPlayButtonClicked later resumes 8 lines before
        /// this score.
        /// </summary>
        private void SaveProgress()
        {

            PlayerPrefs.SetInt(CurrentScorePref, nTurn);
            PlayerPrefs.SetInt(_secondChancePref, _secondChanceGained ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Marks the follow as done, which also ends the loop in FollowButtonHandler, and adds 100
        /// coins.
        /// </summary>
        private void FollowReward()
        {
            PlayerPrefs.SetInt("Followed", 1);
            Utils.AddCoins(100);
            UIManager.SetUpgradesCoins(Utils.GetCoins());
            _followButton.SetActive(false);
        }

        /// <summary>
        /// Starts a run, optionally as if `from` lines had already been played: the difficulty
        /// growth and level-ups for those lines are replayed without creating cells. Damage is
        /// reset only on a fresh start from 0, so a continue keeps it.
        /// </summary>
        void StartGame(int from = 0)
        {
            UIManager.SetHUDCoins(Utils.GetCoins());
            UIManager.SetHUDBestScore(Utils.GetBestScore());
            UIManager.DisplayHUD(true);
            if(from == 0)
                Utils.AddDamage(-Utils.GetDamage());

            startMaxCellCount = basestartMaxCellCount;
            startMinCellCount = basestartMinCellCount;
            currentMinCellCount = startMinCellCount;
            currentMaxCellCount = startMaxCellCount;
            _playtime = 0;
            _currentLevel = 1;
            nTurn = 0;
            DefaultSpeed = _startDefaultSpeed;
            MaxSpeed = _startMaxSpeed;
            _maxSpeedChange = _baseMaxSpeedChange;
            _playerPower = _startPlayerPower;

            RealSpeed = DefaultSpeed;
            Ball.MaxSpeed = MaxSpeed * 1.3f;
            Ball.Gravity = Ball.DefaultGravity;

            _colorStep = _startColorStep;
            // E.g. from 42 runs UpgradeDifficulty 42 times and sets nTurn to 42; any level
            // boundary crossed calls NextLevel, which scales the speeds just as it does during
            // play.
            for (int i = 0; i < from; i++)
            {
                 UpgradeDifficulty();
                 nTurn++;
                 if (currentMaxCellCount - startMaxCellCount >= cellColors.Length * _colorStep)
                 {
                    
                    NextLevel();
                 }
            }
            
            

            // Three column widths is over the two-width threshold, so the first Update of the run
            // creates a line at once.
            _downpoint = stepX * 3;

            UIManager.SetHUDCurrentScore(nTurn);
            // The menu ball is dropped from the list and replaced by a new ball at its position,
            // whose random sideways direction starts the run.
            Balls.Clear();
            StartButton.gameObject.SetActive(false);
            AddBall(MenuBall.transform);
            Destroy(MenuBall.gameObject);

            Debug.Log("NTURN " + nTurn);
            SpawnNextLevelText();

        }
        private GameObject nextLevelParent;
        [SerializeField] private GameObject nextLevelPrefab;
        /// <summary>
        /// Replaces any previous level label with a new one under the grid container, placed at the
        /// middle row, with the current level in its second TextMesh.
        /// </summary>
        private void SpawnNextLevelText()
        {
            if (nextLevelParent != null)
            {
                Destroy(nextLevelParent);
            }
            nextLevelParent = Instantiate(nextLevelPrefab);
            nextLevelParent.transform.SetParent(_gridContainer);
            nextLevelParent.GetComponentsInChildren<TextMesh>()[1].text = _currentLevel.ToString();
            // The level label's x is taken from the column count, stepX and the camera's x, and
            // its y from the middle row.
            nextLevelParent.transform.localPosition = new Vector3((ColumnCount / 2f - stepX * 0.6f) * stepX + _cameraTransform.position.x, (GetPositionFromModel(0, RowCount / 2).y));
        }

        /// <summary>
        /// Visible world rectangle of the orthographic main camera, e.g. size 5, aspect 0.5625 and
        /// a camera at (0,-10) give x -2.8125, y -15, width 5.625 and height 10.
        /// </summary>
        public static Rect GetScreenRect()
        {
            Camera camera = Camera.main;
            float height = 2 * camera.orthographicSize;
            float width = height * camera.aspect;
            return new Rect(camera.transform.position.x - width / 2, camera.transform.position.y - height / 2, width, height);
        }

        private const string _soundPref = "IsSoundOn";
        private const string _adPurchasePref = "AdPurchased";
        private const string _rewardedPlacement = "rewardedVideo";
        private bool _executionBool;

        /// <summary>
        /// Must run once: each call adds another listener, so a second call would make every
        /// handler run twice per click.
        /// </summary>
        private void SubscribeToUIManager()
        {
            UIManager.PlayButtonClicked.AddListener(OnPlayButtonClicked);
            UIManager.MainMenuButtonClicked.AddListener(OnMainMenuButtonClicked);
            UIManager.ReplayButtonClicked.AddListener(OnReplayButtonClicked);
            UIManager.RateButtonClicked.AddListener(OnRateButtonClicked);
            UIManager.SwipecraftButtonClicked.AddListener(SwipecraftButtonClicked);
            UIManager.SettingsButtonClicked.AddListener(SettingsButtonClicked);
            UIManager.PauseButtonClicked.AddListener(PauseButtonClicked);
            UIManager.PrestigeButtonClicked.AddListener(PrestigeButtonClicked);
            UIManager.AchievementsButtonClicked.AddListener(SocialPlatformStatic.OpenAchievementUI);
            UIManager.LeaderBoardButtonClicked.AddListener(SocialPlatformStatic.OpenLeaderBoardUI);
            UIManager.SoundButtonClicked.AddListener(ChangeSound);
            UIManager.ReplayForAdButtonClicked.AddListener(OnReplayForAdClicked);
            UIManager.ControlTypeButtonClicked.AddListener(OnControlTypeButtonClicked);
            UIManager.UpgradesButtonClicked.AddListener(OnUpgradesButtonClicked);
            UIManager.RewardForAdClicked.AddListener(OnRewardForAdClicked);
            UIManager.RestoreButtonClicked.AddListener(OnRestoreButtonClicked);
        }

        private void OnRestoreButtonClicked()
        {
            GetComponent<PurchaseManager>().RestorePurchase();
        }

        /// <summary>
        /// Cycles through AvailableControls and wraps to the first; a Control of -1 also leads to
        /// index 0.
        /// </summary>
        private void OnControlTypeButtonClicked()
        {
            SetControl(AvailableControls[Control + 1 < AvailableControls.Length ? Control + 1 : 0]);
        }

        private void OnUpgradesButtonClicked()
        {
            UIManager.SetUpgradesCoins(Utils.GetCoins());
            UIManager.DisplayTitlecard(false);
            UIManager.DisplayUpgrades(true);
            UIManager.UpgradesMenuIn();
        }

        /// <summary>
        /// Resumes 8 lines before the saved score, floored at 0: a saved 50 starts at 42, a saved 5
        /// starts at 0. GameIsOn is set before StartGame runs.
        /// </summary>
        public void OnPlayButtonClicked()
        {
            UIManager.DisplayTitlecard(false);
            GameIsOn = true;
            StartGame(PlayerPrefs.GetInt(CurrentScorePref, 0) - 8 < 0 ? 0 : PlayerPrefs.GetInt(CurrentScorePref, 0) - 8);

        }

        private void SwipecraftButtonClicked()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.torderio.swipecraft");
        }
        private void SettingsButtonClicked()
        {
            UIManager.DisplayTitlecard(false);
            UIManager.DisplaySettings(true);
            UIManager.BasicMenuIn(UIManager.settingMenuItems);
        }
        /// <summary>
        /// Toggles the static pause flag that Update and the effect coroutines read; the toggle is
        /// ignored when Balls is empty.
        /// </summary>
        private void PauseButtonClicked()
        {
            if (Balls.Count != 0)
            {
                pause = !pause;
                UIManager.DisplayPause(pause);
            }
        }
        private void PrestigeButtonClicked()
        {
            UIManager.DisplayPrestige(false);
        }

        /// <summary>
        /// Buys one level when coins cover the cost and the level is under 21: the cost is taken,
        /// the weight rises by one step times Multiplier, probabilities are renormalized and the
        /// level saved. The shown level counts up when Multiplier is 1 and otherwise shows 22 minus
        /// LVL, e.g. LVL 5 shows 17. Prestige is rechecked even when nothing was bought.
        /// </summary>
        public void BuyUpgrade(UpgradeScript upgrade)
        {
            Debug.Log("BUY " + upgrade.powerUpId);
            if (Utils.GetCoins() >= _powerUps[upgrade.powerUpId].Cost && _powerUps[upgrade.powerUpId].LVL < 21)
            {
               
                Utils.AddCoins(-_powerUps[upgrade.powerUpId].Cost);
                _powerUps[upgrade.powerUpId].Probability += _powerUps[upgrade.powerUpId].ProbabilityStep * _powerUps[upgrade.powerUpId].Multiplier;
                _powerUps[upgrade.powerUpId].LVL++;
                upgrade.TextLvl.text = _powerUps[upgrade.powerUpId].Multiplier == 1 ? _powerUps[upgrade.powerUpId].LVL.ToString() : (21 - _powerUps[upgrade.powerUpId].LVL + 1).ToString();
                NormalizeProbabilities();
                Utils.SaveLVL(upgrade.powerUpId, _powerUps[upgrade.powerUpId].LVL);
                UIManager.SetUpgradesCoins(Utils.GetCoins());
            }
            CheckPrestige(true);
        }

        /// <summary>
        /// Set by CheckPrestige once every power-up is at level 21; GameOver then reports prestige
        /// again at the end of each run.
        /// </summary>
        public static bool PrestigeAchieved = false;

        /// <summary>
        /// Fills the game-over screen with the best and current score and damage; showContinue
        /// decides whether the continue-for-ad option appears.
        /// </summary>
        private void ShowGameOver(bool showContinue)
        {
            UIManager.DisplayHUD(false);
            UIManager.SetGameOverBestScore(Utils.GetBestScore());
            UIManager.SetGameOverBestDamage(Utils.GetBestDamage());
            UIManager.SetGameOverCurrentScore(nTurn);
            UIManager.SetGameOverCurrentDamage(Utils.GetDamage());
            UIManager.DisplayGameOver(true, showContinue);
            UIManager.GameOverMenuIn();
        }
        /// <summary>
        /// From game over the run was already cleared, so only the screen closes; from pause the
        /// run is cleared first. Either way a menu ball is spawned for StartGame to replace.
        /// </summary>
        private void OnReplayButtonClicked()
        {
            if (UIManager.IsGameOverActive())
            {
                UIManager.DisplayGameOver(false, false);
            }
            else if (UIManager.IsPauseActive())
            {
                ClearGameProgress();
                UIManager.DisplayPause(false);
                pause = false;
            }
            SpawnMenuBall();
            GameIsOn = true;
            StartGame(0);
        }
        /// <summary>
        /// Closes whichever panel is open. Leaving a paused run saves it before clearing, so Play
        /// later resumes near that score; leaving game over only needs a new menu ball.
        /// </summary>
        private void OnMainMenuButtonClicked()
        {
            if (UIManager.IsGameOverActive())
            {
                Debug.Log("ONE");
                UIManager.DisplayGameOver(false, false);
                SpawnMenuBall();
            }
            else if (UIManager.IsSettingsActive())
            {
                UIManager.DisplaySettings(false);
            }
            else if (UIManager.IsPauseActive())
            {
                UIManager.DisplayPause(false);
                UIManager.DisplayHUD(false);
                if (nextLevelParent != null)
                {
                    Destroy(nextLevelParent);
                }

                SaveProgress();
                ClearGameProgress();
                SpawnMenuBall();
                pause = false;

            }
            else if (UIManager.IsUpgradesActive())
            {
                UIManager.DisplayUpgrades(false);
            }

            UIManager.DisplayTitlecard(true);
            StartButton.gameObject.SetActive(true);
            UIManager.BasicMenuIn(UIManager.startMenuItems);
        }
        private void OnRateButtonClicked()
        {
            Application.OpenURL("market://details?id=com.torderio.ballsbricksfall");
        }
        /// <summary>
        /// Starts a rewarded ad for a continue only when one is ready and none is showing; the
        /// result goes to HandleContinueShowResult.
        /// </summary>
        private void OnReplayForAdClicked()
        {
            if (Advertisement.IsReady(_rewardedPlacement) && !_adStarted)
            {
                _adStarted = true;
                var options = new ShowOptions { resultCallback = HandleContinueShowResult };
                Analytics.CustomEvent("continue_ad_clicked");
                Advertisement.Show(_rewardedPlacement, options);
            }
        }

        /// <summary>
        /// Same guard as the continue ad, but the result goes to HandleDayRewardShowResult for the
        /// coin reward.
        /// </summary>
        private void OnRewardForAdClicked()
        {
            if (Advertisement.IsReady(_rewardedPlacement) && !_adStarted)
            {
                _adStarted = true;
                var options = new ShowOptions { resultCallback = HandleDayRewardShowResult };
                Analytics.CustomEvent("reward_ad_clicked");
                Advertisement.Show(_rewardedPlacement, options);
            }
        }

        /// <summary>
        /// stepX and stepY divide the screen into ColumnCount by RowCount cells; SetUpLevelBounds
        /// and all cell placement depend on them.
        /// </summary>
        private void SetUpGrid()
        {
            Rect screenRect = GetScreenRect();

            stepX = screenRect.width / ColumnCount;
            Debug.Log(screenRect);
            stepY = screenRect.height / RowCount;

            _gridContainer = new GameObject("Grid").transform;

            cells = new List<Transform>();
        }

        private void SetUpLevelBounds()
        {
            Camera camera = Camera.main;
            float height = 2 * camera.orthographicSize;

            // Because stepY is the screen height divided by RowCount, RowCount + 1 rows are one
            // row taller than the view, so spareHeight is -stepY and the container lands half a
            // row below the top edge and half a column right of the left edge.
            float visibleHeight = (RowCount + 1) * stepY;

            float spareHeight = height - visibleHeight;

            float spareTop = spareHeight * 0.5f;

            float shiftX = stepX / 2;
            float shiftY = stepY;

            _gridContainer.position = new Vector3(_screenRect.xMin + shiftX, _screenRect.yMax - shiftY - spareTop);

            Vector2 horizontalWallSize = new Vector2(_screenRect.width + 1, 50);
            Vector2 verticalWallSize = new Vector2(0.4f, 8 * (_screenRect.height + 1));

            var canvas = FindObjectOfType<Canvas>().GetComponent<RectTransform>();

            // The HUD height is turned from canvas units into world units by its share of the
            // canvas height; the start button collider is placed and sized from the play button
            // the same way.
            float hudHeight = _screenRect.height * (canvas.Find("HUD").GetComponent<RectTransform>().rect.height / canvas.rect.height);
            StartButton.transform.position = new Vector3(0, _screenRect.height * (canvas.Find("Screen_Start").Find("Button_Play").transform.localPosition.y / canvas.rect.height));
            StartButton.size = new Vector2(1, 1.15f * _screenRect.height * (canvas.Find("Screen_Start").Find("Button_Play").GetComponent<RectTransform>().rect.height / canvas.rect.height));

            // The 50-unit-tall top wall is centered 25 above the HUD's lower edge, so its bottom
            // face lines up with that edge.
            TopWall.transform.position = new Vector3(0, _screenRect.yMax - hudHeight + horizontalWallSize.y / 2f, 0);
            TopWall.size = horizontalWallSize;

            // Side walls are 0.4 wide with their inner face 0.05 inside the screen edge, so the
            // left one spans xMin-0.35 to xMin+0.05. The destroy walls are 11 times larger (4.4
            // wide) and centered 2.35 outside the edge, so they begin 0.15 outside it.
            LeftWall.transform.position = new Vector3(_screenRect.xMin - (verticalWallSize.x / 2f - 0.05f), 0, 0);
            LeftWall.size = verticalWallSize;

            LeftDestroyWall.transform.position = new Vector3(_screenRect.xMin - (verticalWallSize.x + verticalWallSize.x * 5f - 0.05f), 0, 0);
            LeftDestroyWall.size = verticalWallSize * 11f;

            RightWall.transform.position = new Vector3(_screenRect.xMax + (verticalWallSize.x / 2f - 0.05f), 0, 0);
            RightWall.size = verticalWallSize;

            RightDestroyWall.transform.position = new Vector3(_screenRect.xMax + (verticalWallSize.x + verticalWallSize.x * 5f - 0.05f), 0, 0);
            RightDestroyWall.size = verticalWallSize * 11f;
        }

        /// <summary>
        /// Creates a cell at column x and row y, scaled by stepX and watched for destruction. Its
        /// hit count is a float drawn from the current range and truncated, e.g. a range of 3.4 to
        /// 5 gives mostly 3 or 4.
        /// </summary>
        private void CreateCell(Cell ToCreate, int x, int y)
        {
            Cell item = Instantiate(ToCreate);
            item.transform.SetParent(_gridContainer);
            item.gameObject.name += "_" + x;
            item.transform.localScale *= stepX;

            item.transform.localPosition = GetPositionFromModel(x, y);

            item.OnDestroyedByBall += Cell_OnDestroyedByBall;

            cells.Add(item.transform);

            int count = (int)UnityEngine.Random.Range(currentMinCellCount, currentMaxCellCount);
            item.Count = count;
            item.SetCount(count);
            item.SetColors(cellColors, _colorStep);
        }

        /// <summary>
        /// Drops a destroyed cell from cells so ClearGameProgress does not visit it again; the
        /// sender must be a MonoBehaviour for the cast to work.
        /// </summary>
        private void Cell_OnDestroyedByBall(IHitableByBall sender)
        {
            MonoBehaviour behaviour = (MonoBehaviour)sender;
            cells.Remove(behaviour.transform);
        }

        /// <summary>
        /// Maps grid coordinates to an offset: x grows right by stepX, y grows down by stepY,
        /// shifted by the camera position. E.g. stepX 0.5, stepY 0.6 and a camera at (0,-10) map
        /// (2,3) to (1,-11.8). Callers use it as a local position under the grid container;
        /// GetModelFromPosition is its inverse.
        /// </summary>
        Vector3 GetPositionFromModel(float x, float y)
        {
            return new Vector3(x * stepX + _cameraTransform.position.x, -y * stepY + _cameraTransform.position.y);
        }

        Vector3 GetModelFromPosition(float x, float y)
        {
            return new Vector3((x - _cameraTransform.position.x) / stepX, -(y - _cameraTransform.position.y) / stepY);
        }


        /// <summary>
        /// A new ball starts at Pos with a random sideways speed between -1.5 and 1.5, is scaled
        /// like the cells, and reports a floor hit to OnBallHitWall.
        /// </summary>
        public Ball AddBall(Transform Pos)
        {

            Ball ball = Instantiate(_ballPrefab);
            ball.transform.position = Pos.position;
            ball.transform.localScale *= stepX;
            ball.gameObject.SetActive(true);
            ball.HitFloor += OnBallHitWall;
            ball.Source = Audio;
            ball.Direction = new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0);
            Balls.Add(ball);

            return ball;
        }

        /// <summary>
        /// Removing the last ball here ends the run through GameOver; Destroy_OnCollision uses the
        /// same path.
        /// </summary>
        private void OnBallHitWall(Ball ball)
        {
            Instantiate(_ballKaboom, ball.transform.position, Quaternion.identity);
            Balls.Remove(ball);
            Destroy(ball.gameObject);

            if (Balls.Count == 0)
            {
                StartCoroutine(GameOver());
            }
        }

        /// <summary>
        /// Builds one row at index RowCount in four passes over a CellType per column: open cells
        /// (empty or pickup), a guarantee of at least one non-undecided cell, triangles beside open
        /// cells, then bricks in what remains.
        /// </summary>
        private void CreateLine()
        {

            float bound, roll;

            CellType[] created = new CellType[ColumnCount];
            bound = _notBrickProbabilty;
            //EMPTY OR PICKABLE
            for (int i = 0; i < ColumnCount; i++)
            {
                // First roll: below the normalized open weight (about 0.27 with the defaults) the
                // column opens. A second roll then walks the cumulative empty and pickup shares,
                // e.g. shares of 1/3, 1/2 and 1/6 make rolls under 1/3 empty, under 5/6 the first
                // pickup and the rest the second.
                roll = UnityEngine.Random.Range(0f, 1f);
                if (roll < bound)
                {
                    float openBound = _emptyProbabilty;
                    roll = UnityEngine.Random.Range(0f, 1f);
                    if (roll < openBound)
                    {
                        created[i] = CellType.Empty;
                        continue;
                    }
                    for (int j = 0; j < _powerUps.Length; j++)
                    {
                        openBound += _powerUps[j].NormalizedProbability;
                        
                        if (roll < openBound)
                        {
                            CreatePickable(i, RowCount, _powerUps[j].Act.Invoke, _powerUps[j].Prefab);
                            created[i] = CellType.Pickable;
                            break;
                        }
                    }
                }
                else
                {
                    created[i] = CellType.Null;
                }
            }

            //GUARANTEE GET TO PICKABLE
            for (int i = 0; i < ColumnCount; i++)
            {
                // If the scan reaches the last index with every column still undecided, one random
                // column is made empty, so each row has at least one gap.
                if(created[i] != CellType.Null)
                {
                    break;
                }
                else if(i == ColumnCount - 1)
                {
                    created[UnityEngine.Random.Range(0, ColumnCount)] = CellType.Empty;
                }
            }

            //TRIANGLE
            bound = bound + _triangleProbability;
            // Only undecided columns with exactly one open neighbour (the XOR) can hold a
            // triangle, and the prefab depends on which side is open: index 2 or 3 when the left
            // is open, 0 or 1 when the right is.
            for (int i = 0; i < ColumnCount; i++)
            {
                if (created[i] == CellType.Null)
                {
                    if ((i > 0 && (created[i - 1] == CellType.Empty || created[i - 1] == CellType.Pickable)) ^ (i < ColumnCount - 1 && (created[i + 1] == CellType.Empty || created[i + 1] == CellType.Pickable)))
                    {
                        // The roll is drawn from the open share up to 1, so success has a chance
                        // of triangle share over (1 - open share); with the defaults 0.33 / 0.73,
                        // about 0.45.
                        roll = UnityEngine.Random.Range(bound - _triangleProbability, 1f);
                        if (roll < bound)
                        {
                            if (i > 0 && (created[i - 1] == CellType.Empty || created[i - 1] == CellType.Pickable))
                            {
                                if (i < ColumnCount - 1 && (created[i + 1] == CellType.Empty || created[i + 1] == CellType.Pickable))
                                {
                                    Debug.LogError("FuckedUpBetweenTwoEmpty");
                                }
                            }

                            if (i > 0 && (created[i - 1] == CellType.Empty || created[i - 1] == CellType.Pickable))
                            {
                                CreateCell(trianglePrefabs[UnityEngine.Random.Range(2, 4)], i, RowCount);
                            }
                            else
                            {
                                CreateCell(trianglePrefabs[UnityEngine.Random.Range(0, 2)], i, RowCount);
                            }
                            created[i] = CellType.Triangle;

                        }
                    }
                }
            }

            //BRICK
            bound = bound + _brickProbability;
            for (int i = 0; i < ColumnCount; i++)
            {
                if (created[i] == CellType.Null)
                {
                    // All three shares sum to 1, so bound is about 1 here and nearly every column
                    // left becomes a brick.
                    roll = UnityEngine.Random.Range(bound - _brickProbability, 1f);
                    if (roll < bound)
                    {
                        CreateCell(brickPrefab, i, RowCount);
                        created[i] = CellType.Brick;
                    }
                }

            }

            //CHECK created[]
            for (int i = 0; i < ColumnCount; i++)
            {
                // Any column still undecided after the brick pass is logged as an error.
                if (created[i] == CellType.Null)
                {
                    Debug.LogError("FuckedUpWithProbabilities");

                }
            }
        }

        /// <summary>
        /// The new ball appears at the pickup's position, and the pickup is dropped from cells.
        /// </summary>
        public void AddBall_OnCollision(Pickable sender, Ball ball)
        {
            AddBall(sender.transform);
            cells.Remove(sender.transform);
        }

        /// <summary>
        /// Each damage pickup adds 1 to Ball.Damage for 5 seconds; the effect is stackable, so
        /// pickups overlap.
        /// </summary>
        public void Damage_OnCollision(Pickable sender, Ball ball)
        {
            _damager.Do(sender, ball, 5);
        }

        /// <summary>
        /// Timer is copied into a local at start, so each stacked coroutine counts its own 5
        /// seconds even though later pickups rewrite the shared Timer. E.g. two pickups 2 seconds
        /// apart give +2 for 3 seconds, then +1 for 2. A second spent paused is added back, and the
        /// loop ends early when the run stops.
        /// </summary>
        private IEnumerator DamageCoroutine(TemporaryEffect controller)
        {
            Ball.Damage++;
            for (int time = controller.Timer; time > 0 && GameIsOn; time -= 1)
            {
                yield return new WaitForSeconds(1);
                if (pause)
                {
                    time += 1;
                }
            }
            Ball.Damage--;

        }


        /// <summary>
        /// The booster lasts 4 seconds; a repeat pickup resets the remaining time.
        /// </summary>
        public void Booster_OnCollision(Pickable sender, Ball ball)
        {
            _booster.Do(sender, ball, 4);
        }

        /// <summary>
        /// Not stackable: a pickup while this runs only resets the timer, so the multipliers apply
        /// once. Every change made here is undone at the end, but the speeds and gravity of a run
        /// cleared meanwhile are left to the reset of the next run.
        /// </summary>
        private IEnumerator BoosterCoroutine(TemporaryEffect controller)
        {
            // Copy of _runNumber; a mismatch later means the run was cleared while the booster was
            // active.
            int run = _runNumber;
            Ball.GravityMultiplier *= 10f;
            Ball.ContrateLimit = 0.3f;
            MaxSpeed *= 2f;
            Ball.MaxSpeed = MaxSpeed * 1.2f;
            _maxSpeedChange *= 2f;
            Ball.MagnitudeMultiplier = 0.5f;
            Ball.Gravity *= 5;
            for (; controller.Timer > 0 && GameIsOn && run == _runNumber; controller.Timer -= 1)
            {
                yield return new WaitForSeconds(1);
                // The countdown holds while paused and while a contrate pull is in progress.
                if (pause || !Ball.PickAllowed)
                {
                    //По идее баг, но так оно и веселее
                    controller.Timer += 1;
                }
                
            }

            // Reset to 0 so the next pickup starts a fresh coroutine, even when the loop ended
            // because the run stopped.
            controller.Timer = 0;
            Ball.GravityMultiplier /= 10f;
            Ball.ContrateLimit = 0.5f;
            if (run == _runNumber)
            {
                MaxSpeed /= 2f;
                Ball.Gravity /= 5;
                Ball.MaxSpeed = MaxSpeed * 1.2f;
            }
            Ball.MagnitudeMultiplier = 1.3f;
            // _maxSpeedChange is restored one second after the other values.
            yield return new WaitForSeconds(1);
            if (run == _runNumber)
                _maxSpeedChange /= 2f;

        }

        public void AddCoin_OnCollision(Pickable sender, Ball ball)
        {
            Utils.AddCoins(1);
            UIManager.SetHUDCoins(Utils.GetCoins());
        }

        public void Contrate_OnCollision(Pickable sender, Ball ball)
        {

            StartCoroutine(ContrateCoroutine(sender));
        }

        /// <summary>
        /// Pulls every ball to the pickup's position with the camera stopped, then scatters them.
        /// Ball.PickAllowed stays false throughout, which also holds the booster countdown.
        /// </summary>
        private IEnumerator ContrateCoroutine(Pickable sender)
        {
            Vector3 senderPos = new Vector3(sender.transform.position.x, sender.transform.position.y);

            if (Ball.PickAllowed == false)
            {
                Debug.LogError("PickAllowedFuckedUp");
            }
            Ball.PickAllowed = false;


            // The speeds are kept in locals and zeroed; with DefaultSpeed and MaxSpeed at 0, the
            // clamps in Update hold RealSpeed at 0, so the view stays still.
            float oldDefaultSpeed = DefaultSpeed;
            float oldRealSpeed = RealSpeed;
            float oldMaxSpeed = MaxSpeed;
            DefaultSpeed = 0;

            RealSpeed = 0;
            MaxSpeed = 0;
            Ball.MaxSpeed = 0;


            // The Ball components are disabled so only this loop moves them; each ball moves 5
            // units per second toward the point and snaps onto it when closer than one frame's
            // step.
            for (int i = 0; i < Balls.Count; i++)
            {
                Balls[i].enabled = false;
                Balls[i].Direction = Vector3.zero;
            }

            // Repeats every frame until all balls are within 0.1 of each other on both axes.
            while (!CheckAllNear())
            {
                for (int i = 0; i < Balls.Count; i++)
                {
                    Vector3 toSender = senderPos - Balls[i].transform.position;
                    if (toSender.magnitude < Time.deltaTime * 5f)
                    {
                        Balls[i].transform.position = senderPos;
                        
                    }
                    else
                    {
                        Balls[i].transform.position += (toSender.normalized * Time.deltaTime * 5f);
                    }

                }
                yield return null;
            }

            // The ball cap is restored before the scatter; the camera speeds come back 0.35
            // seconds later.
            Ball.MaxSpeed = oldMaxSpeed * 1.2f;

            for (int i = 0; i < Balls.Count; i++)
            {
                Balls[i].enabled = true;
                // A random speed from 0 to 2 in a uniformly random direction, e.g. r 1 and phi π/2
                // send a ball straight up.
                float r = UnityEngine.Random.Range(0f, 2f);
                float phi = UnityEngine.Random.Range(-Mathf.PI, Mathf.PI);
                Balls[i].Direction = new Vector3(r * Mathf.Cos(phi), r * Mathf.Sin(phi), 0);
            }
            yield return new WaitForSeconds(0.35f);
            Ball.PickAllowed = true;

            DefaultSpeed = oldDefaultSpeed;
            RealSpeed = oldRealSpeed;
            MaxSpeed = oldMaxSpeed;
        }

        /// <summary>
        /// True at once for zero or one ball; otherwise compares the bounding box of all balls with
        /// 0.1 on each axis.
        /// </summary>
        private bool CheckAllNear()
        {
            if (Balls.Count <= 1)
            {
                return true;
            }
            float xMin = Balls[0].transform.position.x;
            float xMax = Balls[0].transform.position.x;
            float yMin = Balls[0].transform.position.y;
            float yMax = Balls[0].transform.position.y;

            for (int i = 0; i < Balls.Count; i++)
            {
                if (Balls[i].transform.position.x < xMin)
                {
                    xMin = Balls[i].transform.position.x;
                }
                if (Balls[i].transform.position.x > xMax)
                {
                    xMax = Balls[i].transform.position.x;
                }
                if (Balls[i].transform.position.y < yMin)
                {
                    yMin = Balls[i].transform.position.y;
                }
                if (Balls[i].transform.position.y > yMax)
                {
                    yMax = Balls[i].transform.position.y;
                }
            }

            return ((xMax - xMin) < 0.1 && (yMax - yMin) < 0.1);

        }

        /// <summary>
        /// Every ball, not only the one that touched, is sent away from the pickup at 3 times
        /// MaxSpeed, and gravity is weakened 50 times for 2 seconds.
        /// </summary>
        public void Explode_OnCollision(Pickable sender, Ball ball)
        {
            for (int i = 0; i < Balls.Count; i++)
            {
                Balls[i].Direction = 3 * MaxSpeed * ((Balls[i].transform.position - sender.transform.position).normalized);
            }
            _exploder.Do(sender, ball, 2);
        }

        /// <summary>
        /// The count is taken first so balls added in this call are not copied again; adding stops
        /// at 100 balls, e.g. 60 balls become 100, not 120.
        /// </summary>
        public void Multiply_OnCollision(Pickable sender, Ball ball)
        {
            var count = Balls.Count;
            for (int i = 0; i < count; i++)
            {
                if(Balls.Count >= 100)
                    break;
                AddBall(Balls[i].transform);

            }
        }

        /// <summary>
        /// Divides and later multiplies the shared gravity multiplier, so the change undoes itself;
        /// a second spent paused is added back.
        /// </summary>
        IEnumerator ExplodeCoroutine(TemporaryEffect controller)
        {
            Ball.GravityMultiplier /= 50;

            for (; controller.Timer > 0 && GameIsOn; controller.Timer -= 1)
            {
                yield return new WaitForSeconds(1);
                if (pause)
                {
                    controller.Timer += 1;
                }
            }

            Ball.GravityMultiplier *= 50;
        }

        /// <summary>
        /// Finishes after one frame without changing anything.
        /// </summary>
        private IEnumerator StartBoosterCoroutine(TemporaryEffect controller)
        {
            yield return null;
        }

        /// <summary>
        /// Touching this pickup destroys the ball as if it had hit the floor.
        /// </summary>
        public void Destroy_OnCollision(Pickable sender, Ball ball)
        {
            OnBallHitWall(ball);
        }

        /// <summary>
        /// Casts a ray rightward from x -10 along the pickup's row and hits every collider tagged
        /// hitable with Ball.Damage times the ball count times 2, e.g. damage 2 with 3 balls deals
        /// 12.
        /// </summary>
        public void HorizontalLaser_OnCollision(Pickable sender, Ball ball)
        {

            Instantiate(_horizontalLaserPrefab, new Vector3(0, sender.transform.position.y, 0), Quaternion.identity);

            var toHit = Physics2D.RaycastAll(new Vector2(-10, sender.transform.position.y), Vector2.right);

            for (int i = 0; i < toHit.Length; i++)
            {
                if (toHit[i].collider.CompareTag(Constants.HITABLE_TAG))
                {
                    var cell = toHit[i].collider.GetComponent<Cell>();
                    cell.BallHit(null, Ball.Damage * Balls.Count * 2);
                }
            }
        }

        public void VerticalLaser_OnCollision(Pickable sender, Ball ball)
        {
            Instantiate(_verticalLaserPrefab, new Vector3(sender.transform.position.x, sender.transform.position.y, 0), Quaternion.identity);
            // Same damage as the horizontal laser, but the ray starts one screen height above the
            // pickup and points down.
            var toHit = Physics2D.RaycastAll(new Vector2(sender.transform.position.x, sender.transform.position.y + GetScreenRect().height), Vector2.down);
            for (int i = 0; i < toHit.Length; i++)
            {
                if (toHit[i].collider.CompareTag(Constants.HITABLE_TAG))
                {
                    var cell = toHit[i].collider.GetComponent<Cell>();
                    cell.BallHit(null, Ball.Damage * Balls.Count * 2);
                }
            }
        }

        /// <summary>
        /// Pickups go into cells too, so they move with the grid and are destroyed by
        /// ClearGameProgress; their handler is the power-up event's Invoke.
        /// </summary>
        private void CreatePickable(int x, int y, Action<Pickable, Ball> onCollision, Pickable pickablePrefab)
        {
            Pickable pickable = Instantiate(pickablePrefab);
            pickable.OnCollision += onCollision;
            Transform tr = pickable.transform;
            tr.SetParent(_gridContainer);
            tr.localPosition = GetPositionFromModel(x, y);
            tr.localScale *= stepX;
            cells.Add(tr);
        }

        private void SetPrestige()
        {
            SocialPlatformStatic.ReportPrestige(Utils.GetCoins());
        }

        /// <summary>
        /// Prestige is reached only when no power-up is below level 21; it then reports coins,
        /// swaps the entry at index 7 to the prestige coin prefab so later rows spawn it, and
        /// switches the UI icons. The window opens only when called from a purchase.
        /// </summary>
        private void CheckPrestige(bool showWindow = false)
        {
            int i;
            for (i = 0; i < _powerUps.Length; i++)
            {
                if(_powerUps[i].LVL < 21)
                {
                    break;
                }
            }
            
            if(i >= _powerUps.Length)
            {
                PrestigeAchieved = true;

                SetPrestige();
                _powerUps[7].Prefab = prestigeCoinPrefab;
                UIManager.setPrestigeIcons(true);
                if(showWindow)
                    UIManager.DisplayPrestige(true);


            }

        }



        #region PowerUps

        private int TemporaryEffectTimer;

        /// <summary>
        /// Created in Awake and kept as fields, so each effect's Timer persists across pickups.
        /// </summary>
        private TemporaryEffect _booster;

        private TemporaryEffect _exploder;

        private TemporaryEffect _damager;

        private TemporaryEffect _startBooster;

        #endregion

        private const string _secondChancePref = "SecondChance";

        #region LeaderBoardCodes

        [SerializeField] private string _leaderBoardCode;
        [SerializeField] private string _leaderBoardCodeIOS;

        [SerializeField] private string _prestigeBoardCode;
        [SerializeField] private string _prestigeBoardCodeIOS;

        [SerializeField] private string _damageBoardCode;
        [SerializeField] private string _damageBoardCodeIOS;

        #endregion

        /// <summary>
        /// Static pause flag read by Update and by every effect coroutine.
        /// </summary>
        public static bool pause = false;

        #region FollowReward

        [SerializeField] private GameObject _followButton;

        #endregion



        [SerializeField] private string _instantLoseAchievementCode;
        [SerializeField] private string _instantLoseAchievementCodeIOS;

        /// <summary>
        /// Seconds of unpaused play in the current run, sent with the game-over analytics event.
        /// </summary>
        private float _playtime;
    }
}

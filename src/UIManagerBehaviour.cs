using System;
using BallsNBricksFall;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Runs various UI parameters
/// </summary>
public class UIManagerBehaviour : MonoBehaviour 
{
    /// <summary>
    /// Scrolling available sides for the main menu item
    /// </summary>
    [SerializeField] 
    private UpLimitAnchorUser ScrollRect;
    #region Events

    /// <summary>
    /// When the play button is clicked
    /// </summary>
    public UnityEvent PlayButtonClicked = new UnityEvent();

    /// <summary>
    /// When the replay button is clicked
    /// </summary>
    public UnityEvent ReplayButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Main Menu" button is clicked
    /// </summary>
    public UnityEvent MainMenuButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Rate" button is clicked
    /// </summary>
    public UnityEvent RateButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Swipecraft" button is clicked
    /// </summary>
    public UnityEvent SwipecraftButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Settings" button is clicked
    /// </summary>
    public UnityEvent SettingsButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Achievements" button is clicked
    /// </summary>
    public UnityEvent AchievementsButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Leaderboard" button is clicked
    /// </summary>
    public UnityEvent LeaderBoardButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Sound" button is clicked
    /// </summary>
    public UnityEvent SoundButtonClicked = new UnityEvent();

    /// <summary>
    /// When a back button is pressed
    /// </summary>
    public UnityEvent BackButtonClicked = new UnityEvent();

    /// <summary>
    /// When the pause button is clicked
    /// </summary>
    public UnityEvent PauseButtonClicked = new UnityEvent();

    /// <summary>
    /// When the prestige button is clicked
    /// </summary>
    public UnityEvent PrestigeButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Replay for ad" button is clicked
    /// </summary>
    public UnityEvent ReplayForAdButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Change control type" button is clicked
    /// </summary>
    public UnityEvent ControlTypeButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Upgrades" button is clicked
    /// </summary>
    public UnityEvent UpgradesButtonClicked = new UnityEvent();

    /// <summary>
    /// When the "Reward for ad" button is clicked
    /// </summary>
    public UnityEvent RewardForAdClicked = new UnityEvent();

    /// <summary>
    /// When the "Restore" button is clicked
    /// </summary>
    public UnityEvent RestoreButtonClicked = new UnityEvent();



    #endregion

    #region Fields

    /// <summary>
    /// Title card
    /// </summary>
    public RectTransform _titlecard;

    [SerializeField] private Transform _nextLevelText;

    /// <summary>
    /// Settings menu
    /// </summary>
    [SerializeField]
    private RectTransform _settings;

    /// <summary>
    /// Game over screen
    /// </summary>
    [SerializeField]
    private RectTransform _gameOver;

    /// <summary>
    /// HUD
    /// </summary>
    [SerializeField]
    private RectTransform _hud;

    /// <summary>
    /// Pause screen
    /// </summary>
    [SerializeField]
    private RectTransform _pause;

    /// <summary>
    /// Prestige screen
    /// </summary>
    [SerializeField]
    private RectTransform _prestigeDialog;

    /// <summary>
    /// Upgrades screen
    /// </summary>
    [SerializeField]
    private RectTransform _upgrades;

    /// <summary>
    /// Score on the HUD
    /// </summary>
    [SerializeField]
    private Text hudCurrentScore;

    /// <summary>
    /// Best score on the HUD
    /// </summary>
    [SerializeField]
    private Text hudBestScore;

    /// <summary>
    /// Coins on the HUD
    /// </summary>
    [SerializeField]
    private Text hudCoins;

    /// <summary>
    /// Coins on the upgrades panel
    /// </summary>
    [SerializeField]
    private Text upgradesCoins;

    /// <summary>
    /// Score on the game over screen
    /// </summary>
    [SerializeField]
    private Text gameOverCurrentScore;

    private const string DayRewardTakenPref = "DayRewardTaken";

    /// <summary>
    /// The game object with the "Reward for an ad" button
    /// </summary>
    [SerializeField]
    private GameObject _rewardForAdButton;

    /// <summary>
    /// Tutorial screen
    /// </summary>
    [SerializeField]
    private TutorialBehaviour _tutorial;

    /// <summary>
    /// Best score on the game over screen
    /// </summary>
    [SerializeField]
    private Text gameOverBestScore;

    /// <summary>
    /// Best damage on the game over screen
    /// </summary>
    [SerializeField]
    private Text gameOverBestDamage;

    /// <summary>
    /// Current damage on the game over screen
    /// </summary>
    [SerializeField]
    private Text gameOverCurrentDamage;



    /// <summary>
    /// Start screen menu items
    /// </summary>
    [SerializeField]
    public Transform[] startMenuItems;

    /// <summary>
    /// Settings screen menu items
    /// </summary>
    [SerializeField]
    public Transform[] settingMenuItems;

    /// <summary>
    /// Game over screen menu items
    /// </summary>
    [SerializeField]
    public Transform[] gameOverMenuItems;

    /// <summary>
    /// Upgrades screen menu items
    /// </summary>
    [SerializeField]
    public Transform[] upgradesMenuItems;



    /// <summary>
    /// UI text to display whether sounds are enabled
    /// </summary>
    [SerializeField]
    private Text _soundText;

    /// <summary>
    /// UI text with the control type name
    /// </summary>
    [SerializeField]
    private Text _controlText;

    /// <summary>
    /// Coin icon on the HUD
    /// </summary>
    [SerializeField]
    private Image _hudCoinsIcon;

    /// <summary>
    /// Coin icon on the upgrades panel
    /// </summary>
    [SerializeField]
    private Image _upgradesCoinsIcon;
    /// <summary>
    /// Privacy policy canvas
    /// </summary>
    [SerializeField]
    private GameObject _policyScreen;

    /// <summary>
    /// "Policy Readed" Toggle
    /// </summary>
    [SerializeField]
    private Toggle _policyToggle;

    /// <summary>
    /// "Go To Game" button
    /// </summary>
    [SerializeField]
    private Button _goToGameButton;

    #endregion

    #region Fields and properties

    /// <summary>
    /// <c>True</c> if it's allowed to call events
    /// </summary>
    private bool _clickAble = true;

    /// <summary>
    /// How long from last event call (stabilizes triggering)
    /// </summary>
    private float _clickTimeOut;

    #endregion

    #region Unity logic

    /// <summary>
    /// Set initial screen settings
    /// </summary>
    void Start() 
    {
        // Limits are set before any tween moves the menu items, so the scroll range is taken from
        // their layout positions.
        ScrollRect.SetLimits();
        DOTween.Init();

        ChangeControlTextName();
        
        // Zero-duration tweens park every item off its resting place, so each "In" transition can
        // slide it back by a fixed offset. For example, an item parked at x = 7 and moved by -7
        // ends at x = 0.
        SetBaseBasicMenuPositions(startMenuItems, 0f);
        SetBaseBasicMenuPositions(settingMenuItems, 0f);
        SetBaseUpgradesMenuPositions(0f);
        
        DisplayTitlecard(true);
        DisplayGameOver(false);
        DisplaySettings(false);
        DisplayPause(false);
        DisplayHUD(false);
        DisplayUpgrades(false);
        // The start menu slides in only after every screen's visibility has been set above.
        BasicMenuIn(startMenuItems);
        
        // The policy screen always takes precedence. The tutorial starts here only when the policy
        // was accepted earlier; otherwise ClosePolicyScreen starts it.
        if(PlayerPrefs.GetInt("Policy", 0) == 0)
        {
            OpenPolicyScreen();
        }
        else if(PlayerPrefs.GetInt("TutorialFinished", 0) == 0)
        {
            StartTutorial();    
        }
    }
    #endregion
    #region Resources and money

    /// <summary>
    /// Set the coin icon colours for the prestige or normal currency
    /// </summary>
    public void setPrestigeIcons(bool isPrestige)
    {
        // Both coin icons always get the same tint, so the HUD and the upgrades panel show the
        // same currency.
        if (isPrestige)
        {
            _hudCoinsIcon.color = new Color32(0, 208, 189, 255);
            _upgradesCoinsIcon.color = new Color32(0, 208, 189, 255);
        }
        else
        {
            _hudCoinsIcon.color = new Color32(232, 232, 102, 255);
            _upgradesCoinsIcon.color = new Color32(232, 232, 102, 255);
        }
    }
    #endregion
    #region Rewarded Ad
    /// <summary>
    /// Called when a reward was taken
    /// </summary>
    public  void RewardForAdTaken()
    {
        _rewardForAdButton.SetActive(false);
        // Stores the day of the year (1 to 366). DisplayUpgrades compares it with today, so the
        // reward button stays hidden for the rest of the same day.
        PlayerPrefs.SetInt(DayRewardTakenPref, DateTime.Now.DayOfYear);
    }
    #endregion
    
    #region Policy

    /// <summary>
    /// Open a link with privacy policy
    /// </summary>
    public void OpenPolicy()
    {
        Application.OpenURL("https://privacy-policy.example/document");
    }

    /// <summary>
    /// Allow "Go To Game" button press
    /// </summary>
    public void ToggleValueChanged(bool b)
    {
        // Reads the toggle itself instead of the parameter, so the button always follows the
        // toggle's current state.
        _goToGameButton.interactable = _policyToggle.isOn;
    }
    /// <summary>
    /// Show a privacy policy screen
    /// </summary>
    public void OpenPolicyScreen()
    {
        Admob.HideBanner();
        _policyScreen.SetActive(true);
        // Every screen clears the back listeners before adding its own, so one Escape press runs
        // exactly one handler.
        BackButtonClicked.RemoveAllListeners();
        BackButtonClicked.AddListener(ExitButton);
    }

    /// <summary>
    /// Hide a privacy policy screen
    /// </summary>
    public void ClosePolicyScreen()
    {
        _policyScreen.SetActive(false);
        PlayerPrefs.SetInt("Policy", 1);
        if (PlayerPrefs.GetInt("TutorialFinished", 0) == 0)
        {
            StartTutorial();
        }
        else
        {
            Admob.UnHideBanner();
        }
    }
    #endregion
    #region Tutorial
    /// <summary>
    /// Start a tutorial
    /// </summary>
    public void StartTutorial()
    {
        Admob.HideBanner();
        _tutorial.gameObject.SetActive(true);
        BackButtonClicked.RemoveAllListeners();
        BackButtonClicked.AddListener(_tutorial.Back);
        // The tutorial hands control back through this delegate when it finishes.
        _tutorial.ExitToMenu = EndTutorial;
        // Resetting the step makes every start begin at the first step, even after an earlier run.
        _tutorial.CurrentStep = 0;
    }

    /// <summary>
    /// Called when a tutorial ends
    /// </summary>
    public void EndTutorial()
    {
        Admob.UnHideBanner();
        PlayerPrefs.SetInt("TutorialFinished", 1);
        _tutorial.gameObject.SetActive(false);
        BackButtonClicked.RemoveAllListeners();
        BackButtonClicked.AddListener(ExitButton);
    }
    #endregion
    #region Clicking

    /// <summary>
    /// Handles multiple clicks
    /// </summary>
    private void Click(Action Todo)
    {
        // The first call runs its action. Later calls are ignored until Update has counted more
        // than 0.6 s.
        if (_clickAble)
        {
            Todo.Invoke();
            _clickAble = false;
            _clickTimeOut = 0f;
        }
    }

    /// <summary>
    /// Clicking timeout counting
    /// </summary>
    private void Update()
    {
        if (!_clickAble)
        {
            _clickTimeOut += Time.deltaTime;
            // The timer is frame-based, so at 60 fps the gate reopens after about 37 frames.
            if (_clickTimeOut > 0.6f) { _clickAble = true; }
        }
        
        // Escape is also the Android back key. It runs whatever listener the current screen has
        // set.
        if (Input.GetKeyDown(KeyCode.Escape)) BackButtonClicked.Invoke();
    }
    #endregion
    #region Observers
    /// <summary>
    /// Called when the "Pause" button was clicked
    /// </summary>
    public void OnPauseButton()
    {
        PauseButtonClicked.Invoke();
    }

    /// <summary>
    /// Called when the "Prestige" button was clicked
    /// </summary>
    public void OnPrestigeButton()
    {
        PrestigeButtonClicked.Invoke();
    }

    /// <summary>
    /// Called when the exit button is clicked
    /// </summary>
    private void ExitButton() 
    {
        Debug.Log("Quit");

        Application.Quit();
    }

    /// <summary>
    /// Called when the "Sounds" button is clicked
    /// </summary>
    public void OnSoundButton()
    {
        SoundButtonClicked.Invoke();
    }

    public void SetSound(bool to)
    {
        // The object name is the localization key that SetTextTo reads.
        _soundText.name = to ? "Text_Sound_On" : "Text_Sound_Off";
        LocalizationUpdateComponentText.SetTextTo(_soundText);
    }
    #endregion
    #region Menu animations
    #region Base menu positions
    /// <summary>
    /// Set up initial positions for a basic menu
    /// </summary>
    /// <param name="menuItems"> The items from "startMenuItems" or "settingMenuItems" </param>
    /// <param name="delay"> Delay in sec before arrangement </param>
    public void SetBaseBasicMenuPositions(Transform[] menuItems, float delay)
    {
        // Item 0 is parked vertically and the rest horizontally. These are absolute positions
        // applied after the delay. The array must not be empty, or index 0 throws.
        menuItems[0].DOMoveY(7f, 0, false).SetDelay(delay);

        for (int i = 1; i < menuItems.Length; i++)
        {
            menuItems[i].DOMoveX(7f, 0, false).SetDelay(delay);
        }
    }

    /// <summary>
    /// Set up initial positions for a game over menu
    /// </summary>
    /// <param name="delay"> Delay in sec before arrangement </param>
    public void SetBaseGameOverMenuPositions(float delay)
    {
        // Assumes at least six items laid out in pairs. Even items are pushed 5 units one way and
        // odd items 5 units the other, relative to where they stand.
        for (int i = 0; i < 6; i++)
        {
            if (i % 2 == 0)
            {
                gameOverMenuItems[i].DOMoveX(5f, 0, false).SetRelative().SetDelay(delay);
            }
            else
            {
                gameOverMenuItems[i].DOMoveX(-5f, 0, false).SetRelative().SetDelay(delay);
            }
        }

        // Items from index 6 onwards go back to an absolute x of 0.
        for (var i = 6; i < gameOverMenuItems.Length; i++)
        {
            gameOverMenuItems[i].DOMoveX(0f, 0, false).SetDelay(delay);
        }
    }
    #endregion
    #region Game over buttons
    /// <summary>
    /// Called when the "Replay for ad" button was clicked
    /// </summary>
    public void OnReplayForAdButton()
    {
        // When no rewarded video is ready, the click does nothing and the menu stays put.
        if (ReplayForAdButtonClicked != null
            && Advertisement.IsReady("rewardedVideo"))
            GameOverMenuOut(ReplayForAdButtonClicked.Invoke);
    }

    /// <summary>
    /// Called when the "Reward for an ad" button was clicked
    /// </summary>
    public void OnRewardForAdButton()
    {
        if (RewardForAdClicked != null)
            RewardForAdClicked.Invoke();
    }

    /// <summary>
    /// Called when the "Leaderboard" button was clicked
    /// </summary>
    public void OnLeaderBoardButton()
    {
        if (LeaderBoardButtonClicked != null)
            LeaderBoardButtonClicked.Invoke();
    }
    #endregion
    #region Transitions
    /// <summary>
    /// A smooth transition to a basic menu screen when it was opened
    /// </summary>
    /// <param name="menuItems"> The items from "startMenuItems" or "settingMenuItems" </param>
    public void BasicMenuIn(Transform[] menuItems)
    {
        for (int i = 1; i < menuItems.Length; i++)
        {
            // Buttons are staggered by 0.04 s: item 1 starts at 0 s and item 4 at 0.12 s. Item 0
            // drops in at 0.35 s, after them.
            menuItems[i].DOBlendableMoveBy(new Vector3(-7f, 0f, 0f), 0.3f)
                .SetEase(Ease.OutBack).SetDelay((i - 1) * 0.04f);
        }

        menuItems[0].DOBlendableMoveBy(new Vector3(0f, -3.5f, 0f), 0.3f).SetEase(Ease.OutBack).SetDelay(0.35f);
    }

    /// <summary>
    /// A smooth transition to a basic menu screen when it was closed
    /// </summary>
    /// <param name="menuItems"> The items from "startMenuItems" or "settingMenuItems" </param>
    /// <param name="callback"> Switches to a target screen after the animation ends </param>
    public void BasicMenuOut(Transform[] menuItems, TweenCallback callback)
    {
        // Item 0 leaves first, in 0.1 s; the buttons start after that 0.1 s.
        menuItems[0].DOBlendableMoveBy(new Vector3(0f, 3.5f, 0f), 0.1f).SetEase(Ease.InBack);

        for (int i = 1; i < menuItems.Length; i++)
        {
            // Only the last item carries the callback. It has the largest delay, so the callback
            // fires after the others end. With 5 items its delay is 0.26 s and it ends at 0.46 s.
            if (i == menuItems.Length - 1)
            {
                menuItems[i].DOBlendableMoveBy(new Vector3(-7f, 0f, 0f), 0.2f)
                    .SetEase(Ease.InBack)
                    .SetDelay((i - 1) * 0.04f + 0.1f)
                    .OnComplete(callback);
            }
            else
            {
                menuItems[i].DOBlendableMoveBy(new Vector3(-7f, 0f, 0f), 0.2f)
                    .SetEase(Ease.InBack)
                    .SetDelay((i - 1) * 0.04f + 0.1f);
            }
        }

        // The reset waits length × 0.04 + 0.3 s. With 5 items that is 0.5 s, just after the last
        // slide ends at 0.46 s.
        SetBaseBasicMenuPositions(menuItems, menuItems.Length * 0.04f + 0.3f);
    }

    /// <summary>
    /// A smooth transition to a game over menu when it was opened
    /// </summary>
    public void GameOverMenuIn()
    {
        // From() starts each item displaced and brings it back to its current place. The pairs
        // enter from opposite sides in three rows, at 0, 0.1 and 0.2 s.
        gameOverMenuItems[0].DOBlendableMoveBy(new Vector3(-5f, 0f, 0f), 0.2f).SetEase(Ease.OutSine).SetRelative()
            .From()
            .SetDelay(0f);
        gameOverMenuItems[1].DOBlendableMoveBy(new Vector3(5f, 0f, 0f), 0.2f).SetEase(Ease.OutSine).SetRelative()
            .From()
            .SetDelay(0f);
        gameOverMenuItems[2].DOBlendableMoveBy(new Vector3(-5f, 0f, 0f), 0.2f).SetEase(Ease.OutSine).SetRelative()
            .From()
            .SetDelay(0.1f);
        gameOverMenuItems[3].DOBlendableMoveBy(new Vector3(5f, 0f, 0f), 0.2f).SetEase(Ease.OutSine).SetRelative()
            .From()
            .SetDelay(0.1f);
        gameOverMenuItems[4].DOBlendableMoveBy(new Vector3(-5f, 0f, 0f), 0.2f).SetEase(Ease.OutSine).SetRelative()
            .From()
            .SetDelay(0.2f);
        gameOverMenuItems[5].DOBlendableMoveBy(new Vector3(5f, 0f, 0f), 0.2f).SetEase(Ease.OutSine).SetRelative()
            .From()
            .SetDelay(0.2f);

        for (int i = 6; i < gameOverMenuItems.Length; i++)
        {
            // The remaining items enter 0.1 s apart, starting at 0.3 s.
            gameOverMenuItems[i].DOBlendableMoveBy(new Vector3(7f, 0f, 0f), 0.3f)
                .SetEase(Ease.OutBack).SetRelative().From().SetDelay((i - 6) * 0.1f + 0.3f);
        }
    }

    /// <summary>
    /// A smooth transition to a game over menu when it was closed
    /// </summary>
    /// <param name="callback"> Switches to target screen after the animation ends </param>
    public void GameOverMenuOut(TweenCallback callback)
    {
        for (int i = 0; i < 6; i++)
        { 
            if (i % 2 == 0)
            {
                gameOverMenuItems[i].DOBlendableMoveBy(new Vector3(-5f, 0f, 0f), 0.1f).SetEase(Ease.InSine).SetRelative()
                    .SetDelay(i * 0.05f);
            }
            else
            {
                gameOverMenuItems[i].DOBlendableMoveBy(new Vector3(5f, 0f, 0f), 0.1f).SetEase(Ease.InSine).SetRelative()
                    .SetDelay(i * 0.05f);
            }
        }

        for (int i = 6; i < gameOverMenuItems.Length; i++)
        {
            // The last item uses a 0.1 s step while the others use 0.05 s, so it always ends last.
            // With 8 items it ends at 0.55 s and item 6 ends at 0.45 s.
            if (i == gameOverMenuItems.Length - 1)
            {
                gameOverMenuItems[i].DOBlendableMoveBy(new Vector3(-7f, 0f, 0f), 0.2f).SetEase(Ease.InBack)
                    .SetDelay((i - 6) * 0.1f + 0.25f).OnComplete(callback);
            }
            else
            {
                gameOverMenuItems[i].DOBlendableMoveBy(new Vector3(-7f, 0f, 0f), 0.2f).SetEase(Ease.InBack)
                    .SetDelay((i - 6) * 0.05f + 0.25f);
            }
        }

        // The reset waits length × 0.1 + 0.2 s, which is 1.0 s for 8 items and so after the
        // callback at 0.55 s.
        SetBaseGameOverMenuPositions(gameOverMenuItems.Length * 0.1f + 0.2f);
    }
    #endregion
    #endregion
    #region Displaying screens

    /// <summary>
    /// Toggles title card visibility
    /// </summary>
    /// <param name="isShown"> True if target shown </param>
    public void DisplayTitlecard(bool isShown)
    {
        _titlecard.gameObject.SetActive(isShown);
        if (isShown)
        {
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(ExitButton);
        }
    }

    /// <summary>
    /// Shows pause menu
    /// </summary>
    /// <param name="isShown"> True if target shown </param>
    public void DisplayPause(bool isShown)
    {
        _pause.gameObject.SetActive(isShown);
        if (isShown)
        {
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(OnPauseButton);
        }
    }

    /// <summary>
    /// Shows prestige menu
    /// </summary>
    /// <param name="isShown"> True if target shown </param>
    public void DisplayPrestige(bool isShown)
    {
        _prestigeDialog.gameObject.SetActive(isShown);
        if (isShown)
        {
            // The reward button is always hidden while the prestige dialog is open.
            _rewardForAdButton.SetActive(false);
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(OnPrestigeButton);
        }
        else
        {
            // Hiding the dialog maps back to the main menu.
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(OnMainMenuButton);
        }
    }


    /// <summary>
    /// Shows upgrades menu
    /// </summary>
    /// <param name="isShown"> True if target shown </param>
    public void DisplayUpgrades(bool isShown)
    {
        _upgrades.gameObject.SetActive(isShown);
        if (isShown)
        {
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(OnMainMenuButton);
            // The reward button shows only if no reward was taken today, a rewarded video is
            // ready, and prestige has not been achieved.
            if (PlayerPrefs.GetInt(DayRewardTakenPref, -1) == DateTime.Now.DayOfYear || !Advertisement.IsReady("rewardedVideo") || GameManagerBehaviour.PrestigeAchieved) _rewardForAdButton.SetActive(false);
            else _rewardForAdButton.SetActive(true);
        }
    }

    /// <summary>
    /// Checks if title card is shown
    /// </summary>
    public bool IsTitlecardActive()
    {
        return _titlecard.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Shows game over menu
    /// </summary>
    /// <param name="isShown"> True if target shown </param>
    /// <param name="showContinue"> True to show a button for "Continue to the next level" </param>
    public void DisplayGameOver(bool isShown, bool showContinue=false)
    {
        _gameOver.gameObject.SetActive(isShown);
        if (isShown) 
        {
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(OnMainMenuButton);
            // Looks the child up by name. If no child has that name, Find returns null and this
            // line throws.
            _gameOver.Find("Button_Ad_Continue").gameObject.SetActive(showContinue);
        }
    }

    /// <summary>
    /// Checks if game over menu is shown
    /// </summary>
    public bool IsGameOverActive()
    {
        return _gameOver.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Checks if pause menu is shown
    /// </summary>
    public bool IsPauseActive()
    {
        return _pause.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Checks if prestige menu is shown
    /// </summary>
    public bool IsPrestigeActive()
    {
        return _prestigeDialog.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Checks if upgrades menu is shown
    /// </summary>
    public bool IsUpgradesActive()
    {
        return _upgrades.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Shows settings menu; sets up buttons
    /// </summary>
    /// <param name="isShown"> True if target shown </param>
    public void DisplaySettings(bool isShown)
    {
        _settings.gameObject.SetActive(isShown);
        if (isShown) 
        {
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(OnMainMenuButton);
        }
    }

    /// <summary>
    /// Checks if settings menu is shown
    /// </summary>
    public bool IsSettingsActive()
    {
        return _settings.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Shows HUD (score screen)
    /// </summary>
    /// <param name="isShown"> True if target shown </param>
    public void DisplayHUD(bool isShown)
    {
        _hud.gameObject.SetActive(isShown);
    }

    /// <summary>
    /// Checks if the HUD is shown
    /// </summary>
    public bool IsHUDActive()
    {
        return _hud.gameObject.activeInHierarchy;
    }
    #endregion
    #region Text Setters

    /// <summary>
    /// Set text for "Best Score" on HUD
    /// </summary>
    /// <param name="score"> New score </param>
    public void SetHUDBestScore(int score)
    {
        hudBestScore.text = score.ToString();
    }

    /// <summary>
    /// Set text for "Score" on HUD
    /// </summary>
    /// <param name="score"> New score </param>
    public void SetHUDCurrentScore(int score)
    {
        hudCurrentScore.text = score.ToString();
    }

    /// <summary>
    /// Set text for "Coins" on HUD
    /// </summary>
    public void SetHUDCoins(int coins)
    {
        hudCoins.text = coins.ToString();
    }

    /// <summary>
    /// Set text for "Coins" on Upgrades panel
    /// </summary>
    public void SetUpgradesCoins(int coins)
    {
        upgradesCoins.text = coins.ToString();
    }

    /// <summary>
    /// When the play button is pressed
    /// </summary>
    public void OnPlayButton() 
    {
	    Debug.Log("ON PLAY BUTTON!!!!");
        Click(() =>
        {
            // PlayButtonClicked waits for the slide-out, but the back key is rebound to pause at
            // once, so Escape during the animation already pauses.
            BasicMenuOut(startMenuItems, PlayButtonClicked.Invoke);
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(OnPauseButton);
        });
    }

    /// <summary>
    /// When the "Rate" button is pressed
    /// </summary>
    public void OnRateButton()
    {
        Click(() =>
        {
            RateButtonClicked.Invoke();
        });
    }

    /// <summary>
    /// When the "Replay" button is pressed
    /// </summary>
    public void OnReplayButton() 
    {
        Click(() =>
        {
            if (IsGameOverActive())
            {
                // Replay waits for the game-over slide-out. From pause it fires at once, with no
                // animation.
                GameOverMenuOut(() => { ReplayButtonClicked.Invoke(); });
                BackButtonClicked.RemoveAllListeners();
                BackButtonClicked.AddListener(OnPauseButton);
            }
            else if (IsPauseActive())
            {
                ReplayButtonClicked.Invoke();
            }
        });
    }

    /// <summary>
    /// When the "Settings" button is pressed
    /// </summary>
	public void OnSettingsButton()
    {
        Click(() =>
        {
            BasicMenuOut(startMenuItems, SettingsButtonClicked.Invoke);
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(OnMainMenuButton);
        });
    }

    /// <summary>
    /// When the "Restore" button is pressed
    /// </summary>
    public void OnRestoreButton()
    {
        RestoreButtonClicked.Invoke();
    }

    /// <summary>
    /// Set "Best Score" on the game over screen
    /// </summary>
    /// <param name="score"> New score </param>
    public void SetGameOverBestScore(int score) 
    {
        // The localized prefix comes first and the number is appended to it.
        gameOverBestScore.text = LocalizationUpdateComponentText.GetConstText("Text_Best") + score;
    }

    /// <summary>
    /// Set "Score" on the game over screen
    /// </summary>
    /// <param name="score"> New score </param>
    public void SetGameOverCurrentScore(int score)
    {
        gameOverCurrentScore.text = score.ToString();
    }

    /// <summary>
    /// Set "Best Damage" on the game over screen
    /// </summary>
    public void SetGameOverBestDamage(int damage)
    {
        gameOverBestDamage.text = LocalizationUpdateComponentText.GetConstText("Text_Best") + damage;
    }

    /// <summary>
    /// Set "Current Damage" on the game over screen
    /// </summary>
    public void SetGameOverCurrentDamage(int damage)
    {
        gameOverCurrentDamage.text = damage.ToString();
    }

    /// <summary>
    /// When the "Main Menu" button is pressed
    /// </summary>
    public void OnMainMenuButton() 
    {
        Click(() =>
        {
            // If several screens are active, the first match in this order decides which one
            // animates out.
            if (IsGameOverActive()) GameOverMenuOut(MainMenuButtonClicked.Invoke);
            else if (IsSettingsActive()) BasicMenuOut(settingMenuItems, MainMenuButtonClicked.Invoke);
            else if (IsPauseActive()) MainMenuButtonClicked.Invoke();
            else if (IsUpgradesActive()) UpgradesMenuOut(MainMenuButtonClicked.Invoke);
        });
    }

    /// <summary>
    /// Set appropriate control text name
    /// </summary>
    private void ChangeControlTextName()
    {
        // Control indexes AvailableControls. Any type not listed here throws, including when
        // called from Start.
        switch (GameManagerBehaviour.AvailableControls[GameManagerBehaviour.Control])
        {
            case GameManagerBehaviour.ControlType.Keyboard:
                _controlText.name = "Text_ControlType_Keyboard";
                break;
            case GameManagerBehaviour.ControlType.SideScreen:
                _controlText.name = "Text_ControlType_SideScreen";
                break;
            case GameManagerBehaviour.ControlType.Gyroscope:
                _controlText.name = "Text_ControlType_Gyroscope";
                break;
            case GameManagerBehaviour.ControlType.Finger:
                _controlText.name = "Text_ControlType_Finger";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        LocalizationUpdateComponentText.SetTextTo(_controlText);
    }

    /// <summary>
    /// Called when the "Control Type" button is pressed, set appriate text
    /// </summary>
    public void OnControlTypeButton()
    {
        // The event runs first, so the label reflects the newly chosen control type.
        ControlTypeButtonClicked.Invoke();
        ChangeControlTextName();
    }

    /// <summary>
    /// When the "Swipecraft" button is pressed
    /// </summary>
    public void OnSwipecraftButton()
    {
        Click(() =>
        {
            SwipecraftButtonClicked.Invoke();
        });
    }
    /// <summary>
    /// When the "Achievements" button is pressed
    /// </summary>
    public void OnAchievementsButton()
    {
        Click(() =>
        {
            AchievementsButtonClicked.Invoke();
        });
    }
    #endregion
    #region Upgrades screen
    /// <summary>
    /// Set up initial positions for a upgrade menu
    /// </summary>
    /// <param name="delay"> Delay in sec before arrangement </param>
    public void SetBaseUpgradesMenuPositions(float delay)
    {
        // This always expects four items. UpgradesMenuIn reverses each offset (-10/+10, -1/+1,
        // +2/-2), so every item ends where it started.
        upgradesMenuItems[0].DOMoveY(7f, 0, false).SetDelay(delay);
        upgradesMenuItems[1].DOBlendableMoveBy(new Vector3(0f, -10f, 0f), 0).SetDelay(delay);
        upgradesMenuItems[2].DOBlendableMoveBy(new Vector3(-1f, 0f, 0f), 0).SetDelay(delay);
        upgradesMenuItems[3].DOBlendableMoveBy(new Vector3(2f, 0f, 0f), 0).SetDelay(delay);
    }
    
    /// <summary>
    /// A smooth transition to a upgrades menu screen when it was opened
    /// </summary>
    public void UpgradesMenuIn()
    {
        upgradesMenuItems[1].DOBlendableMoveBy(new Vector3(0f, 10f, 0f), 0.3f).SetEase(Ease.OutSine);
        upgradesMenuItems[0].DOBlendableMoveBy(new Vector3(0f, -3.5f, 0f), 0.3f).SetEase(Ease.OutBack).SetDelay(0.3f);
        upgradesMenuItems[2].DOBlendableMoveBy(new Vector3(1f, 0f, 0f), 0.3f).SetEase(Ease.OutSine).SetDelay(0.55f);
        upgradesMenuItems[3].DOBlendableMoveBy(new Vector3(-2f, 0f, 0f), 0.3f).SetEase(Ease.OutSine).SetDelay(0.55f);
    }

    /// <summary>
    /// A smooth transition to a upgrades menu screen when it was closed
    /// </summary>
    /// <param name="callback"> Switches to a target screen after the animation ends </param>
    public void UpgradesMenuOut(TweenCallback callback)
    {
        upgradesMenuItems[0].DOBlendableMoveBy(new Vector3(0f, 3.5f, 0f), 0.15f).SetEase(Ease.InBack).SetDelay(0.2f);
        // The callback rides on item 1, which ends at 0.4 s, the latest of the four; item 0 ends
        // at 0.35 s.
        upgradesMenuItems[1].DOBlendableMoveBy(new Vector3(0f, -10f, 0f), 0.2f).SetEase(Ease.InSine).SetDelay(0.2f).OnComplete(callback);
        upgradesMenuItems[2].DOBlendableMoveBy(new Vector3(-1f, 0f, 0f), 0.2f).SetEase(Ease.InSine).SetDelay(0f);
        upgradesMenuItems[3].DOBlendableMoveBy(new Vector3(2f, 0f, 0f), 0.2f).SetEase(Ease.InSine).SetDelay(0f);
    }
    /// <summary>
    /// When the "Upgrades" button is pressed
    /// </summary>
    public void OnUpgradesButton()
    {
        Click(() =>
        {
            // The upgrades screen opens only after the start menu has slid out.
            BasicMenuOut(startMenuItems, UpgradesButtonClicked.Invoke);
            BackButtonClicked.RemoveAllListeners();
            BackButtonClicked.AddListener(OnMainMenuButton);
        });
    }
    #endregion
}

/*
 * Keeps the top bar of the main game screen current: the currency amount, dino count, world-switch
 * buttons, camera button and hint, asteroid button animation, a taps-per-second readout and an
 * animated ad timewarp button. Start runs Setup on the Game instance; Setup waits until the game
 * is ready, then wires button listeners and view events and subscribes UpdateState to incremental
 * changes. Update measures the tap rate over roughly one-second windows fed by RegisterTap. It
 * keeps the asteroid timeline in step with the asteroid object and moves the ad timewarp button
 * between its in, loop and out timelines.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
///     Panel for the bar at the top of the screen in the main game.
/// </summary>
public class TopBarPanel : Panel {

    #region Private

    /// <summary>
    /// This is the state last requested through SetAdTimewarpActive, compared each frame with
    /// actual availability to detect a change.
    /// </summary>
    private bool m_AdTimewarpVisible;
    /// <summary>
    /// The handle is kept so that hiding the button can cancel the wait that would start the loop
    /// after the intro.
    /// </summary>
    private Coroutine m_AdTimewarpLoopWait;

    /// <summary>
    /// Update the current state of the UI.
    /// </summary>
    private void UpdateState() {
        // UpdateState is also raised by OnChange events, so it bails out until the game reports
        // ready.
        if (!Game.Instance.Ready) {
            return;
        }

        // Default values.
        IncrementalAmount taps =
            Game.Instance.Incremental.GetAmount(Game.Instance.Incremental.UseSingleCurrency ? IncrementalCurrency.Dollars : IncrementalCurrency.Taps);
        
        // Taps.
        TapsIcon.sprite = Game.Instance.GetCurrencySprite(taps.Currency);
        // In single-currency mode the bar shows dollars instead of taps.
        TapsText.SetBigNum("Amount", taps.Amount);

        // Dinos.
        DinosText.SetInteger("Amount", Game.Instance.Incremental.DinosTotalForWorld(Game.Instance.World.World.Name));
        // Both Moon and Mars use the moon dino icon, and any other world name shows the earth
        // icon.
        bool isMoon = Game.Instance.World.World.Name == "Moon" || Game.Instance.World.World.Name == "Mars";
        MoonDinoIcon.SetActive(isMoon);
        EarthDinoIcon.SetActive(!isMoon);

        // The dino list button stays disabled until the start tutorial is complete.
        DinoButton.Button.interactable = SaveManager.Current.StartTutorialComplete;

        // Prestige.
        FossilFuelText.gameObject.SetActive(Game.Instance.Incremental.PrestigeMultiplier > 1);
        // The fossil fuel text appears only once the prestige multiplier exceeds 1.
        if (Game.Instance.Incremental.PrestigeMultiplier > 1) {
            FossilFuelText.SetBigNum("Amount", Game.Instance.Incremental.PrestigeMultiplier);
        }
        
        // Each world button is hidden while the player is already in that world, and Moon and Mars
        // also need to be available.
        MoonButton.gameObject.SetActive(Game.Instance.Incremental.MoonAvailable && SaveManager.Current.CurrentWorld != "Moon");
        MarsButton.gameObject.SetActive(Game.Instance.Incremental.MarsAvailable && SaveManager.Current.CurrentWorld != "Mars");
        EarthButton.gameObject.SetActive(SaveManager.Current.CurrentWorld != "Earth");
        // The missions button is hidden unconditionally on every update.
        MissionsButton.gameObject.SetActive(false);
        
        // All four conditions must hold: start tutorial done, the new-tech tutorial not showing or
        // the camera tutorial already done, at least one dino, and UseCameraButton set.
        bool showCameraButton = SaveManager.Current.StartTutorialComplete &&
                                (!Gui.Views.TechList.ShowingNewTechTutorial() || SaveManager.Current.CameraTutorialComplete) &&
                                Game.Instance.Incremental.DinosTotal > 0 &&
                                UseCameraButton;
        CameraButton.gameObject.SetActive(showCameraButton);
    }
    
    /// <summary>
    /// The camera hint shows only before the camera tutorial is done and once more than one dino
    /// exists.
    /// </summary>
    private void ShowCameraTutorial() {
        CameraTutorial.SetActive(!SaveManager.Current.CameraTutorialComplete && Game.Instance.Incremental.DinosTotal > 1);
    }
    
    #endregion
    
    #region Public Variables

    public TextSource TapsText;
    public TextSource DinosText;
    public TextSource FossilFuelText;
    public TMP_Text TapsPerSecondText;
    public Image TapsIcon;
    public MainMenuButton DinoButton;
    public MainMenuButton MissionsButton;
	public GameObject EarthDinoIcon;
	public GameObject MoonDinoIcon;
    public GameObject Asteroid;
    public Button AsteroidButton;
    public Button AdTimewarpButton;

    public PlayableDirector AsteroidButtonTimeline;
    /// <summary>
    /// Set by the asteroid button click and never cleared here, so from then on Update keeps the
    /// asteroid timeline stopped.
    /// </summary>
    private bool disableAsteroidTimeline = false;
    
    public Button MoonButton;
	public Button EarthButton;
	public Button MarsButton;
    public Button CameraButton;
    public GameObject CameraTutorial;
    public bool UseCameraButton;
    
    public PlayableDirector TimelineAdTimewarpIn;
    public PlayableDirector TimelineAdTimewarpOut;
    public PlayableDirector TimelineAdTimewarpLoop;
    
    public StepsTutorial MissionsTutorial;
    #endregion
    
    #region Properties

    /// <summary>
    /// This is the Time.time at which the current tap-counting window began; tapCount holds the
    /// taps registered within that window.
    /// </summary>
    private float lastTapCountTime = 0;
    private BigNum tapCount = 0;

    #endregion
    
    #region Unity
    
    public override void Start() {
        // Setup runs as a coroutine owned by the Game instance, so its lifetime follows that
        // object rather than this panel.
        base.Start();
        // Wait until the game is ready.
        Game.Instance.StartCoroutine(Setup());
    }
    
    
    private IEnumerator Setup() {
        // Wait until the game is ready.
        while (!Game.Instance.Ready) {
            yield return null;
        }

        CameraButton.gameObject.SetActive(false);
        // Both buttons share one array naming the same group of main menu buttons.
        DinoButton.OtherButtons = MissionsButton.OtherButtons = new[] {
            Gui.Views.MainMenu.Settings,
            Gui.Views.MainMenu.Shop,
            Gui.Views.MainMenu.AdBoost,
            DinoButton,
            MissionsButton
        };

        // The rate text stays blank until the first completed window.
        TapsPerSecondText.text = string.Empty;
        // Set button listeners.
        AsteroidButton.onClick.AddListener(() => { Gui.Views.AsteroidPrompt.Show();  disableAsteroidTimeline = true;});
        AdTimewarpButton.onClick.AddListener(() => Gui.Views.AdTimewarp.Show());
        
        DinoButton.Panel = Gui.Views.DinoList;
        MissionsButton.Panel = Gui.Views.MissionsMenu;
        
        // Instant mode sets the button's visibility directly and starts the loop without the
        // intro.
        SetAdTimewarpActive(AdTimewarpPanel.AdTimewarpAvailable(), true);
        
        LocalizationHelper.LocalizeFont(TapsPerSecondText);
        // Subscribe to incremental changes to update the state.
        Game.Instance.Incremental.OnChange -= UpdateState;
        // The removal just above stops a repeated Setup from adding UpdateState twice, and the
        // direct call fills the bar before any change event arrives.
        Game.Instance.Incremental.OnChange += UpdateState;
        UpdateState();

	    MissionsButton.Panel = Gui.Views.MissionsMenu;
        // Acquire buttons
        MoonButton.onClick.AddListener(() => Game.Instance.ChangeWorld("Moon", true));
	    MarsButton.onClick.AddListener(() => Game.Instance.ChangeWorld("Mars", true));
        EarthButton.onClick.AddListener(() => Game.Instance.ChangeWorld("Earth", true));
        // The camera hint is rechecked when a dino unlock pops or the start tutorial finishes, and
        // it is hidden when the camera view closes.
        Gui.Views.DinoUnlock.onPop += ShowCameraTutorial;
        Gui.Views.StartTutorial.onTutorialDone += ShowCameraTutorial;
        Gui.Views.DinoCamera.onHide += () => CameraTutorial.SetActive(false);
        CameraTutorial.SetActive(false);
        // Opening the camera counts as completing its tutorial, and that is saved at once.
        CameraButton.onClick.AddListener(() => {
            Gui.Views.DinoCamera.Show();
            SaveManager.Current.CameraTutorialComplete = true;
            SaveManager.Save(true);
        });
        // With FirstTimeAdTimewarp of 2 minutes and MaxTimeBetweenAdTimewarp of 10, the stored
        // time lands 8 minutes before the tutorial ended.
        Gui.Views.StartTutorial.onTutorialDone += () => SaveManager.Current.LastAdTimwarp = DateTime.UtcNow + (GameVars.FirstTimeAdTimewarp - GameVars.MaxTimeBetweenAdTimewarp);
    }

    protected override void Update() {
        // Call base method.
        base.Update();
        
        // Nothing below runs before the game is ready.
        if (!Game.Instance.Ready) {
            return;
        }

        // Calculate taps per second.

        float delta = Time.time - lastTapCountTime;
        // A window closing between 1 and 1.5 seconds updates the rate. A longer gap, such as after
        // a pause, resets the window without touching the text.
        if (delta >= 1 && delta < 1.5f) {
            // Four taps at multiplier 2 give tapCount 8; adding 5 automatic taps per second gives
            // 13.
            BigNum newTapCount = tapCount + Game.Instance.Incremental.AutoTapsPerSecond;
            IncrementalAmount tapsPerSecond = new IncrementalAmount(IncrementalCurrency.Taps, newTapCount);
            if (Game.Instance.Incremental.UseSingleCurrency) {
                // In single-currency mode each building's output per period is divided by its
                // period and added, so 30 per 10-second period adds 3.
                tapsPerSecond = Game.Instance.Incremental.AmountToCurrency(tapsPerSecond, IncrementalCurrency.Dollars);           
                for (int i = 0; i < Game.Instance.Incremental.Buildings.Count; i++) {
                    Building building = Game.Instance.Incremental.Buildings[i];
                    IncrementalAmount generation = building.GenerationPerPeriod(Game.Instance.Incremental);
                    generation.Amount /= building.GenerationPeriod;
                    tapsPerSecond.Amount += generation.Amount;
                }
            }
            
            // The text stays blank whenever newTapCount is zero, even when buildings are
            // generating.
            TapsPerSecondText.text =
                newTapCount == 0 ? string.Empty : GuiHelper.FormatGenerationNoCurrency(tapsPerSecond, 1d);
            lastTapCountTime = Time.time;
            tapCount = 0;
        } else if (delta > 1) {
            lastTapCountTime = Time.time;
            tapCount = 0;
        }
        
            // The timeline plays while the asteroid is active and not yet clicked. Otherwise it is
            // stopped and rewound to time 0.
            bool asteroid = Asteroid.activeSelf && !disableAsteroidTimeline;
            if (asteroid && AsteroidButtonTimeline.state != PlayState.Playing) {
                AsteroidButtonTimeline.Play();
            } else if (!asteroid && (AsteroidButtonTimeline.state == PlayState.Playing ||
                                     AsteroidButtonTimeline.time != 0)) {
                AsteroidButtonTimeline.Stop();
                AsteroidButtonTimeline.time = 0;
                // Evaluate applies the time-0 pose at once instead of leaving the last played
                // frame on screen.
                AsteroidButtonTimeline.Evaluate();
            }

        // There are three cases: availability lost starts the out animation, availability gained
        // starts the in animation, and a visible button with neither intro nor loop playing
        // restarts the loop.
        if (m_AdTimewarpVisible && !AdTimewarpPanel.AdTimewarpAvailable()) {
            SetAdTimewarpActive(false, false);
        } else if (!m_AdTimewarpVisible && AdTimewarpPanel.AdTimewarpAvailable()) {
            SetAdTimewarpActive(true, false);
        }  else if (m_AdTimewarpVisible && TimelineAdTimewarpIn.state != PlayState.Playing && TimelineAdTimewarpLoop.state != PlayState.Playing) {
            TimelineAdTimewarpLoop.Play();
        }
    }

    /// <summary>
    /// The animated path leaves the button object active and relies on the timelines; only the
    /// instant path toggles the object directly.
    /// </summary>
    private void SetAdTimewarpActive(bool aActive, bool aInstant = false) {
        m_AdTimewarpVisible = aActive;
        if (!aInstant) {
            if (aActive) {
                TimelineAdTimewarpOut.Stop();
                TimelineAdTimewarpIn.Play();
                // The loop waits for the intro to stop playing before it starts.
                m_AdTimewarpLoopWait = StartCoroutine(PlayWhenTimelineIsDone(TimelineAdTimewarpIn, TimelineAdTimewarpLoop));
            } else {
                // The loop waiting on the intro must not start on a button that is going out.
                if (m_AdTimewarpLoopWait != null)
                    StopCoroutine(m_AdTimewarpLoopWait);
                TimelineAdTimewarpIn.Stop();
                TimelineAdTimewarpOut.Play();
                TimelineAdTimewarpLoop.Stop();
            }
        } else {
            // Instant mode shows or hides the object directly, with no in or out animation.
            AdTimewarpButton.gameObject.SetActive(aActive);
            if (aActive) {
                TimelineAdTimewarpLoop.Play();
            } else {
                TimelineAdTimewarpLoop.Stop();
                
            }
        }
    }
    #endregion

    #region Public

    public void RegisterTap() {
        // Each tap plays a sound and adds the current multiplier to the open window's count.
        PlaySingle("Tap");
        tapCount += Game.Instance.Incremental.TapsMultiplier;
    }
    
    public void ShowAsteroid() {
        // The asteroid is toggled only when its state actually differs.
        if (!Asteroid.activeSelf) {
            Asteroid.SetActive(true);
        }
    }

    public void HideAsteroid() {
        if (Asteroid.activeSelf) {
            Asteroid.SetActive(false);
        }
    }
   
    #endregion

    /// <summary>
    /// Polls every frame until the first director stops playing, then starts the second. If the
    /// first is not playing at the outset, the second starts immediately.
    /// </summary>
    private IEnumerator PlayWhenTimelineIsDone(PlayableDirector aInTimeline, PlayableDirector aPlayTimeline) {
        while (aInTimeline.state == PlayState.Playing) {
            yield return null;
        }
        aPlayTimeline.Play();
    }
}

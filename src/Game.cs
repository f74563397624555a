/*
 * Boots and runs the game session. LoadGame loads the GUI scene plus one scene per world, dino,
 * building type and generic resource in a single batch, then restores or creates the incremental
 * state and spawns the saved buildings and dinos. It then shows the main views and may offer an
 * offline reward. While Ready is true, Update advances the incremental state each frame, toggles
 * the asteroid prestige prompt and saves every few seconds. The coroutines play timeline
 * cinematics for world travel, age changes and prestige, hiding the cameras and GUI and then
 * restoring them. All of this shares SaveManager.Current and the worlds list filled during
 * loading.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using Fabric.Crashlytics;
using I2.Loc;
using UnityEngine.PostProcessing;
using Achievements;

public class Game : SingletonMonoBehaviour<Game>
{
    /// <summary>
    /// Active world; the loading callbacks, ChangeWorldCoroutine and the fallback in LoadGame set
    /// it. Update, UpdateClothes and the age and prestige coroutines all read it.
    /// </summary>
    public WorldBehaviour World;
    public WorldCamera WorldCamera;

    /// <summary>
    /// Indexed by the integer value of IncrementalCurrency, as read by GetCurrencySprite.
    /// </summary>
    public Sprite[] CurrencySprites;
    /// <summary>
    /// Filled by LoadGame with inactive scene roots that carry a DinoBehaviour; FindDinoPrefab
    /// searches it by dino name.
    /// </summary>
    public List<GameObject> DinoPrefabs;
    public Dictionary<string, GameObject> BuildingPrefabs;
    public Dictionary<string, GameObject> GenericResourcePrefabs;
    /// <summary>
    /// Set to true only near the end of LoadGame. Until then Update does nothing, and
    /// OnApplicationPause neither saves nor computes offline progress.
    /// </summary>
    [HideInInspector]
    public bool Ready = false;

    public AudioMixer AudioMixer;

    public MilestoneManager MilestoneManager;

    public AudioEvent MoonArrivalAudioEvent;

    public bool LowPerformance;

    /// <summary>
    /// Time.time of the last save; Update saves again once more than timeBetweenSaves seconds have
    /// passed since it.
    /// </summary>
    private float lastSaveTime = 0;
    private const float timeBetweenSaves = 5;
    /// <summary>
    /// False until LoadGame has taken the incremental state from the save. NewSaveGame uses it to
    /// decide whether an adopted cloud save needs a scene reload.
    /// </summary>
    private bool hasReadSaveGame = false;
    /// <summary>
    /// Ensures the save error warning appears at most once; nothing shown here resets it.
    /// </summary>
    private bool saveErrorShow = false;

    public IncrementalState Incremental
    {
        get
        {
            return incremental;
        }

        // Replacing the state object keeps the OnChange and OnUnlock callbacks of the previous
        // object. Handlers attached before a save is loaded therefore keep firing on the new
        // state.
        set
        {
            var oldOnChange = incremental.OnChange;
            var oldOnUnlock = incremental.OnUnlock;
            incremental = value;
            incremental.OnChange = oldOnChange;
            incremental.OnUnlock = oldOnUnlock;
        }
    }

    private IncrementalState incremental = new IncrementalState();
    /// <summary>
    /// Every loaded WorldBehaviour, in the order their scenes finished loading. Inactive worlds
    /// stay here, so all of them can be spawned into and cleared.
    /// </summary>
    private List<WorldBehaviour> worlds = new List<WorldBehaviour>();

    private void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    /// <summary>
    /// Forwards only LogType.Error messages to crash reporting; warnings, asserts and exceptions
    /// pass through unrecorded.
    /// </summary>
    void HandleLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error)
        {
            Crashlytics.RecordCustomException("LogError", condition, stackTrace);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Low performance devices lose shadows. Those devices and every Android device also lose
        // the post-processing component on the world camera.
        LowPerformance = Util.IsLowPerformanceDevice;
        if(LowPerformance)
        {
            Debug.Log("Low performance device");
            QualitySettings.shadows = ShadowQuality.Disable;
        }
        if(LowPerformance || Application.platform == RuntimePlatform.Android)
        {
            Object.Destroy(WorldCamera.GetComponentInChildren<PostProcessingBehaviour>());
        }

        var aspect = Screen.width * 1f / Screen.height;
        var inches = Util.DeviceDiagonalSizeInInches();
        Debug.Log("Aspect: " + aspect + " Inches: " + inches);

        // Enables every orientation only on roughly tablet-shaped, large screens. For example,
        // 2048x1536 gives an aspect of 1.33, which lies between 0.5625 and 1.778, and at 9.7
        // inches the screen qualifies. A 1080x2340 phone gives 0.46 and keeps its default
        // orientation.
        if (aspect >= 9f / 16f && aspect <= 16 / 9f && inches > 6.5f)
        {
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
        }

        GameAnalyticsSDK.GameAnalytics.Initialize();
    }

    /// <summary>
    /// Zero decibels plays a group at full level, and -80 effectively silences it. Each of the two
    /// toggles in the save switches its mixer group fully on or fully off.
    /// </summary>
    public void UpdateMusicAndSFX()
    {
        AudioMixer.SetFloat("musicVolume", SaveManager.Current.Music ? 0 : -80);
        AudioMixer.SetFloat("sfxVolume", SaveManager.Current.SFX ? 0 : -80);
    }

    void Start()
    {
        StartCoroutine(LoadGame());
    }

    /// <summary>
    /// Loading runs as a coroutine, so the GUI and the world scenes can load over several frames
    /// before any save data is applied. Each scene callback registered on the batch runs when that
    /// scene's root arrives. The code after WaitUntilDone relies on all of them having run.
    /// </summary>
    IEnumerator LoadGame()
    {
        this.Ready = false;
        this.hasReadSaveGame = false;

        GameServices.Initialize();
        // Removing each handler before adding it keeps a single subscription if LoadGame runs more
        // than once.
        GameServices.OnNewSaveGame -= NewSaveGame;
        GameServices.OnNewSaveGame += NewSaveGame;
        SaveManager.OnSaveError -= SaveError;
        SaveManager.OnSaveError += SaveError;

        Purchaser.Instance.InitializePurchasing();

        // A NextRateUsTime of DateTime.MaxValue marks a save that has never scheduled the prompt.
        // Only then is the first prompt scheduled.
        if (this.NeverScheduledRateUs)
        {
            this.ScheduleRateUs();
        }

        this.UpdateMusicAndSFX();

        var batch = new Pomelo.SceneLoader.SceneLoader.RequestBatch(Pomelo.SceneLoader.SceneLoader.Context.Game);

        batch.AddScene("Gui", null);
        if (string.IsNullOrEmpty(SaveManager.Current.CurrentWorld))
        {
            SaveManager.Current.CurrentWorld = "Earth";
        }

        for (int i = 0; i < Worlds.List.Length; i++)
        {
            var world = Worlds.List[i];
            // Each world scene starts active only if its name matches the saved current world. The
            // closure captures the per-iteration world variable, so each callback sees its own
            // world.
            batch.AddScene("World" + world.Name, (root) =>
            {
                var behaviour = root.GetComponent<WorldBehaviour>();
                this.worlds.Add(behaviour);
                var active = world.Name == SaveManager.Current.CurrentWorld;
                behaviour.gameObject.SetActive(active);
                behaviour.World = world;
                if (active) this.World = behaviour;
            });
        }

        this.DinoPrefabs = new List<GameObject>();

        foreach (var dino in Dinos.List)
        {
            // Scene roots without a DinoBehaviour are ignored and never become prefabs.
            batch.AddScene(dino.SceneName, (root) =>
            {
                var dinoBehaviour = root.GetComponent<DinoBehaviour>();
                if (dinoBehaviour != null)
                {
                    dinoBehaviour.Dino = dino;
                    root.SetActive(false);
                    DinoPrefabs.Add(root);
                }
            });
        }

        this.BuildingPrefabs = new Dictionary<string, GameObject>();

        foreach (var building in BuildingTypes.List)
        {
            batch.AddScene(building.SceneName, (root) =>
            {
                root.SetActive(false);
                // Dictionary.Add throws if two building types share a name. The same holds for
                // generic resources below.
                BuildingPrefabs.Add(building.Name, root);
            });
        }

        this.GenericResourcePrefabs = new Dictionary<string, GameObject>();

        foreach (var generic in GenericResources.List)
        {
            batch.AddScene(generic.SceneName, (root) =>
            {
                root.SetActive(false);
                GenericResourcePrefabs.Add(generic.Name, root);
            });
        }

        yield return batch.WaitUntilDone();

        // CurrentWorld was given a default earlier, so World stays null only when the saved name
        // matches none of the loaded world scenes.
        if (this.World == null)
        {
            // No current world, use Earth
            this.World = this.worlds[0];
            SaveManager.Current.CurrentWorld = this.World.World.Name;
        }

        // The GUI views used below must be ready before any save data is applied, so the coroutine
        // polls once per frame.
        while (!Gui.Instance.Ready)
        {
            yield return null;
        }

        if (SaveManager.Current.IncrementalState == null)
        {
            // A save without an incremental state starts a fresh one. LastIncrementalUpdate is set
            // to now so that no offline time is credited for the first session.
            this.SetupNewIncremental();
            SaveManager.Current.LastIncrementalUpdate = System.DateTime.Now;
        }
        else
        {
            this.Incremental = SaveManager.Current.IncrementalState;
        }

        hasReadSaveGame = true;

        // Every owned building is spawned in every world, not only in the active one.
        foreach (Building building in this.Incremental.Buildings)
        {
            foreach (var world in this.worlds)
            {
                world.SpawnBuildingInstant(building.BuildingTypeName);
            }
        }

        var first = true;

        // A dino state whose world name matches no loaded world is moved to worlds[0], and that
        // name is written back to the state. The first dino that has a prefab goes to the world's
        // FirstDinoPosition. Later ones go to a random empty cell their terrain allows.
        foreach (DinoState dinoState in this.Incremental.DinoStates)
        {
            var dinoWorld = this.worlds[0];
            for (var i = 0; i < this.worlds.Count; i++)
            {
                if (dinoState.World == this.worlds[i].World.Name)
                {
                    dinoWorld = this.worlds[i];
                }
            }
            dinoState.World = dinoWorld.World.Name;

            GameObject dinoPrefab = Game.Instance.FindDinoPrefab(dinoState.Name);
            if (dinoPrefab == null)
            {
                Debug.LogError("Dino prefab not found: " + dinoState.Name);
            }

            if (dinoPrefab != null)
            {
                var position = first ? dinoWorld.FirstDinoPosition.position : dinoWorld.Grid.ChooseRandomEmptyPosition(dinoPrefab.GetComponent<DinoBehaviour>().walkableTerrain);
                var behaviour = dinoWorld.SpawnDino(dinoState.Name, position);
                behaviour.StartMoving();
                first = false;
            }
        }

        // Offline progress is computed before the first save. The save then records both the
        // credited gains and the new LastIncrementalUpdate.
        OfflineProgress progress = this.UpdateOfflineTime();
        SaveManager.Save(propagateToServer: true);
        this.lastSaveTime = Time.time;

        Gui.Views.TopBar.Show();
        Gui.Views.MainMenu.Show();
        Gui.Views.TechList.Push();
        Gui.Views.BuildingStats.Show();
        Gui.Views.BuildingStats.Generate();

        if (!SaveManager.Current.StartTutorialComplete)
        {
            Gui.Views.StartTutorial.StartTutorial();
        }

        NotificationsByTimeSlots.Setup();

        GiftManager.Setup();

        this.Ready = true;

        // Fired once after Ready is set, so listeners can refresh from the loaded state.
        if (this.Incremental.OnChange != null)
        {
            this.Incremental.OnChange();
        }

        // Waiting for the offline offer to close keeps the rate-us prompt from appearing over it.
        yield return StartCoroutine(this.ShowOfflineOffer(progress));

        if (Gui.Views.RateUs.ShouldShow)
        {
            Gui.Views.RateUs.Show();
        }
    }

    public Sprite GetCurrencySprite(IncrementalCurrency currency)
    {
        var index = (int)currency;
        // Returns null when the currency's index is at or beyond the configured sprite count.
        if (index < this.CurrencySprites.Length)
            return this.CurrencySprites[index];
        return null;
    }

    public void DoMoonTransition()
    {
        StartCoroutine(DoTransitionFromTo("Earth", "Moon", MoonArrivalAudioEvent));
    }

    public void DoMarsTransition()
    {
        StartCoroutine(DoTransitionFromTo("Moon", "Mars", MoonArrivalAudioEvent));
    }

    /// <summary>
    /// Plays three world-local timelines in turn: take-off and travel under the source world, then
    /// arrival under the target world. A global transition under this object plays alongside if
    /// present. Each stage ends early once the skip view reports Skipped, and after a skip every
    /// later stage ends on its first check. The world swap happens between travel and arrival.
    /// ChangeWorld without animation swaps before its coroutine first yields, so the target world
    /// is active before arrival plays.
    /// </summary>
    public IEnumerator DoTransitionFromTo(string fromWorldName, string toWorldName, AudioEvent arrivalAudioEvent)
    {
        WorldBehaviour fromWorld = null;
        WorldBehaviour toWorld = null;
        for (int i = 0; i < worlds.Count; i++)
        {
            if (worlds[i].World.Name == fromWorldName) fromWorld = worlds[i];
            else if (worlds[i].World.Name == toWorldName) toWorld = worlds[i];
        }

        if (fromWorld == null || toWorld == null)
        {
            Debug.LogError("Can't find " + fromWorldName + " or " + toWorldName);
            yield break;
        }

        var globalTransition = FindTimeline(this, string.Format("TimelineGlobalTransitionTo{0}", toWorldName));
        var takeOff = FindTimeline(fromWorld, "TimelineTakeOff");
        var travel = FindTimeline(fromWorld, string.Format("TimelineTravelTo{0}", toWorldName));
        var arrival = FindTimeline(toWorld, string.Format("TimelineArrivalTo{0}", toWorldName));

        if (takeOff == null || travel == null || arrival == null)
        {
            Debug.LogError("Couldn't find some required timelines");
            yield break;
        }

        // Input and the world cameras are off while the cinematic runs; the timelines supply what
        // is on screen.
        Gui.Views.TechList.Toggle(false, true);

        WorldCamera.Camera.enabled = false;
        WorldCamera.SpaceCamera.enabled = false;
        WorldCamera.EnableZoom = WorldCamera.EnableDrag = false;
        Gui.Views.GlobalHideMask = PanelMask.Full;

        Gui.Views.Skip.Show();

        if (globalTransition != null) globalTransition.Play();
        takeOff.Play();
        while (takeOff.state == PlayState.Playing && !Gui.Views.Skip.Skipped)
        {
            yield return null;
        }
        StopAndDisableCameras(takeOff);
        travel.Play();
        while (travel.state == PlayState.Playing && !Gui.Views.Skip.Skipped)
        {
            yield return null;
        }
        StopAndDisableCameras(travel);
        ChangeWorld(toWorldName);
        arrival.Play();
        while (arrival.state == PlayState.Playing && !Gui.Views.Skip.Skipped)
        {
            yield return null;
        }
        StopAndDisableCameras(arrival);

        WorldCamera.Camera.enabled = true;
        WorldCamera.SpaceCamera.enabled = true;
        WorldCamera.EnableZoom = WorldCamera.EnableDrag = true;
        // The camera position is reset because the cinematic may leave it anywhere.
        WorldCamera.ResetPosition();
        Gui.Views.GlobalHideMask = PanelMask.None;

        Gui.Views.Skip.Hide();

        if (arrivalAudioEvent != null) arrivalAudioEvent.Play(AudioManager.GetSource(gameObject), 0);

        // Move other dinos
        for (int i = 0; i < Incremental.DinoStates.Count && i < 3; i++)
        {
            var world = Incremental.DinoStates[i].World;
            if (string.IsNullOrEmpty(world) || world == fromWorldName)
            {
                Incremental.DinoStates[i].World = toWorldName;
                var behaviour = toWorld.SpawnDino(Incremental.DinoStates[i].Name, toWorld.Grid.ChooseRandomEmptyPosition());
                behaviour.StartMoving();
            }
        }
    }

    /// <summary>
    /// Same sequence as DoTransitionFromTo with the world names fixed to Earth and Moon. Unlike
    /// that method, it looks for no global timeline, and it logs nothing when a timeline is
    /// missing.
    /// </summary>
    public IEnumerator DoMoonTransitionCoroutine()
    {
        WorldBehaviour earth = null;
        WorldBehaviour moon = null;
        for (int i = 0; i < worlds.Count; i++)
        {
            if (worlds[i].World.Name == "Earth") earth = worlds[i];
            else if (worlds[i].World.Name == "Moon") moon = worlds[i];
        }

        if (earth == null || moon == null)
        {
            Debug.LogError("Can't find moon or earth");
            yield break;
        }

        var takeOff = FindTimeline(earth, "TimelineTakeOff");
        var travel = FindTimeline(earth, "TimelineTravelToMoon");
        var arrival = FindTimeline(moon, "TimelineArrivalToMoon");

        if (takeOff == null || travel == null || arrival == null)
        {
            yield break;
        }

        Gui.Views.TechList.Toggle(false, true);

        WorldCamera.Camera.enabled = false;
        WorldCamera.SpaceCamera.enabled = false;
        WorldCamera.EnableZoom = WorldCamera.EnableDrag = false;
        Gui.Views.GlobalHideMask = PanelMask.Full;

        Gui.Views.Skip.Show();

        takeOff.Play();
        while (takeOff.state == PlayState.Playing && !Gui.Views.Skip.Skipped)
        {
            yield return null;
        }
        StopAndDisableCameras(takeOff);
        travel.Play();
        while (travel.state == PlayState.Playing && !Gui.Views.Skip.Skipped)
        {
            yield return null;
        }
        StopAndDisableCameras(travel);
        ChangeWorld("Moon");
        arrival.Play();
        while (arrival.state == PlayState.Playing && !Gui.Views.Skip.Skipped)
        {
            yield return null;
        }
        StopAndDisableCameras(arrival);

        WorldCamera.Camera.enabled = true;
        WorldCamera.SpaceCamera.enabled = true;
        WorldCamera.EnableZoom = WorldCamera.EnableDrag = true;
        Gui.Views.GlobalHideMask = PanelMask.None;

        Gui.Views.Skip.Hide();

        if (MoonArrivalAudioEvent != null) MoonArrivalAudioEvent.Play(AudioManager.GetSource(gameObject), 0);


        // Move other dinos

        for (int i = 0; i < Incremental.DinoStates.Count && i < 3; i++)
        {
            var dino = Incremental.DinoStates[i];
            if (string.IsNullOrEmpty(dino.World) || dino.World == "Earth")
            {
                dino.World = "Moon";
                var behaviour = moon.SpawnDino(dino.Name, moon.Grid.ChooseRandomEmptyPosition());
                behaviour.StartMoving();
            }
        }
    }

    /// <summary>
    /// Transform.Find with a plain name searches only direct children. Returns null when either the
    /// child or its PlayableDirector is absent.
    /// </summary>
    private PlayableDirector FindTimeline(Component c, string name)
    {
        Transform transform = c.transform.Find(name);
        if (transform != null)
        {
            PlayableDirector timeline = transform.GetComponent<PlayableDirector>();
            if (timeline != null) return timeline;
        }
        return null;
    }

    /// <summary>
    /// Stopping a director does not necessarily turn off objects its activation tracks switched on,
    /// especially after a skip. Every GameObject bound to an output whose stream name starts with
    /// "Activation" is therefore deactivated explicitly.
    /// </summary>
    private void StopAndDisableCameras(PlayableDirector timeline)
    {
        timeline.Stop();
        foreach (var output in timeline.playableAsset.outputs)
        {
            var go = timeline.GetGenericBinding(output.sourceObject) as GameObject;
            if (go != null && output.streamName.StartsWith("Activation"))
            {
                go.SetActive(false);
            }
        }
    }

    public void DoAgeTransition(Age previousAge, Age age)
    {
        StartCoroutine(DoAgeTransitionCoroutine(previousAge, age));
    }

    /// <summary>
    /// Binds the previous age's housing to the BuildingSource output and the new age's housing to
    /// BuildingTarget, so the same timeline asset serves every age change. Clothes are swapped two
    /// seconds in, while the transition is still playing. The title animation that follows has no
    /// initial delay and at most 15 seconds.
    /// </summary>
    IEnumerator DoAgeTransitionCoroutine(Age previousAge, Age age)
    {
        Gui.Views.TechList.Toggle(false, true);

        for (int i = 0; i < Gui.Views.All.Count; i++)
        {
            Gui.Views.All[i].Hide();
        }

        foreach (var output in World.AgeTransition.playableAsset.outputs)
        {
            if (output.streamName == "BuildingSource")
            {
                World.AgeTransition.SetGenericBinding(output.sourceObject, World.Housing.GetHousing(previousAge));
            }
            else if (output.streamName == "BuildingTarget")
            {
                World.AgeTransition.SetGenericBinding(output.sourceObject, World.Housing.GetHousing(age));
            }
        }

        WorldCamera.EnableZoom = WorldCamera.EnableDrag = false;
        // Fixed framing used by every age change; PlayNewAge sets the same offset and distance.
        WorldCamera.Scroll.TargetOffset = new Vector3(-7.7f, 22.6f);
        WorldCamera.Distance = WorldCamera.MaxDistance;

        World.AgeTransition.Play();

        yield return new WaitForSeconds(2);

        this.UpdateClothes();

        while (this.World.AgeTransition.state == PlayState.Playing)
        {
            yield return null;
        }

        yield return StartCoroutine(PlayNewAgeCoroutine(age, 15, wait: false));
    }

    public void PlayNewAge(Age age)
    {
        Gui.Views.TechList.Toggle(false, true);

        WorldCamera.EnableZoom = WorldCamera.EnableDrag = false;
        WorldCamera.Scroll.TargetOffset = new Vector3(-7.7f, 22.6f);
        WorldCamera.Distance = WorldCamera.MaxDistance;

        for (int i = 0; i < Gui.Views.All.Count; i++)
        {
            Gui.Views.All[i].Hide();
        }

        StartCoroutine(PlayNewAgeCoroutine(age, 5, wait: true));
    }

    /// <summary>
    /// Waits until the EraChange animation calls back or until waitTime seconds pass, whichever
    /// comes first. realtimeSinceStartup is independent of Time.timeScale, so with waitTime 5 the
    /// views return no later than five real seconds even if the callback never fires.
    /// </summary>
    IEnumerator PlayNewAgeCoroutine(Age age, float waitTime, bool wait)
    {
        if (wait)
        {
            yield return new WaitForSeconds(1);
        }

        Gui.Views.TechList.ShowInstant();
        LocalizationHelper.LocalizeFont(Gui.Views.TechList.AgeChangeTitle);
        Gui.Views.TechList.AgeChangeTitle.text = age.DisplayName.ToUpper();
        Gui.Views.TechList.ResetPosition();

        bool done = false;
        float startTime = Time.realtimeSinceStartup;

        Gui.Views.TechList.Play("EraChange", () => { done = true; });
        while (!done && Time.realtimeSinceStartup - startTime < waitTime)
        {
            yield return null;
        }

        Gui.Views.TopBar.Show();
        Gui.Views.BuildingStats.Show();
        Gui.Views.MainMenu.Show();

        WorldCamera.EnableZoom = WorldCamera.EnableDrag = true;
    }

    /// <summary>
    /// Refreshes the active world's roaming dinos, the dino list view and the dinos working inside
    /// each occupied building site of the active world.
    /// </summary>
    public void UpdateClothes()
    {
        foreach (var dino in this.World.Dinos)
        {
            dino.UpdateClothes();
        }

        Gui.Views.DinoList.UpdateClothes();

        for (int i = 0; i < this.World.BuildingSites.Length; i++)
        {
            var site = this.World.BuildingSites[i];

            if (site.BuildingBehaviour)
            {
                for (int j = 0; j < site.BuildingBehaviour.Dinos.Count; j++)
                {
                    site.BuildingBehaviour.Dinos[j].UpdateClothes();
                }
            }
        }
    }

    public void DoPrestige()
    {
        StartCoroutine(DoPrestigeCoroutine());
    }

    /// <summary>
    /// The reset is made six seconds into the asteroid sequence, while the cameras are off and the
    /// GUI is masked. The player sees the cleared state only when the sequence ends. ChangeWorld
    /// without animation makes Earth the active world before this coroutine first yields, unless
    /// Earth was already current.
    /// </summary>
    IEnumerator DoPrestigeCoroutine()
    {
        AchievementManager.Instance.NotifyPrestige();

        this.ChangeWorld("Earth");

        Gui.Instance.Camera.enabled = false;
        WorldCamera.Camera.enabled = false;
        WorldCamera.SpaceCamera.enabled = false;

        this.World.AsteroidSequence.transform.parent.gameObject.SetActive(true);
        Gui.Views.GlobalHideMask = PanelMask.Full;

        WorldCamera.Scroll.TargetOffset = new Vector3(24f, 26f, 0f);
        WorldCamera.Distance = 140f;

        this.World.AsteroidSequence.Play();

        while (this.World.AsteroidSequence.time < 6.0)
        {
            yield return null;
        }

        // Prestige resets the incremental state before housing and worlds are rebuilt, and
        // PrestigeClear runs on every world, not only Earth.
        this.Incremental.Prestige();
        this.World.Housing.ShowCurrentHousing();
        foreach (var world in worlds)
        {
            world.PrestigeClear();
        }

        Gui.Views.BuildingStats.Generate();

        while (this.World.AsteroidSequence.state == PlayState.Playing)
        {
            yield return null;
        }

        Gui.Instance.Camera.enabled = true;
        WorldCamera.Camera.enabled = true;
        WorldCamera.SpaceCamera.enabled = true;
        this.World.AsteroidSequence.transform.parent.gameObject.SetActive(false);
        Gui.Views.GlobalHideMask = PanelMask.None;
    }

    void SetupNewIncremental()
    {
        // Goes through the Incremental setter, so the existing callbacks carry over, and saves the
        // empty state at once.
        this.Incremental = new IncrementalState();

        this.SaveIncremental();
    }

    /// <summary>
    /// Linear search over the loaded prefabs by the Dino name set during loading; returns null when
    /// no prefab matches.
    /// </summary>
    public GameObject FindDinoPrefab(string name)
    {
        for (int i = 0; i < DinoPrefabs.Count; i++)
        {
            if (DinoPrefabs[i].GetComponent<DinoBehaviour>().Dino.Name == name)
            {
                return DinoPrefabs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// TryGetValue sets result to null on a miss, so an unknown name returns null instead of
    /// throwing.
    /// </summary>
    public GameObject FindBuildingPrefab(string name)
    {
        GameObject result = null;
        this.BuildingPrefabs.TryGetValue(name, out result);
        return result;
    }

    public GameObject FindGenericResourcePrefab(string name)
    {
        GameObject result = null;
        this.GenericResourcePrefabs.TryGetValue(name, out result);
        return result;
    }

    private void Update()
    {
        if (Ready)
        {
            var deltaTime = Time.deltaTime;
            var adBoost = 0d;
            // During an active ad boost, the frame's delta is also passed as boost time, so every
            // boosted second counts as boosted.
            if (SaveManager.Current.AdBoostEndTime >= System.DateTime.Now)
            {
                adBoost = Time.deltaTime;
            }
            Incremental.Update(deltaTime, adBoost);
            // Stamped every frame, so the offline gap measured on resume or at the next launch
            // starts from the last frame that ran.
            SaveManager.Current.LastIncrementalUpdate = System.DateTime.Now;
            SaveManager.Current.AddPlayTime(Time.deltaTime);

            // The asteroid prompt shows while prestige is possible and is hidden while its own
            // sequence plays.
            if (Incremental.CanPrestige() && World.AsteroidSequence.state != PlayState.Playing)
            {
                Gui.Views.TopBar.ShowAsteroid();
                World.ShowAsteroid();
            }
            else
            {
                Gui.Views.TopBar.HideAsteroid();
                World.HideAsteroid();
            }

            // With timeBetweenSaves at 5, a save made at Time.time 12.0 is followed by the first
            // frame after 17.0.
            if (Time.time > this.lastSaveTime + timeBetweenSaves)
            {
                SaveIncremental();
            }
        }
    }

    void OnApplicationPause(bool paused)
    {
        Debug.Log("OnApplicationPause " + paused);

        // Resuming credits the time spent paused and may show the offline offer. Pausing saves at
        // once and hides any open offer without animation.
        if (!paused)
        {
            if (Ready)
            {
                OfflineProgress progress = UpdateOfflineTime();
                StartCoroutine(ShowOfflineOffer(progress));
            }
        }
        else
        {
            if (Ready)
            {
                SaveIncremental();
            }

            if (Gui.HasInstance() && Gui.Instance.Ready)
            {
                Gui.Views.OfflineOffer.HideInstant();
            }
        }
    }

    private void OnApplicationQuit()
    {
        foreach (var timeline in FindObjectsOfType<PlayableDirector>())
        {
            timeline.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Copies the live state into the current save before writing, and restarts the five-second
    /// autosave interval.
    /// </summary>
    public void SaveIncremental()
    {
        SaveManager.Current.IncrementalState = Incremental;
        SaveManager.Save(propagateToServer: true);
        this.lastSaveTime = Time.time;
    }

    void SaveError()
    {
        if (!this.saveErrorShow)
        {
            Gui.Views.Warning.Show(ScriptLocalization.SaveErrorMessage);
            this.saveErrorShow = true;
        }
    }

    /// <summary>
    /// A save from game services replaces the local one only if it has more play time. If loading
    /// has already applied the local save, scene 0 is reloaded so that everything is rebuilt from
    /// the adopted save. Before that point, LoadGame simply reads the new save when it gets there.
    /// </summary>
    private void NewSaveGame(SaveGame saveGame, System.TimeSpan playTime)
    {
        if (saveGame.PlayTime > SaveManager.Current.PlayTime)
        {
            SaveManager.Current = saveGame;

            if (hasReadSaveGame)
            {
                SceneManager.LoadScene(0);
            }
        }
    }

    private OfflineProgress UpdateOfflineTime()
    {
		// Measured from the last incremental update stamp. Being away 2.5 hours advances the state
		// by 9000 seconds, and resetting the stamp afterwards keeps that time from being credited
		// twice.
		System.TimeSpan timeSpan = System.DateTime.Now - SaveManager.Current.LastIncrementalUpdate;
		OfflineProgress progress = UpdateOfflineTime(timeSpan, SaveManager.Current.AdBoostSeconds);
        SaveManager.Current.LastIncrementalUpdate = System.DateTime.Now;

		DinoAnalytics.RegisterOfflineTimeEvent(timeSpan);

		return progress;
    }

	/// <summary>
	/// Takes the amounts before the update as the baseline, runs the update for the whole span,
	/// then replaces each entry with its gain. The list is indexed in parallel with
	/// Incremental.Amounts, so their order and count must match. For example, 100 before and 250
	/// after gives a gain of 150. A drop is logged and recorded as zero.
	/// </summary>
	public OfflineProgress UpdateOfflineTime(System.TimeSpan timeSpan, double adBoostSeconds)
    {
        var diff = new List<IncrementalAmount>(Incremental.Amounts);

		Incremental.Update(timeSpan.TotalSeconds, adBoostSeconds);

        for (var i = 0; i < diff.Count; i++)
        {
            var diffAmount = Incremental.Amounts[i].Amount - diff[i].Amount;
            if (diffAmount < (BigNum)0d)
            {
                Debug.LogError("Update offline time decreased currency from " + diff[i] + " to " + Incremental.Amounts[i]);
                diffAmount = (BigNum)0d;
            }
            diff[i] = new IncrementalAmount(diff[i].Currency, diffAmount);
        }

        return new OfflineProgress
        {
            TimeSpan = timeSpan,
            Diff = diff,
        };
    }

    /// <summary>
    /// The offer appears only after at least a minute away, when a rewarded video is available and
    /// when at least one currency grew. Callers that yield on this coroutine wait until the offer,
    /// any ad playing and the reward view have all closed.
    /// </summary>
    private IEnumerator ShowOfflineOffer(OfflineProgress progress)
    {
        // No need to show offline progress if less than a minute of offline time
        if (progress.TimeSpan < System.TimeSpan.FromMinutes(1))
        {
            yield break;
        }

        // No need to show offline progress if no ads are available
        if (!AdManager.Instance.VRAvailable)
        {
            yield break;
        }

        // No need to show offline progress if no currency was gained
        if (progress.Diff.All(d => d.Amount == (BigNum)0d))
        {
            yield break;
        }

        Gui.Views.OfflineOffer.Show(progress);

        while (Gui.Views.OfflineOffer.Visible || AdManager.Instance.ShowingVideo || Gui.Views.OfflineReward.Visible)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Chooses which dino to add. For the first dino, the search starts at a random index and steps
    /// forward with wraparound until it finds one with an auto-tap multiplier. Later dinos skip the
    /// last index picked and any dino whose terrain the active world lacks. For example, with five
    /// dinos, a random start at 4 and a last pick of 4, the choice wraps to 0. If every candidate
    /// fails, the full loop ends back at the starting index.
    /// </summary>
    public void BuyDino()
    {
        // Find dinosaur to show
        var i = 0;
        if (this.Incremental.DinosTotal == 0)
        {
            i = UnityEngine.Random.Range(0, Dinos.List.Length);
            // We need a dinosaur that can make this work off screen. Loop until we find one.
            for (int j = 0; j < Dinos.List.Length; j++)
            {
                var dino = Dinos.List[i];
                var hasTapsPerSecond = false;
                foreach (var multiplier in dino.Multipliers)
                {
                    if (multiplier.TargetType == IncrementalMultiplierTarget.AutoTapsPerSecond)
                    {
                        hasTapsPerSecond = true;
                        break;
                    }
                }
                if (hasTapsPerSecond) break;
                i++;
                if (i >= Dinos.List.Length) i = 0;
            }
        }
        else
        {
            // Find a random dino that is not last time and has terrain access
            i = UnityEngine.Random.Range(0, Dinos.List.Length);
            for (int j = 0; j < Dinos.List.Length; j++)
            {
                if (i == SaveManager.Current.LastDinoIndex || !this.World.HasTerrain(Dinos.List[i].walkableTerrain))
                {
                    i++;
                    if (i >= Dinos.List.Length) i = 0;
                }
                else
                {
                    break;
                }
            }
        }
        // Recorded even when the purchase below is unaffordable, so the next attempt avoids this
        // index.
        SaveManager.Current.LastDinoIndex = i;

        var dinoToAdd = Dinos.List[i];

        if (Incremental.CanBuy(dinoToAdd.IncrementalUpgrade))
        {
            Incremental.Buy(dinoToAdd.IncrementalUpgrade);
            // Buying adds a dino state with no world; any such state is assigned to the world the
            // player is in now.
            for (var j = 0; j < Incremental.DinoStates.Count; j++)
            {
                if (string.IsNullOrEmpty(Incremental.DinoStates[j].World))
                {
                    Incremental.DinoStates[j].World = SaveManager.Current.CurrentWorld;
                }
            }

            var behaviour = World.SpawnDino(dinoToAdd.Name, Vector3.up);
            Gui.Views.DinoList.Pop();
            Gui.Views.DinoUnlock.Push(behaviour);

            // The achievement is sent after every purchase that completes the set, not only the
            // first such one.
            var allDinosaursUnlocked = true;
            for (int j = 0; j < Dinos.List.Length; j++)
            {
                if (Incremental.FindDinoState(Dinos.List[j].Name) == null)
                {
                    allDinosaursUnlocked = false;
                    break;
                }
            }

            if (allDinosaursUnlocked)
            {
                AchievementManager.Instance.NotifyUnlockAllDinosaurs();
            }
        }
    }

    public void ChangeWorld(string world, bool animated = false)
    {
        StartCoroutine(ChangeWorldCoroutine(world, animated));
    }

    /// <summary>
    /// A request for the current world does nothing. Otherwise the Worlds.List order picks the
    /// camera timeline: moving to a later index uses TimelineEarthToMoon and moving to an earlier
    /// one uses TimelineMoonToEarth. When animated, the swap waits for half the timeline's
    /// duration, so the change happens mid-animation. The HUD stays masked and workplace audio
    /// muted until the timeline finishes.
    /// </summary>
    IEnumerator ChangeWorldCoroutine(string world, bool animated)
    {
        if (world == SaveManager.Current.CurrentWorld)
        {
            yield break;
        }

        WorldBehaviour currentWorld = null;
        WorldBehaviour targetWorld = null;
        for (var i = 0; i < worlds.Count; i++)
        {
            if (worlds[i].World.Name == world)
            {
                targetWorld = worlds[i];
            }
            else if (worlds[i].World.Name == SaveManager.Current.CurrentWorld)
            {
                currentWorld = worlds[i];
            }
        }

        if (currentWorld == null || targetWorld == null)
        {
            Debug.LogError("Can't swap from world " + SaveManager.Current.CurrentWorld + " to " + world);
            yield break;
        }

        if (animated)
        {
            Gui.Views.GlobalHideMask = PanelMask.Hud;
            AudioMixer.SetFloat("workplaceVolume", -80);
        }

        // Stored before any yield, so other code reads the new world name while the animation is
        // still playing.
        SaveManager.Current.CurrentWorld = world;

        PlayableDirector timeline = null;
        var currentIndex = 0;
        var targetIndex = 0;
        for (int i = 0; i < Worlds.List.Length; i++)
        {
            if (currentWorld.World.Name == Worlds.List[i].Name)
            {
                currentIndex = i;
            }
            else if (targetWorld.World.Name == Worlds.List[i].Name)
            {
                targetIndex = i;
            }
        }

        // Both indexes default to 0 when a name is missing from Worlds.List. For example, current
        // at index 0 and target at index 1 choose the forward timeline.
        if (targetIndex > currentIndex)
        {
            timeline = this.WorldCamera.TimelineEarthToMoon;
        }
        else
        {
            timeline = this.WorldCamera.TimelineMoonToEarth;
        }

        if (timeline && animated)
        {
            timeline.Play();
            yield return new WaitForSeconds((float)timeline.duration / 2);
        }

        currentWorld.gameObject.SetActive(false);
        targetWorld.gameObject.SetActive(true);
        this.World = targetWorld;
        Gui.Views.DinoList.UpdateClothes();
        Gui.Views.BuildingStats.Generate();

        // Without animation the timeline was not started by this call, so this loop waits only if
        // it is already playing.
        while (timeline != null && timeline.state == PlayState.Playing)
        {
            yield return null;
        }

        if (animated)
        {
            Gui.Views.GlobalHideMask = PanelMask.None;
            AudioMixer.SetFloat("workplaceVolume", 0);
        }
    }

    private bool NeverScheduledRateUs
    {
        get
        {
            return SaveManager.Current.NextRateUsTime == System.DateTime.MaxValue;
        }
    }

    public void ScheduleRateUs()
    {
        SaveManager.Current.NextRateUsTime = System.DateTime.Now + GameVars.TimeBetweenRateUs;
    }

    /// <summary>
    /// While the dino camera view is visible, input goes to it instead of the world camera.
    /// </summary>
    public WorldInputHandler WorldInputHandler
    {
        get
        {
            if (Gui.Instance.Ready && Gui.Views.DinoCamera.Visible)
            {
                return Gui.Views.DinoCamera;
            }
            else
            {
                return WorldCamera;
            }
        }
    }

    private void OnDestroy()
    {
        GameServices.OnNewSaveGame -= NewSaveGame;
        SaveManager.OnSaveError -= SaveError;
    }

    /// <summary>
    /// True only after the start tutorial is finished and while the missions tutorial is not.
    /// </summary>
    public bool MissionsTutorialCondition()
    {
        return !SaveManager.Current.MissionsTutorialComplete && SaveManager.Current.StartTutorialComplete;
    }

    /// <summary>
    /// Resets audio source ranges to default value
    /// </summary>
    public void ResetAudioSourceRanges()
    {
        // Applies only to the active world.
        World.ResetAudioSourceRanges();        
    }

    /// <summary>
    /// Changes the audio source ranges on all the sources of this world
    /// </summary>
    public void SetAudioSourceRange(float min, float max)
    {
        // Applies only to the active world; other loaded worlds keep their ranges.
        World.SetAudioSourceRange(min, max);        
    }
}

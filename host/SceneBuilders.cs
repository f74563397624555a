using System.Collections.Generic;
using System.IO;
using System.Linq;
using Achievements;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// What the scene files would hold: for every scene the scripts load, the objects they expect in it.
/// Fields left null are filled with blank placeholders by the engine when the scene loads.
/// </summary>
public static class SceneBuilders
{
    public const string FirstScene = "Main";
    const float PlanetRadius = 50;
    // Camera pitch in degrees: the planet is seen a little from above.
    const float CameraPitch = 25;

    // The timelines that scripts play on a view by name (GuiView finds its "Timeline<Key>" children).
    static readonly Dictionary<string, string[]> ViewTimelines = new Dictionary<string, string[]>
    {
        ["TopBar"] = new[] { "Tap" },
        ["TechList"] = new[] { "EraChange", "AgesIntro", "AgesOutro" },
        ["MissionsMenu"] = new[] { "Reward" },
        ["RateUs"] = new[] { "Outro" },
        ["UfoBonus"] = new[] { "Bonus" },
    };

    // The generic resource each world's scene holds.
    static readonly Dictionary<string, string> WorldGenerics = new Dictionary<string, string>
    {
        ["Earth"] = "MoonRocket",
        ["Moon"] = "MarsPortal",
    };

    public static void Register()
    {
        HostLoop.RegisterScene(FirstScene, 0, MainScene);
        HostLoop.RegisterScene("Gui", -1, GuiScene);
        foreach (var scene in Resources.Load<GuiScenes>("GuiViewList").Scenes)
        {
            var name = Path.GetFileNameWithoutExtension(scene.Path);
            HostLoop.RegisterScene(name, scene.BuildIndex, () => GuiRoot(name));
        }
        foreach (var world in Worlds.List)
            HostLoop.RegisterScene("World" + world.Name, -1, () => WorldScene(world));
        foreach (var dino in Dinos.List)
            HostLoop.RegisterScene(dino.SceneName, -1, () => DinoScene(dino.SceneName));
        foreach (var building in BuildingTypes.List)
            HostLoop.RegisterScene(building.SceneName, -1, () => BuildingScene(building.SceneName));
        foreach (var generic in GenericResources.List)
            HostLoop.RegisterScene(generic.SceneName, -1, () => Root<GenericStateBehaviour>(generic.SceneName).gameObject);
    }

    // The singletons the scripts find by Instance or FindObjectOfType.
    static GameObject MainScene()
    {
        var root = new GameObject(FirstScene);
        var game = Add<Game>(root, "Game");
        game.World = None<WorldBehaviour>();
        // The orbit camera sits at the planet's centre; its Update places the camera around it.
        game.WorldCamera = Add<WorldCamera>(root, "WorldCamera");
        game.WorldCamera.Camera = Add<Camera>(game.WorldCamera.gameObject, "Camera");
        game.WorldCamera.Scroll = new ScrollHelper { Offset = new Vector2(0, CameraPitch) };
        game.WorldCamera.CustomFollow = None<Camera>();
        // The camera moves between worlds during an animated world change.
        game.WorldCamera.TimelineEarthToMoon = Timeline(game.WorldCamera.gameObject, "TimelineEarthToMoon", 2);
        game.WorldCamera.TimelineMoonToEarth = Timeline(game.WorldCamera.gameObject, "TimelineMoonToEarth", 2);
        game.MilestoneManager = Add<MilestoneManager>(root, "MilestoneManager");
        Add<AdManager>(root, "AdManager");
        Add<AchievementManager>(root, "AchievementManager");
        Add<Pomelo.Notifications.NotificationsManager>(root, "NotificationsManager");
        Add<Purchaser>(root, "Purchaser");
        Add<MissionsManager>(root, "MissionsManager").missions = Resources.Load<MissionList>("MissionList");
        var ufos = Add<Ufos>(root, "Ufos");
        ufos.Template = Add<Ufo>(ufos.gameObject, "Ufo");
        Collider<SphereCollider>(ufos.Template.gameObject, Layer.Ovni).radius = 4;
        // The saucers fly above the planet.
        ufos.Template.Height = PlanetRadius * 1.25f;
        Add<AppsFlyerIntegration>(root, "AppsFlyerIntegration");
        return root;
    }

    // The interface scenes' roots end up under this canvas.
    static GameObject GuiScene()
    {
        var gui = Root<Gui>("Canvas");
        gui.Canvas = gui.gameObject.AddComponent<Canvas>();
        gui.CanvasScaler = gui.gameObject.AddComponent<CanvasScaler>();
        gui.GuiViews = gui.gameObject.AddComponent<GuiViews>();
        // The views live in the interface scenes; Gui sets these fields once it has loaded them.
        foreach (var field in typeof(GuiViews).GetFields().Where(f => typeof(Component).IsAssignableFrom(f.FieldType)))
            field.SetValue(gui.GuiViews, None(field.FieldType));
        return gui.gameObject;
    }

    // The root carries the view of the GuiViews field named like the scene, or the class of that name.
    static GameObject GuiRoot(string name)
    {
        var root = new GameObject(name);
        root.AddComponent<RectTransform>();
        if (ViewTimelines.TryGetValue(name, out var timelines))
        {
            foreach (var timeline in timelines)
                Timeline(root, "Timeline" + timeline, 1);
        }
        var field = typeof(GuiViews).GetField(name);
        var type = field != null ? field.FieldType : typeof(Game).Assembly.GetType(name);
        var view = type != null ? root.AddComponent(type) : null;
        if (view is StartTutorialPanel tutorial)
            TutorialSteps(tutorial);
        // A panel fades with the group on its root; the HUD hides under the Hud mask.
        if (view is Panel panel)
        {
            panel.CanvasGroup = root.AddComponent<CanvasGroup>();
            if (new[] { "MainMenu", "TopBar", "BuildingStats", "TechList" }.Contains(name))
                panel.PanelMask = PanelMask.Hud;
        }
        // The missions button's sprite tells whether a reward waits (the dino button is made too, or
        // the loader would take this one for it).
        if (view is TopBarPanel topBar)
        {
            topBar.DinoButton = Add<MainMenuButton>(root, "DinoButton");
            topBar.MissionsButton = Add<MainMenuButton>(root, "MissionsButton");
            topBar.MissionsButton.gameObject.AddComponent<MissionsButton>();
            // The asteroid button is inside the asteroid that the top bar shows and hides.
            topBar.Asteroid = Child(root, "Asteroid");
            topBar.AsteroidButton = Add<Button>(topBar.Asteroid, "AsteroidButton");
            // This build shows the dino camera button.
            topBar.UseCameraButton = true;
            // The ad timewarp button comes in and goes out with its timelines.
            topBar.AdTimewarpButton = UiButton(root, "AdTimewarpButton");
            topBar.TimelineAdTimewarpIn = Activation(Timeline(root, "TimelineAdTimewarpIn", 1), topBar.AdTimewarpButton.gameObject, true);
            topBar.TimelineAdTimewarpOut = Activation(Timeline(root, "TimelineAdTimewarpOut", 1), topBar.AdTimewarpButton.gameObject, false);
        }
        // The daily gift's button is in the gift section.
        if (view is ShopPanel shop)
        {
            shop.GiftSection = Child(root, "GiftSection");
            shop.OpenGiftButton = UiButton(shop.GiftSection, "OpenGiftButton");
        }
        // An age card's techs sit in the list it opens; their buttons play a click sound sequence.
        if (view is TechListPanel techs)
        {
            var age = Child(root, "AgeTemplate");
            age.AddComponent<RectTransform>();
            Timeline(age, "TimelineIntro", 0.5);
            Timeline(age, "TimelineOutro", 0.5);
            techs.AgeTemplate = age.AddComponent<TechAgeItem>();
            techs.AgeTemplate.List = Child(age, "List");
            techs.AgeTemplate.ItemTemplate = Add<TechListItem>(techs.AgeTemplate.List, "ItemTemplate");
            // The age banner shows while the age change plays.
            techs.AgeChangeTitle = Add<TextMeshProUGUI>(root, "AgeChangeTitle");
            techs.AgeChangeTitle.gameObject.SetActive(false);
            Activation(root.transform.Find("TimelineEraChange").GetComponent<PlayableDirector>(), techs.AgeChangeTitle.gameObject, false);
        }
        // The building cards: the improve and trade buttons repeat while they are held.
        if (view is BuildingHUDPanel stats)
        {
            var card = Child(root, "StatsTemplate");
            card.AddComponent<RectTransform>();
            stats.StatsTemplate = card.AddComponent<BuildingHUDStats>();
            stats.StatsTemplate.ImproveButton = Add<RepeatButton>(card, "ImproveButton");
            stats.StatsTemplate.ImproveButton.gameObject.AddComponent<Image>();
            // The start tutorial's tap hint leaves with its exit timeline.
            stats.StatsTemplate.TapTutorial = Child(card, "TapTutorial");
            Activation(Timeline(card, "TimelineUpgradeTutorialExit", 0.5), stats.StatsTemplate.TapTutorial, false);
            // So does the building tap hint.
            stats.StatsTemplate.BuildingTapTutorial = Child(card, "BuildingTapTutorial");
            stats.StatsTemplate.TapBuildingTutorialTimelineExit = Activation(Timeline(card, "TapBuildingTutorialTimelineExit", 0.5), stats.StatsTemplate.BuildingTapTutorial, false);
            var trade = Child(root, "ExchangeTemplate");
            trade.AddComponent<RectTransform>();
            stats.ExchangeTemplate = trade.AddComponent<BuildingHUDExchange>();
            stats.ExchangeTemplate.Button = Add<RepeatButton>(trade, "Button");
        }
        // Each service's controls are in the container shown on its platforms.
        if (view is SettingsPanel settings)
        {
            settings.GooglePlayContainer = Child(root, "GooglePlayContainer");
            settings.GooglePlay = Add<Button>(settings.GooglePlayContainer, "GooglePlay");
            settings.GooglePlayText = Add<TextMeshProUGUI>(settings.GooglePlayContainer, "GooglePlayText");
            settings.RestorePurchasesContainer = Child(root, "RestorePurchasesContainer");
            settings.RestorePurchases = Add<Button>(settings.RestorePurchasesContainer, "RestorePurchases");
        }
        // The exit prompt that the back key opens: its buttons are wired in the scene.
        if (name == "ConfirmExit")
        {
            UiButton(root, "YesButton").onClick.AddListener(Application.Quit);
            UiButton(root, "NoButton").onClick.AddListener(((Panel)view).Hide);
        }
        return root;
    }

    // The start tutorial's steps, after the panel's own script of them (StartTutorialPanel.TutorialCoroutine).
    static void TutorialSteps(StartTutorialPanel panel)
    {
        panel.tutorial = Add<StepsTutorial>(panel.gameObject, "Tutorial");
        // The steps' camera and card actions.
        var actions = panel.tutorial.gameObject.AddComponent<UITutorialActions>();
        // The hint that points at the farm's site is the tutorial's own card.
        var farm = Child(panel.gameObject, "BuyFarm");
        farm.AddComponent<RectTransform>();
        panel.BuyFarm = farm.AddComponent<BuildingHUDBase>();
        Set(panel.tutorial, "m_Steps", new[]
        {
            Step(TutorialStep.StepType.CustomAction, () => { Hint(panel, true); panel.TapTheWorldText.SetText("Tap the world!"); panel.BuyFarm.gameObject.SetActive(false); }),
            Step(TutorialStep.StepType.WaitTaps, null, 1),
            Step(TutorialStep.StepType.CustomAction, () => panel.TapTheWorldText.SetLocalizedKey("TapTheWorldAgain")),
            Step(TutorialStep.StepType.WaitTaps, null, 1),
            Step(TutorialStep.StepType.CustomAction, () => panel.TapTheWorldText.SetLocalizedKey("TapTheWorldAgainAndAgain")),
            Step(TutorialStep.StepType.WaitForDinoCost),
            Step(TutorialStep.StepType.CustomAction, () => Hint(panel, false)),
            Step(TutorialStep.StepType.WaitForTotalDinos, null, 1),
            Step(TutorialStep.StepType.WaitForPanelVisible),
            Step(TutorialStep.StepType.CustomAction, () => panel.BuyFarm.gameObject.SetActive(true)),
            Step(TutorialStep.StepType.WaitForBuilding),
            Step(TutorialStep.StepType.CustomAction, () => { panel.BuyFarm.gameObject.SetActive(false); actions.LookAtBuilding("Workplace1"); }),
            new TutorialStep { stepType = TutorialStep.StepType.WaitForPanelVisible, panel = TutorialStep.PanelEnum.BuildingCreate },
            Step(TutorialStep.StepType.CustomAction, () => actions.SetFarmTapTutorialActive(true)),
            Step(TutorialStep.StepType.WaitForImprovementLevel, null, 2),
            Step(TutorialStep.StepType.CustomAction, () => actions.SetFarmTapTutorialActive(false)),
        });
    }

    static void Hint(StartTutorialPanel panel, bool shown)
    {
        panel.TapTheWorld.SetActive(shown);
        panel.TapTheWorldText.gameObject.SetActive(shown);
    }

    static TutorialStep Step(TutorialStep.StepType type, UnityEngine.Events.UnityAction action = null, int amount = 0)
    {
        var step = new TutorialStep { stepType = type, amount = amount, buildingName = "Workplace1", customAction = new UnityEngine.Events.UnityEvent() };
        if (action != null)
            step.customAction.AddListener(action);
        return step;
    }

    static GameObject WorldScene(World world)
    {
        var behaviour = Root<WorldBehaviour>("World" + world.Name);
        var root = behaviour.gameObject;
        Collider<SphereCollider>(root, Layer.World).radius = PlanetRadius;
        behaviour.Radius = PlanetRadius;
        behaviour.Grid = Add<SphereGrid>(root, "Grid");
        behaviour.Grid.Radius = PlanetRadius;
        int size = behaviour.Grid.Size;
        behaviour.Grid.Cells = new SphereGrid.Cell[6 * size * size];
        for (int i = 0; i < behaviour.Grid.Cells.Length; i++)
        {
            behaviour.Grid.Cells[i] = new SphereGrid.Cell
            {
                Axis = i / (size * size), I = i / size % size, J = i % size,
                Walkable = true, terrain = SphereGrid.TerrainType.Ground, Distance = PlanetRadius
            };
        }
        // The tap effect is cloned with its parent, so it sits under a parent of its own.
        behaviour.TapParticles = Add<ParticleSystem>(Child(root, "TapEffect"), "TapParticles");
        behaviour.FirstDinoPosition = Child(root, "FirstDinoPosition").transform;
        behaviour.FirstDinoPosition.position = Surface(0, CameraPitch);

        // A world holds the workplaces named after it, Earth those of no other world
        // (IncrementalSimulator.PossibleUpgrades).
        var types = BuildingTypes.List.Where(t => (new[] { "Moon", "Mars" }.FirstOrDefault(t.MeshName.StartsWith) ?? "Earth") == world.Name).ToArray();
        behaviour.BuildingSites = new BuildingSite[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            var site = Add<BuildingSite>(root, "Site" + types[i].Name);
            site.transform.position = Surface(-28 + 56f * (i + 0.5f) / types.Length, CameraPitch + (i % 2 == 0 ? -12 : 12));
            site.transform.rotation = Quaternion.FromToRotation(Vector3.up, site.transform.position);
            site.BuildingType = types[i].Name;
            site.Content = Child(site.gameObject, "Content").transform;
            site.BuildingBehaviour = None<BuildingBehaviour>();
            site.BuildButton = Add<BuildingHUDNew>(site.gameObject, "BuildHud");
            site.BuildButton.Site = site;
            site.BuildButton.BuildButton = UiButton(site.BuildButton.gameObject, "BuildButton");
            behaviour.BuildingSites[i] = site;
        }

        // A world holds the way on to the next one: the rocket stands on Earth, the portal on the Moon.
        var generics = GenericResources.List.Where(g => WorldGenerics.GetValueOrDefault(world.Name) == g.Name).ToArray();
        behaviour.genericStateWorldObjects = new GenericStateWorldObject[generics.Length];
        for (int i = 0; i < generics.Length; i++)
        {
            var generic = Add<GenericStateWorldObject>(root, generics[i].Name);
            generic.transform.position = Surface(-10 + 20 * i, CameraPitch + 25);
            generic.Name = generics[i].Name;
            generic.genericBehaviour = None<GenericStateBehaviour>();
            var panel = Add<Panel>(generic.gameObject, "BuyPanel");
            Set(generic, "m_BuyPanel", panel);
            Set(generic, "m_BuyButton", UiButton(panel.gameObject, "BuyButton"));
            Set(generic, "m_Content", Child(generic.gameObject, "Content"));
            behaviour.genericStateWorldObjects[i] = generic;
        }

        // The timelines Game plays, found by name under the world.
        behaviour.AgeTransition = Timeline(root, "AgeTransition", 3);
        var impact = Child(root, "AsteroidImpact");
        impact.SetActive(false);
        // Longer than the 6 s the prestige waits for before it resets the state.
        behaviour.AsteroidSequence = Timeline(impact, "AsteroidSequence", 9);
        Timeline(root, "TimelineTakeOff", 2);
        Timeline(root, "TimelineArrivalTo" + world.Name, 2);
        foreach (var other in Worlds.List.Where(w => w != world))
            Timeline(root, "TimelineTravelTo" + other.Name, 2);
        // Saved inactive: Game activates the current world once loaded, the others never start.
        root.SetActive(false);
        return root;
    }

    static GameObject DinoScene(string name)
    {
        var dino = Root<DinoBehaviour>(name);
        dino.world = None<WorldBehaviour>();
        // One outfit for each age, a model with its own animator.
        dino.Clothes = Ages.List.Select(age => new DinoWear { Age = age.Name, World = "", Options = new[] { Add<Animator>(dino.gameObject, age.Name + "Outfit").gameObject } }).ToArray();
        return dino.gameObject;
    }

    static GameObject BuildingScene(string name)
    {
        var building = Root<BuildingBehaviour>(name);
        building.StatsPivot = Child(building.gameObject, "StatsPivot").transform;
        building.StatsPivot.localPosition = Vector3.up * 10;
        var box = Collider<BoxCollider>(Child(building.gameObject, "Collider"), Layer.Building);
        box.center = Vector3.up * 4;
        box.size = Vector3.one * 8;
        return building.gameObject;
    }

    // A button with the image and label that the world cards switch with it.
    static Button UiButton(GameObject parent, string name)
    {
        var button = Add<Button>(parent, name);
        button.gameObject.AddComponent<Image>();
        Add<TextMeshProUGUI>(button.gameObject, "Label");
        return button;
    }

    static PlayableDirector Timeline(GameObject parent, string name, double duration)
    {
        var director = Add<PlayableDirector>(parent, name);
        director.duration = duration;
        return director;
    }

    // A timeline whose activation track shows the target while it plays and leaves it shown or hidden.
    static PlayableDirector Activation(PlayableDirector director, GameObject target, bool activeAfter)
    {
        var track = director.gameObject.AddComponent<ActivationTrack>();
        track.Director = director;
        track.Target = target;
        track.ActiveAfter = activeAfter;
        return director;
    }

    // A point on the planet's surface, seen from the camera at that yaw and pitch (the screen shows
    // about 30 degrees of yaw either side).
    static Vector3 Surface(float yaw, float pitch)
    {
        return Quaternion.AngleAxis(yaw, Vector3.up) * Quaternion.AngleAxis(pitch, Vector3.right) * Vector3.back * PlanetRadius;
    }

    // A reference the scene file leaves unassigned (its object is in another scene): it equals null,
    // and the loader does not put a placeholder in its place.
    static T None<T>() where T : Component
    {
        return (T)None(typeof(T));
    }

    static Component None(System.Type type)
    {
        var go = new GameObject(type.Name);
        var component = go.AddComponent(type);
        Object.DestroyImmediate(go);
        return component;
    }

    static T Collider<T>(GameObject go, int layer) where T : Collider
    {
        go.layer = layer;
        return go.AddComponent<T>();
    }

    static T Root<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // Serialized private fields, as a scene file sets them.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
    }
}

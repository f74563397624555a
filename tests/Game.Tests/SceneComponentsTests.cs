/*
 * Tests scene components in a running session: pooled and animation-driven audio, dino clothing
 * with animation overrides and random triggers, a timeline particle clip, the UICircle mesh, sound
 * toggles, snapping scroll, and low-performance handling together with texture superimposing and
 * material backup. Audio builds an AudioEvent with three half-second clips in a given variation
 * mode. Child builds nested GameObjects from a slash path, so objects the scenes would hold can be
 * made in code.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class SceneComponentsTests
{
    /// <summary>
    /// The clips last half a second, which decides whether a source is still busy when the next
    /// sound plays.
    /// </summary>
    static AudioEvent Audio(AudioClipConfigVariationMode mode)
    {
        var e = ScriptableObject.CreateInstance<AudioEvent>();
        e.Mode = mode;
        e.Clips = Enumerable.Range(0, 3).Select(i => new AudioClip { length = 0.5f }).ToArray();
        return e;
    }

    /// <summary>
    /// One object is made per path segment, each under the previous; the deepest is returned, so
    /// "A/B" gives B under A under the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string path)
    {
        foreach (var name in path.Split('/'))
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            parent = child;
        }
        return parent;
    }

    [Fact]
    public void SoundsCycleOnPooledSourcesAndAnimationEventsPlay()
    {
        var session = new GameSession();
        var world = Game.Instance.World;
        var tap = world.TapAudio = Audio(AudioClipConfigVariationMode.Sequence);
        // A two-second timeout, passed by the wait of 3 below.
        tap.SequenceResetTimeout = 2;
        session.Run("tap WorldEarth");
        session.Run("tap WorldEarth");
        // The first clip still plays, so the pool adds a second source.
        var sources = world.gameObject.GetComponents<AudioSource>();
        // Two quick taps play clips 0 and 1, on two sources.
        Assert.Equal(new[] { tap.Clips[0], tap.Clips[1] }, sources.Select(s => s.clip));
        // After the timeout the sequence restarts (not at clip 3), on a finished source.
        session.Run("wait 3");
        session.Run("tap WorldEarth");
        // The half-second clips have finished after 3 seconds, so the first source is reused for
        // clip 0 and no third source is added.
        Assert.True(sources[0].clip == tap.Clips[0] && sources[0].isPlaying);
        Assert.Equal(2, world.gameObject.GetComponents<AudioSource>().Length);

        // An animation event on a model plays a clip at random on a source of its own.
        var model = new GameObject("Model").AddComponent<AnimationAudioPlayer>();
        var roar = Audio(AudioClipConfigVariationMode.Random);
        model.PlayAudioEvent(roar);
        var source = model.GetComponent<AudioSource>();
        // Random mode may pick any of the three clips.
        Assert.True(roar.Clips.Contains(source.clip) && source.isPlaying);
    }

    [Fact]
    public void ClothDressesDinosWithOverridesPropsAndRandomTriggers()
    {
        var session = new GameSession();
        // As scenes would hold: each dino's hidden stone age outfit with a model, an override and a
        // random blink; a Rex at work in the berry bush, with a spear.
        AnimationClip walk = new AnimationClip(), furWalk = new AnimationClip();
        // Each prefab's first Paleo option is hidden, so seeing it active later shows the dressing
        // enabled it; the hand mount path is added for the spear to move to.
        foreach (var prefab in Game.Instance.DinoPrefabs)
        {
            var outfit = prefab.GetComponent<DinoBehaviour>().Clothes.First(c => c.Age == "Paleo").Options[0];
            outfit.SetActive(false);
            Child(outfit, "Furs/Hand/MP_Object_R");
            outfit.AddComponent<AnimationOverride>().Overrides = new[] { new AnimationOverride.Override { Clip = walk, ClipOverride = furWalk } };
            var blink = outfit.AddComponent<AnimationRandomTrigger>();
            blink.Animators = new[] { outfit.GetComponent<Animator>() };
            blink.Trigger = "blink";
            // With minimum and maximum both 2, the blink fires at 2 seconds, inside the later wait
            // of 2.1.
            blink.MinTime = blink.MaxTime = 2;
        }
        // The Rex in the Workplace1 prefab holds its spear under its own Skin hand mount.
        var rex = Child(Game.Instance.BuildingPrefabs["Workplace1"], "Rex");
        rex.AddComponent<Animator>();
        rex.AddComponent<DinoInBuilding>();
        Child(rex, "Skin/Arm/MP_Object_R/Spear");

        // With the cloth, the first dino and the bush's Rex are dressed.
        var incremental = Game.Instance.Incremental;
        // Cloth is granted free; 35 taps pay for the first dino (10) and then Workplace1 (25).
        incremental.Unlock(Techs.ByName("Cloth").IncrementalUpgrade);
        incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, 35));
        session.Run("tap WorldEarth");
        session.Run("click Canvas/BuildingStats/DinoUnlockButton/Button");
        session.Run("click Canvas/DinoList/BuyButton");
        session.Run("click WorldEarth/SiteWorkplace1/BuildHud/BuildButton");

        var animator = Assert.Single(Game.Instance.World.Dinos).Animator;
        Assert.True(animator.name == "PaleoOutfit" && animator.gameObject.activeSelf);
        // The override controller maps the walk clip to furWalk.
        Assert.Same(furWalk, Assert.IsType<AnimatorOverrideController>(animator.runtimeAnimatorController)[walk]);
        Assert.False(animator.HasParam("blink"));
        session.Run("wait 2.1");
        Assert.True(animator.HasParam("blink"));
        // The worker takes the outfit's model and keeps its spear in the new hand.
        var worker = Assert.Single(Game.Instance.World.BuildingSites[0].BuildingBehaviour.Dinos).transform;
        // The worker's own Skin model is gone and its spear now sits in the outfit's hand mount.
        Assert.Null(worker.Find("Skin"));
        Assert.Equal("Spear", worker.Find("Furs/Hand/MP_Object_R").GetChild(0).name);
    }

    [Fact]
    public void ParticleClipInATimelineRestartsTheSystemAndEmitsBursts()
    {
        var session = new GameSession();
        var system = new GameObject("Sparks").AddComponent<ParticleSystem>();
        // The private bursts field is set through reflection to one burst of 5 particles.
        typeof(ParticleSystem).GetField("m_Bursts", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(system, new[] { new ParticleSystem.Burst { count = new ParticleSystem.MinMaxCurve(5) } });
        system.Play();
        var clip = ScriptableObject.CreateInstance<ParticleSystemControlClip>();
        clip.ParticleSystem = system;
        clip.template.emit = true;
        var director = new GameObject("Timeline").AddComponent<PlayableDirector>();
        director.playableAsset = clip;
        director.duration = 1;

        director.Play();
        // Play alone does not start the system; the clip acts on later frames.
        Assert.False(system.isPlaying);
        // Two emitting frames at 5 particles each give the 10 particles checked.
        session.Run("wait 0.1");
        Assert.True(system.isPlaying);
        // Three frames: the first plays, the next two emit.
        Assert.Equal(10, system.particleCount);
    }

    [Fact]
    public void UiCircleBuildsARingThatFitsTheShorterSide()
    {
        new GameSession();
        var ring = new GameObject("Ring");
        // The shorter side is 100, so the outer radius is 100 / 2 = 50.
        ring.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
        var circle = ring.AddComponent<UICircle>();
        circle.Subdivisions = 4;
        // As the canvas does to draw it.
        var vh = new VertexHelper();
        // OnPopulateMesh is not public, so it is invoked through reflection.
        typeof(UICircle).GetMethod("OnPopulateMesh", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(circle, new object[] { vh });

        // Four subdivisions give four quads of 4 vertices each, 16 in all; the first four vertices
        // are the first quad.
        Assert.Equal(16, vh.currentVertCount);
        var v = new UIVertex[4];
        for (int i = 0; i < 4; i++)
            vh.PopulateUIVertex(ref v[i], i);
        // The first quarter, clockwise from the top: outer radius 50, inner 45.
        Assert.Equal(new[] { "(50, 0)", "(45, 0)", "(0, 45)", "(0, 50)" }, v.Select(x => $"({Mathf.RoundToInt(x.position.x)}, {Mathf.RoundToInt(x.position.y)})"));
        Assert.Equal(0.25f, v[0].uv0.x, 4);
    }

    [Fact]
    public void SoundTogglesShowTheOnOrOffObjectAndGraphic()
    {
        var session = new GameSession();
        session.Run("click Canvas/MainMenu/Settings/Button");
        var sfx = Gui.Views.Settings.SFX;
        // An Image is given to the off object so it can be checked that the toggle enables and
        // disables the graphic.
        sfx.OffGraphic = sfx.Off.AddComponent<Image>();
        Assert.True(sfx.On.activeSelf && !sfx.Off.activeSelf);

        session.Run("click Canvas/Settings/SFX");
        Assert.True(sfx.Off.activeSelf && sfx.OffGraphic.enabled && !sfx.On.activeSelf);
        session.Run("click Canvas/Settings/SFX");
        Assert.True(sfx.On.activeSelf && !sfx.Off.activeSelf && !sfx.OffGraphic.enabled);
    }

    [Fact]
    public void SnappingScrollSettlesOnTheNearestPageAfterAFling()
    {
        var session = new GameSession();
        var scroll = new GameObject("Pages").AddComponent<PomeloScrollRect>();
        scroll.Snap = true;
        scroll.SnapTime = 0.5f;
        scroll.content = Child(scroll.gameObject, "Content").AddComponent<RectTransform>();
        scroll.content.sizeDelta = new Vector2(1000, 100);
        // The content is 1000 wide, with pages at x −150, 130 and 400.
        foreach (var x in new[] { -150, 130, 400 })
            Child(scroll.content.gameObject, "Page").transform.localPosition = new Vector3(x, 0);
        scroll.horizontalNormalizedPosition = 0.3f;

        // At velocity 3 the fling counts as fast, so no snap starts within the half second and the
        // position stays 0.3.
        scroll.OnBeginDrag(null);
        scroll.velocity = new Vector2(3, 0);
        scroll.OnEndDrag(null);
        session.Run("wait 0.5");
        Assert.Equal(0.3f, scroll.horizontalNormalizedPosition);
        // A fast fling to the left is waited out too.
        scroll.velocity = new Vector2(-3, 0);
        session.Run("wait 0.5");
        Assert.Equal(0.3f, scroll.horizontalNormalizedPosition);
        // Slower now: the nearest page is 130 to the right.
        scroll.velocity = new Vector2(0.5f, 0);
        // The snap moves 130 of the 1000 width, 0.3 + 0.13 = 0.43, and finishes within the 0.5 s
        // SnapTime.
        session.Run("wait 0.6");
        Assert.True(scroll.IsStatic);
        Assert.Equal(0.43f, scroll.horizontalNormalizedPosition, 5);

        // A new drag stops a snap under way.
        scroll.OnEndDrag(null);
        scroll.OnBeginDrag(null);
        scroll.horizontalNormalizedPosition = 0.2f;
        session.Run("wait 1");
        Assert.Equal(0.2f, scroll.horizontalNormalizedPosition);
    }

    [Fact]
    public void LowPerformanceHidesObjectsImagesOverlayMaterialsRestore()
    {
        var session = new GameSession();
        var fog = new GameObject("Fog");
        fog.AddComponent<DisableOnLowPerformance>();
        // The short wait lets the component react to the flag.
        Game.Instance.LowPerformance = true;
        session.Run("wait 0.1");
        Assert.False(fog.activeSelf);
        // Reactivating the object is undone at once, as long as low performance is on.
        fog.SetActive(true);
        Assert.False(fog.activeSelf);

        var blue = new Color(0, 0, 1, 1);
        // A 4 × 4 blue photo and a 2 × 2 logo with red at (0,0) and (1,0) and half-clear green at
        // (0,1).
        var photo = new Texture2D(4, 4);
        for (int i = 0; i < 16; i++)
            photo.SetPixel(i % 4, i / 4, blue);
        var logo = new Texture2D(2, 2);
        logo.SetPixel(0, 0, Color.red);
        logo.SetPixel(0, 1, new Color(0, 1, 0, 0.5f));
        logo.SetPixel(1, 0, Color.red);
        // Moved inside, cut to the column that fits; the half clear pixel is blended.
        photo.SuperimposeImage(logo, new Rect(3, -1, 2, 2));
        Assert.Equal(new[] { Color.red, new Color(0, 0.5f, 0.5f, 1), blue, blue },
            new[] { photo.GetPixel(3, 0), photo.GetPixel(3, 1), photo.GetPixel(2, 0), photo.GetPixel(3, 2) });

        var model = new GameObject("Model");
        var skin = Child(model, "Body").AddComponent<Renderer>();
        var own = skin.material = new Material();
        // The backup records the renderer's material; RestoreAll on the root finds the child and
        // puts it back.
        MaterialBackup.Backup(skin);
        skin.material = new Material();
        MaterialBackup.RestoreAll(model);
        Assert.Same(own, skin.material);
    }
}

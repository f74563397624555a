/*
 * Hosts the game's UI on one Canvas. At start it additively loads each GUI scene listed in the
 * GuiViewList resource. It then moves each scene's single root under this Canvas, registers the
 * root's Panel in GuiViews, orders roots by ZLayer, unloads the scene and sets Ready. Each frame
 * it adjusts canvas scaling to the screen aspect and sends Escape to the first visible back-button
 * panel, or else to an exit prompt. PushPanel and PopPanel keep a stack: pushing hides the
 * previous top, and popping reshows it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;


public class Gui : SingletonMonoBehaviour<Gui>
{
  /// <summary>
  /// Becomes true only at the end of LoadGuiScenes, after the Views fields are filled; Update
  /// checks it before showing the exit prompt.
  /// </summary>
  [HideInInspector]
  public bool Ready = false;
  public Canvas Canvas;
  public CanvasScaler CanvasScaler;
  public static GuiViews Views => Instance.GuiViews;
  public GuiViews GuiViews;

  public Camera Camera;

  /// <summary>
  /// Panels opened through PushPanel; the top entry is the one shown by that mechanism.
  /// </summary>
  Stack<Panel> PanelStack = new Stack<Panel>();
  /// <summary>
  /// Order is priority: FindBackButtonHandler returns the first visible match, so earlier entries
  /// win when several are open. It stays empty until LoadGuiScenes fills it.
  /// </summary>
  List<Panel> BackButtonViews = new List<Panel>();

  /// <summary>
  /// Last seen screen size; both start at 0, so the first Update always configures the scaler.
  /// </summary>
  int width;
  int height;

  void Start()
  {
    StartCoroutine(LoadGuiScenes());
  }

  void Update()
  {
    if (width != UnityEngine.Screen.width || height != UnityEngine.Screen.height)
    {
      width = UnityEngine.Screen.width;
      height = UnityEngine.Screen.height;

      if (width > 0 && CanvasScaler != null)
      {
        // The multiply by 1f forces float division. For 1080x2400, 2400/1080 ≈ 2.22 > 1.78, so the
        // scaler matches width (0). For 1080x1920 the ratio equals 16/9, which is not greater, so
        // it matches height (1).
        if (height * 1f / width > 16f / 9f)
        {
          CanvasScaler.matchWidthOrHeight = 0f;
        }
        else
        {
          CanvasScaler.matchWidthOrHeight = 1f;
        }
      }

    }


    // In Unity the Android back button also arrives as KeyCode.Escape.
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      var handler = FindBackButtonHandler();
      if (handler != null)
      {
        Debug.Log($"{handler} Back button");
        handler.OnBackButton();
      }
      else if (Ready && Android && GuiViews.ConfirmExit != null && !GuiViews.ConfirmExit.Visible)
      {
        // Reached only when no panel claimed the key, loading is done, Android holds (a constant
        // true here) and the prompt is not already showing; otherwise Escape does nothing.
        Views.ConfirmExit.Show();
      }
    }
  }

  Panel FindBackButtonHandler()
  {
    if (BackButtonViews == null) return null;

    for (int i = 0; i < BackButtonViews.Count; i++)
    {
      if (BackButtonViews[i] != null && BackButtonViews[i].Visible &&
          BackButtonViews[i].HandlesBackButton)
        return BackButtonViews[i];
    }

    return null;
  }



  public IEnumerator LoadGuiScenes()
  {
    // Give time to other things to initialize
    yield return null;

    GuiScenes scenes = Resources.Load<GuiScenes>("GuiViewList");

    List<AsyncOperation> asyncs = new List<AsyncOperation>();

    foreach (var scene in scenes.Scenes)
    {
      // Scenes already loaded are not loaded again, but the second loop still processes them.
      if (!SceneManager.GetSceneByBuildIndex(scene.BuildIndex).isLoaded)
      {
        asyncs.Add(SceneManager.LoadSceneAsync(scene.BuildIndex, LoadSceneMode.Additive));
      }
    }

    while (!asyncs.All(a => a.isDone)) yield return null;

    // By here every additive load has finished, so each scene's root objects can be read.
    List<RectTransform> transforms = new List<RectTransform>();

    foreach (var info in scenes.Scenes)
    {
      var scene = SceneManager.GetSceneByBuildIndex(info.BuildIndex);
      // A scene that cannot be found by its build index is skipped.
      if (!scene.IsValid()) continue;
      var roots = scene.GetRootGameObjects();

      // Exactly one root is required because only that root is moved out; anything else would be
      // discarded when the scene unloads.
      if (roots.Length != 1)
      {
        Debug.LogError("Gui scene doesn't have one root " + scene.name);
        continue;
      }
      var root = roots[0];

      // Removes the root's own Canvas so it renders under the main Canvas and its scaler.
      Destroy(root.GetComponent<Canvas>());

      bool fixiPhone = Util.IsIPhoneX;

      var rt = root.GetComponent<RectTransform>();
      // The anchors then stretch the root over the whole Canvas. On iPhone X the offsets inset it
      // 25 units from the bottom and 40 from the top.
      rt.SetParent(Canvas.transform, false);
      rt.anchorMin = Vector2.zero;
      rt.anchorMax = Vector2.one;

      rt.offsetMin = fixiPhone ? new Vector2(0, 25) : Vector2.zero;
      rt.offsetMax = fixiPhone ? new Vector2(0, -40) : Vector2.zero;

      transforms.Add(rt);
      var panel = root.GetComponent<Panel>();
      if (panel)
      {
        // Reflection pairs a GuiViews field with the scene by name, so a scene named Shop fills
        // Views.Shop. SetValue throws if the field's type cannot hold this panel.
        var fieldInfo = Views.GetType().GetField(scene.name);
        if (fieldInfo != null)
        {
          fieldInfo.SetValue(Views, panel);
        }
        Views.All.Add(panel);
        // Panels start hidden without playing any outro.
        panel.HideInstant();
      }

      // The root now lives under the Canvas, so unloading only discards the emptied scene.
      SceneManager.UnloadSceneAsync(scene);
    }

    // The sort is stable, and roots without a GuiView count as layer 0. For example, ZLayers 0, 5
    // and -1 end up ordered -1, 0, 5, so the highest is drawn on top.
    transforms = transforms.OrderBy(t => t.GetComponent<GuiView>() ? t.GetComponent<GuiView>().ZLayer : 0).ToList();
    for (int i = 0; i < transforms.Count; i++)
    {
      transforms[i].SetSiblingIndex(i);
    }

    BackButtonViews = new List<Panel>()
    {
      Views.TechList, Views.DinoList, Views.SecretSettings, Views.Settings,
      Views.DinoUnlock,
      Views.AsteroidPrompt,
      Views.OfflineOffer, Views.OfflineReward, Views.StoreProcessing,
      Views.HardCurrencyGifted, Views.HardCurrencyPurchased,
      Views.HardCurrencyStore,
      Views.HardCurrencyPrompt,
      Views.Shop, Views.AdBoost,Views.BarteringTutorial, Views.MoneyTutorial,
      Views.Timewarp, Views.RateUs,
      Views.DinoPhoto,
      Views.DinoCamera
    };

    // Give time to other things to initialize
    yield return null;
    Ready = true;

  }

  /// <summary>
  /// Pushing the panel that is already on top only shows it again, without adding a duplicate
  /// entry.
  /// </summary>
  public void PushPanel(Panel panel)
  {
    if (PanelStack.Count > 0)
    {
      PanelStack.Peek().Hide();
    }

    panel.Show();
    if (PanelStack.Count == 0 || panel != PanelStack.Peek())
    {
      PanelStack.Push(panel);
    }
  }

  /// <summary>
  /// Does nothing unless the panel is the current top.
  /// </summary>
  public void PopPanel(Panel panel)
  {
    if (PanelStack.Count > 0 && PanelStack.Peek() == panel)
    {
      panel.Hide();
      PanelStack.Pop();
      if (PanelStack.Count > 0)
      {
        PanelStack.Peek().Show();
      }
    }
  }

  #region Platform Detection


  /// <summary>
  /// The platform query runs once; its result stays in androidTV.
  /// </summary>
  static bool cachedAndroidTV = false;
  static bool androidTV;
  /// <summary>
  /// Asks the Android UiModeManager through JNI for its current mode type and compares it with
  /// Configuration.UI_MODE_TYPE_TELEVISION.
  /// </summary>
  public static bool AndroidTV
  {
    get
    {
      if (!cachedAndroidTV)
      {
        cachedAndroidTV = true;
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity =
          unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");
        AndroidJavaObject UI_MODE_SERVICE_VALUE = contextClass.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
        AndroidJavaObject uiModeManager =
          currentActivity.Call<AndroidJavaObject>("getSystemService", UI_MODE_SERVICE_VALUE);
        int currentModeType = uiModeManager.Call<int>("getCurrentModeType");
        AndroidJavaClass Configuration = new AndroidJavaClass("android.content.res.Configuration");
        int UI_MODE_TYPE_TELEVISION = Configuration.GetStatic<int>("UI_MODE_TYPE_TELEVISION");
        if (UI_MODE_TYPE_TELEVISION == currentModeType)
        {
          androidTV = true;
        }
        else
        {
          androidTV = false;
        }
      }

      return androidTV;
    }
  }


  public static bool AppleTV => false;


  public static bool iOS => false;


  /// <summary>
  /// With AppleTV constant false, this reduces to AndroidTV.
  /// </summary>
  public static bool TV => AndroidTV || AppleTV;

  public static bool Android => true;


  #endregion
}

/*
 * Runs the game without a player: Boot clears and registers the scenes, loads the first one, and
 * steps frames until Game reports ready. Run splits a command and turns it into frame steps or
 * made-up pointer and key events through HostLoop. It then compares the new screen listing with
 * the one kept in `shown`, which each command replaces. Segment writes names in the same "Name[n]"
 * form that Nth reads, so paths from the listing can be used with click, hold and tap. Pointer
 * events go straight to an object's handler components through Send, with no raycast to choose the
 * object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: loads the first scene, runs frames, delivers the player's input and tells
/// what the screen shows.
/// </summary>
public class GameHost
{
    // One minute of frames for the game to get ready.
    const int BootFrames = 30 * 60;

    /// <summary>
    /// The listing from the last boot, screen or command; Changes compares against it and then
    /// replaces it.
    /// </summary>
    List<KeyValuePair<string, string>> shown = new List<KeyValuePair<string, string>>();

    public bool Boot()
    {
        HostLoop.ClearScenes();
        SceneBuilders.Register();
        SceneManager.LoadScene(SceneBuilders.FirstScene);
        // Stops as soon as Ready holds; if it never does within 1800 steps, Boot still steps once
        // more and returns false.
        for (int i = 0; i < BootFrames && !Ready; i++)
            HostLoop.Step();
        // One more frame so the texts set while loading are drawn.
        HostLoop.Step();
        shown = Listing();
        return Ready;
    }

    /// <summary>
    /// HasInstance is checked first so Instance is never read before a Game exists.
    /// </summary>
    static bool Ready => Game.HasInstance() && Game.Instance.Ready;

    /// <summary>
    /// Runs one command and returns what changed on screen ("+ " new or changed, "- " gone).
    /// </summary>
    public string Run(string command)
    {
        // Runs of spaces are dropped, so "wait  2" still gives two arguments; a blank command
        // returns "" without stepping a frame.
        var args = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0)
            return "";
        try
        {
            return Run(args);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            // A missing argument (IndexOutOfRangeException from args[index]) and a number that
            // does not parse (FormatException from float.Parse) both end here; any other exception
            // propagates.
            return Usage;
        }
    }

    const string Usage = "commands: wait S, click PATH, hold PATH S, tap PATH, drag X1 Y1 X2 Y2, scroll DY, pinch D, back, pause, resume, screen, quit";

    string Run(string[] args)
    {
        GameObject target = null;
        // Commands aimed at an object find it first, so a bad path returns a message before any
        // frame runs.
        if (args[0] == "click" || args[0] == "hold" || args[0] == "tap")
        {
            target = args.Length > 1 ? Find(args[1]) : null;
            if (target == null)
                return "no object at " + (args.Length > 1 ? args[1] : "(no path)");
        }
        switch (args[0])
        {
            case "wait":
                HostLoop.Step(Number(args, 1));
                break;
            case "click":
                Press(target, 0);
                break;
            case "hold":
                Press(target, Number(args, 2));
                break;
            case "tap":
                var input = UnityEngine.Object.FindObjectOfType<WorldInput>();
                // The tap goes to WorldInput's object at the screen point where the camera sees
                // the target, so it acts as a tap on the world, not on the target's own handlers.
                Vector2 point = Game.Instance.WorldCamera.Camera.WorldToScreenPoint(target.transform.position);
                Send<IPointerClickHandler>(input.gameObject, h => h.OnPointerClick(Pointer(point)));
                HostLoop.Step();
                break;
            case "drag":
                Drag(new Vector2(Number(args, 1), Number(args, 2)), new Vector2(Number(args, 3), Number(args, 4)));
                break;
            case "scroll":
                // Only scrollDelta is set; the position stays at zero.
                var wheel = new PointerEventData { scrollDelta = new Vector2(0, Number(args, 1)) };
                Send<IScrollHandler>(UnityEngine.Object.FindObjectOfType<WorldInput>().gameObject, h => h.OnScroll(wheel));
                HostLoop.Step();
                break;
            case "pinch":
                Pinch(Number(args, 1));
                break;
            case "back":
                HostLoop.PressKey(KeyCode.Escape);
                HostLoop.Step();
                break;
            case "pause":
                HostLoop.Pause(true);
                break;
            case "resume":
                HostLoop.Pause(false);
                HostLoop.Step();
                break;
            case "screen":
                // Returns the full listing rather than the changes, and makes it the base, so the
                // next command reports only what changed after this one.
                shown = Listing();
                return string.Join("\n", shown.Select(l => l.Key + l.Value));
            case "quit":
                // Returns before Changes, so quitting prints nothing.
                Shutdown();
                return "";
            default:
                return Usage;
        }
        return Changes();
    }

    public string Screen()
    {
        return Run("screen");
    }

    public void Shutdown()
    {
        // Quits only when no quit is pending already.
        if (!HostLoop.QuitRequested)
            Application.Quit();
    }

    /// <summary>
    /// The object at a path of names joined by '/' from a root object, e.g. "Canvas/TopBar/MoonButton";
    /// "Name[1]" is the second of the objects with that name under the same parent.
    /// </summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        // The first segment matches only objects without a parent; e.g. "Canvas/TopBar[1]" takes
        // the first root named Canvas, then its second child named TopBar. A segment with no match
        // makes found null and ends the loop.
        var found = Nth(UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null), names[0]);
        for (int i = 1; i < names.Length && found != null; i++)
            found = Nth(Enumerable.Range(0, found.childCount).Select(found.GetChild), names[i]);
        return found != null ? found.gameObject : null;
    }

    static Transform Nth(IEnumerable<Transform> objects, string segment)
    {
        // Only a trailing bracketed number counts as an index; an index past the last match gives
        // null through ElementAtOrDefault.
        var match = Regex.Match(segment, @"^(.*)\[(\d+)\]$");
        var name = match.Success ? match.Groups[1].Value : segment;
        return objects.Where(t => t.name == name).ElementAtOrDefault(match.Success ? int.Parse(match.Groups[2].Value) : 0);
    }

    static string Segment(Transform t)
    {
        // Counts the earlier siblings with the same name, so the third child named "Item" becomes
        // "Item[2]", matching Nth's zero-based index. Root objects always keep their plain name.
        int same = t.parent == null ? 0 : Enumerable.Range(0, t.GetSiblingIndex()).Count(i => t.parent.GetChild(i).name == t.name);
        return same == 0 ? t.name : t.name + "[" + same + "]";
    }

    // A press is down, up and click on the same object, as a finger on the screen.
    void Press(GameObject target, float seconds)
    {
        // The position stays at zero because the handlers on the target are called directly, so
        // the position does not decide which object gets the press.
        var pointer = Pointer(Vector2.zero);
        Send<IPointerDownHandler>(target, h => h.OnPointerDown(pointer));
        // With zero seconds, hold acts the same as click.
        if (seconds > 0)
            HostLoop.Step(seconds);
        Send<IPointerUpHandler>(target, h => h.OnPointerUp(pointer));
        Send<IPointerClickHandler>(target, h => h.OnPointerClick(pointer));
        HostLoop.Step();
    }

    void Drag(Vector2 from, Vector2 to)
    {
        const int moves = 5;
        var input = UnityEngine.Object.FindObjectOfType<WorldInput>().gameObject;
        var pointer = Pointer(from);
        Send<IBeginDragHandler>(input, h => h.OnBeginDrag(pointer));
        for (int i = 1; i <= moves; i++)
        {
            HostLoop.Step();
            // Five moves from (0,0) to (100,50) land at (20,10), (40,20) … (100,50), each with a
            // delta of (20,10). A frame runs before each move, so handlers see every move in its
            // own frame.
            var next = Vector2.Lerp(from, to, i / (float)moves);
            pointer = Pointer(next);
            pointer.delta = (to - from) / moves;
            Send<IDragHandler>(input, h => h.OnDrag(pointer));
        }
        Send<IEndDragHandler>(input, h => h.OnEndDrag(pointer));
        HostLoop.Step();
    }

    // Two fingers down 800 px apart; the second moves the distance away from the first (negative:
    // towards it), then both lift.
    void Pinch(float distance)
    {
        const int moves = 5;
        var input = UnityEngine.Object.FindObjectOfType<WorldInput>().gameObject;
        // Ids 0 and 1 let the handler tell the fingers apart; finger 0 never moves.
        var fingers = new[] { Pointer(new Vector2(140, 960)), Pointer(new Vector2(940, 960), 1) };
        foreach (var finger in fingers)
            Send<IBeginDragHandler>(input, h => h.OnBeginDrag(finger));
        for (int i = 1; i <= moves; i++)
        {
            HostLoop.Step();
            // The position is measured from finger 1's start, not from its last position: a
            // distance of 200 gives x values of 980, 1020 … 1140.
            var moved = Pointer(fingers[1].position + new Vector2(distance * i / moves, 0), 1);
            moved.delta = new Vector2(distance / moves, 0);
            Send<IDragHandler>(input, h => h.OnDrag(moved));
        }
        foreach (var finger in fingers)
            Send<IEndDragHandler>(input, h => h.OnEndDrag(finger));
        HostLoop.Step();
    }

    static PointerEventData Pointer(Vector2 position, int id = 0)
    {
        return new PointerEventData { position = position, pointerId = id, eligibleForClick = true };
    }

    static void Send<T>(GameObject target, Action<T> send)
    {
        // Like Unity's event system, an exception in a handler is logged and the run goes on.
        foreach (var handler in target.GetComponents<T>())
        {
            try
            {
                send(handler);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }

    static float Number(string[] args, int index)
    {
        // Invariant culture lets "1.5" parse the same under any locale setting.
        return float.Parse(args[index], CultureInfo.InvariantCulture);
    }

    string Changes()
    {
        var now = Listing();
        // A path absent from the new listing is reported with "- " and its old text. Except
        // compares key and value together, so a path whose text changed shows up only as a "+ "
        // line.
        var paths = new HashSet<string>(now.Select(l => l.Key));
        var lines = shown.Where(l => !paths.Contains(l.Key)).Select(l => "- " + l.Key + l.Value)
            .Concat(now.Except(shown).Select(l => "+ " + l.Key + l.Value));
        shown = now;
        return string.Join("\n", lines);
    }

    // The world camera's view, then the active objects under the interface canvas and on the current
    // world that show a text, are buttons or are hints.
    static List<KeyValuePair<string, string>> Listing()
    {
        var lines = new List<KeyValuePair<string, string>>();
        // The camera line appears only once the game is ready, so until then the listing holds
        // only the interface.
        if (Ready)
        {
            var camera = Game.Instance.WorldCamera;
            lines.Add(new KeyValuePair<string, string>("WorldCamera", " {Yaw=" + Mathf.RoundToInt(camera.Scroll.Offset.x) + ", Pitch="
                + Mathf.RoundToInt(camera.Scroll.Offset.y) + ", Distance=" + Mathf.RoundToInt(camera.Distance) + "}"));
        }
        // The canvas is walked before the world, so interface lines always come first.
        if (Gui.HasInstance() && Gui.Instance.Canvas != null)
            List(Gui.Instance.Canvas.transform, null, lines);
        if (Ready)
            List(Game.Instance.World.transform, null, lines);
        return lines;
    }

    static void List(Transform t, string path, List<KeyValuePair<string, string>> lines)
    {
        // The walk stops at an inactive object, so nothing beneath it is listed, as nothing
        // beneath it shows on screen.
        if (!t.gameObject.activeSelf)
            return;
        // The starting object is listed by its plain name; everything below it uses Segment.
        path = path == null ? t.name : path + "/" + Segment(t);
        var text = t.GetComponent<TMP_Text>();
        var button = t.GetComponent<Button>();
        var shows = "";
        var source = t.GetComponent<TextSource>();
        // Text that is not empty takes the place of the placeholder values; newlines become spaces
        // so that each entry stays on one line.
        if (text != null && !string.IsNullOrEmpty(text.text))
            shows += " \"" + text.text.Replace("\n", " ") + "\"";
        // A text made from a template the scene would hold: its values.
        else if (source != null && source.Placeholders != null && source.Placeholders.Any(p => p.Text != null))
            shows += " {" + string.Join(", ", source.Placeholders.Where(p => p.Text != null).Select(p => p.Key + "=" + p.Text)) + "}";
        if (button != null)
            shows += button.IsInteractable() ? " [button]" : " [button] [disabled]";
        // A hint the game shows and hides: an object that holds nothing but its transform.
        if (t.name.EndsWith("Tutorial") && t.gameObject.GetComponents<Component>().Length == 1)
            shows += " [hint]";
        // Objects with nothing to show get no line of their own, but their children are still
        // walked.
        if (shows != "")
            lines.Add(new KeyValuePair<string, string>(path, shows));
        for (int i = 0; i < t.childCount; i++)
            List(t.GetChild(i), path, lines);
    }
}

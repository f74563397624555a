using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Xunit.Abstractions;

public class CoreJobsTests
{
    readonly ITestOutputHelper log;
    public CoreJobsTests(ITestOutputHelper log) { this.log = log; }
    string C() { var c = Game.Instance.WorldCamera; return c.Scroll.Offset + " d=" + c.Distance + " fov=" + c.Camera.fieldOfView + " pos=" + c.Camera.transform.position; }

    [Fact]
    public void Probe()
    {
        var session = new GameSession();
        log.WriteLine(C());
        log.WriteLine(session.Run("drag 500 900 700 900"));
        log.WriteLine(C());
        session.Run("wait 1");
        log.WriteLine(C());
        var input = UnityEngine.Object.FindObjectOfType<WorldInput>();
        input.OnScroll(new PointerEventData { scrollDelta = new Vector2(0, 10) });
        session.Run("wait 0.1");
        log.WriteLine("scroll " + C());
        input.OnBeginDrag(new PointerEventData { pointerId = 0, position = new Vector2(400, 900) });
        input.OnBeginDrag(new PointerEventData { pointerId = 1, position = new Vector2(600, 900) });
        input.OnDrag(new PointerEventData { pointerId = 1, position = new Vector2(700, 900), delta = new Vector2(100, 0) });
        input.OnEndDrag(new PointerEventData { pointerId = 1, position = new Vector2(700, 900) });
        input.OnEndDrag(new PointerEventData { pointerId = 0, position = new Vector2(400, 900) });
        session.Run("wait 0.1");
        log.WriteLine("pinch " + C());
        log.WriteLine("BACK " + session.Run("click Canvas/MainMenu/Settings/Button"));
        log.WriteLine("BACK " + session.Run("back"));
        log.WriteLine("BACK " + session.Run("back"));
        log.WriteLine("BACK " + session.Run("click Canvas/ConfirmExit/NoButton"));
        log.WriteLine("vis " + Gui.Views.ConfirmExit.Visible + Gui.Views.Settings.Visible);
        log.WriteLine("BACK " + session.Run("back"));
        log.WriteLine("BACK " + session.Run("click Canvas/ConfirmExit/YesButton"));
        log.WriteLine("quit " + HostLoop.QuitRequested);

        var dir = Directory.CreateTempSubdirectory("dino-game-").FullName;
        Directory.CreateDirectory(Path.Combine(dir, "save.dat"));
        session = new GameSession(dir);
        log.WriteLine("warn " + Gui.Views.Warning.Visible + " " + Gui.Views.Warning.Text.text);
        log.WriteLine(session.Run("screen"));
        log.WriteLine("OK " + session.Run("click Canvas/Warning/OkButton"));
        log.WriteLine("W " + session.Run("wait 6"));
        log.WriteLine("warn " + Gui.Views.Warning.Visible + " " + Gui.Views.Warning.Text.text);
    }
}

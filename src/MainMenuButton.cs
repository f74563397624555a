/*
 * Toggles one panel from a main-menu button and swaps the button's graphic and its open and close
 * objects to match. Opening first closes the panels of the other buttons in OtherButtons, so at
 * most one panel in the group stays open. Close and Open check Panel.Visible first, so calling
 * either on a panel already in that state changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
    public Panel Panel;
    public MainMenuButton[] OtherButtons;
    public Button Button;
    public Graphic OpenGraphic;
    public Graphic CloseGraphic;
    public GameObject OpenGameObject;
    public GameObject CloseGameObject;
    public AudioEvent OpenSound;
    public AudioEvent CloseSound;

    /// <summary>
    /// Starts in the closed look: the open graphic is the button target, the open object is shown
    /// and the close object is hidden.
    /// </summary>
    private void Start()
    {
        if (OpenGraphic)
        {
            Button.targetGraphic = OpenGraphic;
        }

        if (OpenGameObject)
        {
            OpenGameObject.SetActive(true);
        }

        if (CloseGameObject)
        {
            CloseGameObject.SetActive(false);
        }

        Button.onClick.AddListener(Click);
    }

    public void Click()
    {
        // Panel is assigned later by MainMenuPanel once the game is ready, so clicks before then
        // are ignored.
        if (Panel == null)
        {
            return;
        }

        if (Panel.Visible)
        {
            if (CloseSound)
            {
                CloseSound.Play(AudioManager.GetSource(Gui.Instance.gameObject));
            }

            Close();
        }
        else
        {
            for (int i = 0; i < OtherButtons.Length; i++)
            {
                // OtherButtons can contain this button itself, as MainMenuPanel builds it, so it
                // is skipped here.
                if (OtherButtons[i] != this)
                {
                    OtherButtons[i].Close();
                }
            }

            if (OpenSound)
            {
                OpenSound.Play(AudioManager.GetSource(Gui.Instance.gameObject));
            }

            Open();
        }
    }

    void Close()
    {
        if (Panel != null && Panel.Visible)
        {
            // Pop also raises the panel's onPop event.
            Panel.Pop();
            if (OpenGraphic)
            {
                Button.targetGraphic = OpenGraphic;
            }

            if (OpenGameObject)
            {
                OpenGameObject.SetActive(true);
            }

            if (CloseGameObject)
            {
                CloseGameObject.SetActive(false);
            }
        }
    }

    void Open()
    {
        if (Panel != null && !Panel.Visible)
        {
            Panel.Push();
            if (CloseGraphic)
            {
                Button.targetGraphic = CloseGraphic;
            }

            if (OpenGameObject)
            {
                OpenGameObject.SetActive(false);
            }

            if (CloseGameObject)
            {
                CloseGameObject.SetActive(true);
            }
        }
    }
}

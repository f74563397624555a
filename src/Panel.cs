/*
 * Base for stackable GUI panels, with Push and Pop going through Gui. Each frame after the game is
 * ready, the panel fades its CanvasGroup toward hidden whenever the current hide mask shares a bit
 * with PanelMask. While hidden, it blocks input and deactivates the DisableOnHide objects.
 */
using System;
using UnityEngine;

public class Panel : GuiView
{
    public PanelMask PanelMask;
    public PanelMask HidesMask;
    public GameObject[] DisableOnHide;
    public CanvasGroup CanvasGroup;

    private float FadeTime = 0.4f;

    public event Action onPop;

    public override void Start()
    {
        base.Start();

        // Uses an assigned group, otherwise the one on this object, otherwise adds a new one, so
        // Update always has a group to fade.
        if (CanvasGroup == null)
        {
            CanvasGroup = GetComponent<CanvasGroup>();
        }

        if (CanvasGroup == null)
        {
            CanvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
    }

    protected override void Update()
    {
        base.Update();

        if (!Game.Instance.Ready)
        {
            return;
        }

        float alpha = 1;
        if ((Gui.Views.CurrentHideMask & PanelMask) != 0)
            alpha = 0;

        CanvasGroup.interactable = alpha > 0;

        if (DisableOnHide != null)
        {
            foreach (var go in DisableOnHide)
            {
                go.SetActive(alpha == 1);
            }
        }

        if (CanvasGroup.alpha < alpha)
        {
            // Alpha moves by deltaTime / 0.4 each frame, so a full fade takes 0.4 s; at 60 fps
            // that is about 0.042 per frame.
            CanvasGroup.alpha += Time.deltaTime / FadeTime;
            CanvasGroup.alpha = Mathf.Clamp01(CanvasGroup.alpha);
        }
        else if (CanvasGroup.alpha > alpha)
        {
            CanvasGroup.alpha -= Time.deltaTime / FadeTime;
            CanvasGroup.alpha = Mathf.Clamp01(CanvasGroup.alpha);
        }
    }

    public void Push()
    {
        Gui.Instance.PushPanel(this);
    }

    public void Pop()
    {
        Gui.Instance.PopPanel(this);
        onPop?.Invoke();
    }

    public virtual bool HandlesBackButton => false;
    public virtual void OnBackButton() { }
}

/*
 * Panel that only pops itself when its Close button is pressed.
 */
using UnityEngine.UI;

public class BuildChooseSitePanel : Panel
{
    public Button Close;

    public override void Start()
    {
        base.Start();
        Close.onClick.AddListener(Pop);
    }
}

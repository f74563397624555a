using UnityEngine.UI;

/// <summary>
/// Photo taken from the dino camera; sharing it counts for the photo mission.
/// </summary>
public class DinoPhotoPanel : Panel
{
    public Button ShareButton;
    public Button CloseButton;

    public override void Start()
    {
        base.Start();
        ShareButton.onClick.AddListener(() => MissionsManager.Inst.MissionEvent(MissionData.MissionType.SharePhoto));
        CloseButton.onClick.AddListener(Hide);
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton() => Hide();
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Follows one dino of the current world; while visible it takes the world drags, which orbit the
/// camera around the dino.
/// </summary>
public class DinoCameraPanel : Panel, WorldInputHandler
{
    public Button CloseButton;
    public Button PhotoButton;
    // Placed here each frame; the world camera copies it while following.
    public Camera FollowCamera;
    public float Distance = 10;
    public Vector2 DragSpeed = new Vector2(0.3f, -0.3f);

    private DinoBehaviour dino;
    // Yaw (x) and pitch (y) in degrees around the dino.
    private Vector2 angles = new Vector2(0, 20);
    private Vector2 lastPosition;

    public override void Start()
    {
        base.Start();
        CloseButton.onClick.AddListener(Hide);
        PhotoButton.onClick.AddListener(() => Gui.Views.DinoPhoto.Show());
    }

    public override void Show()
    {
        base.Show();
        var dinos = Game.Instance.World.Dinos;
        dino = dinos.Count > 0 ? dinos[Random.Range(0, dinos.Count)] : null;
        if (dino)
        {
            Follow();
            Game.Instance.WorldCamera.CustomFollow = FollowCamera;
        }
    }

    public override void Hide()
    {
        base.Hide();
        // Views are also hidden all at once (age transition), so the camera is only released
        // when this panel holds it.
        if (Game.Instance.WorldCamera.CustomFollow == FollowCamera)
        {
            Game.Instance.WorldCamera.TransitionFromCustom(FollowCamera);
            Game.Instance.WorldCamera.CustomFollow = null;
        }
    }

    protected override void Update()
    {
        base.Update();
        Follow();
    }

    void Follow()
    {
        if (!dino)
        {
            return;
        }

        // The orbit is in the dino's frame, so its up is the planet's normal under the dino.
        Vector3 target = dino.transform.position + dino.transform.rotation * dino.CameraOffset;
        Quaternion rotation = dino.transform.rotation * Quaternion.AngleAxis(angles.x, Vector3.up) * Quaternion.AngleAxis(angles.y, Vector3.right);
        FollowCamera.transform.rotation = rotation;
        FollowCamera.transform.position = target + rotation * (Vector3.back * Distance);
    }

    public void DragBegan(Vector3 position)
    {
        lastPosition = position;
    }

    public void Drag(Vector3 position)
    {
        angles += Vector2.Scale((Vector2)position - lastPosition, DragSpeed);
        // Pitch stays between level and straight down on the dino.
        angles.y = Mathf.Clamp(angles.y, 0, 89);
        lastPosition = position;
    }

    public void DragEnded(Vector3 position)
    {
        Drag(position);
    }

    public void ScrollWheel(Vector2 delta)
    {
    }

    public void Pinch(float delta)
    {
    }

    public override bool HandlesBackButton => true;

    public override void OnBackButton() => Hide();
}

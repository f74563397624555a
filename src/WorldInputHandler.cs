using UnityEngine;

/// <summary>
/// Receives the pointer gestures made on the world.
/// </summary>
public interface WorldInputHandler
{
    void DragBegan(Vector3 position);
    void Drag(Vector3 position);
    void DragEnded(Vector3 position);
    void ScrollWheel(Vector2 delta);
    void Pinch(float delta);
}

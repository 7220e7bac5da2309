using UnityEngine;

/// <summary>
/// Touch callbacks, as SCTouchEvent implements them.
/// </summary>
public interface ICTouchEvent {
    bool OnTouchDown(Vector3 T);
    bool OnTouchMove(Vector3 T);
    bool OnTouchUp(Vector3 T);
    bool OnDragOut(Vector3 T);
    void OnTouchOver(Vector3 T);
}

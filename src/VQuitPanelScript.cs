using UnityEngine;

/// <summary>
/// The quit dialog. While one is shown, the title screen ignores touches.
/// </summary>
public class VQuitPanelScript : MonoBehaviour {
    private static VQuitPanelScript shown = null;

    void OnEnable() {
        shown = this;
    }

    void OnDisable() {
        if (shown == this) {
            shown = null;
        }
    }

    public static bool IsGameQuit() {
        return shown != null;
    }
}

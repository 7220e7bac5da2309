/*
 * A persistent component, registered as "push-push", that reports the configured orientation and
 * switches to and from the scene named "Baby2Push". On the first Awake in the process it activates
 * every non-null object in firstActiveGameObjectList. LoadScene stores the current scene name in a
 * static field so CloseScene can return to it once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Baby2Push : MonoBehaviour {

    /// <summary>
    /// Static, so it stays false for the rest of the process, even for later instances.
    /// </summary>
    private static bool firstLoadOnlyOnce = true;

    private static string preSceneName = string.Empty;

    /// <summary>
    /// True selects landscape thumbnails in Baby2Cache; false selects portrait ones.
    /// </summary>
    [SerializeField]
    private bool landscapeOrportrait = true;

    public List<GameObject> firstActiveGameObjectList;

    void Awake() {
        Proxy.addProxy("push-push", this);
        DontDestroyOnLoad(gameObject);
        if (firstLoadOnlyOnce) {
            firstLoadOnlyOnce = false;
            if (firstActiveGameObjectList != null && firstActiveGameObjectList.Count > 0) {
                foreach (var item in firstActiveGameObjectList) {
                    if (item != null) {
                        item.SetActive(true);
                    }
                }
            }

        }
    }

    public bool isLandscape() {
        return landscapeOrportrait;
    }

    public static void LoadScene() {

        preSceneName = Application.loadedLevelName;
        Application.LoadLevel("Baby2Push");

    }

    /// <summary>
    /// Does nothing when no scene was recorded, for example on a second call; otherwise it clears
    /// the name after requesting the load.
    /// </summary>
    public static void CloseScene() {
        if (string.IsNullOrEmpty(preSceneName)) {
            return;
        }

        Application.LoadLevel(preSceneName);

        preSceneName = string.Empty;
    }


}

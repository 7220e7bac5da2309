/*
 * Cycles the icons of recommendedApps.apps through a SpriteRenderer, switching every
 * maxChangedFrameTime seconds. The app list is fetched lazily from the "push-cache" Baby2Cache and
 * kept once found. Each sprite is built from the cache's in-memory textures at pixelsPerUnit.
 */
using UnityEngine;
using LitJson;

public class MoreGameBeatFrame : MonoBehaviour {

    public SpriteRenderer moreGameSpriteRender;

    private float changedFrameTime = 0;
    public float maxChangedFrameTime = 4;

    public float pixelsPerUnit = 100;

    private JsonData apps;

    /// <summary>
    /// Starts at -1 so the first switch shows index 0.
    /// </summary>
    private int frameIndex = -1;

    void Start() {
        // Starting the timer at the maximum makes the first switch happen on the first Update.
        changedFrameTime = maxChangedFrameTime;
    }

    void Update() {
        changedFrameTime += Time.deltaTime;

        if (changedFrameTime > maxChangedFrameTime) {
            
            changedFrameTime = 0;

            checkAppInfos();

            // The app list is looked up again on every tick until the cache provides one; an empty
            // list shows no icon.
            if (apps == null || apps.Count == 0) {
                return;
            }

            if (moreGameSpriteRender == null) {
                return;
            }

            // Wraps to 0 after the last entry, so with 3 apps the order is 0, 1, 2, 0.
            frameIndex = frameIndex + 1;
            if (frameIndex >= apps.Count) {
                frameIndex = 0;
            }

            JsonData temp = Baby2Cache.GetJsonValue(apps[frameIndex], "iconUrl");
            if (temp == null) {
                // A missing iconUrl, or a texture not yet cached, keeps the current sprite until
                // the next interval.
                return;
            }

            Sprite sprite = GetSpriteFrame(temp.ToString());

            if (sprite == null) {
                return;
            }

            moreGameSpriteRender.sprite = sprite;
        }
    }

    #region

    private void checkAppInfos() {
        // Once found, apps is kept and not looked up again.
        if (apps == null) {
            Baby2Cache baby2Cache = getCache();
            JsonData mainFrame = (baby2Cache != null) ? baby2Cache.GetMainFrame() : null;
            if (mainFrame != null) {
                JsonData recommendedApps = Baby2Cache.GetJsonValue(mainFrame, "recommendedApps");
                if (recommendedApps != null) {
                    apps = Baby2Cache.GetJsonValue(recommendedApps, "apps");
                }
            }
        }
    }

    private Sprite GetSpriteFrame(string url) {
        Baby2Cache cache = getCache();
        if (cache == null) {
            return null;
        }

        return cache.GetSpriteFrame(url, pixelsPerUnit);
    }

    private Baby2Cache getCache() {
        return Proxy.getProxy<Baby2Cache>("push-cache");
    }
    #endregion
}

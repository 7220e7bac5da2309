/*
 * Shows a recommended app's image on this GameObject's UI Image and opens that app's market page
 * on click. setAppInfo stores the JSON entry and at once looks up the sprite for its iconUrl in
 * the "push-cache" Baby2Cache.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class PushEditorBigTexture : MonoBehaviour {

    private JsonData appInfo;

    public void setAppInfo(JsonData appInfo) {
        this.appInfo = appInfo;
        initialize();
    }

    private JsonData getAppInfo() {
        return appInfo;
    }

    private void initialize() {
        if (getAppInfo() == null) {
            return;
        }

        Baby2Cache cache = Proxy.getProxy<Baby2Cache>("push-cache");
        // The lookup uses iconUrl, so a sprite is found only if the icon pass cached it; otherwise
        // the Image keeps its current sprite.
        Sprite sprite = (cache != null) ? cache.GetSpriteFrame(getAppInfo()["iconUrl"].ToString()) : null;

        if (sprite != null) {
            Image image = gameObject.GetComponent<Image>();
            if (image) {
                image.sprite = sprite;
            }
        }
    }

    public void onClickGetButton() {
        if (getAppInfo() == null) {
            return;
        }
        if (Debug.isDebugBuild) {
            Debug.Log("edit big: click to open market");
        }
        // packageName becomes the id in the market URI.
        AndroidPlatform.OpenMarketForAppId(appInfo["packageName"].ToString(), appInfo["bundleID"].ToString());
    }
}

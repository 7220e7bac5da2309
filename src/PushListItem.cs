/*
 * Fills one list row from an app's JSON entry with the cached icon, the name and the description,
 * and opens the app's market page when its button is clicked. The click does nothing until
 * setAppInfo has been called.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class PushListItem : MonoBehaviour {

    public Image iconImage;

    public Text gameNameLabel;

    public Text gameDescribeLabel;

    JsonData appInfo;

    public void setAppInfo(JsonData appInfo) {
        this.appInfo = appInfo;
        initialize();
    }

    public void showView() {
    }

    /// <summary>
    /// Deactivates every direct child but leaves this GameObject active; showView does nothing, so
    /// it does not reactivate them.
    /// </summary>
    public void hideView() {
        for (int i = 0; i < transform.childCount; i++) {
           transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private JsonData getAppInfo() {
        return appInfo;
    }

    private void initialize() {

        if (getAppInfo() == null) {
            return;
        }

        Baby2Cache cache = Proxy.getProxy<Baby2Cache>("push-cache");

        Sprite sprite = (cache != null) ? cache.GetSpriteFrame(appInfo["iconUrl"].ToString()) : null;

        // Without a cached texture the icon keeps its previous sprite, but the labels below are
        // still set.
        if (sprite) {
            iconImage.sprite = sprite;
        }

        gameNameLabel.text = appInfo["name"].ToString();

        gameDescribeLabel.text = appInfo["description"].ToString();
    }

    public void onClickGetButton() {

        if (getAppInfo() == null) {
            return;
        }

        // packageName becomes the id in the market URI.
        AndroidPlatform.OpenMarketForAppId(appInfo["packageName"].ToString(), appInfo["bundleID"].ToString());
    }
}

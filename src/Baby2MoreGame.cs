/*
 * Shows a "more games" button only in the scenes listed in showInScenes, and only after the shared
 * Baby2Cache reports its downloads complete. Update polls the cache under "push-cache" until then.
 * realInitialization hooks the click to Baby2Push.LoadScene and runs the scene check, which
 * OnLevelWasLoaded repeats after each scene load. When the button is shown and has a
 * SpriteRenderer, this object is moved so that sprite sits at the chosen anchor of the
 * orthographic main camera's view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class Baby2MoreGame : MonoBehaviour {

    /// <summary>
    /// Nine anchors; onLowerRightCorner maps each one to an x sign and a y sign.
    /// </summary>
    public enum PositionAnchor {
        TOP_LEFT,
        TOP_MIDDLE,
        TOP_RIGHT,

        MIDDLE_LEFT,
        MIDDLE_MIDDLE,
        MIDDLE_RIGHT,

        BOTTOM_LEFT,
        BOTTOM_MIDDLE,
        BOTTOM_RIGHT
    }

    /// <summary>
    /// 角落类型
    /// </summary>
    [SerializeField]
    PositionAnchor positionAnchor;

    /// <summary>
    /// Hidden in Start and shown only by needToActive.
    /// </summary>
    public Baby2Button moreGameButton;

    /// <summary>
    /// Only one, not need to join in this list.
    /// 该脚本仅有一份，无需继续添加到list中
    /// </summary>
    public List<String> showInScenes;

    /// <summary>
    /// Turns true once, the first time the cache reports complete; it stops the polling and gates
    /// the display.
    /// </summary>
    private bool isCacheLoaded;

    void Awake() {
    }

    void Start() {
        // Survives scene loads, so OnLevelWasLoaded can show or hide the button for each scene.
        DontDestroyOnLoad(gameObject);

        // 关闭UI
        if (moreGameButton) {
            moreGameButton.gameObject.SetActive(false);
        }
    }

    void Update() {
        if (isCacheLoaded == false) {
            Baby2Cache backData = Proxy.getProxy<Baby2Cache>("push-cache");
            if (backData != null) {
                if (backData.IsCacheComplete()) {
                    isCacheLoaded = true;
                    realInitialization();
                }
            }
        }
    }

    /// <summary>
    /// Before the cache completes, needToActive hides the button because isCacheLoaded is still
    /// false.
    /// </summary>
    void OnLevelWasLoaded() {
        needToActive();
    }

    void onClickOpenList() {
        Baby2Push.LoadScene();
    }

    /// <summary>
    /// Uses the camera's half-height (orthographicSize) and half-width (aspect times half-height).
    /// The camera's own position is not added, so coordinates are computed as if the view were
    /// centred on the world origin.
    /// </summary>
    private void onLowerRightCorner(SpriteRenderer sprite) {

        if (sprite.sprite == null || Camera.main == null) {
            return;
        }

        Camera targetCamera = Camera.main;

        if (!targetCamera.orthographic) {
            // 非正交相机不处理
            return;
        }

        // 获取屏幕尺寸
        var cameraHeight = targetCamera.orthographicSize;
        var cameraWidth = targetCamera.aspect * cameraHeight;

        Debug.Log("screen right-bottom: " + cameraWidth + " " + (-cameraHeight));

        // 需要根据当前屏幕比例，调整的坐标轴
        int adjustAnchorX = -1;
        int adjustAnchorY = -1;
        
        // 2%的间距
        float x_padding = 0.02f * cameraHeight * 2;

        // Each anchor sets x and y to -1, 0 or 1 for left/bottom, middle and right/top; the
        // initial -1 values remain only if positionAnchor holds none of the nine values.
        switch (positionAnchor) {
            case PositionAnchor.TOP_LEFT:
                adjustAnchorX = -1;
                adjustAnchorY = 1;
                break;
            case PositionAnchor.TOP_MIDDLE:
                adjustAnchorX = 0;
                adjustAnchorY = 1;
                break;
            case PositionAnchor.TOP_RIGHT:
                adjustAnchorX = 1;
                adjustAnchorY = 1;
                break;
            case PositionAnchor.MIDDLE_LEFT:
                adjustAnchorX = -1;
                adjustAnchorY = 0;
                break;
            case PositionAnchor.MIDDLE_MIDDLE:
                adjustAnchorX = 0;
                adjustAnchorY = 0;
                break;
            case PositionAnchor.MIDDLE_RIGHT:
                adjustAnchorX = 1;
                adjustAnchorY = 0;
                break;
            case PositionAnchor.BOTTOM_LEFT:
                adjustAnchorX = -1;
                adjustAnchorY = -1;
                break;
            case PositionAnchor.BOTTOM_MIDDLE:
                adjustAnchorX = 0;
                adjustAnchorY = -1;
                break;
            case PositionAnchor.BOTTOM_RIGHT:
                adjustAnchorX = 1;
                adjustAnchorY = -1;
                break;
        }

        // 锚点相对相机坐标
        Vector3 anchorPos = new Vector3(adjustAnchorX * cameraWidth + (-adjustAnchorX) * x_padding, adjustAnchorY * cameraHeight + (-adjustAnchorY) * x_padding, 0);

        // 精灵范围
        var area = sprite.sprite.bounds;
        // 精灵与锚点相差距离
        Vector3 distanceToAnchor = area.extents;


        if (Debug.isDebugBuild) {
            Debug.Log("精灵大小:" + area.extents.x + " " + area.extents.y + " " + area.extents.z);
        }
        if (Debug.isDebugBuild) {
            Debug.Log("精灵位置:" + area.center.x + " " + area.center.y + " " + area.center.z);
        }

        // Shifted inward by the sprite's half size so its edge, not its centre, sits on the
        // anchor; extents (0.5, 0.3) at BOTTOM_RIGHT end at (7.3, -4.5). The bounds centre is not
        // used, so this relies on a centred pivot, and z is kept.
        transform.position = new Vector3(anchorPos.x + (-adjustAnchorX) * distanceToAnchor.x, anchorPos.y + (-adjustAnchorY) * distanceToAnchor.y, transform.position.z);
    }

    #region TOOL

    /// <summary>
    /// Subscribes the click handler once, because isCacheLoaded stops Update from calling this
    /// again.
    /// </summary>
    private void realInitialization() {
        if (moreGameButton) {
            moreGameButton.clickEvents += onClickOpenList;
            needToActive();
        }
    }

    /// <summary>
    /// Returns whether the button is shown, which needs the current scene name in showInScenes and
    /// the cache complete. The object is positioned before the button is activated.
    /// </summary>
    private bool needToActive() {
        string loadLevel = Application.loadedLevelName;
        // 需要显示的场景
        if (showInScenes.Contains(loadLevel) && isCacheLoaded) {
            if (moreGameButton) {
                SpriteRenderer spriteRenderer = moreGameButton.GetComponent<SpriteRenderer>();
                if (spriteRenderer) {
                    onLowerRightCorner(spriteRenderer);
                }
                moreGameButton.gameObject.SetActive(true);
            }
            return true;
        } else {
            if (moreGameButton) {
                moreGameButton.gameObject.SetActive(false);
            }
            return false;
		}
    }
     

    #endregion

}

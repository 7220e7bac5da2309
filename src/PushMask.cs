using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 屏蔽，当应用推荐机制显示时候，展示的内容需要与其他内容可交互分开
/// </summary>
public class PushMask : MonoBehaviour {

    /// <summary>
    /// Names are found with GameObject.Find, which finds only active objects.
    /// </summary>
    public List<string> maskContentRoots;

    private Dictionary<string, GameObject> maskActiveContent = new Dictionary<string, GameObject>();

    void OnEnable() {
        // 处理当前活动的节点
        if (maskContentRoots != null && maskContentRoots.Count > 0) {
            foreach (var item in maskContentRoots) {
                GameObject root = GameObject.Find(item);
                if (root && root.activeSelf) {
                    // Only roots that are active right now are recorded and hidden, so OnDisable
                    // restores exactly those.
                    if (maskActiveContent.ContainsKey(item)) {
                        maskActiveContent[item] = root;
                    } else {
                        maskActiveContent.Add(item, root);
                    }
                    root.SetActive(false);
                }
            }
        }
    }

    void OnDisable() {
        // A root destroyed since then is skipped; the entries are cleared, so the next time restores
        // only what it hid.
        foreach (var item in maskActiveContent) {
            if (item.Value) {
                item.Value.SetActive(true);
            }
        }
        maskActiveContent.Clear();
    }

}

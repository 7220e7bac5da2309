/*
 * Keeps one persistent instance, registered under the proxy key "push-cache", that loads a
 * promotion description (the mainframe JSON) and its images. On Start it reads the saved JSON from
 * persistentDataPath/image/, requests a fresh copy from the web URL with the language appended,
 * prefers the web copy and saves it. It then walks two URL lists, one download at a time, through
 * the shared readFileRang enumerator. Icons from recommendedApps and editorApps are loaded into an
 * in-memory texture dictionary, from their MD5-named file when one exists; interstitial thumbnails
 * are only written to disk. cacheComplete turns true after both passes, and other components then
 * ask for textures or sprites by URL.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.Text;
using System.Security.Cryptography; //需要包含程序集 System.Security
using System.IO;
using System.Collections.Generic;

public class Baby2Cache : MonoBehaviour {
    /// <summary>
    /// GetWebUrl appends the string from UtilInfo.GetLanguage to this query prefix.
    /// </summary>
    private const string baby2WebUrl = "https://api.promo.example/promotion/v0/moregame?lang=";

    /// <summary>
    /// Set in Awake to persistentDataPath plus "/image/". It ends in a slash so file names can be
    /// appended directly, and holds both the mainframe JSON and the image files.
    /// </summary>
    private string localPath;
    private string localLoadPath;

    private string localMainFrameUrl = "WebMainFrame.json";
    
    private JsonData localJsonData; //本地缓存数据 
    /// <summary>
    /// Parsed result of the latest successful web download; it takes priority over localJsonData.
    /// </summary>
    private JsonData webJsonData;

    /// <summary>
    /// The mainframe in use: the web copy if there is one, else the saved copy, else null. It is
    /// set once, in the web request's callback.
    /// </summary>
    private JsonData mainFrame;

    /// <summary>
    /// Shared cursor over the URL list of the current pass; each step advances it once, and it is
    /// set to null when the list runs out. The running chain reads whatever is stored here, so the
    /// two passes are started one after the other.
    /// </summary>
    private IEnumerator readFileRang;

    /// <summary>
    /// Textures keyed by their source URL; only the icon pass fills it.
    /// </summary>
    private Dictionary<string, Texture2D> spriteFrameCache = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Set to true only when the thumbnail pass finishes.
    /// </summary>
    private bool cacheComplete;

    /// <summary>
    /// Looked up in Start; it decides which thumbnail field the second pass reads.
    /// </summary>
    private Baby2Push baby2Push;

    public JsonData GetMainFrame() {
        return mainFrame;
    }

    public bool IsCacheComplete() {
        return cacheComplete;
    }

    /// <summary>
    /// Returns null for any URL that was never cached, including thumbnail URLs, which the second
    /// pass only writes to disk.
    /// </summary>
    public Texture2D GetTextureFrame(string url) {

        if (spriteFrameCache.ContainsKey(url)) {
            return spriteFrameCache[url];
        }

        return null;
        
    }

    /// <summary>
    /// Builds a new Sprite each call, covering the whole texture with a centred pivot; a 200x100
    /// texture at the default 100 pixels per unit gives a 2x1 unit sprite.
    /// </summary>
    public Sprite GetSpriteFrame(string url, float pixelsPerUnit = 100) {

        Texture2D texture2D = GetTextureFrame(url);

        if (texture2D == null) {
            return null;
        }

        return Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
    }

    private string GetWebUrl() {
        return baby2WebUrl + GetLanguage();
    }

    void Awake() {

        Debug.Log("Baby2Cache Awake");

        // Singleton check: if another instance already holds "push-cache", this one destroys its
        // own GameObject and returns before touching any directory.
        Baby2Cache baby2Cache = Proxy.getProxy<Baby2Cache>("push-cache");
        if (baby2Cache != null && baby2Cache != this) {
            // 如果存在，则无需保存自身
            Debug.LogWarning("Baby2Cache had exist");
            Destroy(gameObject);
            return;    
        }
        // Registers itself and survives scene loads, so other components can reach the cache by
        // key in any scene.
        Proxy.addProxy("push-cache", this);
        DontDestroyOnLoad(gameObject);

        localPath = Application.persistentDataPath + "/image/";
        // The directory must exist before the JSON and image files are written into it.
        if (!Directory.Exists(localPath)) {
            System.IO.Directory.CreateDirectory(localPath);
        }

        // Used only to build WWW URLs for images that are already on disk.
        localLoadPath = "file:///" + localPath;

      
    }

    void Start() {

        // Resolved once here; onDownloadIconComplete asks it for the orientation.
        baby2Push = Proxy.getProxy<Baby2Push>("push-push");

        // If neither the web copy nor the saved mainframe is available, no textures are fetched
        // and cacheComplete stays false.
        DownLoadMainFrame(() => {
            if (GetMainFrame() != null) {
                DownLoadAllTexture();
            }
        });
    }

    /// <summary>
    /// Collects iconUrl from each entry of recommendedApps.apps and then editorApps.apps, skipping
    /// a section that is missing or not an array, and downloads them in that order.
    /// </summary>
    private void DownLoadAllTexture() {

        List<string> urlArray = new List<string>(); 

        JsonData tempApps = GetJsonValue(GetJsonValue(GetMainFrame(), "recommendedApps"), "apps");
        if (tempApps != null && tempApps.IsArray) {
            for (int i = 0; i < tempApps.Count; ++i) {
                JsonData temp = tempApps[i];
                urlArray.Add(temp["iconUrl"].ToString());
            }
        }

        
        JsonData tempEditApps = GetJsonValue(GetJsonValue(GetMainFrame(), "editorApps"), "apps");
        if (tempEditApps != null && tempEditApps.IsArray) {
            for (int i = 0; i < tempEditApps.Count; ++i) {
                JsonData temp = tempEditApps[i];
                urlArray.Add(temp["iconUrl"].ToString());
            }
        }

        // Starts the icon pass; onDownloadIconComplete runs once the enumerator is exhausted.
        readFileRang = urlArray.GetEnumerator();
        DownLoadTexture(onDownloadIconComplete);


    }

    /// <summary>
    /// Second pass: takes the thumbnail URL of each interstitialApps.apps entry, using thumbnailUrl
    /// in landscape and portraitThumbnailUrl in portrait.
    /// </summary>
    private void onDownloadIconComplete() {
        List<string> urlArray = new List<string>(); 

        JsonData tempApps = getInterstitialApps();
        if (tempApps != null && tempApps.IsArray) {
            for (int i = 0; i < tempApps.Count; ++i) {
                JsonData temp = tempApps[i];
                
                if (baby2Push.isLandscape()) {
                    urlArray.Add(temp["thumbnailUrl"].ToString());
                } else {
                    urlArray.Add(temp["portraitThumbnailUrl"].ToString());
                }
            }
        }
        
        readFileRang = urlArray.GetEnumerator();
        // Uses the variant that only writes files, so these textures never enter spriteFrameCache.
        DownloadToLoadNoCache(onDownLoadTextureComplete);

    }

    private void onDownLoadTextureComplete() {
        Debug.Log("read cache complete");
        cacheComplete = true;
    }

    #region mainframe

    /// <summary>
    /// 下载mainframe
    /// </summary>
    /// <param name="completeCallback">Complete callback.</param>
    private void DownLoadMainFrame(Action completeCallback) {
        
        // For example, persistentDataPath/image/WebMainFrame.json.
        String filePath = localPath + localMainFrameUrl;
		// 判断文件是否存在
		if (File.Exists(filePath)) {
			// A file that fails to read or parse is logged, and localJsonData stays unset.
			try {

                localJsonData = JsonMapper.ToObject(File.ReadAllText(filePath));
				Debug.Log("本地读取mainframe成功");

			} catch (Exception ex) {
				Debug.Log(ex.ToString());
				Debug.Log("本地读取mainframe失败");
			}			
		} else {
			Debug.Log("本地读取mainframe失败");
		}

        // The saved copy is only a fallback: the web request always runs, and mainFrame is chosen
        // inside its callback.
        DownLoadMainFrame(GetWebUrl(), (bool result1, JsonData json1) => {

            if (result1) {
                Debug.Log("WEB读取mainframe成功");
                webJsonData = json1;
                // A successful download overwrites the saved file, so the next launch falls back
                // to the newest copy.
                SaveMainFrameToLocal(webJsonData);
            } else {
                Debug.Log("WEB读取mainframe失败");
            }

            if (webJsonData != null) {
                mainFrame = webJsonData;
            } else if(localJsonData!=null){
                mainFrame = localJsonData;
            }
            // Runs whether or not any mainframe was found; the caller checks GetMainFrame itself.
            completeCallback();
        });


    }

    // 下载mainframe
    private void DownLoadMainFrame(string url, Action<bool, JsonData> callback) {

        MonoBehaviour behaviour = this;
        // Unity's bool conversion is false for a destroyed component, which cannot start a
        // coroutine; in that case the callback reports failure at once.
        if (behaviour) {
            behaviour.StartCoroutine(DownloadMainframeProcess(url, callback));    
        } else {
            callback(false, null);
        }
    }

    /// <summary>
    /// Yields until the request finishes, then reports true with the JSON only when there is no
    /// error and the text parses.
    /// </summary>
    private IEnumerator DownloadMainframeProcess(string url, Action<bool, JsonData> callback) {
        WWW www = new WWW(url);
        yield return www;

        // 下载失败的话，callback file false 和 null
        if (www == null || www.error != null) {
            callback(false, null);
        } else {
            // The BOM and null characters are removed before parsing, since LitJson would reject
            // them. A response that is not JSON counts as a failed download.
            JsonData json = null;
            try {
                json = JsonMapper.ToObject(RemoveBom(www.text));
            } catch (Exception ex) {
                Debug.Log(ex.ToString());
            }
            callback(json != null, json);
        }
        // Disposed after the callback returns, so the callback must not keep the www object.
        www.Dispose();

    }

    #endregion

    #region icon texture

    // 下载
    private void DownLoadTexture(Action downloadComplete) {

        // Each call handles one URL, and the download's callback calls this method again, so the
        // list is processed strictly one after another. When the enumerator runs out it is cleared
        // and downloadComplete runs once.
        if (readFileRang == null || !readFileRang.MoveNext()) {
            readFileRang = null;
            downloadComplete();
            return;
        }

        string url = (string)readFileRang.Current;
        // Empty URLs are skipped by moving straight on to the next item.
        if (string.IsNullOrEmpty(url)) {
            
            DownLoadTexture(downloadComplete);
            return;
        }

        // The same URL always maps to the same file name, so a file saved on an earlier launch is
        // found again.
        string localFileName = convertMD5FileName(url);

        string localName = localPath + localFileName;
        // Already on disk: the file is loaded through its file URL instead of the network, but the
        // texture is still keyed by the web URL.
        if (File.Exists(localName)) {
            string localUrl = localLoadPath + localFileName;
            DownLoadTexture(localUrl, (bool result, Texture2D texture2D) => {
                if (result) {
                    AddCache(url, texture2D);
                }
                DownLoadTexture(downloadComplete);
            });
        } else {
            DownLoadTexture(url, (bool result, Texture2D texture2D) => {
                if (result) {
                    Debug.Log("download:" + url);
                    AddCache(url, texture2D);
                    // The bytes are always PNG encoded; the file's extension comes only from the
                    // URL.
                    SaveTexture2DToLocal(localName, texture2D);
                }
                DownLoadTexture(downloadComplete);
            });
        }
    }

    /**
     * 下载图片，不从本地读了，提高速度一点
     * 
     * **/
    private void DownloadToLoadNoCache(Action complete) {
        // The same sequential walk as DownLoadTexture, except that an existing file is skipped
        // without loading and new downloads go only to disk.
        if (readFileRang == null || !readFileRang.MoveNext()) {
            readFileRang = null;
            complete();
            return;
        }
        
        string url = (string)readFileRang.Current;
        if (string.IsNullOrEmpty(url)) {

            DownloadToLoadNoCache(complete);
            return;
        }

        string localFileName = convertMD5FileName(url);

        string localName = localPath + localFileName;
        if (File.Exists(localName)) {
            DownloadToLoadNoCache(complete);
        } else {
            DownLoadTexture(url, (bool result, Texture2D texture2D) => {
                if (result) {
                    Debug.Log("download:" + url);
                    SaveTexture2DToLocal(localName, texture2D);
                }
                DownloadToLoadNoCache(complete);
            });
        }
    }

    /// <summary>
    /// Loads the saved image for url from disk. When no file exists it calls back false with null
    /// and makes no network request.
    /// </summary>
    public void readLocalTextureFromUrl(string url, Action<bool, Texture2D> callback) {
        string localFileName = convertMD5FileName(url);
        
        string localName = localPath + localFileName;
        if (File.Exists(localName)) {
            string localUrl = localLoadPath + localFileName;
            DownLoadTexture(localUrl, (bool result, Texture2D texture2D) => {
                callback(true, texture2D);
            });
        } else {
            callback(false, null);
        }
    }

    private string converLocalPathFromUrl(string url) {
        string localFileName = convertMD5FileName(url);
        string localName = localPath + localFileName;
        return localName;
    }

    private string convertLocalLoadPathFromUrl(string url) {
        string localFileName = convertMD5FileName(url);
        string localUrl = localLoadPath + localFileName;
        return localUrl;
    }

    private string convertMD5FileName(string url) {
        // The name is the 32-character hex MD5 of the URL plus ".png" if the URL contains ".png"
        // anywhere, else ".jpg"; a URL ending in a.png?v=2 gives a .png name, one ending in a.webp
        // gives .jpg.
        return EncryptWithMD5(url) + ((url.IndexOf(".png") > -1) ? (".png") : (".jpg"));
    }

    // 下载
    private void DownLoadTexture(string url, Action<bool, Texture2D> callback) {

        StartCoroutine(DownLoadTextureProcess(url, callback));

    }

    private IEnumerator DownLoadTextureProcess(string url, Action<bool, Texture2D> callback) {

        WWW www = new WWW(url);
        yield return www;

        // 下载失败的话，callback file false 和 null
        if (www == null || www.error != null) {
            callback(false, null);
        } else {
            callback(true, www.texture);
        }
        www.Dispose();
    }

    #endregion

    private static string RemoveBom(string p) {
        // Decoding the UTF-8 preamble yields the single BOM character; one leading BOM is removed,
        // then every null character.
        string newP = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
        if(p.StartsWith(newP, StringComparison.Ordinal)) {
            p = p.Remove(0, newP.Length);
        }
        return p.Replace("\0", System.String.Empty);
    }

    private static string GetLanguage() {
        return UtilInfo.GetLanguage();
    }

    private void SaveMainFrameToLocal(JsonData json) {
        string filePath = localPath + localMainFrameUrl;
        System.IO.File.WriteAllText(filePath, JsonMapper.ToJson(json));
        Debug.Log("mainframe保存成功");
    }

    private void SaveTexture2DToLocal(string filePath, Texture2D texture2D) {
        byte[] data = texture2D.EncodeToPNG();
        File.WriteAllBytes(filePath, data);
    }

    /// <summary>
    /// Formatting with "x2" gives two lowercase hex digits per byte, so 16 hash bytes become 32
    /// characters, within the builder's capacity of 40.
    /// </summary>
    private string EncryptWithMD5(string source) {
        byte[] sor = Encoding.UTF8.GetBytes(source);
        MD5 md5 = MD5.Create(); //实例化一个md5对像
        // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
        byte[] result = md5.ComputeHash(sor);
        StringBuilder strbul = new StringBuilder(40);
        for (int i = 0; i < result.Length; i++) {
            strbul.Append(result[i].ToString("x2"));
        }
        return strbul.ToString();
    }

    /// <summary>
    /// Null textures are ignored, and a repeated URL replaces the earlier texture.
    /// </summary>
    private void AddCache(string url, Texture2D texture2D) {
        if (texture2D == null) {
            return;
        }

        if (spriteFrameCache.ContainsKey(url)) {
            spriteFrameCache[url] = texture2D;
            return;
        }

        spriteFrameCache.Add(url, texture2D);

    }

    #region TOOL
    /// <summary>
    /// Returns null for a null node or a missing key, so nested calls such as
    /// GetJsonValue(GetJsonValue(x, "a"), "b") need no checks in between.
    /// </summary>
    public static JsonData GetJsonValue(JsonData data, String key) {
        if (data == null) {
            return null;
        }

        if (data.Keys.Contains(key)) {
            return data[key];
        }

        return null;
    }

    /// <summary>
    /// Returns mainframe.interstitialApps.apps, or null if any level is missing.
    /// </summary>
    public JsonData getInterstitialApps() {
        if (GetMainFrame() == null) {
            return null;
        }
        JsonData interstitialApps = GetJsonValue(GetMainFrame(), "interstitialApps");
        if (interstitialApps == null) {
            return null;
        }
        
        
        return GetJsonValue(interstitialApps, "apps");
    }

    #endregion
}

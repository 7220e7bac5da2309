/*
 * Fills a recommendation screen from JSON held by a cache plugin. Start looks up the push and
 * cache plugins in Proxy by key. On the first frame the cache reports complete, the title, the big
 * pictures of editor apps and the first list entries are filled once. Each later frame appends one
 * more entry, two apps per row in landscape or one per item in portrait, until the apps run out
 * and the enumerator is dropped.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PushView : MonoBehaviour {
	public Text							pushViewTitle;						// 标题
	public RectTransform				bigTextureParent;					// 大图的父节点
	public GameObject					itemObjectMold;						// item 列表
	public GameObject					portraitItemMold;					// item 列表 Portrait
	public RectTransform 				layoutOfList;

	private Baby2Push 					baby2Push;							// 推荐界面插件
	private Baby2Cache 					baby2Cache;							// 缓存模块插件
	private bool 						initialization;						// 控件初始化

	private AppsEnumerator				appsEnumerator;						// apps 列表迭代器

	/// <summary>
	/// Walks a JSON array from index -1; MoveNext stops advancing once the index equals Count, so
	/// with 3 apps it yields true for 0, 1, 2 and false on every later call, and Current is null
	/// outside the range.
	/// </summary>
	private class AppsEnumerator : IEnumerator {
		private JsonData				array;
		private int 					index;
		public AppsEnumerator(JsonData array) {
			this.array = array;
			this.Reset();
		}
		public bool MoveNext() {
			if (this.index != this.array.Count) { this.index ++; }
			return this.index < this.array.Count;
		}
		public void Reset() { this.index = -1; }
		public object Current
		{
			get {
				if (this.index >= 0 && this.index < this.array.Count) { return this.array[this.index]; }
				return null;
			}
		}
	}

	void Awake () {
	}

	void Start () {
		baby2Push = Proxy.getProxy<Baby2Push>("push-push");
		baby2Cache = Proxy.getProxy<Baby2Cache>("push-cache");
		this.checkInitialize();
	}
	/// <summary>
	/// Before initialization appsEnumerator is still null, so the add calls below do nothing;
	/// orientation is checked each frame to pick the entry type.
	/// </summary>
	void Update () {
		this.checkInitialize();

		if (baby2Push.isLandscape()) { this.onTwoConsecutiveTimes(); }
		else { this.AddPortraitItemOne(); }
	}

	private void initialize() {
		Debug.Log("initialize");
		this.initTitle();
		this.initBigTexture();
		this.initLayoutList();
	}
	/// <summary>
	/// Runs from both Start and Update; the flag makes initialize run once, on the first call that
	/// finds the cache complete.
	/// </summary>
	private void checkInitialize() {
		if (!initialization) {
			bool loadCache = baby2Cache.IsCacheComplete();
			if (loadCache == true) {
				initialization = true;
				initialize();
			}
		}
	}
	/// <summary>
	/// 初始化界面标题
	/// </summary>
	private void initTitle() {
		if (!pushViewTitle) { return; }
		JsonData mainFrame = baby2Cache.GetMainFrame();
		if (mainFrame == null || !mainFrame.IsObject) { Debug.LogError("initTitle1"); return; }
		JsonData recommendedApps = this.GetJsonValue(mainFrame, "recommendedApps");
		if (recommendedApps == null || !recommendedApps.IsObject) { Debug.LogError("initTitle2"); return; }
		JsonData titleObject = this.GetJsonValue(recommendedApps, "title");
		if (titleObject == null) { return; }
		string title = titleObject.ToString();
		pushViewTitle.text = title;
	}
	/// <summary>
	/// 初始化编辑推荐游戏的大图
	/// </summary>
	private void initBigTexture() {
		if (!bigTextureParent) { return; }
		JsonData mainFrame = baby2Cache.GetMainFrame();
		if (mainFrame == null || !mainFrame.IsObject) { Debug.LogError("editorApps1"); return; }
		JsonData editorApps = this.GetJsonValue(mainFrame, "editorApps");
		if (editorApps == null || !editorApps.IsObject) { Debug.LogError("editorApps2"); return; }
		JsonData arr_editorApps = this.GetJsonValue(editorApps, "apps");
		if (arr_editorApps == null || !arr_editorApps.IsArray) { Debug.LogError("editorApps3"); return; }

		int childCount = bigTextureParent.transform.childCount;
		for (int i=0; i<childCount; i++) {
			// The i-th child gets the i-th editor app; children past the end of the array are left
			// untouched.
			if (i >= arr_editorApps.Count) { continue; }
			Transform _t = bigTextureParent.transform.GetChild(i);
			PushEditorBigTexture _pushEditorBigTexture = _t.GetComponent<PushEditorBigTexture>();
			if (_pushEditorBigTexture) {
				_pushEditorBigTexture.setAppInfo(arr_editorApps[i]);
			}
		}
	}

	/// <summary>
	/// 初始化推荐游戏列表
	/// </summary>
	private void initLayoutList() {
		JsonData mainFrame = baby2Cache.GetMainFrame();
		if (mainFrame == null || !mainFrame.IsObject) { Debug.LogError("recommendedApps1"); return; }
		JsonData recommendedApps = this.GetJsonValue(mainFrame, "recommendedApps");
		if (recommendedApps == null || !recommendedApps.IsObject) { Debug.LogError("recommendedApps2"); return; }
		JsonData arr_recommendedApps = this.GetJsonValue(recommendedApps, "apps");
		if (arr_recommendedApps == null || !arr_recommendedApps.IsArray) { Debug.LogError("recommendedApps3"); return; }

		appsEnumerator = new AppsEnumerator(arr_recommendedApps);
		// Seeds the list with four landscape rows of up to two apps or eight portrait items, so up
		// to eight apps show at once.
		if (baby2Push.isLandscape()) {
			this.onTwoConsecutiveTimes();
			this.onTwoConsecutiveTimes();
			this.onTwoConsecutiveTimes();
			this.onTwoConsecutiveTimes();
		} else {
			this.AddPortraitItemOne();
			this.AddPortraitItemOne();
			this.AddPortraitItemOne();
			this.AddPortraitItemOne();
			this.AddPortraitItemOne();
			this.AddPortraitItemOne();
			this.AddPortraitItemOne();
			this.AddPortraitItemOne();
		}
	}

	/// <summary>
	/// Takes up to two apps per row: with 5 apps the rows get [0,1], [2,3] and [4], and the next
	/// call finds nothing and nulls the enumerator, so later frames stop adding.
	/// </summary>
	private void onTwoConsecutiveTimes() {
		if (appsEnumerator != null) {
			List<JsonData> _appsList = new List<JsonData>();
			if (appsEnumerator.MoveNext()) { _appsList.Add((JsonData)appsEnumerator.Current); }
			else { appsEnumerator = null; return; }
			if (appsEnumerator.MoveNext()) { _appsList.Add((JsonData)appsEnumerator.Current); }
			this.AddItemOne(_appsList.ToArray());
		}
	}
	private void AddItemOne(JsonData[] array) {
		GameObject itemObject = Instantiate(itemObjectMold) as GameObject;
		itemObject.transform.SetParent(this.layoutOfList, false);
		// Each entry adds 114 to the list's height, keeping its size in step with the number of
		// entries.
		this.layoutOfList.sizeDelta = new Vector2(this.layoutOfList.sizeDelta.x, this.layoutOfList.sizeDelta.y + 114);

		int childCount = itemObject.transform.childCount;
		for (int i=0; i<childCount; i++) {
			PushListItem _pushListItem = itemObject.transform.GetChild(i).GetComponent<PushListItem>();
			if (!_pushListItem) { continue; }
			// The row's i-th child pairs with array[i], so a child lacking PushListItem still uses
			// up an index; unused slots in a one-app row are hidden.
			if (i < array.Length) { _pushListItem.setAppInfo(array[i]); }
			else { _pushListItem.hideView(); }
		}
	}
	private void AddPortraitItemOne() {
		if (appsEnumerator == null) { return; }
		if (appsEnumerator.MoveNext() == false) { appsEnumerator = null; return; }
		JsonData appObject = (JsonData)appsEnumerator.Current;

		GameObject item = Instantiate(portraitItemMold) as GameObject;
		item.transform.SetParent(this.layoutOfList, false);
		this.layoutOfList.sizeDelta = new Vector2(this.layoutOfList.sizeDelta.x, this.layoutOfList.sizeDelta.y + 114);

		PushListItem _pushPortraitItem = item.transform.GetComponent<PushListItem>();
		// The item is already parented and its height counted before this check, so an item
		// without PushListItem stays in the list with no data.
		if (!_pushPortraitItem) { return; }
		_pushPortraitItem.setAppInfo(appObject);
	}

	private JsonData GetJsonValue(JsonData data, string key) {
		if (data == null) { return null; }
		// Null for an absent key, so each caller can test the result and log its own label.
		if (data.Keys.Contains(key)) { return data[key]; }
		return null;
	}

	/// <summary>
	/// 关闭点击事件
	/// </summary>
	public void onCloseButton() {
		Baby2Push.CloseScene();
	}
}

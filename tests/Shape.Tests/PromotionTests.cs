/*
 * Runs the cross-promotion feature end to end, from the example's Loading scene, against a local
 * HTTP server that the constructor starts on a free loopback port and serves from the test
 * output's data folder. Environment variables send the promotion host's URLs to that server, point
 * saved data at a fresh temp folder, and fix the language and platform; Dispose puts each one back
 * and deletes the folder. Each test calls Start to reset the host and enter Loading, then waits,
 * clicks or sends messages. It checks the host's text output, filtered by line prefix, and the
 * Baby2Cache that Proxy holds under "push-cache". Saved gives the disk path an icon URL is stored
 * under, so tests can check both downloads and reuse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Shape.Tests
{
    /// <summary>Cross-promotion, from the Loading scene of the example, against the promotion server's stand-in.</summary>
    public class PromotionTests : IDisposable
    {
        /// <summary>
        /// Base URL of the icons named in the promotion JSON; URL_MAP rewrites only the request
        /// prefix, so these same strings stay the keys the cache is looked up by.
        /// </summary>
        private const string Icons = "https://api.promo.example/icons/";
        /// <summary>
        /// Receives all host output once Start redirects Host.Output here; Lines reads it back.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty data folder,
        /// and nothing saved by one test is read by another.
        /// </summary>
        private readonly string data = Path.Combine(Path.GetTempPath(), "shape-promo-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds each variable's value from before the test; Env records it only on first change,
        /// so Dispose restores the value the test began with.
        /// </summary>
        private readonly Dictionary<string, string> saved = new Dictionary<string, string>();
        private readonly HttpListener server;
        private readonly int port;

        public PromotionTests()
        {
            // Port 0 lets the system choose a free port; the listener is stopped right away so the
            // promotion server can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = PromoServer.Server.Start(port, Path.Combine(AppContext.BaseDirectory, "data"));
            // Maps the promotion host's https prefix onto the local server, so every request the
            // game makes for lists or icons reaches it.
            Env("UNITY_URL_MAP", "https://api.promo.example/=http://127.0.0.1:" + port + "/");
            Env("UNITY_DATA_PATH", data);
            Env("LANG", "en_US.UTF-8");
            // Removing the platform variable keeps the store-link code off its Android path until
            // a test sets it.
            Env("UNITY_PLATFORM", null);
            // Clicks such as (960, 60) on the more-games button and the button's expected screen
            // position depend on this 1024x768 screen.
            Screen.width = 1024;
            Screen.height = 768;
        }

        public void Dispose()
        {
            server.Close();
            // A saved null removes the variable again, so variables the test created do not
            // outlive it.
            foreach (var v in saved) Environment.SetEnvironmentVariable(v.Key, v.Value);
            if (Directory.Exists(data)) Directory.Delete(data, true);
            // Host is static, so its output goes back to the console rather than to this test's
            // writer.
            Host.Output = Console.Out;
        }

        private void Env(string name, string value)
        {
            // Only the first change is saved; a second Env on the same name must not overwrite the
            // original with this test's own value.
            if (!saved.ContainsKey(name)) saved[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        /// <summary>The game starts. Setup: as in a new process, unless sameProcess, the per-process static
        /// Baby2Push.firstLoadOnlyOnce, which earlier tests consume, is set back by reflection.</summary>
        private void Start(bool sameProcess = false)
        {
            // The static flag stays consumed for the whole test process; resetting it by
            // reflection makes each Start behave like a fresh launch, unless sameProcess asks to
            // keep it.
            if (!sameProcess) typeof(Baby2Push).GetField("firstLoadOnlyOnce", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
            // Reset comes first so the earlier run's objects are gone, and output is redirected
            // before the scenes are registered and Loading begins, so their first log lines are
            // captured.
            Host.Reset();
            Host.Output = output;
            Example.Scenes.Register();
            Host.Begin("Loading");
        }

        /// <summary>
        /// Read through Proxy on every access, because each Start builds a new cache object.
        /// </summary>
        private static Baby2Cache Cache { get { return Proxy.getProxy<Baby2Cache>("push-cache"); } }
        /// <summary>
        /// Null when the button is absent or inactive, which ToShapeAndBack and the mask test use
        /// as a visibility check.
        /// </summary>
        private static GameObject MoreGames { get { return GameObject.Find("MoreGame/button"); } }

        /// <summary>
        /// Splits the output on '\n', trims trailing whitespace (including a '\r'), and keeps lines
        /// starting with the prefix, e.g. "download:" keeps one line per icon fetch.
        /// </summary>
        private string[] Lines(string start) { return output.ToString().Split('\n').Select(l => l.TrimEnd()).Where(l => l.StartsWith(start)).ToArray(); }

        private string Saved(string url)
        {
            // The file name is the lowercase hex MD5 of the URL's UTF-8 bytes, with ".png" when
            // the URL contains ".png" and ".jpg" otherwise; e.g. Icons + "colourtrain.png" maps to
            // image/<md5>.png under the data folder.
            string md5 = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(url)));
            return Path.Combine(data, "image", md5 + (url.Contains(".png") ? ".png" : ".jpg"));
        }

        /// <summary>Waits for the cache, then a click on the more-games button (where both its icons overlap).</summary>
        private void OpenPromotion()
        {
            // Half a second is the wait after which the first test finds the cache complete.
            Host.Wait(0.5f);
            Host.MouseDown(960, 60);
            Host.MouseUp(960, 60);
            Host.Wait(0.1f);
        }

        [Fact]
        public void PromotionDataIsSavedThenIconsLoadFromDiskAtTheNextStart()
        {
            // The first start downloads the list and seven icons in list order, and saves the
            // JSON; the portrait thumbnail is never fetched.
            Start();
            Host.Wait(0.5f);
            Assert.True(Cache.IsCacheComplete());
            Assert.Contains("Colour Train", File.ReadAllText(Path.Combine(data, "image", "WebMainFrame.json")));
            string[] icons = { "colourtrain", "puzzlefarm", "seasounds", "shapegarden", "cloudcounting", "thumb_land_1", "thumb_land_2" };
            Assert.Equal(icons.Select(i => "download:" + Icons + i + ".png"), Lines("download:"));
            Assert.All(icons, i => Assert.True(File.Exists(Saved(Icons + i + ".png"))));
            Assert.False(File.Exists(Saved(Icons + "thumb_port_1.png")));
            Assert.Equal(2, Cache.getInterstitialApps().Count);

            Start();
            // Output is cleared after Start, and the assertion that follows is that waiting causes
            // no further download lines, so icons come from the disk copies saved above.
            output.GetStringBuilder().Clear();
            Host.Wait(0.5f);
            Assert.True(Cache.IsCacheComplete());
            Assert.Empty(Lines("download:"));
            // An icon read back from disk still yields a sprite 64 units wide.
            Assert.Equal(64, Cache.GetSpriteFrame(Icons + "seasounds.png", 1).bounds.size.x);
        }

        [Fact]
        public void MoreGamesButtonShowsAtItsAnchorChangesItsIconAndOpensThePromotionScreen()
        {
            Start();
            Host.Wait(0.5f);
            // The button's world position converted to screen pixels sits near (958.6, 65.4),
            // checked to one decimal place, close to where OpenPromotion clicks.
            Vector3 at = Host.ToScreen(MoreGames.transform.position);
            Assert.Equal(958.64f, at.x, 1);
            Assert.Equal(65.36f, at.y, 1);
            SpriteRenderer icon = MoreGames.GetComponent<SpriteRenderer>();
            Assert.Same(Cache.GetTextureFrame(Icons + "colourtrain.png"), icon.sprite.texture);
            // The icon still shows the first app 4 s after start and the second app at 4.5 s, so
            // it changes somewhere between those times.
            Host.Wait(3.5f);
            Assert.Same(Cache.GetTextureFrame(Icons + "colourtrain.png"), icon.sprite.texture);
            Host.Wait(0.5f);
            Assert.Same(Cache.GetTextureFrame(Icons + "puzzlefarm.png"), icon.sprite.texture);
            // One click loads Baby2Push, and the scene log line appears exactly once.
            Host.MouseDown(960, 60);
            Host.MouseUp(960, 60);
            Assert.Equal("Baby2Push", Application.loadedLevelName);
            Assert.Single(Lines("scene: Baby2Push"));
        }

        [Fact]
        public void PromotionScreenShowsTitleTilesAndAppsAndClosesBackToLoading()
        {
            Start();
            OpenPromotion();
            Assert.Equal("More games", GameObject.Find("PushView/title").GetComponent<Text>().text);
            // The two big tiles show the first two apps; the first list row's second slot shows
            // Puzzle Farm's icon, name and description.
            Assert.Same(Cache.GetTextureFrame(Icons + "colourtrain.png"), GameObject.Find("big0").GetComponent<Image>().sprite.texture);
            Assert.Same(Cache.GetTextureFrame(Icons + "puzzlefarm.png"), GameObject.Find("big1").GetComponent<Image>().sprite.texture);
            Transform slot = GameObject.Find("list/item(Clone)/slot1").transform;
            Assert.Same(Cache.GetTextureFrame(Icons + "puzzlefarm.png"), slot.GetChild(0).GetComponent<Image>().sprite.texture);
            Assert.Equal("Puzzle Farm", slot.GetChild(1).GetComponent<Text>().text);
            Assert.Equal("Fit the farm animals into their pens.", slot.GetChild(2).GetComponent<Text>().text);
            // Closing through the view's message returns to Loading after one frame, which logs a
            // second Loading scene line.
            GameObject.Find("PushView").SendMessage("onCloseButton");
            Host.Frame();
            Assert.Equal("Loading", Application.loadedLevelName);
            Assert.Equal(new[] { "scene: Loading", "scene: Baby2Push", "scene: Loading" }, Lines("scene:"));
        }

        [Fact]
        public void StoreLinkOpensTheMarketOnAndroidOnlyFromRowsAndTiles()
        {
            Start();
            OpenPromotion();
            // Off Android, a row's get button writes no "android:" line.
            GameObject.Find("list/item(Clone)/slot0").SendMessage("onClickGetButton");
            Assert.Empty(Lines("android:"));
            // The platform is read at click time, so switching the variable mid-test is enough; a
            // row slot and a big tile then each start one market activity for their own app.
            Env("UNITY_PLATFORM", "Android");
            GameObject.Find("list/item(Clone)/slot0").SendMessage("onClickGetButton");
            GameObject.Find("big1").SendMessage("onClickGetButton");
            string[] starts = Lines("android:").Where(l => l.Contains("startActivity")).ToArray();
            Assert.Equal(2, starts.Length);
            Assert.Contains("market://details?id=com.example.colourtrain", starts[0]);
            Assert.Contains("market://details?id=com.example.puzzlefarm", starts[1]);
        }

        [Fact]
        public void FirstActiveListIsActivatedOnceAProcess()
        {
            Start();
            // The first launch shows the more-games root; a second Start in the same process, with
            // the static flag left consumed, does not bring it back.
            Assert.NotNull(GameObject.Find("MoreGame"));
            Start(sameProcess: true);
            Host.Wait(0.5f);
            Assert.Null(GameObject.Find("MoreGame"));
        }

        private static string[][] Rows()
        {
            Transform list = GameObject.Find("PushView/list").transform;
            // A row that carries a PushListItem holds one app and is its own slot (portrait); any
            // other row holds two slots as children 0 and 1 (landscape).
            return Enumerable.Range(0, list.childCount).Select(r => list.GetChild(r)).Select(row => row.GetComponent<PushListItem>() != null
                ? new[] { Label(row) } : new[] { Label(row.GetChild(0)), Label(row.GetChild(1)) }).ToArray();
        }

        private static string Label(Transform slot)
        {
            // Child 1 of a slot is its name text; a slot with no app has it inactive, so Label
            // gives null.
            Transform name = slot.GetChild(1);
            return name.gameObject.activeSelf ? name.GetComponent<Text>().text : null;
        }

        [Fact]
        public void RowsHoldTwoAppsInLandscapeAndOneInPortraitAndTheListGrows114ARow()
        {
            Start();
            OpenPromotion();
            Host.Wait(0.2f);
            // Landscape: five apps fill three rows with the last slot empty, and the list is 3 ×
            // 114 = 342 high.
            Assert.Equal(new[] { new[] { "Colour Train", "Puzzle Farm" }, new[] { "Sea Sounds", "Shape Garden" }, new[] { "Cloud Counting", null } }, Rows());
            Assert.Equal(342, ((RectTransform)GameObject.Find("PushView/list").transform).sizeDelta.y);

            Start();
            // Clearing the private orientation field on the registered Baby2Push before opening
            // gives one app a row: five rows, 5 × 114 = 570 high.
            Host.Set(Proxy.getProxy<Baby2Push>("push-push"), "landscapeOrportrait", false);
            OpenPromotion();
            Host.Wait(0.2f);
            Assert.Equal(new[] { "Colour Train", "Puzzle Farm", "Sea Sounds", "Shape Garden", "Cloud Counting" }, Rows().Select(r => r.Single()));
            Assert.Equal(570, ((RectTransform)GameObject.Find("PushView/list").transform).sizeDelta.y);
        }

        [Fact]
        public void WithTheServerAwayOrNotAnsweringJsonTheSavedListAndIconsFromDiskAreUsed()
        {
            // The first start fills the data folder that both failures below fall back on.
            Start();
            Host.Wait(0.5f);
            // The list's address answers with an icon, which is not JSON; then the server goes away.
            Action[] failures = {
                () => Env("UNITY_URL_MAP", "https://api.promo.example/promotion/v0/moregame=http://127.0.0.1:" + port + "/icons/colourtrain.png"),
                () => server.Stop(),
            };
            // Each failure is applied on top of the one before it: the list address is first
            // remapped to an icon, then the server stops as well.
            foreach (Action failure in failures)
            {
                failure();
                Start();
                output.GetStringBuilder().Clear();
                Host.Wait(0.5f);
                // The loader logs exactly one failure line, downloads nothing, and still completes
                // the cache from the saved JSON and icons.
                Assert.Single(Lines("WEB读取mainframe失败"));
                Assert.Empty(Lines("download:"));
                Assert.True(Cache.IsCacheComplete());
                Assert.Same(Cache.GetTextureFrame(Icons + "colourtrain.png"), MoreGames.GetComponent<SpriteRenderer>().sprite.texture);
                Assert.Equal(64, MoreGames.GetComponent<SpriteRenderer>().sprite.texture.width);
            }

            // A saved list with no apps: the button shows its own sprite.
            File.WriteAllText(Path.Combine(data, "image", "WebMainFrame.json"),
                "{\"recommendedApps\":{\"apps\":[]},\"editorApps\":{\"apps\":[]},\"interstitialApps\":{\"apps\":[]}}");
            // Five seconds is past the 4 to 4.5 s point at which the icon changes, so with no apps
            // the button keeps its own "moregame" sprite throughout.
            Start();
            Host.Wait(5);
            Assert.Equal("moregame", MoreGames.GetComponent<SpriteRenderer>().sprite.name);
        }

        /// <summary>Whether the more-games button shows in Loading, in Shape (by the start button), back in Loading.</summary>
        private static bool[] ToShapeAndBack()
        {
            // The 0.5 s wait lets the cache finish before the button is checked in Loading.
            Host.Wait(0.5f);
            bool loading = MoreGames != null;
            // Ends the loading animation so the centre click reaches the start button; 1.1 s later
            // Shape must be loaded.
            GameObject.Find("start").SendMessage("AnimFuncLoadingStop");
            Host.MouseDown(512, 384);
            Host.MouseUp(512, 384);
            Host.Wait(1.1f);
            Assert.Equal("Shape", Application.loadedLevelName);
            bool shape = MoreGames != null;
            // The back button opens the pause panel, whose small back button returns to Loading.
            GameObject.Find("backbutton/button").SendMessage("OnClick");
            GameObject.Find("pausepanel/smallback/button").SendMessage("OnClick");
            Host.Wait(0.1f);
            Assert.Equal("Loading", Application.loadedLevelName);
            return new[] { loading, shape, MoreGames != null };
        }

        [Fact]
        public void MoreGamesButtonWaitsForTheCacheAndShowsOnlyInTheListedScenes()
        {
            // With LANG set to German the cache never completes, and the button stays hidden in
            // all three places.
            Env("LANG", "de_DE.UTF-8");
            Start();
            Assert.Equal(new[] { false, false, false }, ToShapeAndBack());
            Assert.False(Cache.IsCacheComplete());
            Env("LANG", "en_US.UTF-8");
            // With English it shows in Loading each time but never in Shape.
            Start();
            Assert.Equal(new[] { true, false, true }, ToShapeAndBack());
        }

        [Fact]
        public void MaskHidesTheMoreGamesRootWhileThePromotionScreenShowsAndRestoresIt()
        {
            Start();
            OpenPromotion();
            Assert.Equal("Baby2Push", Application.loadedLevelName);
            // While the promotion screen shows, the more-games root stays hidden, still after a
            // second.
            Assert.Null(GameObject.Find("MoreGame"));
            Host.Wait(1);
            Assert.Null(GameObject.Find("MoreGame"));
            PushMask mask = GameObject.Find("PushMask").GetComponent<PushMask>();
            // Disabling the mask makes the root findable again.
            mask.enabled = false;
            GameObject root = GameObject.Find("MoreGame");
            // A root deactivated by the test stays inactive through an enable and a disable of the
            // mask.
            root.SetActive(false);
            mask.enabled = true;
            mask.enabled = false;
            Assert.False(root.activeSelf);
            root.SetActive(true);
            GameObject.Find("PushView").SendMessage("onCloseButton");
            Host.Frame();
            // After closing back to Loading the button is present again.
            Assert.NotNull(MoreGames);
        }
    }
}

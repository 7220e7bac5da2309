/*
 * Tests the game's toolkit one piece at a time: timed FadeEvents and easings, sound channels and
 * background music, touch buttons, touch modes and drags, game pause and resume events, the Proxy
 * registry, Singleton, effects, small behaviours, the language code and a platform check. Each
 * test starts from a reset Host, a 1024x768 screen and the running touch mode, with output
 * captured for checks. Scene builds a one-camera scene where screen pixels map to world units, and
 * Touchable places a 100×100 collider with a given component for clicks. Test parallelisation is
 * turned off for the whole assembly, because Host, touch modes, sounds and environment variables
 * are static and shared between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shape.Tests
{
    /// <summary>The game's toolkit, each piece on a small scene of its own.</summary>
    public class ToolkitTests
    {
        /// <summary>
        /// Captures host output for tests that check "sound:" or platform log lines.
        /// </summary>
        private readonly StringWriter output = new StringWriter();

        public ToolkitTests()
        {
            Host.Reset();
            Host.Output = output;
            Screen.width = 1024;
            Screen.height = 768;
            // The running mode lets touches reach objects in their default state; the touch-mode
            // test changes it.
            SCTouchBaseRoot.SetRunningMode();
        }

        /// <summary>Loads a scene of a camera (orthographic size 384 at z -100) and what build adds.</summary>
        internal static void Scene(Action build)
        {
            // The camera is built first, so whatever build adds finds a main camera; the scene is
            // registered under "test" and begun at once.
            Host.AddScene("test", () =>
            {
                GameObject camera = new GameObject("camera") { tag = "MainCamera" };
                camera.transform.position = new Vector3(0, 0, -100);
                // An orthographic size of 384 on a 768-pixel-high screen gives one world unit per
                // pixel, with the world origin at screen (512, 384).
                camera.AddComponent<Camera>().orthographicSize = 384;
                build();
            });
            Host.Begin("test");
        }

        internal static GameObject Touchable<T>(string name, float x, float y) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.position = new Vector3(x, y, 0);
            // A 100×100 box means clicks within 50 pixels of the object's centre hit it.
            go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 20);
            go.AddComponent<T>();
            return go;
        }

        [Fact]
        public void ScheduleOnceCompletesOnceAfterItsTime()
        {
            int completed = 0;
            // The callback must not fire at 0.48 s, must fire by 0.52 s, and must not fire again a
            // second later.
            FadeEvent.ScheduleOnce(0.5f, () => completed++);
            Host.Wait(0.48f);
            Assert.Equal(0, completed);
            Host.Wait(0.04f);
            Assert.Equal(1, completed);
            Host.Wait(1);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void FadeEventReportsProgressEachFrameAndMoveToArrives()
        {
            List<float> progress = new List<float>();
            // A 0.0625 s event reports progress 0.25, 0.5, 0.75 and 1, one value a frame, then
            // stops.
            new FadeEvent(0.0625f, p => progress.Add(p), null).Start();
            GameObject go = new GameObject("mover");
            bool arrived = false;
            new FadeEvent.MoveTo(go.transform, 1, new Vector3(100, 0, 0)).onComplete(() => arrived = true).Start();
            Host.Wait(0.5f);
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, progress);
            // Halfway through its 1 s MoveTo the object is near x = 50, so the motion is close to
            // linear; by 1.02 s it has arrived at 100 and completed.
            Assert.InRange(go.transform.position.x, 49, 51);
            Host.Wait(0.52f);
            Assert.True(arrived);
            Assert.Equal(100, go.transform.position.x, 3);
        }

        [Fact]
        public void AFadeEventsCompletionMayRestartItAndStartAnother()
        {
            List<string> done = new List<string>();
            FadeEvent loop = null;
            // The completion callback restarts the same event once, on its first completion only,
            // so it runs twice in all.
            loop = new FadeEvent(0.25f, null, () => { done.Add("loop"); if (done.Count == 1) loop.Start(); });
            loop.Start();
            // A ScheduleOnce started from inside another's completion must still run; at 0.52 s it
            // lands after the loop's second completion.
            FadeEvent.ScheduleOnce(0.25f, () => FadeEvent.ScheduleOnce(0.25f, () => done.Add("chained")));
            Host.Wait(0.27f);
            Assert.Equal(new[] { "loop" }, done);
            Host.Wait(0.25f);
            Assert.Equal(new[] { "loop", "loop", "chained" }, done);
        }

        public static IEnumerable<object[]> Easings()
        {
            // Finds every concrete nested type of Fade that implements IEaseUpdate; each becomes
            // one theory case, by name.
            return typeof(Fade).GetNestedTypes().Where(t => typeof(Fade.IEaseUpdate).IsAssignableFrom(t) && !t.IsInterface).Select(t => new object[] { t.Name });
        }

        [Theory]
        [MemberData(nameof(Easings))]
        public void EachEasingStartsAtZeroAndEndsAtOne(string name)
        {
            // Activator needs a public parameterless constructor on each easing; update must give
            // 0 at 0 and 1 at 1, to three decimal places.
            Fade.IEaseUpdate ease = (Fade.IEaseUpdate)Activator.CreateInstance(typeof(Fade).GetNestedType(name));
            Assert.Equal(0, ease.update(0), 3);
            Assert.Equal(1, ease.update(1), 3);
        }

        [Fact]
        public void SoundPlaysFromResourcesUnderTheGamesPath()
        {
            SP_Sound.onInitstance();
            Host.AddClip("Shape/hezi_dakai", 1);
            // The named helper plays the "Shape/hezi_dakai" clip registered with the host, which
            // the host logs as "sound: hezi_dakai".
            SP_Sound.hezi_dakai();
            Assert.Contains("sound: hezi_dakai", output.ToString());
        }

        [Fact]
        public void ChannelsStopPauseAndResumeAndStayInBounds()
        {
            SCSound.defaultPath = "Shape/";
            Host.AddClip("Shape/chuansongdai", 2);
            SP_Sound.chuansongdai();
            // The playing channel is the first host object whose AudioSource has a clip.
            AudioSource channel = Host.Objects.Select(g => g.audio).First(a => a != null && a.clip != null);
            Assert.True(channel.isPlaying);
            // Pausing channel 1 stops this clip, and ResumeAll starts it again.
            SCSound.Single.Pause(1);
            Assert.False(channel.isPlaying);
            SCSound.Single.ResumeAll();
            Assert.True(channel.isPlaying);
            SP_Sound.StopChuansongdai();
            Assert.False(channel.isPlaying);

            // Out of range: channel 15 for control, ignored for play.
            SCSound.SetChannelVolume(-1, 0.25f);
            Assert.Equal(0.25f, SCSound.GetChannelVolume(15));
            output.GetStringBuilder().Clear();
            // Channel 16 is out of range for play, so nothing plays and no "sound:" line is
            // written.
            SCSound.Single.Play("chuansongdai", 16);
            Assert.DoesNotContain("sound:", output.ToString());
        }

        [Fact]
        public void BackgroundMusicFadesOutThenInWithTheNewClip()
        {
            Host.AddClip("Shape/BGM_04", 30);
            SP_Sound.onInitstance();
            SCSound music = SCSound.getSingleton();
            music.SetBackgroundMusicVolume(1);
            SP_Sound.BGM_04();
            // Changing music first fades the old volume down: at 0.26 s it is about 0.5 and the
            // new clip has not started.
            Host.Wait(0.26f);
            Assert.InRange(music.GetBackgroundMusicVolume(), 0.45f, 0.55f);
            Assert.DoesNotContain("sound: BGM_04", output.ToString());
            // By 0.54 s the new clip is playing; after a further 0.6 s the volume is back at 1.
            Host.Wait(0.28f);
            Assert.Contains("sound: BGM_04", output.ToString());
            Assert.True(music.IsBackgroundMusicPlaying());
            Host.Wait(0.6f);
            Assert.Equal(1, music.GetBackgroundMusicVolume(), 3);
            music.PauseBackgroundMusic();
            Assert.False(music.IsBackgroundMusicPlaying());
            music.ResumeBackgroundMusic();
            Assert.True(music.IsBackgroundMusicPlaying());
            music.StopBackgroundMusic();
            Assert.False(music.IsBackgroundMusicPlaying());
        }

        private class CountingButton : SCTouchButton
        {
            /// <summary>
            /// Counts OnClick calls so tests can see how many presses became clicks.
            /// </summary>
            public int clicks;
            public override void OnClick() { clicks++; }
        }

        [Fact]
        public void ButtonShowsItsPressedSpriteAndClicksOnceIn016Seconds()
        {
            Sprite up = Sprite.Create(new Texture2D(10, 10), new Rect(0, 0, 10, 10), new Vector2(0.5f, 0.5f));
            Sprite pressed = Sprite.Create(new Texture2D(10, 10), new Rect(0, 0, 10, 10), new Vector2(0.5f, 0.5f));
            GameObject go = null;
            Scene(() =>
            {
                go = Touchable<CountingButton>("button", 0, 0);
                go.AddComponent<SpriteRenderer>().sprite = up;
                go.GetComponent<CountingButton>().desSprite = pressed;
            });
            CountingButton button = go.GetComponent<CountingButton>();
            // The scene runs for 0.2 s before the first press.
            Host.Wait(0.2f);
            Host.MouseDown(512, 384);
            // While pressed the renderer shows desSprite; on release it shows the original sprite
            // again.
            Assert.Same(pressed, go.GetComponent<SpriteRenderer>().sprite);
            Host.MouseUp(512, 384);
            Assert.Same(up, go.GetComponent<SpriteRenderer>().sprite);
            // A second click at once is ignored; after 0.2 s, which is more than the 0.16 s in the
            // test name, a click counts again.
            Host.MouseDown(512, 384);
            Host.MouseUp(512, 384);
            Assert.Equal(1, button.clicks);
            Host.Wait(0.2f);
            Host.MouseDown(512, 384);
            Host.MouseUp(512, 384);
            Assert.Equal(2, button.clicks);
            Host.Wait(0.2f);
            // A single tap counts as a click as well and leaves the up sprite showing.
            Host.Tap(512, 384);
            Assert.Equal(3, button.clicks);
            Assert.Same(up, go.GetComponent<SpriteRenderer>().sprite);
        }

        [Fact]
        public void TouchReachesAnObjectOnlyWhereItsStateAndTheModeShareABit()
        {
            GameObject go = null;
            Scene(() => go = Touchable<CountingButton>("button", 0, 0));
            CountingButton button = go.GetComponent<CountingButton>();
            Host.Wait(0.2f);
            // In pause mode a button in its default state is not reached.
            SCTouchBaseRoot.SetPauseMode();
            Host.MouseDown(512, 384);
            Host.MouseUp(512, 384);
            Assert.Equal(0, button.clicks);
            // After SetStateAlling the button is reached in pause mode; in nothing mode it is not
            // reached even then.
            button.SetStateAlling();
            Host.MouseDown(512, 384);
            Host.MouseUp(512, 384);
            Assert.Equal(1, button.clicks);
            SCTouchBaseRoot.SetNothingMode();
            Host.Wait(0.2f);
            Host.MouseDown(512, 384);
            Host.MouseUp(512, 384);
            Assert.Equal(1, button.clicks);
        }

        private class Dragged : SCTouchBase
        {
            /// <summary>
            /// Set before the first frame, so Start can call ClearDragOutState, which allows
            /// drag-out.
            /// </summary>
            public bool dragOutOn;
            public List<string> calls = new List<string>();
            void Start() { if (dragOutOn) ClearDragOutState(); }
            public override bool OnTouchDown(Vector3 T) { calls.Add("down"); return true; }
            public override bool OnTouchMove(Vector3 T) { calls.Add("move"); return true; }
            public override bool OnDragOut() { calls.Add("out"); return true; }
            public override bool OnTouchUp(Vector3 T) { calls.Add("up"); return true; }
            public override void OnTouchOver(Vector3 T) { calls.Add("over"); }
            /// <summary>
            /// Exposes the protected ClearNotOutScreen, which sets the area OnPostTouchOver keeps
            /// the object in.
            /// </summary>
            public void Confine(Rect area) { ClearNotOutScreen(area); }
        }

        [Fact]
        public void TouchGoesDownMoveUpAndDragsOutOnlyAfterClearDragOutState()
        {
            GameObject plain = null, dragOut = null;
            Scene(() =>
            {
                plain = Touchable<Dragged>("plain", -200, 0);
                dragOut = Touchable<Dragged>("dragOut", 200, 0);
                dragOut.GetComponent<Dragged>().dragOutOn = true;
            });
            // One frame lets each Start run, so dragOut has drag-out enabled before the touches.
            Host.Frame();
            foreach (GameObject go in new[] { plain, dragOut })
            {
                // With one world unit per pixel, object x = -200 is screen x 312 and object x =
                // 200 is screen x 712.
                float x = 512 + go.transform.position.x;
                Host.MouseDown(x, 384);
                Host.MouseMove(x + 10, 384);
                // A move of 10 pixels stays inside the box; a move of 300 leaves it.
                Host.MouseMove(x + 300, 384);
                Host.MouseUp(x, 384);
            }
            // Without drag-out every move is passed on and the release gives "up"; with drag-out,
            // leaving the box ends the touch with "out" and no "up".
            Assert.Equal(new[] { "down", "move", "move", "up" }, plain.GetComponent<Dragged>().calls);
            Assert.Equal(new[] { "down", "move", "out" }, dragOut.GetComponent<Dragged>().calls);

            // Released away from the object: OnTouchOver, and OnPostTouchOver keeps it on screen.
            Dragged d = plain.GetComponent<Dragged>();
            d.calls.Clear();
            // Pressed on the object at 312 and released at 900, off it: that gives "over" in place
            // of "up".
            Host.MouseDown(312, 384);
            Host.MouseUp(900, 384);
            Assert.Equal(new[] { "down", "over" }, d.calls);
            plain.transform.position = new Vector3(2000, -2000, 0);
            d.OnPostTouchOver(Vector3.zero);
            // From (2000, -2000) the object is pulled back on screen to x = 374 × 4/3 − 10 ≈
            // 488.67 and y = −374.
            Assert.Equal(374 * 4 / 3f - 10, plain.transform.position.x, 3);
            Assert.Equal(-374, plain.transform.position.y, 3);
            // With a confining area from (-100, -50) to (100, 50), the same call clamps the object
            // to the area's corner at (100, −50).
            d.Confine(new Rect(-100, -50, 200, 100));
            d.OnPostTouchOver(Vector3.zero);
            Assert.Equal(new Vector3(100, -50, 0), plain.transform.position);
        }

        private class Game : SCGameBase
        {
            public int paused, resumed;
            /// <summary>
            /// These wrappers expose the protected registration and pause and resume calls of
            /// SCGameBase to the test.
            /// </summary>
            public void Register(MonoBehaviour b) { AddGameStateEvent(b); }
            public void Pause() { SetGamePause(); }
            public void Resume() { SetGameResume(); }
            public static GameObject Make(string name) { return getInstance(name); }
            void OnGamePauseEvent() { paused++; }
            void OnGameResumeEvent() { resumed++; }
        }

        [Fact]
        public void PauseAndResumeReachEachRegisteredBehaviourOnce()
        {
            Game a = new GameObject("a").AddComponent<Game>(), b = new GameObject("b").AddComponent<Game>();
            a.Register(a);
            a.Register(b);
            // A second pause is ignored, so each registered behaviour sees exactly one pause
            // event.
            a.Pause();
            a.Pause();
            Assert.Equal(new[] { 1, 1 }, new[] { a.paused, b.paused });
            // Resume called on b also reaches a, so registrations made through a serve b's calls
            // too; the repeat is ignored as well.
            b.Resume();
            b.Resume();
            Assert.Equal(new[] { 1, 1 }, new[] { a.resumed, b.resumed });
        }

        [Fact]
        public void GetInstanceClonesAPrefabFromResources()
        {
            Host.AddPrefab("Prefabs/Thing", () => new GameObject("Thing"));
            // The prefab registered at the resource path is cloned, named "Thing(Clone)", and the
            // copy is in the host's object list.
            GameObject copy = Game.Make("Prefabs/Thing");
            Assert.Equal("Thing(Clone)", copy.name);
            Assert.Contains(copy, Host.Objects);
        }

        [Fact]
        public void ProxyAddsReplacesGetsRemovesAndClears()
        {
            Proxy.addProxy("k", "one");
            // Adding under an existing key replaces the value; reading it as another type throws
            // InvalidCastException.
            Proxy.addProxy("k", "two");
            Assert.Equal("two", Proxy.getProxy<string>("k"));
            Assert.Throws<InvalidCastException>(() => Proxy.getProxy<List<int>>("k"));
            Proxy.removeProxy("k");
            Assert.Null(Proxy.getProxy<string>("k"));
            Proxy.addProxy("k", "three");
            // clearProxy removes every key, including ones added after an earlier removeProxy.
            Proxy.clearProxy();
            Assert.Null(Proxy.getProxy<string>("k"));
        }

        [Fact]
        public void SingletonHoldsTheAwakenedInstanceUntilItIsDestroyed()
        {
            GameObject go = new GameObject("score");
            SP_Score score = go.AddComponent<SP_Score>();
            // Single refers to the component as soon as it is added.
            Assert.Same(score, Singleton<SP_Score>.Single);
            UnityEngine.Object.Destroy(go);
            // Destroy takes effect only at the end of the frame, so Single is null only after
            // Host.Frame.
            Host.Frame();
            Assert.Null(Singleton<SP_Score>.Single);
        }

        [Fact]
        public void StarEffectAppearsAtItsDepthAndGoesAfterFiveSeconds()
        {
            Host.AddPrefab("Prefabs/Star", () => new GameObject("Star"));
            Host.AddPrefab("Prefabs/ScreenStar", () => new GameObject("ScreenStar"));
            Scene(() => { });
            OtherEffect.getSingle.PlayStarEffect(new Vector3(10, 20, 0));
            OtherEffect.getSingle.PlayScreenEffect();
            GameObject star = GameObject.Find("Star(Clone)");
            // Both effects are placed at z = −8.8; the star keeps the x and y it was given.
            Assert.Equal(new Vector3(10, 20, -8.8f), star.transform.position);
            Assert.Equal(-8.8f, GameObject.Find("ScreenStar(Clone)").transform.position.z);
            Host.Wait(4.9f);
            // Unity's bool conversion reports a destroyed object as false, so the star is gone
            // between 4.9 s and 5.1 s.
            Assert.True(star);
            Host.Wait(0.2f);
            Assert.False(star);
        }

        [Fact]
        public void StoveFollowsTheAspectAndMoveUpAndDownBobsBetweenItsBounds()
        {
            GameObject stove = null, bob = null;
            // A wider screen, 1366 pixels, must move the stove to x ≈ −696 to follow the aspect.
            Screen.width = 1366;
            Scene(() =>
            {
                stove = new GameObject("stove");
                stove.AddComponent<SP_Stove>();
                bob = new GameObject("bob");
                MoveUpAndDown m = bob.AddComponent<MoveUpAndDown>();
                // The bob moves at speed 10 (the sign is negative), with bounds of 5 either side
                // of its start.
                m.speed = -10;
                m.maxtTopDistance = 5;
                m.maxBottomDistance = 5;
            });
            List<float> ys = new List<float>();
            for (int i = 0; i < 300; i++) { Host.Frame(); ys.Add(bob.transform.localPosition.y); }
            Assert.Equal(-696, stove.transform.position.x, 0);
            // Across 300 frames the bob reaches both bounds and may overshoot by up to 0.21, one
            // frame's step, before turning.
            Assert.InRange(ys.Max(), 5, 5.21f);
            Assert.InRange(ys.Min(), -5.21f, -5);
        }

        [Fact]
        public void LanguageCodesFollowTheMachinesLanguage()
        {
            string lang = Environment.GetEnvironmentVariable("LANG");
            try
            {
                string[] codes = new[] { "fi_FI.UTF-8", "de_DE.UTF-8", "zh_CN.UTF-8", "C.UTF-8" }.Select(l =>
                {
                    Environment.SetEnvironmentVariable("LANG", l);
                    return UtilInfo.GetLanguage();
                }).ToArray();
                // The code is the part of LANG before the underscore; "C.UTF-8" gives "en".
                Assert.Equal(new[] { "fi", "de", "zh", "en" }, codes);
            }
            finally { Environment.SetEnvironmentVariable("LANG", lang); }
        }

        [Fact]
        public void ZenrenoIsNotInstalledOffAndOnAndroid()
        {
            // Off Android the check gives false without writing any output.
            Assert.False(ZenrenoUtils.isInstallationZenreno());
            Assert.Equal("", output.ToString());
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            // On Android it still gives false but logs a line naming the method; the platform
            // variable is removed again in finally.
            try { Assert.False(ZenrenoUtils.isInstallationZenreno()); }
            finally { Environment.SetEnvironmentVariable("UNITY_PLATFORM", null); }
            Assert.Contains("isInstallationZenreno", output.ToString());
        }
    }
}

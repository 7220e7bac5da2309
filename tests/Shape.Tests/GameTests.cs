/*
 * Plays the title scene and the game scene through Host: each test calls Play to reset Host and
 * register the scenes, then drives frames, waits and mouse events and checks objects, labels,
 * positions and the lines written to a shared StringWriter. Helpers find things by path or tag:
 * the four plates, the foods tagged "shape", a food's type from the last digit of its name, and
 * the plate or bin where it belongs. Clear and Enter chain into whole levels, so the timing in
 * Enter and Clear has to match the game's. SP_Director's private fields are read or set by
 * reflection, and environment variables are set around Play and restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Shape.Tests
{
    /// <summary>The title screen and the game, played through the example's scenes.</summary>
    public class GameTests
    {
        /// <summary>
        /// Play clears this buffer, so counts see only lines written since the last Play; a test
        /// that calls Host.Begin directly keeps adding to it.
        /// </summary>
        private readonly StringWriter output = new StringWriter();

        public GameTests()
        {
            // At 1024 by 768, Job02 expects the home button at (-512 + 65, 384 - 65), that is, 65
            // units in from the top-left corner.
            Screen.width = 1024;
            Screen.height = 768;
            SCTouchBaseRoot.SetRunningMode();
        }

        private string Out => output.ToString();
        /// <summary>
        /// Compares whole trimmed lines, so "sound: x" does not count a line "sound: x_01";
        /// prefixes are checked with Contains.
        /// </summary>
        private int Count(string line) => Out.Split('\n').Count(l => l.Trim() == line);
        private static GameObject Go(string path) => GameObject.Find(path);
        private static string Label(string name) => Go("labels/" + name).GetComponent<UILabel>().text;
        private static SP_Box Box(string name) => Go(name).GetComponent<SP_Box>();
        private static SP_Box[] Plates() => new[] { "box0", "box1", "box2", "box3" }.Select(Box).ToArray();
        /// <summary>
        /// A plate counts as risen when its boxTYPE is zero or more; the others stay at y -650
        /// while risen ones sit at y 150.
        /// </summary>
        private static SP_Box[] Risen() => Plates().Where(b => b.boxTYPE >= 0).ToArray();
        private static GameObject[] Foods() => GameObject.FindGameObjectsWithTag("shape");
        /// <summary>
        /// Reads only the last character as a digit: a name ending in "7" gives 7. A name ending in
        /// a non-digit gives a number outside 0 to 9.
        /// </summary>
        private static int Type(GameObject food) => food.name[food.name.Length - 1] - '0';
        /// <summary>
        /// A food whose type has no risen plate goes to the bin, which the game scores as a right
        /// drop (Job05), while a food that has a plate is an error in the bin.
        /// </summary>
        private static Vector3 Home(GameObject food) => (Risen().FirstOrDefault(b => b.boxTYPE == Type(food)) ?? Box("bin")).transform.position;
        /// <summary>
        /// Takes the first source that has a clip with that name, so First throws if no such source
        /// exists yet.
        /// </summary>
        private static AudioSource Belt() => Host.Objects.Select(g => g.audio).First(a => a != null && a.clip != null && a.clip.name == "chuansongdai");

        /// <summary>SP_Director's private state, read or set as test setup.</summary>
        private static FieldInfo Director(string field) => typeof(SP_Director).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);

        private void Play(string scene)
        {
            // Host is reset and the scenes are registered before Begin, so no objects, output or
            // scene list carry over from an earlier test.
            Host.Reset();
            output.GetStringBuilder().Clear();
            Host.Output = output;
            Example.Scenes.Register();
            Host.Begin(scene);
        }

        private static void Click(Vector3 world)
        {
            Vector3 p = Host.ToScreen(world);
            Host.MouseDown(p.x, p.y);
            Host.MouseUp(p.x, p.y);
        }

        /// <summary>Presses a food below its middle (a mouse on it sits above), drags it to a world point, releases.</summary>
        private static void Drag(GameObject food, Vector3 to)
        {
            // The press point is 25 units below the food's centre, and the target is taken at its
            // position when the drag starts.
            Vector3 p = Host.ToScreen(food.transform.position - new Vector3(0, 25, 0)), q = Host.ToScreen(to);
            Host.MouseDown(p.x, p.y);
            Host.MouseMove(q.x, q.y);
            Host.MouseUp(q.x, q.y);
        }

        /// <summary>The conveyor has come in and the plates have risen.</summary>
        private static void Enter() => Host.Wait(5.6f);

        /// <summary>Each food onto the plate of its type or the bin; then the next level begins.</summary>
        private static void Clear()
        {
            // The list is taken once, and Home is worked out for each food as it is dragged, so
            // the bin or plate reflects the state at that moment.
            foreach (GameObject food in Foods()) Drag(food, Home(food));
            Assert.Empty(Foods());
            // The 1.1 second wait lets the next level begin before the caller's Enter; on the
            // tenth level it leaves time for the score panel.
            Host.Wait(1.1f);
        }

        /// <summary>Frames until done (a minute at most), clicking away each mouse if shoo.</summary>
        private static void Until(Func<bool> done, bool shoo = true)
        {
            // 64 * 60 = 3840 iterations; a click on a mouse takes the place of a frame, so mouse
            // clicks use up the same budget.
            for (int i = 0; i < 64 * 60 && !done(); i++)
            {
                GameObject mouse = shoo ? Go("sp_mouse(Clone)") : null;
                if (mouse) Click(mouse.transform.position);
                else Host.Frame();
            }
            // Fails the test if done is still false after the budget, rather than carrying on in a
            // wrong state.
            Assert.True(done());
        }

        [Fact]
        public void Job01_StartOpensAfterTheIntroShrinksAndLoadsTheGame()
        {
            Play("Loading");
            Host.Wait(0.2f);
            GameObject start = Go("start");
            // The three animation events are sent by hand, and each one must play its sound
            // exactly once.
            foreach (string e in new[] { "AnimTextEnd", "AnimQuanJump", "AnimShowBeginButton" }) start.SendMessage(e);
            Assert.All(new[] { "title_wenzi", "title_tiantianquan", "title_kaishianniu" }, c => Assert.Equal(1, Count("sound: " + c)));

            // This click, the one with the quit panel up and the one with Ad/UIRoot/PanelAd
            // present must not play the press sound or load Shape, as checked after the wait.
            Click(Vector3.zero);
            start.SendMessage("AnimFuncLoadingStop");
            GameObject quit = new GameObject("shownQuitPanel");
            quit.AddComponent<VQuitPanelScript>();
            Click(Vector3.zero);
            quit.SetActive(false);
            GameObject ad = new GameObject("Ad"), root = new GameObject("UIRoot");
            root.transform.SetParent(ad.transform, false);
            new GameObject("PanelAd").transform.SetParent(root.transform, false);
            Click(Vector3.zero);
            ad.SetActive(false);
            Host.Wait(1.2f);
            Assert.DoesNotContain("button_kaishi_dianji", Out);
            Assert.DoesNotContain("scene: Shape", Out);

            // Only this click, with nothing else in the way, presses the button.
            Click(Vector3.zero);
            Assert.Equal(1, Count("sound: button_kaishi_dianji"));
            Host.Wait(0.9f);
            // After 0.9 seconds the button has shrunk to zero, yet Shape is still not loaded;
            // another 0.15 seconds loads it, so the load follows the shrink.
            Assert.Equal(0, Go("start/button").transform.localScale.x, 3);
            Assert.DoesNotContain("scene: Shape", Out);
            Host.Wait(0.15f);
            Assert.Equal("Shape", Application.loadedLevelName);
        }

        [Fact]
        public void Job02_HomeButtonSitsTopLeftAndQuitsButIsHiddenOnIOS()
        {
            Play("Loading");
            Host.Wait(0.2f);
            Vector3 home = Go("home").transform.position;
            Assert.Equal(new Vector3(-512 + 65, 384 - 65, 0), home);
            Click(home);
            Assert.Equal(1, Count("quit"));

            // The old value is kept and restored in finally, so the iOS setting cannot reach later
            // tests even when an assert fails.
            string platform = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
            try
            {
                Play("Loading");
                Host.Frame();
                Assert.Null(Go("home"));
            }
            finally { Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform); }
        }

        [Fact]
        public void Job03_ALevelBringsTheConveyorThenThePlatesThenTheCountdown()
        {
            Play("Shape");
            Host.Frame();
            Assert.Equal("01", Label("level"));
            Assert.Equal("45", Label("time"));
            AudioSource belt = Belt();
            Assert.True(belt.isPlaying);
            GameObject[] foods = Foods();
            Assert.Equal(6, foods.Length);
            // Every food sits under its own grandparent tagged "cpoint": six foods, six distinct
            // points.
            Assert.Equal(6, foods.Select(f => f.transform.parent.parent).Where(p => p.tag == "cpoint").Distinct().Count());

            Host.Wait(2.5f);
            Assert.InRange(Go("song").transform.position.x, -620, -580);
            // A drag while the conveyor is still moving is ignored: there is no press sound, and
            // the food stays at local zero.
            Drag(foods[0], Vector3.zero);
            Assert.DoesNotContain("daoju_dianji", Out);
            Assert.Equal(Vector3.zero, foods[0].transform.localPosition);
            Assert.DoesNotContain("hezi_tanchu", Out);

            Host.Wait(2.6f);
            Assert.Equal(0, Go("song").transform.position.x, 3);
            Assert.False(belt.isPlaying);
            Host.Wait(0.5f);
            Assert.Equal(2, Count("sound: hezi_tanchu"));
            Assert.Equal(2, Risen().Length);
            // Exactly two plates are risen at y 150 and the other two stay at -650; the timer
            // still reads 45 until the plates are up, and 44 a second later.
            Assert.All(Plates(), b => Assert.Equal(b.boxTYPE < 0 ? -650 : 150, b.transform.position.y, 3));
            Assert.Equal("45", Label("time"));
            Host.Wait(1);
            Assert.Equal("44", Label("time"));
        }

        [Fact]
        public void Job04_ADraggedShapeFollowsOpensThePlateUnderItAndSpringsBack()
        {
            Play("Shape");
            Enter();
            GameObject food = Foods()[0];
            SP_Box plate = Risen()[0];
            Vector3 p = Host.ToScreen(food.transform.position), q = Host.ToScreen(plate.transform.position);
            Host.MouseDown(p.x, p.y);
            Assert.Equal(1, Count("sound: daoju_dianji"));
            // The food is checked at the centre, z -6, scaled 1.25, only after the second move to
            // the same point.
            Host.MouseMove(512, 384);
            Host.MouseMove(512, 384);
            Assert.Equal(new Vector3(0, 0, -6), food.transform.position);
            Assert.Equal(1.25f, food.transform.localScale.x, 3);
            Host.MouseMove(q.x, q.y);
            // A plate under the dragged food scales to 1.2 with one opening sound and returns to 1
            // when the food leaves it.
            Assert.Equal(1.2f, plate.transform.localScale.x, 3);
            Assert.Equal(1, Count("sound: hezi_dakai"));
            Host.MouseMove(512, 384);
            Assert.Equal(1, plate.transform.localScale.x, 3);
            Host.MouseUp(512, 384);
            Assert.Equal(1, Count("sound: daoju_tanhui"));
            Host.Wait(0.3f);
            // After release the food springs back within 0.3 seconds to local zero and unit scale.
            Assert.Equal(Vector3.zero, food.transform.localPosition);
            Assert.Equal(Vector3.one, food.transform.localScale);
        }

        [Fact]
        public void Job05_ARightDropScoresAWrongOneShakesAndCountsAndLeftoverFoodGoesInTheBin()
        {
            Play("Shape");
            Enter();
            SP_Box[] plates = Risen();
            GameObject food = Foods().First(f => Type(f) == plates[0].boxTYPE);
            Drag(food, plates[0].transform.position);
            Assert.False(food);
            Vector3 at = plates[0].transform.position;
            // The star appears at the plate's x and y with z -8.8.
            Assert.Equal(new Vector3(at.x, at.y, -8.8f), Go("Star(Clone)").transform.position);
            Assert.Equal(1, Count("sound: xingxing_danti"));

            GameObject wrong = Foods().First(f => Type(f) != plates[1].boxTYPE);
            Drag(wrong, plates[1].transform.position);
            Host.Frame();
            // A wrong drop moves the camera off (0, 0, -100) by the next frame and raises
            // game_error to 1; after 0.6 seconds the camera is back and the food still exists.
            Assert.NotEqual(new Vector3(0, 0, -100), Camera.main.transform.position);
            Assert.Equal(1, Count("sound: cuowu_zhengdong"));
            Assert.Equal(1, (int)Director("game_error").GetValue(SP_Director.Single));
            Host.Wait(0.6f);
            Assert.True(wrong);
            Assert.Equal(new Vector3(0, 0, -100), Camera.main.transform.position);

            Clear();
            Enter();
            // Level 2 has 4 food types but only 2 plates, so at least one food has no plate.
            GameObject extra = Foods().First(f => Risen().All(b => b.boxTYPE != Type(f)));
            int stars = Count("sound: xingxing_danti");
            Drag(extra, Box("bin").transform.position);
            Assert.False(extra);
            Assert.Equal(stars + 1, Count("sound: xingxing_danti"));
        }

        [Fact]
        public void Job06_ClearingALevelStartsTheNextAndTheTenthEndsWithStars()
        {
            Play("Shape");
            Enter();
            Clear();
            Assert.Equal("02", Label("level"));
            // The counts are whole numbers, so a product of 1 means each sound played exactly
            // once.
            Assert.Equal(1, Count("sound: guoguan_guli_01") * Count("sound: guoguan_hezi_yichu"));
            for (int level = 2; level <= 10; level++) { Enter(); Clear(); }
            // Ten levels cleared without errors give the third star.
            Assert.True(Go("score/root/star3"));
            Assert.Equal(1, Count("sound: tongguan_yingyue"));
            Assert.DoesNotContain("tongguan_yuyin", Out);
            Host.Wait(1);
            // The voice line has an unknown suffix, so only its prefix is checked, one second
            // after the music.
            Assert.Contains("sound: tongguan_yuyin_", Out);
        }

        [Fact]
        public void Job07_TheCountdownCountsBeatsUnderTenSecondsAndEndsInTimeUp()
        {
            Play("Shape");
            Enter();
            Until(() => Label("time") == "09");
            // At "09" the label is scaled between 0.7 and 0.75 with one beat sound, and it is back
            // to 1 after 0.5 seconds.
            Assert.InRange(Go("labels/time").transform.localScale.x, 0.7f, 0.75f);
            Assert.Equal(1, Count("sound: UI_daojishi_xintiao"));
            Host.Wait(0.5f);
            Assert.Equal(1, Go("labels/time").transform.localScale.x, 3);
            Until(() => Go("score/root/timeup"));
            Assert.Equal("00", Label("time"));
            // Nine beats: one each for 09 down to 01, none for 00.
            Assert.Equal(9, Count("sound: UI_daojishi_xintiao"));
            Assert.Equal(1, Count("sound: timeisup_yinyue"));
        }

        [Fact]
        public void Job08_AMouseIsShooedWithAStarOrTakesItsShapeAsAnError()
        {
            string seed = Environment.GetEnvironmentVariable("UNITY_SEED");
            // The seed is restored straight after Play, so it has to take effect while the scene
            // starts.
            Environment.SetEnvironmentVariable("UNITY_SEED", "8");
            try { Play("Shape"); }
            finally { Environment.SetEnvironmentVariable("UNITY_SEED", seed); }
            Enter();
            // shoo is false so the mouse is left alone until it is checked and clicked by hand.
            Until(() => Go("sp_mouse(Clone)"), false);
            Assert.Equal(1, Count("sound: laoshu_chuxian"));
            GameObject mouse = Go("sp_mouse(Clone)");
            Vector3 at = mouse.transform.position;
            Click(at);
            Assert.False(mouse);
            Assert.Equal(new Vector3(at.x, at.y, -8.8f), Go("Star(Clone)").transform.position);
            Assert.Equal(1, Count("sound: xingxing_danti"));

            Until(() => Go("sp_mouse(Clone)"), false);
            // The holder is the mouse's grandparent; unclicked, it disappears between 2.4 and 2.55
            // seconds later and counts as one error.
            GameObject holder = Go("sp_mouse(Clone)").transform.parent.parent.gameObject;
            Host.Wait(2.4f);
            Assert.True(holder);
            Host.Wait(0.15f);
            Assert.False(holder);
            Assert.Equal(1, Count("sound: cuowu_zhengdong"));
            Assert.Equal(1, (int)Director("game_error").GetValue(SP_Director.Single));
            // The holder taken by the mouse is gone, yet clearing the rest still reaches level 02.
            Clear();
            Assert.Equal("02", Label("level"));
        }

        [Fact]
        public void Job09_AShapeThatEntersTheKillWallGoesWithItsHolder()
        {
            Play("Shape");
            Enter();
            GameObject holder = Foods()[0].transform.parent.gameObject;
            Vector3 p = Host.ToScreen(holder.transform.position);
            Host.MouseDown(p.x, p.y);
            // Moving to the right edge of the screen brings the holder into the kill wall; it is
            // removed on the next frame, not during the move, leaving 5 foods.
            Host.MouseMove(1024, 384);
            Assert.True(holder);
            Host.Frame();
            Assert.False(holder);
            Host.MouseUp(1024, 384);
            Assert.Equal(5, Foods().Length);
        }

        [Fact]
        public void Job10_PauseGoesOnRebuildsGoesBackAndTheScoreButtonsWork()
        {
            Play("Shape");
            Host.Wait(3);
            AudioSource belt = Belt();
            Go("backbutton/button").SendMessage("OnClick");
            // Pausing sets the time scale to 0 and stops the belt, so the conveyor does not move
            // during a one-second wait; resuming restores both.
            Assert.Equal(0, Time.timeScale);
            Assert.False(belt.isPlaying);
            Assert.Null(Go("backbutton"));
            float x = Go("song").transform.position.x;
            Host.Wait(1);
            Assert.Equal(x, Go("song").transform.position.x);
            Go("pausepanel/smallgoon/button").SendMessage("OnClick");
            Assert.Equal(1, Time.timeScale);
            Assert.True(belt.isPlaying);
            Assert.Null(Go("pausepanel"));
            Host.Frame();
            Assert.NotEqual(x, Go("song").transform.position.x);

            // Each row holds a button path, the message sent to it and the scene it must load.
            string[][] buttons = {
                new[] { "pausepanel/smallgoon/button", "OnPressRebuild", "Shape" },
                new[] { "pausepanel/smallback/button", "OnClick", "Loading" },
                new[] { "score/root/restart", "OnScoreReStart", "Shape" },
                new[] { "score/root/back", "OnScoreBack", "Loading" },
            };
            foreach (string[] b in buttons)
            {
                // Rows that loaded Loading leave the game, so Shape is begun again without Reset
                // and the output keeps growing; counts are therefore compared with the count taken
                // just before the press.
                if (Application.loadedLevelName != "Shape") Host.Begin("Shape");
                Host.Frame();
                if (b[0].StartsWith("pause")) Go("backbutton/button").SendMessage("OnPressBackButton");
                if (b[0].StartsWith("score"))
                {
                    Enter();
                    // With 1 second left and a 0.6 second wait, the score panel is up before its
                    // buttons are pressed.
                    Director("game_game_time").SetValue(SP_Director.Single, 1f); // setup: the countdown's last second
                    Host.Wait(0.6f);
                }
                int loads = Count("scene: " + b[2]);
                Go(b[0]).SendMessage(b[1]);
                Host.Frame();
                Assert.Equal(loads + 1, Count("scene: " + b[2]));
                // Every one of these buttons must leave the time scale at 1, including those
                // pressed while paused.
                Assert.Equal(1, Time.timeScale);
            }
            Assert.Equal(2, Count("sound: button_fanhui_dianji"));
        }

        [Fact]
        public void EachLevelRaisesItsPlatesFillsDistinctPointsAndTheBinTakesOnlyTheRest()
        {
            // Per level, indexed from 0: the number of risen plates and the number of distinct
            // food types.
            int[] plates = { 2, 2, 2, 3, 3, 3, 4, 4, 4, 4 }, types = { 2, 4, 4, 6, 6, 8, 8, 10, 10, 10 };
            Play("Shape");
            for (int level = 0; level < 10; level++)
            {
                Enter();
                SP_Box[] risen = Risen();
                int[] food = Foods().Select(Type).ToArray();
                Assert.Equal(plates[level], risen.Length);
                Assert.All(Plates(), b => Assert.Equal(b.boxTYPE < 0 ? -650 : 150, b.transform.position.y, 3));
                Assert.Equal(risen.Length, risen.Select(b => b.boxTYPE).Distinct().Count());
                Assert.Subset(new HashSet<int>(food), new HashSet<int>(risen.Select(b => b.boxTYPE)));
                // Food count is 6 + level, capped at 14: level 0 gives 6, level 8 gives 14, and
                // level 9 stays at 14.
                Assert.Equal(Math.Min(6 + level, 14), food.Length);
                Assert.Equal(types[level], food.Distinct().Count());
                Assert.Equal(food.Length, Foods().Select(f => f.transform.parent.parent).Distinct().Count());

                // A food whose type has a plate is an error in the bin; Clear puts every other food in it.
                GameObject own = Foods().First(f => Type(f) == risen[0].boxTYPE);
                Drag(own, Box("bin").transform.position);
                Assert.True(own);
                Assert.Equal(level + 1, Count("sound: cuowu_zhengdong"));
                // The error leaves the food in place, and 0.35 seconds lets the shake end before
                // Clear drags everything.
                Host.Wait(0.35f);
                Clear();
            }
        }

        [Fact]
        public void StarsFollowTheErrorsAndComeOnlyAfterTheTenthLevel()
        {
            // Each pair is an error count and the one star that must show: 5 errors give 3 stars,
            // 6 and 10 give 2, and 11 gives 1.
            foreach (int[] c in new[] { new[] { 5, 3 }, new[] { 6, 2 }, new[] { 10, 2 }, new[] { 11, 1 } })
            {
                Play("Shape");
                for (int level = 1; level <= 10; level++)
                {
                    Enter();
                    Assert.Equal(level.ToString("00"), Label("level"));
                    Assert.Null(Go("score/root"));
                    // Spreads c[0] errors over the ten levels: for 11 that is 11 / 10 = 1 on every
                    // level plus 1 more on level 1 (11 % 10 = 1), giving 11.
                    for (int i = 0; i < c[0] / 10 + (level <= c[0] % 10 ? 1 : 0); i++)
                    {
                        GameObject f = Foods()[i];
                        // Drops on a risen plate of another type, which is always an error.
                        Drag(f, Risen().First(b => b.boxTYPE != Type(f)).transform.position);
                        Host.Wait(0.35f);
                    }
                    Clear();
                }
                Assert.Equal(c[0], Count("sound: cuowu_zhengdong"));
                // Exactly the expected star exists and the others are absent.
                Assert.Equal(new[] { 1, 2, 3 }.Select(n => n == c[1]), new[] { 1, 2, 3 }.Select(n => (bool)Go("score/root/star" + n)));
            }
        }

        [Fact]
        public void TheCountdownRefusesDropsInItsLastNineTenthsAndEndsUnderHalfASecond()
        {
            Play("Shape");
            Enter();
            Until(() => Label("time") == "00");
            GameObject[] foods = Foods();
            // Right at "00" a drop still lands, but 4/64 of a second later a drop is refused and
            // springs back.
            Drag(foods[0], Home(foods[0]));
            Assert.False(foods[0]);
            Host.Wait(4 / 64f);
            Drag(foods[1], Home(foods[1]));
            Assert.True(foods[1]);
            Assert.Equal(1, Count("sound: daoju_tanhui"));
            Host.Wait(0.25f);
            // The score panel is absent about 0.31 seconds after the refused drop and present by
            // 0.44 seconds.
            Assert.Null(Go("score/root"));
            Host.Wait(0.125f);
            Assert.True(Go("score/root/timeup"));
            int presses = Count("sound: daoju_dianji");
            Drag(foods[2], Home(foods[2]));
            // Once the time is up, pressing a food no longer plays the press sound.
            Assert.Equal(presses, Count("sound: daoju_dianji"));
        }
    }
}

// Plays the part of the Unity editor's scenes and assets, which are not in this repo: the objects each
// scene holds, with their components and inspector values, the Resources prefabs and the sound clips.
// World units are screen pixels around the centre (1024 x 768, orthographic size 384).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        /// <summary>The more-games root's name, which PushMask finds.</summary>
        private const string MoreGameRoot = "MoreGame";

        private static readonly string[] Clips = {
            "title_wenzi", "title_tiantianquan", "title_laoshu", "title_kaishianniu", "button_fanhui_dianji",
            "button_kaishi_dianji", "window_tanchu", "UI_daojishi_xintiao", "timeisup_yinyue",
            "tongguan_yuyin_great", "tongguan_yuyin_amazing", "tongguan_yuyin_notbad", "tongguan_xingxing",
            "tongguan_yingyue", "button_dianji", "chuansongdai", "hezi_tanchu", "hezi_dakai", "daoju_dianji",
            "daoju_tanhui", "xingxing_danti", "cuowu_zhengdong", "laoshu_chuxian", "laoshu_chidongxi",
            "guoguan_guli_01", "guoguan_hezi_yichu", "BGM_04", "xingzhuang_zhengfangxing",
            "xingzhuang_changfangxing", "xingzhuang_yuanxing", "xingzhuang_tuoyuanxing", "xingzhuang_sanjiaoxing",
            "xingzhuang_tixing", "xingzhuang_huaban", "xingzhuang_xingxing", "xingzhuang_hongxin",
            "xingzhuang_lingxing", "xingzhuang_wubianxing"
        };

        public static void Register()
        {
            Host.AddScene("Loading", Loading);
            Host.AddScene("Shape", Shape);
            Host.AddScene("Baby2Push", Baby2Push);

            for (int i = 0; i < 10; i++)
            {
                int type = i;
                Host.AddPrefab("sp_shape " + type, () => {
                    GameObject holder = new GameObject("sp_shape " + type);
                    GameObject shape = Make("shape" + type, 0, 0, holder);
                    shape.tag = "shape";
                    Blank(shape, "shape" + type, 80, 80);
                    Collider(shape, 80, 80);
                    shape.AddComponent<SP_Shape>();
                    return holder;
                });
            }
            Host.AddPrefab("sp_mouse", () => {
                GameObject mouse = new GameObject("sp_mouse");
                Blank(mouse, "mouse", 60, 60);
                Collider(mouse, 60, 60);
                mouse.AddComponent<SP_Mouse>();
                return mouse;
            });
            Host.AddPrefab("Prefabs/Star", () => Blank(new GameObject("Star"), "star", 64, 64).gameObject);
            Host.AddPrefab("Prefabs/ScreenStar", () => Blank(new GameObject("ScreenStar"), "screenstar", 1024, 768).gameObject);

            foreach (string clip in Clips) Host.AddClip("Shape/" + clip, 1);
        }

        private static void Loading()
        {
            MainCamera();

            GameObject start = Make("start", 0, 0);
            Collider(start, 300, 120);
            start.AddComponent<Animator>();
            GameObject button = Make("button", 0, 0, start);
            Blank(button, "start", 300, 120);
            MoveUpAndDown bob = button.AddComponent<MoveUpAndDown>();
            bob.speed = 20;
            bob.maxtTopDistance = 10;
            bob.maxBottomDistance = -10;
            start.AddComponent<SP_LoadingText>().button = button;

            HomeButton();

            GameObject quit = Make("quitpanel", 0, 0);
            quit.AddComponent<VQuitPanelScript>();
            quit.SetActive(false);

            GameObject baby2 = Make("Baby2", 0, 0);
            baby2.AddComponent<Baby2Cache>();
            Baby2Push push = baby2.AddComponent<Baby2Push>();
            Host.Set(push, "landscapeOrportrait", true);

            GameObject more = Make(MoreGameRoot, 0, 0);
            Baby2MoreGame moreGame = more.AddComponent<Baby2MoreGame>();
            moreGame.showInScenes = new List<string> { "Loading" };
            Host.Set(moreGame, "positionAnchor", Baby2MoreGame.PositionAnchor.BOTTOM_RIGHT);
            GameObject moreButton = Make("button", 0, 0, more);
            SpriteRenderer icon = Blank(moreButton, "moregame", 100, 100);
            Collider(moreButton, 100, 100);
            moreGame.moreGameButton = moreButton.AddComponent<Baby2Button>();
            MoreGameBeatFrame beat = moreButton.AddComponent<MoreGameBeatFrame>();
            beat.moreGameSpriteRender = icon;
            beat.pixelsPerUnit = 1;
            more.SetActive(false);

            push.firstActiveGameObjectList = new List<GameObject> { more };
        }

        private static void Shape()
        {
            MainCamera();

            // Before "game": SP_Song's Start records the start x that SP_Director's Start moves it from.
            GameObject song = Make("song", -1200, -230);
            song.tag = "song";
            song.AddComponent<SP_Song>();
            for (int i = 0; i < 14; i++)
            {
                GameObject point = Make("point" + i, -455 + 70 * i, 0, song);
                point.tag = "cpoint";
                point.AddComponent<SP_Point>();
            }

            SP_Box[] plates = new SP_Box[4];
            for (int i = 0; i < 4; i++) plates[i] = Box("box" + i, -390 + 195 * i, 150);
            SP_Box bin = Box("bin", 400, 150);
            bin.isTrash = true;

            GameObject manager = Make("manager", 0, 0);
            manager.tag = "manager";
            SP_BoxManager boxManager = manager.AddComponent<SP_BoxManager>();
            boxManager.boxs = plates;
            boxManager.trash = bin;

            GameObject game = Make("game", 0, 0);
            game.tag = "game";
            game.AddComponent<SP_Director>().boxGameObject = new[] {
                plates[0].gameObject, plates[1].gameObject, plates[2].gameObject, plates[3].gameObject, bin.gameObject
            };

            GameObject labels = Make("labels", 0, 340);
            SP_NGUILabel label = labels.AddComponent<SP_NGUILabel>();
            label.level = Make("level", -100, 0, labels).AddComponent<UILabel>();
            GameObject time = Make("time", 100, 0, labels);
            label.time = time.AddComponent<UILabel>();
            time.AddComponent<TweenScale>();
            time.AddComponent<SP_UITime>();

            // The pause button: a click (OnClick) or OnPressBackButton pauses.
            GameObject backbutton = Make("backbutton", 447, 319);
            GameObject pause = Make("button", 0, 0, backbutton);
            Collider(pause, 100, 100);
            GameObject pausePanel = Make("pausepanel", 0, 0);
            UI(pause, backbutton, pausePanel);
            UI(Make("button", 0, 0, Make("smallback", -100, 0, pausePanel)), backbutton, pausePanel);
            UI(Make("button", 0, 0, Make("smallgoon", 100, 0, pausePanel)), backbutton, pausePanel);
            pausePanel.SetActive(false);

            GameObject score = Make("score", 0, 0);
            SP_Score sp = score.AddComponent<SP_Score>();
            sp.backButton = pause;
            sp.root = Make("root", 0, 0, score);
            sp.show = new[] {
                Make("timeup", 0, 50, sp.root), Make("star1", 0, 50, sp.root), Make("star2", 0, 50, sp.root), Make("star3", 0, 50, sp.root)
            };
            foreach (GameObject panel in sp.show) panel.SetActive(false);
            UI(Make("back", -100, -150, sp.root), backbutton, pausePanel);
            UI(Make("restart", 100, -150, sp.root), backbutton, pausePanel);
            sp.root.SetActive(false);

            // Just right of the screen: a shape dragged to the right edge reaches it.
            GameObject wall = Make("killwall", 600, 0);
            Collider(wall, 100, 768).isTrigger = true;
            wall.AddComponent<SP_KillWall>();

            Make("stove", -600, -230).AddComponent<SP_Stove>();

            HomeButton();
        }

        private static void Baby2Push()
        {
            MainCamera();

            GameObject view = Ui("PushView", 0, 0, null);
            PushView push = view.AddComponent<PushView>();
            push.pushViewTitle = Ui("title", 0, 330, view).AddComponent<Text>();
            GameObject big = Ui("bigTextures", 0, 150, view);
            push.bigTextureParent = (RectTransform)big.transform;
            for (int i = 0; i < 2; i++)
            {
                GameObject tile = Ui("big" + i, -250 + 500 * i, 0, big);
                tile.AddComponent<Image>();
                tile.AddComponent<PushEditorBigTexture>();
            }
            push.itemObjectMold = Host.Prefab(() => {
                GameObject row = Ui("item", 0, 0, null);
                Slot("slot0", -250, row);
                Slot("slot1", 250, row);
                return row;
            });
            push.portraitItemMold = Host.Prefab(() => Slot("item", 0, null));
            push.layoutOfList = (RectTransform)Ui("list", 0, -100, view).transform;

            new GameObject("PushMask").AddComponent<PushMask>().maskContentRoots = new List<string> { MoreGameRoot };
        }

        private static void MainCamera()
        {
            GameObject go = Make("Main Camera", 0, 0);
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -100);
            Camera camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 384;
        }

        /// <summary>SP_HomeButton places itself at the top left by its sprite's width.</summary>
        private static void HomeButton()
        {
            GameObject home = Make("home", 0, 0);
            Blank(home, "home", 100, 100);
            Collider(home, 100, 100);
            home.AddComponent<SP_HomeButton>();
        }

        private static SP_Box Box(string name, float x, float y)
        {
            GameObject go = Make(name, x, y);
            Blank(go, name == "bin" ? "bin" : "plate", 170, 130);
            Collider(go, 170, 130);
            return go.AddComponent<SP_Box>();
        }

        private static void UI(GameObject go, GameObject backbutton, GameObject backInterface)
        {
            SP_UI ui = go.AddComponent<SP_UI>();
            ui.backbutton = backbutton;
            ui.backInterface = backInterface;
        }

        /// <summary>A promotion list slot: the icon and the two texts that PushListItem fills.</summary>
        private static GameObject Slot(string name, float x, GameObject row)
        {
            GameObject slot = Ui(name, x, 0, row);
            PushListItem item = slot.AddComponent<PushListItem>();
            item.iconImage = Ui("icon", -150, 0, slot).AddComponent<Image>();
            item.gameNameLabel = Ui("name", 0, 20, slot).AddComponent<Text>();
            item.gameDescribeLabel = Ui("description", 0, -20, slot).AddComponent<Text>();
            return slot;
        }

        private static GameObject Make(string name, float x, float y, GameObject parent = null)
        {
            GameObject go = new GameObject(name);
            Place(go, x, y, parent);
            return go;
        }

        private static GameObject Ui(string name, float x, float y, GameObject parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            Place(go, x, y, parent);
            return go;
        }

        /// <summary>x and y are local: relative to the parent.</summary>
        private static void Place(GameObject go, float x, float y, GameObject parent)
        {
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
        }

        /// <summary>Deep in z, so that a dragged shape (z -6) still meets a plate (z 0) in the drop test.</summary>
        private static BoxCollider Collider(GameObject go, float w, float h)
        {
            BoxCollider c = go.AddComponent<BoxCollider>();
            c.size = new Vector3(w, h, 20);
            return c;
        }

        private static SpriteRenderer Blank(GameObject go, string name, int w, int h)
        {
            Sprite sprite = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 1);
            sprite.name = name;
            SpriteRenderer r = go.AddComponent<SpriteRenderer>();
            r.sprite = sprite;
            return r;
        }
    }
}

/*
 * Runs the shape-sorting game as ten timed levels. Start collects the box colliders and calls
 * BeginGloalGame. BeginGloalGame picks the level's box types and shapes, scatters the shapes over
 * "cpoint" objects, moves the conveyor and box manager by message, and starts the countdown five
 * seconds later. While a shape is dragged, SP_Shape calls MSGSearchHitBox to tell boxes when it
 * enters or leaves them, and on release MSGHandleShapeHitBox scores the drop. Each cleared shape,
 * whether matched or eaten by a mouse, calls HitCountCake; at zero the next level starts a second
 * later. Update runs the countdown, whose expiry gives score 0, and now and then puts a mouse on
 * an idle shape.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SP_Director : Singleton<SP_Director>
{
    [SerializeField]
    private bool test_GameTime;

    /// <summary>
    /// Scene boxes. Only those with a collider become drop targets, kept in this array's order.
    /// </summary>
    public GameObject[] boxGameObject;
    
    // 当前关卡游戏数据相关
    private int[] game_boxtype;
    /// <summary>
    /// Shape types to spawn this level, one entry per shape. Its count is the number of hits needed
    /// to clear the level.
    /// </summary>
    private List<int> game_shapelist;
    /// <summary>
    /// Number of levels started so far. BeginGloalGame uses the value before incrementing it as the
    /// data index, so levels run 0–9, and 11 marks the game as already scored.
    /// </summary>
    private int game_level;

    /// <summary>
    /// Seconds left in the current level. BeginGloalGame resets it to 45.99, or to 5 in a debug
    /// build with test_GameTime, and CountGameTime counts it down.
    /// </summary>
    private float game_game_time = 45;  // 每关游戏倒计时
    /// <summary>
    /// Seconds since the last mouse roll in ShowMouseObject.
    /// </summary>
    private float game_mouse_time;
    /// <summary>
    /// Wrong drops plus shapes eaten by mice. Decides the final star score.
    /// </summary>
    private int game_error;

    /// <summary>
    /// Box the dragged shape overlapped on the previous MSGSearchHitBox call, or null. Lets enter
    /// and exit messages go out only when the overlapped box changes.
    /// </summary>
    private Collider preCollider;
    private bool isgametime;

    /// <summary>
    /// Box colliders in boxGameObject order. hitBoxsDictionary maps each one to its SP_Box for type
    /// checks.
    /// </summary>
    private List<Collider> hitboxs = new List<Collider>();
    private Dictionary<Collider, SP_Box> hitBoxsDictionary = new Dictionary<Collider, SP_Box>();
    /// <summary>
    /// Hits left in this level; -1 means the count has not yet been loaded from
    /// game_shapelist.Count.
    /// </summary>
    private int hitcountn = -1;
    
    /// <summary>
    /// Per-level tables: boxes shown, distinct shape types drawn, and total shapes spawned.
    /// BeginGloalGame passes only indices 0–9.
    /// </summary>
    private int[] game_data_boxnum = { 2, 2, 2, 3, 3, 3, 4, 4, 4, 4, 4 }; // 每关中盘子个数
    private int[] game_data_typenum = { 2, 4, 4, 6, 6, 8, 8, 10, 10, 10, 10 }; // 每关盘子分布的种类
    private int[] game_data_shapenum = { 6, 7, 8, 9, 10, 11, 12, 13, 14, 14, 14 };// 每关中食物形状的个数


    /// <summary>
    /// Pool for getRandomNumber; entries 0..rand_head are still undrawn.
    /// </summary>
    private int[] rand_numList;
    private int rand_head;

    private void Start()
    {
        SP_Sound.onInitstance();
        // 背景音乐开始为暂停状态
        if (!SCSound.getSingleton().IsBackgroundMusicPlaying())
        {
            // Music may still be paused by SP_Score or SP_UI when this scene loads, so it is
            // resumed here.
            SCSound.getSingleton().ResumeBackgroundMusic();
        }
        SCTouchBaseRoot.SetRunningMode();

        // 记录有效碰撞物体
        foreach (GameObject go in boxGameObject)
        {
            Collider c = go.collider;
            if (c != null)
            {
                hitboxs.Add(c);
                // Each collider may appear only once, because Dictionary.Add throws on a repeated
                // key.
                hitBoxsDictionary.Add(c, c.GetComponent<SP_Box>());
            }
        }

        // The first level is set up at once; touch stays off until MSGToShowBoxsList finishes.
        BeginGloalGame();
    }

    private void Update()
    {
        ShowMouseObject();
        CountGameTime();
    }

    /// <summary>
    /// Called with the dragged shape's collider on every move. Sends MSGOnTriggerEnter to a newly
    /// overlapped box and MSGnTriggerExit to the box just left, passing the shape collider, so each
    /// box gets one enter and one exit per visit. If two boxes overlap the shape, the first one in
    /// hitboxs wins.
    /// </summary>
    public void MSGSearchHitBox(Collider c)
    {
        // 碰撞到物体的某个面
        Collider ct;
        if (ISHittheBox(c.bounds, out ct))
        {
            if (ct != preCollider)
            {
                if (preCollider != null)
                {
                    preCollider.SendMessage("MSGnTriggerExit", c);
                }
                preCollider = ct;
                preCollider.SendMessage("MSGOnTriggerEnter", c);
            }
        }
        else
        {
            if (preCollider != null)
            {
                preCollider.SendMessage("MSGnTriggerExit", c);
            }
            preCollider = null;
        }
    }

    /// <summary>
    /// Resolves a released shape. Returns false when the countdown is off, under 0.9 s remain, or
    /// no box overlaps, and SP_Shape then plays its bounce-back sound. Returns true for any
    /// overlap, right or wrong.
    /// </summary>
    public bool MSGHandleShapeHitBox(SP_Shape sp)
    {
        if (!IsGameTime() || getGameTime() < 0.9f) return false;

        Collider c = sp.collider;

        Collider ct;
        // 碰撞到物体的体积
        if (ISHittheBox(c.bounds, out ct))
        {
            // Every overlapped box is told of the drop, whether or not the type matches.
            ct.SendMessage("MSGSomeThingShapeHitSelf");

            SP_Box spb = hitBoxsDictionary[ct];

            // The shape type is the last digit of its name, e.g. a name ending in 7 gives 7.
            int key = GetLastNameChar(sp);

            // 相等或者父类型
            if (spb.boxTYPE == key || 
                spb.IsHitTrashType(key))
            {
                // Removes the shape's parent object together with the shape.
                Destroy(c.transform.parent.gameObject);

                // 吃星效果
                PlayStarEffect(spb.transform.position);
                // 计算当前关卡碰撞的个数
                HitCountCake();
                // 碰撞成功音效
                SP_Sound.xingxing_danti01();
            }
            else
            {
                // A wrong drop shakes the camera and adds an error but leaves the shape in play.
                HitErrorBox();
                // 碰撞失败音效
                SP_Sound.cuowu_zhengdong01();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first box whose axis-aligned bounds intersect b; t is null when none do.
    /// </summary>
    private bool ISHittheBox(Bounds b, out Collider t)
    {
        foreach (Collider c in hitboxs)
        {
            Bounds cb = c.bounds;
            // 碰撞到物体的体积
            if (cb.Intersects(b))
            {
                t = c;
                return true;
            }
        }
        t = null;
        return false;
    }

    private int GetLastNameChar(UnityEngine.Object o)
    {
        // Digit from the last character: '3' gives 3. A non-digit character yields a value outside
        // 0–9.
        return o.name[o.name.Length - 1] - '0';
    }

    private void HitErrorBox()
    {
        iTween.ShakePosition(Camera.main.gameObject, new Vector3(8, 8, 0), 0.5f);
        game_error++;
    }

    /// <summary>
    /// Starts the next level. After the tenth level it instead awards stars: 0–5 errors
    /// give 3, 6–10 give 2, more give 1.
    /// </summary>
    private void BeginGloalGame()
    {
        // Stops the countdown and mouse spawning while the next level is prepared.
        SetIsGameTime(false);

        // 一共10关
        if (game_level > 10)
        {
            // The game is already scored, so repeated calls do nothing.
            return;
        }
        else if (game_level == 10)
        {
            if (game_error <= 5)
            {
                Singleton<SP_Score>.Single.SetScore(3);
            }
            else if (game_error <= 10)
            {
                Singleton<SP_Score>.Single.SetScore(2);
            }
            else
            {
                Singleton<SP_Score>.Single.SetScore(1);
            }

            // Moves to 11 so the score is set only once.
            game_level++;
        }
        else
        {
            // A debug build with test_GameTime shortens each level to 5 s.
            if (UnityEngine.Debug.isDebugBuild && test_GameTime)
            {
                game_game_time = 5f;
            }
            else
            {
                game_game_time = 45.99f;
            }

            // 现实游戏等级
            Singleton<SP_NGUILabel>.Single.SetGameLevel(game_level + 1);
            // 每关倒计时
            Singleton<SP_NGUILabel>.Single.SetGameTime(game_game_time);

            // Builds data for index game_level and then increments it, so from here on game_level
            // equals the level number shown.
            InitLevelGameData(game_level++);
            InitShapeCake(game_shapelist);
            GetGame("song").SendMessage("MSGTransform");
            // 重置所有盘子位置
            GetGame("manager").SendMessage("RestoreData");
            // 不是第一关
            if (game_level > 1)
            {
                SP_Sound.guoguan_guli_01();
                SP_Sound.guoguan_hezi_yichu();
            }
            // Touch stays off and the countdown paused until the boxes have come in.
            StartCoroutine(MSGToShowBoxsList());
        }
    }

    private IEnumerator MSGToShowBoxsList()
    {
        // Saves the current touch mode so it can be restored after the wait.
        int keyState = SCTouchBaseRoot.GGState;

        SCTouchBaseRoot.SetNothingMode();
        // 等待5秒, 所有箱子进入场景中
        yield return new WaitForSeconds(5);

        SCTouchBaseRoot.SetCustomMode(keyState);
        // 开始时设置队列
        GetGame("manager").SendMessage("MSGInitstanceQueue", game_boxtype);

        // 倒计时开始
        SetIsGameTime(true);
    }

    private void HitCountCake()
    {
        // The first hit of a level loads the count from the shape list.
        if (hitcountn == -1)
        {
            hitcountn = game_shapelist.Count;
        }

        hitcountn--;
        // 当前关卡结束
        // 发送消息并等待
        if (hitcountn <= 0)
        {
            StartCoroutine(WaitToResetBeginGame());
            // Resets the sentinel so the next level loads its own count.
            hitcountn = -1;
        }
    }

    private IEnumerator WaitToResetBeginGame()
    {
        // Stopping the countdown here keeps time from running out during the one-second pause and
        // makes further drops return false.
        SetIsGameTime(false);

        yield return new WaitForSeconds(1);

        BeginGloalGame();
    }

    // 游戏时间是否正在倒计时
    public bool IsGameTime()
    {
        return isgametime;
    }

    // 游戏时间
    private void SetIsGameTime(bool _bool)
    {
        isgametime = _bool;
    }

    private float getGameTime()
    {
        return game_game_time;
    }

    // 随机显示老鼠
    private void ShowMouseObject()
    {
        // Runs only while the countdown is active.
        if (!isgametime) return;
        game_mouse_time += Time.deltaTime;
        // Every 6 s of play there is a 50% chance of a mouse.
        if (game_mouse_time >= 6)
        {
            game_mouse_time = 0;
            if (UnityEngine.Random.value > 0.5f) return;
            GameObject[] arr = GameObject.FindGameObjectsWithTag("shape");
            foreach (GameObject go in arr)
            {
                // Skips shapes with any child, including one already carrying a mouse, and shapes
                // at z -5 or lower, such as one held at -6 during a drag.
                if (go != null && go.transform.childCount == 0)
                {
                    if (go.transform.position.z > -5f)
                    {
                        // Spawns one mouse as a child of the first eligible shape, offset 20 units
                        // right and up; the break stops after one.
                        GameObject mouse = SCGameBase.getInstance("sp_mouse");
                        mouse.transform.parent = go.transform;
                        mouse.transform.localPosition = new Vector3(20, 20, -1);

                        SP_Sound.laoshu_chuxian();
                        break;
                    }
                }
            }
        }
    }

    // 记录游戏倒计时
    private void CountGameTime()
    {
        if (!isgametime) return;
        // Time.deltaTime is scaled, so Time.timeScale 0 from the pause menu freezes this clock.
        game_game_time -= Time.deltaTime;
        // 设置游戏时间
        Singleton<SP_NGUILabel>.Single.SetGameTime(game_game_time);
        // 游戏时间为0
        if (game_game_time < 0.5f)
        {
            // Ends below 0.5 s, when the two-digit label reads 00; a score of 0 means time ran
            // out.
            SetIsGameTime(false);
            // 游戏不正常结束
            Singleton<SP_Score>.Single.SetScore(0);
        }
    }


    private void EndGloalGame()
    {

    }

    /// <summary>
    /// Fills game_boxtype and game_shapelist for level l. Example for l = 1: 4 types are drawn from
    /// 0–9 and 7 shapes are needed. Each type gets 7 / 4 = 1 shape, and the first 7 % 4 = 3 types
    /// get one more. Only the first 2 types get a box, written from the back as {-1, -1, t1, t0}.
    /// </summary>
    private void InitLevelGameData(int l = 0)
    {
        int sharpNumber = 0;
        // 平均分数
        int sharpPingJunNumber = 0;

        // 真实种类
        int typeNumber = game_data_typenum[l];

        // 具体形状个数
        sharpNumber = game_data_shapenum[l] % game_data_typenum[l];
        // 平均分偏移量
        sharpPingJunNumber = game_data_shapenum[l] / game_data_typenum[l];

        // 此数组中必含有类型
        int[] needHaveBoxTypes = new int[typeNumber];

        // 初始化随机数
        InitRandList(10);

        // 对每一个目标位置，从列表中抽一个数，填入空缺
        for (int i = needHaveBoxTypes.Length - 1; i >= 0 && typeNumber > 0; i--, typeNumber--)
        {
            // Types are drawn without repeats from 0–9, so a level can have at most 10 distinct
            // types.
            needHaveBoxTypes[i] = getRandomNumber();
        }

        // 游戏中必含有类型对应食物的形状
        List<int> allhavecakesigns = new List<int>();

        for (int i = 0; i < needHaveBoxTypes.Length; i++)
        {
            // 分配给小盘子的食物个数
            if (needHaveBoxTypes[i] != -1)
            {
                for (int j = 0; j < sharpPingJunNumber; j++)
                {
                    allhavecakesigns.Add(needHaveBoxTypes[i]);
                }
            }
        }

        // 剩余食物指派
        for (int i = 0; i < sharpNumber; i++)
        {
            // The remainder is always smaller than the type count, so the index stays in range.
            allhavecakesigns.Add(needHaveBoxTypes[i]);
        }


        // data
        int[] ctemp = { -1, -1, -1, -1 };

        // boxnum is at most 4, matching the four slots of ctemp.
        typeNumber = game_data_boxnum[l];
        // 拿出对应盘子个数
        for (int i = ctemp.Length - 1, c = 0; i >= 0 && typeNumber > 0; i--, typeNumber--)
        {
            ctemp[i] = needHaveBoxTypes[c++];
        }

        game_boxtype = ctemp;
        game_shapelist = allhavecakesigns;

        // 以下用于测试
        CloseDebug();
        if (debug)
        {
            print("盒子的类型: ");
            for (int i = 0; i < ctemp.Length; i++)
            {
                print("" + ctemp[i]);
            }
            print("具体饼干: ");
            for (int i = 0; i < allhavecakesigns.Count; i++)
            {
                print("" + allhavecakesigns[i]);
            }
        }
    }

    /// <summary>
    /// Clears the food from every "cpoint" object, then spawns one "sp_shape N" per list entry on a
    /// randomly drawn point. No two shapes share a point as long as there are at least as many
    /// points as shapes.
    /// </summary>
    private void InitShapeCake(List<int> cake)
    {
        if (cake == null || cake.Count <= 0)
            return;

        // 删除原有的食物
        GameObject[] objs = GameObject.FindGameObjectsWithTag("cpoint");
        foreach(GameObject obj in objs)
        {
            if (obj.transform.childCount > 0)
            {
                Destroy(obj.transform.GetChild(0).gameObject);
            }
        }

        // Pool of point indices; each draw removes one index.
        InitRandList(objs.Length);

        List<GameObject> templist = new List<GameObject>();

        // 创建所有食物
        foreach (int i in cake)
        {
            GameObject go = SCGameBase.getInstance("sp_shape " + i);
            go.transform.parent = objs[getRandomNumber()].transform;
            go.transform.localPosition = Vector3.zero;
            templist.Add(go);
        }
        
        // Sorted by world y, lowest first, then staggered in local z by 0.01 each (0, 0.01,
        // 0.02…), which gives overlapping shapes a fixed depth order.
        templist.Sort( new ComparPosition() );

        for (int i = 0; i < templist.Count; i++)
        {
            templist[i].transform.localPosition = new Vector3 ( 0, 0,  0.01f * i );
        }

    }

    public class ComparPosition : IComparer<GameObject>
    {
        /// <summary>
        /// Orders objects by ascending world y.
        /// </summary>
        public int Compare(GameObject b1, GameObject b2)
        {
            #region 按照Y坐标排序顺序
            Vector3 p1 = b1.transform.position;
            return p1.y.CompareTo(b2.transform.position.y);
            #endregion
        }
    }

    private void InitRandList(int x)
    {
        // Resets the pool to 0..x-1, with every value undrawn.
        rand_head = x - 1;
        rand_numList = new int[x];
        for (int i = 0; i < x; i++)
        {
            rand_numList[i] = i;
        }
    }

    private void InitRandList(int[] x)
    {
        // Uses the caller's array itself as the pool, so draws rearrange and overwrite its
        // entries.
        rand_head = x.Length - 1;
        rand_numList = x;
    }

    // 从这个数组[0~rand_head]中随机取一个数
    private int getRandomNumber()
    {
        // 随机取出一个数
        int ret = UnityEngine.Random.Range(0, rand_head + 1);
        // 把随机出来的数， 给头指针
        int x = rand_numList[ret];
        // Draws without replacement: the picked slot is refilled with the last undrawn value and
        // the range shrinks. E.g. with pool {0,1,2}, head 2 and slot 0 picked, it returns 0, the
        // pool becomes {2,1,2} and head becomes 1.
        rand_numList[ret] = rand_numList[rand_head];

        rand_head--;

        return x;
    }

    private void PlayStarEffect(Vector3 T)
    {
        // Also reached by SendMessage from SP_Mouse when a mouse is tapped.
        OtherEffect.getSingle.PlayStarEffect(T);
    }

    private void PlayScreenEffect()
    {
        OtherEffect.getSingle.PlayScreenEffect();
    }

    private void OnPauseDirector()
    {

    }

    private void OnResumeDirector()
    {

    }
}

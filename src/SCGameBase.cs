/*
 * Base MonoBehaviour that adds debug gizmo rectangles, cached component getters, Resources prefab
 * loading and a process-wide pause switch. The pause flag and its listener list are static, so
 * every subclass instance shares them. SetGamePause and SetGameResume act only on a real change of
 * the flag, then send OnGamePauseEvent or OnGameResumeEvent to each registered listener through
 * SendMessage. Editor drawing runs while the object is selected, through OnDrawGizmosSelected
 * calling the virtual OnDraw.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCGameBase : SCObject {



    private Animator _animator = null;

    private SpriteRenderer _spRender = null;

    private exSprite _exsprite = null;

    private exSpriteAnimation _exanimation = null;

    private bool _isAnimator = true;
    private bool _isSprender = true;
    private bool _isexsprite = true;
    private bool _isexanimation = true;
	protected static bool debug = false;
    protected void CloseDebug() {
        debug = false;
    }
    protected void drawRect(Bounds b) {
        drawRect(b.center, b.size);
    }

    /// <summary>
    /// P is the centre and T the size, and only x and y span the rectangle. Centre (0,0) with size
    /// (2,4) gives corners (-1,-2), (1,-2), (-1,2) and (1,2).
    /// </summary>
    protected void drawRect(Vector3 P,Vector3 T) {
        Vector3 a = P + new Vector3(-T.x/2, -T.y/2, 0);
        Vector3 b = P + new Vector3(T.x / 2, -T.y / 2, 0);
        Vector3 c = P + new Vector3(-T.x / 2, T.y / 2, 0);
        Vector3 d = P + new Vector3(T.x / 2, T.y / 2, 0);
        Gizmos.DrawLine(a, b);
        Gizmos.DrawLine(a, c);
        Gizmos.DrawLine(b, d);
        Gizmos.DrawLine(c, d);
    }
    /// <summary>
    /// Here rect.x and rect.y are the minimum corner, and z is fixed at 0.
    /// </summary>
    protected void drawRect(Rect rect) {
        Vector3 a = new Vector3(rect.x, rect.y, 0);
        Vector3 b = new Vector3(rect.x + rect.width, rect.y, 0);
        Vector3 c = new Vector3(rect.x + rect.width, rect.y + rect.height, 0);
        Vector3 d = new Vector3(rect.x, rect.y + rect.height, 0);
        Gizmos.DrawLine(a, d);
        Gizmos.DrawLine(a, b);
        Gizmos.DrawLine(d, c);
        Gizmos.DrawLine(b, c);
    }

    /// <summary>
    /// Override to draw gizmos; it is called only from OnDrawGizmosSelected.
    /// </summary>
    protected virtual void OnDraw() {
    }

    protected Animator animator {
        get {
            // While no Animator is found, each access calls GetComponent again.
            if (_isAnimator&&_animator == null) {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    protected SpriteRenderer sprender {
        get {
            if (_isSprender&&_spRender == null) {
                _spRender = GetComponent<SpriteRenderer>();
            }
            return _spRender;
        }
    }

    protected GameObject GetGame(string tag) {
        return GameObject.FindGameObjectWithTag(tag);
    }
    protected static GameObject getResources(string name) {
        return Resources.Load(name, typeof(GameObject)) as GameObject;
    }
    /// <summary>
    /// Loads the prefab from a Resources path and returns a new clone; the loaded asset itself is
    /// not placed in the scene.
    /// </summary>
    protected static GameObject getInstance(string game) {
        GameObject c = getResources(game);
        GameObject gameObject = Instantiate(c) as GameObject;
        c = null;
        return gameObject;
    }

    private void OnDrawGizmosSelected() {
        OnDraw();
    }

    private static bool isGameRun = true;

    private static List<MonoBehaviour> listGameEvent = new List<MonoBehaviour>() ;

    /// <summary>
    /// Adds the game state event.
    /// class need OnGamePauseEvent ,OnGameResumeEvent Method, use to control Game Timeline.
    /// </summary>
    /// <returns>The game state event.</returns>
    /// <param name="g">G.</param>
    protected void AddGameStateEvent(MonoBehaviour g) {
        // A List allows duplicates, so a listener added twice receives each message twice.
        listGameEvent.Add(g);
    }

    //控制游戏执行
    protected bool IsGameRun() {
        bool a = true;
        return isGameRun == a;
    }

    protected void SetGamePause() {
        if (isGameRun) {
            isGameRun = false;
            MSGSendPauseEvent();
        }
    }

    protected void SetGameResume() {
        if (!isGameRun) {
            isGameRun = true;
            MSGSendResumeEvent();
        }
    }

    private void MSGSendPauseEvent() {
        // The loop walks backwards so that RemoveAt does not skip the next entry. A destroyed
        // listener compares equal to null under Unity's equality and is dropped here.
        for (int i = listGameEvent.Count - 1; i >= 0; i--) {
            if (listGameEvent[i] == null) {
                listGameEvent.RemoveAt(i);
                continue;
            }
            listGameEvent[i].SendMessage("OnGamePauseEvent", SendMessageOptions.DontRequireReceiver);
        }
    }
    private void MSGSendResumeEvent() {
        // Null entries are skipped here but not removed.
        foreach (var g in listGameEvent) {
            if (g != null)
                g.SendMessage("OnGameResumeEvent", SendMessageOptions.DontRequireReceiver);
        }
    }



    protected exSprite exsprite {
        get {
            // The flag is cleared after the first lookup. GetComponent therefore runs at most
            // once, and a component added later is never picked up.
            if (_exsprite == null && _isexsprite) {
                _exsprite = GetComponent<exSprite>();
                _isexsprite = false;
            }
            return _exsprite;
        }
    }


    protected exSpriteAnimation exanimation {
        get {
            if (_exanimation == null && _isexanimation) {
                _isexanimation = false;
                _exanimation = GetComponent<exSpriteAnimation>();
            }
            return _exanimation;
        }
    }
}

/*
 * Routes left-mouse input to the single touchable object under the pointer. Every instance runs
 * Update, but the static usedTouch flag lets only the first one each frame read input, and
 * LateUpdate clears it. A press raycasts from the main camera and stores the hit SCTouchBaseRoot
 * in the static _single. Later move and release events go only to that object until release clears
 * it. Subclasses react through the OnTouchBase virtuals.
 */
using UnityEngine;

public class SCTouchBaseRoot : SCGameBase {
	
	protected Collider SCollider {
		get{
			return collider;
		}
	}




    private static bool usedTouch = false;
    //状态State
    private int sstate = 1;
	private static SCTouchBaseRoot _single = null;
    /// <summary>
    /// Global mode mask; a press reaches an instance only when its sstate and this value share a
    /// bit.
    /// </summary>
    private static int ggstate = 1;
    public static int GGState {
        get { return ggstate; }
    }

    public static void SetRunningMode() {
        ggstate = 1;
    }
    public static void SetPauseMode() {
        ggstate = 2;
    }
    public static void SetNothingMode() {
        ggstate = 0;
    }
    public static void SetCustomMode(int x) {
        ggstate = x;
    }


    public void SetStateRunning() {
        sstate = 1;
    }
    public void SetStatePause() {
        sstate = 2;
    }
    public void SetStateNothing() {
        sstate = 0;
    }
    public void SetStateAlling() {
        sstate = 3;
    }
    public void SetStateCustom(int x) {
        sstate = x;
    }

    void Start() {
	
    }

    private void Update() {
        if (!usedTouch) {
		usedTouch = true;
		
		// Down and held are exclusive per frame; up is checked on its own, so a press and release in
		// the same frame delivers both.
		if(Input.GetMouseButtonDown(0)){
			JudgeRay2ButtonDownGloal(Input.mousePosition);
		}
		else if(Input.GetMouseButton(0)){
			JudgeRay2ButtonGloal(Input.mousePosition);
		}
		if(Input.GetMouseButtonUp(0)){
			JudgeRay2ButtonUpGloal(Input.mousePosition);
		}
        }
        // Runs on every instance every frame, whether or not that instance handled input.
        OnUpdate();
    }

    private void LateUpdate() {
        if (usedTouch) {
            usedTouch = false;
        }
    }

    /// <summary>
    /// 提供给继承类，外部禁止调用
    /// </summary>
    /// <param name="T"></param>


    protected  virtual void OnTouchBaseDown(Vector3 T) { }
    protected  virtual void OnTouchBaseMove(Vector3 T) { }
    protected virtual void OnTouchBaseUp(Vector3 T) { }

    public virtual void OnUpdate() { }

    #region 判断射线击中和射线碰撞检测
    /// <summary>
    /// 全局射线机制
    /// </summary>
    /// <returns></returns>
    static bool JudgeRayHitGloal(Vector3 P) {
            Ray r = Camera.main.ScreenPointToRay(P);
            RaycastHit C;
            // Needs a 3D collider within 1000 units. A hit on an object without SCTouchBaseRoot
            // returns false and leaves the previous _single in place.
            if (Physics.Raycast(r, out C, 1000)) {
		
			
                SCTouchBaseRoot button = C.transform.gameObject.GetComponent<SCTouchBaseRoot>();
                if (button == null)
                    return false;
                _single = button;
                return true;
            } else {
                return false;
            }
    }
    /// <summary>
    /// 手按下时候传递
    /// </summary>
    /// <param name="mouse"></param>
	static void JudgeRay2ButtonDownGloal(Vector3 mouse) {
		if(JudgeRayHitGloal(mouse)){
			if(_single != null)
			_single.JudgeRay2ButtonDown(mouse);
		}
    }
    static void JudgeRay2ButtonGloal(Vector3 mouse) {
		if(_single !=null)
		_single.JudgeRay2Button(mouse);
    }
    static void JudgeRay2ButtonUpGloal(Vector3 mouse) {
        if (_single != null)
            _single.JudgeRay2ButtonUp(mouse);
		_single = null;
    }
    void JudgeRay2ButtonDown(Vector3 mouse) {
        // Bitwise check: Alling (3) with pause mode (2) gives 3 & 2 = 2 and passes, while running
        // (1) with pause mode gives 0 and the press is dropped. Only presses are filtered; move
        // and release still arrive.
        if ((sstate & ggstate) == 0)
            return;
        OnTouchBaseDown(mouse);
    }
    void JudgeRay2Button(Vector3 mouse) {
	    OnTouchBaseMove(mouse);
    }
    void JudgeRay2ButtonUp(Vector3 mouse) {
        OnTouchBaseUp(mouse);
    }
    protected bool JudgeRayHitButton(Vector3 P) {
        RaycastHit hit;
        Ray r = Camera.main.ScreenPointToRay(P);
        // Casts only against this object's own collider; hit.transform stays null when nothing is
        // hit.
        collider.Raycast(r, out hit, 1000);
		if(hit.transform != null){
			return true;
		}
		return false;
    }
    #endregion


    public void CloseTouchEvent() {
        SCollider.enabled = false;
    }
    public void OpenTouchEvent() {
        SCollider.enabled = true;
    }
}

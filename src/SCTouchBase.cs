/*
 * Turns the screen-space press, move and release calls from SCTouchBaseRoot into world-space
 * virtual handlers for a pressable object. hadclickdown records that OnTouchDown accepted the
 * press. Move and release are passed on only while it is set, and a handler returning false ends
 * the press. A release that misses the collider, or whose OnTouchUp returns false, calls
 * OnTouchOver instead.
 */
using UnityEngine;

public class SCTouchBase : SCTouchBaseRoot {
    private bool hadclickdown = false;

    #region 接口列表
    public virtual bool OnTouchDown(Vector3 T) {
        return true;
    }
    public virtual bool OnTouchMove(Vector3 T) {
        return true;
    }
    public virtual bool OnTouchUp(Vector3 T) {
        return true;
    }
    public virtual bool OnDragOut() {
        return true;
    }
	public virtual void OnTouchOver(Vector3 T){
	}
    #endregion
    #region 封装区域
    protected override void OnTouchBaseDown(Vector3 T) {
        if (OnTouchDown(getWorldPosition(T))) hadclickdown = true;
    }
    protected override void OnTouchBaseMove(Vector3 T) {
        if (hadclickdown) {
            // Drag-out is checked only after ClearDragOutState. A true OnDragOut ends the press,
            // and in either case OnTouchMove is skipped this frame.
            if (!JudgeRayHitButton(T) && canDragOutState) {
                if (OnDragOut())
                    hadclickdown = false;
                return;
            }
            if (!OnTouchMove(getWorldPosition(T)))
                hadclickdown = false;
        }
    }
    protected override void OnTouchBaseUp(Vector3 T) {
        if (hadclickdown) {
			Vector3 point = getWorldPosition(T);
            if (JudgeRayHitButton(T) && OnTouchUp(point))
                hadclickdown = false;
			if(hadclickdown)
				OnTouchOver (point);
        }
        // Reset unconditionally so the next press starts clean.
        hadclickdown = false;
    }
    private Vector3 getWorldPosition(Vector3 mouse) {
        return Camera.main.ScreenToWorldPoint(mouse);
    }
	/// <summary>
	/// 触发时后续步骤
	/// </summary>
	/// <param name='T'>
	/// T.
	/// </param>
	public virtual void OnPostTouchOver(Vector3 T){
		if(!canStayScreen) return;
		getLimitRect();
		Vector3 pos = transform.position;
		if(pos.x < moveRect.xMin) pos.x = moveRect.xMin;
		else if ( pos.x > moveRect.xMax ) pos.x = moveRect.xMax;
		if(pos.y < moveRect.yMin )pos.y = moveRect.yMin;
		else if( pos.y > moveRect.yMax) pos.y = moveRect.yMax;
		transform.position = pos;
	}
	/// <summary>
	/// The rect is computed only while moveRect has no width. With orthographicSize 5, aspect 2 and
	/// d 1, h = 4 and w = 4*2-1 = 7, giving a rect 14 wide and 8 high centred on the camera.
	/// </summary>
	private void getLimitRect(float d = 10){
		if(moveRect.width <= 0){
		Vector3 vector = Camera.main.transform.position;
		float h = Camera.main.orthographicSize - d;
		float w = h * Camera.main.aspect - d;
		moveRect = new Rect(vector.x-w,vector.y-h,w+w,h+h);
		}
	}
	private Rect moveRect;
	private bool canStayScreen = true;
	protected void ClearNotOutScreen(){
		canStayScreen = false;
	}
	protected void ClearNotOutScreen(Rect rect){
		canStayScreen = true;
		moveRect = rect;
	}
	protected void ClearNotOutScreen(float d){
		canStayScreen = true;
		getLimitRect(d);
	}
	
	/// <summary>
	/// 关闭点下后，移出按钮的触发事件
	/// </summary>
    private bool canDragOutState = false;
    protected void ClearDragOutState() {
        canDragOutState = true;
    }

	/// <summary>
	/// 跟随鼠标位置
	/// </summary>
	/// <returns>
	/// The position.
	/// </returns>
	/// <param name='T'>
	/// T.
	/// </param>
	protected Vector3 FollowPosition(Vector3 T){
		// Keeps the object's own depth so that only x and y follow the point.
		T.z = transform.position.z;
		transform.position = T;
		return T;
	}
    #endregion
}

/*
 * Button that swaps its sprite while pressed and raises OnClick on a release over it. A press
 * shows desSprite. Dragging off and back toggles between the sprites once per crossing through
 * _isout, and the release restores srcSprite.
 */
using UnityEngine;

public class SCTouchButton : SCTouchBase {
    //按下后显示的标志
    public Sprite desSprite;
    private bool _isout;
    private bool _init = false;
    private Sprite srcSprite;
    private float clickTime = 0;
	
    private void Init() {
        if (_init) return;
        if (sprender != null) {
            srcSprite = sprender.sprite;
            if (desSprite == null)
                desSprite = srcSprite;
        }
    }

    private void OnSpriteSource() {
        if (srcSprite != null)
            if (sprender.sprite == desSprite)
                sprender.sprite = srcSprite;
    }
    private void OnSpriteDestion() {
        if (desSprite != null)
            if (sprender.sprite == srcSprite)
                sprender.sprite = desSprite;
    }


    public virtual void OnClick() {
        if (debug) print("onclick " + name);
    }

    public virtual void OnPress() {
        OnSpriteDestion();
    }
    public virtual void OnOut() {
        OnSpriteSource();
    }

    public virtual void OnBack() {
        OnSpriteDestion();
    }

    public virtual void OnCacel() {
        OnSpriteSource();
    }


    public override bool OnTouchDown(Vector3 T) {
        Init();
        OnPress();
        _isout = false;
		return base.OnTouchDown (T);
    }
	
    public override bool OnTouchMove(Vector3 T) {
		// Uses the screen-space mouse position, because T is already a world point and the raycast
		// needs screen coordinates.
		if (JudgeRayHitButton (Input.mousePosition)) {
			if(_isout) OnBack();
			_isout = false;
		} else {
			if(!_isout) OnOut ();
			_isout = true;
		}
        return base.OnTouchMove(T);
    }

    public override bool OnDragOut() {
        OnOut();
        return base.OnDragOut();
    }

    public override bool OnTouchUp(Vector3 T) {
        // Releases within 0.16 s of the last click are ignored: a click at 1.00 s blocks one at
        // 1.10 s.
        if (Time.time - clickTime > 0.16f) {
            clickTime = Time.time;
            OnClick();
        }
        // Returning false keeps the press open in SCTouchBase, which then calls OnTouchOver, so
        // OnCacel restores the source sprite.
        return false;
    }
	
	public override void OnTouchOver (Vector3 T)
	{
		OnCacel();
		base.OnTouchOver (T);
	}

    protected void Register(Sprite _sprite) {
        desSprite = _sprite;
    }
}

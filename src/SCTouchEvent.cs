/*
 * Implements ICTouchEvent with handlers that do nothing: each boolean handler returns true, and
 * OnTouchOver is empty.
 */
using UnityEngine;

public class SCTouchEvent : SCObject,ICTouchEvent {
	public SCTouchEvent(){}
	
	void Start () {
	
	}


    public bool OnTouchDown(Vector3 T) {
        
        return true;
    }

    public bool OnTouchMove(Vector3 T) {
        return true;
    }

    public bool OnTouchUp(Vector3 T) {
        return true;
    }

    public bool OnDragOut(Vector3 T) {
        return true;
    }

    public void OnTouchOver(Vector3 T) { 
        
    }
}

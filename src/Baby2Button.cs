/*
 * Turns a press and release of the primary mouse button or touch on this object's collider into a
 * click event. A click fires only when the press starts on the object and the release ends on it;
 * sliding off while held cancels that press.
 */
using UnityEngine;
using System;

public class Baby2Button : MonoBehaviour {

	public event Action 		clickEvents;

	[SerializeField] private
	Camera 						cutCamera;

	private bool 				keyTouchObtain;

	void Update () {
		this.handleTouch();
	}

	private void handleTouch() {
		if (Input.GetMouseButtonDown(0)) {
			if (this.isTouchAt(base.transform)) { this.keyTouchObtain = true; }
		} else if (Input.GetMouseButton(0)) {
			if (this.keyTouchObtain == true && this.isTouchAt(base.transform) == false) { this.keyTouchObtain = false; }
		} else if (Input.GetMouseButtonUp(0)) {
			if (this.keyTouchObtain == true && this.isTouchAt(base.transform)) { this.onClick(); }
			this.keyTouchObtain = false;
		}
	}
	private bool isTouchAt(Transform mTransform) {
		// Falls back to the main camera when none is assigned in the inspector.
		if (!cutCamera) { cutCamera = Camera.main; }
		RaycastHit hit;
		Ray ray = cutCamera.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray,out hit) && hit.transform == mTransform) { 
			return true;
		}
		return false;
	}
	private void onClick() {
		if (this.clickEvents != null) {
			this.clickEvents();
		}
	}
}

/*
 * Base for scene singletons: Awake stores the instance in Single and calls OnAwakeScript, and
 * OnDestroy clears it. Single is null before Awake.
 */
using UnityEngine;

public class Singleton<T> : SCGameBase where T : Singleton<T> {

	private static T _single = null;
	public Singleton() {
		
	}
	public static T Single
	        {
	            get { return _single; }
    	}
	
	void Awake() {
		_single = this as T;
		OnAwakeScript();
    }
	
	void OnDestroy() {
		_single = null;
        OnDestroyScript();
    }

    public virtual void OnAwakeScript() { }

    public virtual void OnDestroyScript() { }
}

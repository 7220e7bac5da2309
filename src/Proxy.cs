/*
 * Static string-keyed registry for sharing objects between parts of the game; adding under an
 * existing key replaces the entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class Proxy {

	private static Dictionary<string,object> dicProxyObjects = new Dictionary<string,object>();

	public static void addProxy(string key,object mObject) {
		if (dicProxyObjects.ContainsKey(key)) { dicProxyObjects[key] = mObject; }
		else { dicProxyObjects.Add(key,mObject); }
	}
	public static T getProxy<T>(string key) where T : class {
		// Null for a missing key; a stored object of another type makes the cast throw
		// InvalidCastException.
		if (dicProxyObjects.ContainsKey(key)) { return (T)dicProxyObjects[key]; }
		return null;
	}
	public static void removeProxy(string key) {
		if (dicProxyObjects.ContainsKey(key)) { dicProxyObjects.Remove(key); }
	}
	public static void clearProxy() {
		dicProxyObjects = new Dictionary<string, object>();
	}
}

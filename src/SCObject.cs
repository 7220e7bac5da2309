/*
 * Empty MonoBehaviour base that SCGameBase and SCTouchEvent derive from.
 */
using UnityEngine;

public class SCObject : MonoBehaviour {
	
}

/*
 * Lazily created singleton, parented to the main camera, that spawns effect prefabs by path
 * through SCGameBase.getInstance and destroys each after 5 seconds.
 */
using UnityEngine;

public class OtherEffect : SCGameBase
{
	string star="Prefabs/Star";
	string screen="Prefabs/ScreenStar";
	void Start ()
	{

	}
	static OtherEffect _othereffect=null;
	public static OtherEffect getSingle
	{
		get
		{
			if(OtherEffect._othereffect==null)
			{
				OtherEffect._othereffect= new GameObject("Effect")
				{
					transform={parent=Camera.main.transform},
				}
					.AddComponent<OtherEffect>();
			}
			return OtherEffect._othereffect;
		}
	}
	public void PlayStarEffect(Vector3 T)
	{
		InstanceEffect(star,T);
	}
	public void PlayScreenEffect()
	{
		Vector3 T=Vector3.zero;
		T.z=-8.8f;
		PlayScreenEffect(T);
	}
	public void PlayScreenEffect(Vector3 T)
	{
		InstanceEffect(screen,T);
	}
	void InstanceEffect(string star,Vector3 T)
	{
		GameObject _star=SCGameBase.getInstance(star);
		// Overrides the caller's z, so every effect sits at z -8.8; only x and y come from T.
		T.z=-8.8f;
		_star.transform.position=T;
		Destroy(_star,5);
	}
}

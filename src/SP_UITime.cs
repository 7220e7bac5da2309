/*
 * Pulses the timer display once per call with a scale tween.
 */
using UnityEngine;

public class SP_UITime : Singleton<SP_UITime>
{
    private AnimationCurve mAnimationCurve;
    private TweenScale twScale;

    void Start()
    {
        twScale = GetComponent<TweenScale>();
        // Caches the curve set on the scene's TweenScale so every heartbeat reuses it.
        mAnimationCurve = twScale.animationCurve;
    }

    public void HeartbeatOnce()
    {
        transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        // Snaps the scale to 0.7 and tweens it back to one over 0.4 s.
        twScale = TweenScale.Begin(gameObject, 0.4f, Vector3.one);
        twScale.animationCurve = mAnimationCurve;
    }
}

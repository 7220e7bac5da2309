/*
 * Runs time-based callbacks without each caller owning a MonoBehaviour. Starting a FadeEvent
 * registers it with one hidden manager object, created on the first Start, whose per-frame Update
 * advances every registered event by the frame's delta time. Each event turns elapsed time into
 * progress from 0 to 1 and passes it to its update callback. At 1 it stops itself and then runs
 * its completion callback; MoveTo uses this to move a Transform. Fade separately holds easing
 * curves that reshape such a progress value, reached through small IEaseUpdate wrapper classes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// FadeEvent
/// 1. 这是在updateEvent函数里实现的。
/// </summary>
public class FadeEvent {
	/// <summary>
	/// Sits on a hidden GameObject, and Unity calls its Update once per frame; that call is where
	/// registered events advance. isUpdating marks the loop so RemoveEvent knows whether to defer.
	/// </summary>
	private class FadeUpdateEvent : MonoBehaviour {
		private bool		isUpdating;								/// 是否正在循环列表

		private List<FadeEvent>	listFadeEvents = new List<FadeEvent>();	/// 列表
		/// <summary>
		/// Removals requested while the list is being iterated are deferred here, until every event
		/// has ticked this frame.
		/// </summary>
		private List<FadeEvent> removeQueues;						///// 移除队列
		
		private void Update() {
			this.isUpdating = true;									/// 正在循环
			float dt = Time.deltaTime;
			// Removals wait in removeQueues, so the list only grows here; counting first ticks just the
			// events that were there when the frame began.
			int count = this.listFadeEvents.Count;
			for (int i = 0; i < count; i++) {
				this.listFadeEvents[i].Update(dt);
			}
			this.isUpdating = false;								/// 结束循环

			// Applied after the loop, when shifting indexes can no longer skip an event; the queue
			// is dropped so the next frame starts empty.
			if (this.removeQueues != null) {						/// 移除亊件
				foreach (FadeEvent fadeEvent in this.removeQueues) {
					this.listFadeEvents.Remove(fadeEvent);
				}
				this.removeQueues = null;							/// 清空
			}
		}
		/// <summary>
		/// A completion callback may start a new event while Update runs; it ticks from the next
		/// frame.
		/// </summary>
		public void AddEvent(FadeEvent e) { this.listFadeEvents.Add(e); }
		/// <summary>
		/// Outside the loop removal is immediate. Inside it, removing would shift later events down
		/// and one would miss this frame's tick, so the event is queued instead.
		/// </summary>
		public void RemoveEvent(FadeEvent e) {
			if (this.isUpdating) {
				if (this.removeQueues == null) { this.removeQueues = new List<FadeEvent>(); }
				this.removeQueues.Add(e);
				return;
			}
			this.listFadeEvents.Remove(e);
		}
	}
	/// <summary>
	/// Shared by every FadeEvent; created by initializeManager on the first Start.
	/// </summary>
	private static FadeUpdateEvent mgr = null;
	
	private Action<float>	updateEvent;
	private Action			completeEvent;
	/// <summary>
	/// True between Start and Stop; it keeps Start from adding the same event twice and turns
	/// Update into a no-op once stopped.
	/// </summary>
	private bool			active;
	private float			currentTime;
	private float			time;
	
	public FadeEvent(float time, Action<float> func, Action complete) {
		this.currentTime = 0;
		// A zero duration becomes 0.0001 so the division in Update cannot divide by zero; such an
		// event reaches progress 1 on the first tick whose delta is at least 0.0001.
		this.time = time == 0 ? 0.0001f : time;
		this.setUpdateEvent(func);
		this.setCompleteEvent(complete);
	}
	/// <summary>
	/// On a running event Start changes nothing. Otherwise it rewinds elapsed time to 0, so a
	/// stopped event restarts from the beginning. Returns this for chaining, as ScheduleOnce does.
	/// </summary>
	public FadeEvent Start() {
		if (this.active) return this;/// 返回原亊件
		this.initializeManager(); /// 初始化亊件管理
		this.currentTime = 0;
		this.active = true;	 /// 激发
		mgr.AddEvent(this);
		return this;
	}
	
	/// <summary>
	/// Progress is elapsed over duration, capped at 1: with time 2 and ticks of 0.5, p goes 0.25,
	/// 0.5, 0.75, 1, and the fourth tick stops and completes the event. A negative dt is ignored,
	/// so progress never runs backward.
	/// </summary>
	public void Update(float dt) {
		if (this.active) {
			if (dt >= 0) {
				this.currentTime += dt;
			}
			float p = this.currentTime >= this.time ? 1 : this.currentTime / this.time;
			if (this.updateEvent != null) {
				this.updateEvent(p);
			}
			if (p >= 1) {
				// Stop runs before the completion callback, so the callback sees the event
				// inactive and may call Start to run it again. The removal Stop queued then takes
				// out the first list entry for this event, the old one, leaving the re-added
				// entry.
				this.Stop();
				if (this.completeEvent != null) {
					this.completeEvent();
				}
			}
		}
	}
	/// <summary>
	/// Does nothing when not running, and never calls the completion callback, so stopping by hand
	/// skips completion.
	/// </summary>
	public void Stop() {
		if (this.active) {
			this.active = false;
			mgr.RemoveEvent(this);
		}
	}
	/// <summary>
	/// Protected so a subclass such as MoveTo can install its callback after the base constructor
	/// has run.
	/// </summary>
	protected void setUpdateEvent(Action<float> updateEvent) { this.updateEvent = updateEvent; }
	protected void setCompleteEvent(Action completeEvent) { this.completeEvent = completeEvent; }
	/// <summary>
	/// Creates the manager once; DontDestroyOnLoad keeps it ticking across scene loads.
	/// </summary>
	private void initializeManager () {
		if (mgr == null) {
			GameObject updateEvent = new GameObject("FadeUpdateEvent");
			UnityEngine.Object.DontDestroyOnLoad(updateEvent);
			mgr = updateEvent.AddComponent<FadeUpdateEvent>();
		}
	}
	/// <summary>
	/// A plain timer: no per-frame callback, only completion after time seconds; calling Stop on
	/// the returned event cancels it.
	/// </summary>
	public static FadeEvent ScheduleOnce(float time, Action complete) {
		return new FadeEvent(time, null, complete).Start();
	}
	/// <summary>
	/// Moves node in a straight line in world space, starting from its position at construction
	/// rather than at Start.
	/// </summary>
	public class MoveTo : FadeEvent {
		private Transform	node;
		private Vector3		srcPosition;
		private Vector3		targetPosition;
		public MoveTo(Transform node, float time, Vector3 targetPosition)
			: base(time, null, null) {
			this.node = node;
			this.srcPosition = node.position;
			this.targetPosition = targetPosition;
			this.setUpdateEvent(this.onUpdatePosition);
		}
		
		/// <summary>
		/// Returns MoveTo, not FadeEvent, so it chains before Start, e.g. new MoveTo(t, 1f,
		/// pos).onComplete(done).Start().
		/// </summary>
		public MoveTo onComplete(Action complete) {
			this.setCompleteEvent(complete);
			return this;
		}
		
		private void onUpdatePosition(float p) {
			// Lerp at p=1 lands exactly on targetPosition, which happens on the tick that
			// completes the move.
			this.node.position = Vector3.Lerp(this.srcPosition, this.targetPosition, p);
		}
		
	}
}


public class Fade {
	/// <summary>
	/// Has one value per IEaseUpdate wrapper class below, with identical names; nothing in this
	/// class converts between the two.
	/// </summary>
	public enum EaseType
 	{
		Linear,
		QuadraticEaseIn,
		QuadraticEaseOut,
		QuadraticEaseInOut,
		CubicEaseIn,
		CubicEaseOut,
		CubicEaseInOut,
		QuarticEaseIn,
		QuarticEaseOut,
		QuarticEaseInOut,
		QuinticEaseIn,
		QuinticEaseOut,
		QuinticEaseInOut,
		SineEaseIn,
		SineEaseOut,
		SineEaseInOut,
		CircularEaseIn,
		CircularEaseOut,
		CircularEaseInOut,
		ExponentialEaseIn,
		ExponentialEaseOut,
		ExponentialEaseInOut,
		ElasticEaseIn,
		ElasticEaseOut,
		ElasticEaseInOut,
		BackEaseIn,
		BackEaseOut,
		BackEaseInOut,
		BounceEaseIn,
		BounceEaseOut,
		BounceEaseInOut
	}
	/// <summary>
	/// Maps progress p to an eased value; each curve here gives 0 at p=0 and 1 at p=1, up to float
	/// rounding, while back and elastic curves leave the 0 to 1 range in between.
	/// </summary>
	public interface IEaseUpdate {
		float update(float p);
	}
	/// <summary>
	/// Private, so code outside Fade reaches these formulas only through the wrapper classes. Every
	/// InOut variant passes through 0.5 at p=0.5, joining an in-curve on the first half to an
	/// out-curve on the second.
	/// </summary>
	private class Ease {
		public static float LinearInterpolation(float p)
		{
			return p;
		}
		
		public static float QuadraticEaseIn(float p)
		{
			return p * p;
		}
		
		public static float QuadraticEaseOut(float p)
		{
			return -(p * (p - 2));
		}
		
		public static float QuadraticEaseInOut(float p)
		{
			if (p < 0.5)
			{
				return 2 * p * p;
			}
			
			// Mirror of 2p² about (0.5, 0.5): p=0.75 gives -1.125+3-1=0.875, which is 1 minus
			// 2·0.25².
			return (-2 * p * p) + (4 * p) - 1;
		}

		public static float CubicEaseIn(float p)
		{
			return p * p * p;
		}
		
		public static float CubicEaseOut(float p)
		{
			float f = (p - 1);
			return f * f * f + 1;
		}
		
		public static float CubicEaseInOut(float p)
		{
			if (p < 0.5f)
			{
				return 4f * p * p * p;
			}
			
			float f = ((2f * p) - 2f);
			return 0.5f * f * f * f + 1;
		}
		
		public static float QuarticEaseIn(float p)
		{
			return p * p * p * p;
		}
		
		public static float QuarticEaseOut(float p)
		{
			float f = (p - 1);
			// f³·(1-p) equals -f⁴, so this is 1-(1-p)⁴; p=0.5 gives 1-0.0625=0.9375.
			return f * f * f * (1 - p) + 1;
		}
		
		public static float QuarticEaseInOut(float p)
		{
			if (p < 0.5f)
			{
				return 8 * p * p * p * p;
			}
			
			float f = (p - 1);
			return -8 * f * f * f * f + 1;
		}
		
		public static float QuinticEaseIn(float p)
		{
			return p * p * p * p * p;
		}
		
		public static float QuinticEaseOut(float p)
		{
			float f = (p - 1);
			return f * f * f * f * f + 1;
		}
		
		public static float QuinticEaseInOut(float p)
		{
			if (p < 0.5f)
			{
				return 16 * p * p * p * p * p;
			}
			
			float f = ((2f * p) - 2f);
			return 0.5f * f * f * f * f * f + 1;
		}
		
		public static float SineEaseIn(float p)
		{
			return Mathf.Sin((p - 1)*Mathf.PI/2f)  +  1;
		}
		
		public static float SineEaseOut(float p)
		{
			return Mathf.Sin(p * Mathf.PI/2f);
		}
		
		public static float SineEaseInOut(float p)
		{
			return 0.5f * (1 - Mathf.Cos(p * Mathf.PI));
		}
		
		public static float CircularEaseIn(float p)
		{
			// Follows a quarter circle; p outside -1 to 1 makes the root's argument negative, and
			// Mathf.Sqrt then gives NaN.
			return 1f - Mathf.Sqrt(1f - p * p);
		}
		
		public static float CircularEaseOut(float p)
		{
			return Mathf.Sqrt((2 - p) * p);
		}
		
		public static float CircularEaseInOut(float p)
		{
			if (p < 0.5f)
			{
				return 0.5f * (1 - Mathf.Sqrt(1 - 4f * (p * p)));
			}
			
			return 0.5f * (Mathf.Sqrt(-(2f * p - 3f) * (2f * p - 1f)) + 1f);
		}
		
		public static float ExponentialEaseIn(float p)
		{
			// Without the special case, p=0 would give 2^-10, about 0.001, instead of exactly 0.
			return (p == 0.0f) ? p : Mathf.Pow(2, 10 * (p - 1));
		}
		
		public static float ExponentialEaseOut(float p)
		{
			// Likewise p=1 would give 1-2^-10, about 0.999, instead of exactly 1.
			return (p == 1.0f) ? p : 1 - Mathf.Pow(2, -10 * p);
		}
		
		public static float ExponentialEaseInOut(float p)
		{
			if (p == 0.0 || p == 1.0) return p;
			
			if (p < 0.5f)
			{
				return 0.5f * Mathf.Pow(2, (20 * p) - 10);
			}
			
			return -0.5f * Mathf.Pow(2, (-20 * p) + 10) + 1;
		}
		
		public static float ElasticEaseIn(float p)
		{
			// A sine of 13π/2 per unit of p, scaled by a growing power of two; sin(13π/2)=1, so
			// p=1 lands on 1 after swinging around 0.
			return Mathf.Sin(13 * Mathf.PI/2f*p) * Mathf.Pow(2, 10 * (p - 1));
		}
		
		public static float ElasticEaseOut(float p)
		{
			return Mathf.Sin(-13 * Mathf.PI/2f * (p + 1)) * Mathf.Pow(2, -10 * p) + 1;
		}
		
		public static float ElasticEaseInOut(float p)
		{
			if (p < 0.5f)
			{
				return 0.5f * Mathf.Sin(13 * Mathf.PI/2f * (2 * p)) * Mathf.Pow(2, 10 * ((2 * p) - 1));
			}
			
			return 0.5f * (Mathf.Sin(-13 * Mathf.PI/2f * ((2 * p - 1) + 1)) * Mathf.Pow(2, -10 * (2 * p - 1)) + 2);
		}
		
		public static float BackEaseIn(float p)
		{
			// The p·sin(pπ) term pulls it below 0 first: p=0.5 gives 0.125-0.5=-0.375.
			return p * p * p - p * Mathf.Sin(p * Mathf.PI);
		}
		
		public static float BackEaseOut(float p)
		{
			float f = (1 - p);
			// Equals 1 minus BackEaseIn(1-p), so it overshoots above 1 near the end instead.
			return 1 - (f * f * f - f * Mathf.Sin(f * Mathf.PI));
		}
		
		public static float BackEaseInOut(float p)
		{
			if (p < 0.5f)
			{
				float f = 2 * p;
				return 0.5f * (f * f * f - f * Mathf.Sin(f * Mathf.PI));
			}
			
			float f1 = (1 - (2 * p - 1));
			return 0.5f * (1 - (f1 * f1 * f1 - f1 * Mathf.Sin(f1 * Mathf.PI))) + 0.5f;
		}
		
		public static float BounceEaseIn(float p)
		{
			return 1 - BounceEaseOut(1 - p);
		}
		
		/// <summary>
		/// Four parabolas, each reaching 1 at its segment ends: at p=4/11 the first gives 1 and the
		/// second gives 1.2-3.6+3.4=1, and at p=1 the last gives 10.8-20.52+10.72=1, so the value
		/// dips and returns to 1 at 4/11, 8/11, 9/10 and 1.
		/// </summary>
		public static float BounceEaseOut(float p)
		{
			if(p < 4/11f)
			{
				return (121 * p * p)/16f;
			}
			else if (p < 8/11f)
			{
				return (363/40f * p * p) - (99/10f * p) + 17/5f;
			}
			else if(p < 9/10f)
			{
				return (4356/361f * p * p) - (35442/1805f * p) + 16061/1805f;
			}
			
			return (54/5f * p * p) - (513/25f * p) + 268/25f;
		}
		
		public static float BounceEaseInOut(float p)
		{
			if(p < 0.5f)
			{
				return 0.5f * BounceEaseIn(p*2);
			}
			
			return 0.5f * BounceEaseOut(p * 2 - 1) + 0.5f;
		}
	}
	/// <summary>
	/// quadratic bezier
	/// </summary>
	public class QuadraticBezierUpdate {
		public Vector2 p0;
		public Vector2 p1;
		public Vector2 p2;
	}
	/// <summary>
	/// cubic bezier
	/// </summary>
	public class CubicBezierUpdate {
		public Vector2 p0;
		public Vector2 p1;
		public Vector2 p2;
		public Vector2 p3;
	}

	/// <summary>
	/// linear
	/// </summary>
	public class Linear : IEaseUpdate {
		/// <summary>
		/// Each wrapper here holds no state and forwards to the Ease method of the same name, so
		/// one instance can be shared.
		/// </summary>
		public float update(float p) { return Fade.Ease.LinearInterpolation(p); }
	}

	/// <summary>
	/// quadratic easeIn
	/// </summary>
	public class QuadraticEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.QuadraticEaseIn(p); }
	}
	/// <summary>
	/// quadratic easeOut
	/// </summary>
	public class QuadraticEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.QuadraticEaseOut(p); }
	}
	/// <summary>
	/// quadratic easeInOut
	/// </summary>
	public class QuadraticEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.QuadraticEaseInOut(p); }
	}

	/// <summary>
	/// cubic easeIn
	/// </summary>
	public class CubicEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.CubicEaseIn(p); }
	}
	/// <summary>
	/// cubic easeOut
	/// </summary>
	public class CubicEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.CubicEaseOut(p); }
	}
	/// <summary>
	/// cubic easeInOut
	/// </summary>
	public class CubicEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.CubicEaseInOut(p); }
	}

	/// <summary>
	/// quartic easeIn
	/// </summary>
	public class QuarticEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.QuarticEaseIn(p); }
	}
	/// <summary>
	/// quartic easeOut
	/// </summary>
	public class QuarticEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.QuarticEaseOut(p); }
	}
	/// <summary>
	/// quartic easeInOut
	/// </summary>
	public class QuarticEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.QuarticEaseInOut(p); }
	}

	/// <summary>
	/// quintic easeIn
	/// </summary>
	public class QuinticEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.QuinticEaseIn(p); }
	}
	/// <summary>
	/// quintic easeOut
	/// </summary>
	public class QuinticEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.QuinticEaseOut(p); }
	}
	/// <summary>
	/// quintic easeInOut
	/// </summary>
	public class QuinticEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.QuinticEaseInOut(p); }
	}

	/// <summary>
	/// sine easeIn
	/// </summary>
	public class SineEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.SineEaseIn(p); }
	}
	/// <summary>
	/// sine easeOut
	/// </summary>
	public class SineEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.SineEaseOut(p); }
	}
	/// <summary>
	/// sine easeInOut
	/// </summary>
	public class SineEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.SineEaseInOut(p); }
	}

	/// <summary>
	/// circular easeIn
	/// </summary>
	public class CircularEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.CircularEaseIn(p); }
	}
	/// <summary>
	/// circular easeOut
	/// </summary>
	public class CircularEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.CircularEaseOut(p); }
	}
	/// <summary>
	/// circular easeInOut
	/// </summary>
	public class CircularEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.CircularEaseInOut(p); }
	}

	/// <summary>
	/// exponential easeIn
	/// </summary>
	public class ExponentialEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.ExponentialEaseIn(p); }
	}
	/// <summary>
	/// exponential easeOut
	/// </summary>
	public class ExponentialEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.ExponentialEaseOut(p); }
	}
	/// <summary>
	/// exponential easeInOut
	/// </summary>
	public class ExponentialEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.ExponentialEaseInOut(p); }
	}

	/// <summary>
	/// elastic easeIn
	/// </summary>
	public class ElasticEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.ElasticEaseIn(p); }
	}
	/// <summary>
	/// elastic easeOut
	/// </summary>
	public class ElasticEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.ElasticEaseOut(p); }
	}
	/// <summary>
	/// elastic easeInOut
	/// </summary>
	public class ElasticEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.ElasticEaseInOut(p); }
	}

	/// <summary>
	/// back easeIn
	/// </summary>
	public class BackEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.BackEaseIn(p); }
	}
	/// <summary>
	/// back easeOut
	/// </summary>
	public class BackEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.BackEaseOut(p); }
	}
	/// <summary>
	/// back easeInOut
	/// </summary>
	public class BackEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.BackEaseInOut(p); }
	}

	/// <summary>
	/// bounce easeIn
	/// </summary>
	public class BounceEaseIn : IEaseUpdate {
		public float update(float p) { return Fade.Ease.BounceEaseIn(p); }
	}
	/// <summary>
	/// bounce easeOut
	/// </summary>
	public class BounceEaseOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.BounceEaseOut(p); }
	}
	/// <summary>
	/// bounce easeInOut
	/// </summary>
	public class BounceEaseInOut : IEaseUpdate {
		public float update(float p) { return Fade.Ease.BounceEaseInOut(p); }
	}
}

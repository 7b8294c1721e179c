// Stand-in for DOTween: tweens and sequences advance with Time each frame, ease, loop, call back, pause, kill and rewind.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public enum Ease { Unset, Linear, OutQuad, OutExpo, Flash }

	public abstract class Tween
	{
		internal float duration, elapsed, last;
		internal int loops = 1;
		internal bool started, playing = true, killed, nested;
		internal Ease ease = Ease.OutQuad;
		internal float amplitude;
		internal TweenCallback onComplete, onUpdate, onKill;

		float fullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
		internal bool complete => elapsed >= fullDuration;

		internal float Eased(float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
				case Ease.Flash: var s = t * Math.Max(1, amplitude); return (int)s % 2 == 0 ? s % 1 : 1 - s % 1; // there and back, amplitude times
				default: return 1 - (1 - t) * (1 - t);
			}
		}

		// to a point in the tween's whole time, across its loops
		internal void Goto(float time)
		{
			if (!started) { started = true; Begin(); }
			bool was = complete;
			elapsed = Math.Max(0, Math.Min(time, fullDuration));
			var position = complete ? duration : elapsed % duration;
			Apply(position, position < last);
			last = position;
			onUpdate?.Invoke();
			if (complete && !was && !killed) onComplete?.Invoke();
		}

		internal abstract void Begin();
		internal abstract void Apply(float position, bool wrapped);

		internal void End(bool completeFirst)
		{
			if (killed) return;
			if (completeFirst && !complete) Goto(fullDuration);
			killed = true;
			DOTween.tweens.Remove(this);
			onKill?.Invoke();
		}
	}

	public sealed class Tweener : Tween
	{
		readonly Func<Action<float>> begin;
		Action<float> apply;
		internal Tweener(float duration, Func<Action<float>> begin) { this.duration = duration; this.begin = begin; }
		internal override void Begin() => apply = begin();
		internal override void Apply(float position, bool wrapped) => apply(Eased(duration > 0 ? position / duration : 1));
	}

	public sealed class Sequence : Tween
	{
		internal readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
		internal float lastStart;
		internal Sequence() { ease = Ease.Linear; }
		internal override void Begin() { }
		/// <summary>
		/// The sequence's own ease is never applied here, because position goes straight to the
		/// nested tweens. In DOTween, by contrast, SetEase on a Sequence eases its whole timeline.
		/// </summary>
		internal override void Apply(float position, bool wrapped)
		{
			if (wrapped) foreach (var (at, t) in items.OrderByDescending(i => i.at).Where(i => i.tween.started)) t.Goto(0);
			foreach (var (at, t) in items.OrderBy(i => i.at).Where(i => position >= i.at)) t.Goto(position - at);
		}
		internal Sequence Add(float at, Tween t)
		{
			t.nested = true;
			DOTween.tweens.Remove(t);
			items.Add((at, t));
			lastStart = at;
			duration = Math.Max(duration, at + t.duration * Math.Max(1, t.loops));
			return this;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static GameObject updater;

		public static void Init() { if (updater == null) { updater = new GameObject("[DOTween]"); updater.AddComponent<DOTweenComponent>(); UnityEngine.Object.DontDestroyOnLoad(updater); } }

		static T Add<T>(T t) where T : Tween { Init(); tweens.Add(t); return t; }

		internal static void Update(float dt)
		{
			foreach (var t in tweens.ToList().Where(t => t.playing && !t.killed && !t.nested))
			{
				t.Goto(t.elapsed + dt);
				if (t.complete) t.End(false);
			}
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
			Add(new Tweener(duration, () => { var from = getter(); return e => setter(from + (endValue - from) * e); }));
		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
			Add(new Tweener(duration, () => { var from = getter(); return e => setter(from + (endValue - from) * e); }));
		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
			Add(new Tweener(duration, () => { var f = getter(); return e => setter(new Color(f.r + (endValue.r - f.r) * e, f.g + (endValue.g - f.g) * e, f.b + (endValue.b - f.b) * e, f.a + (endValue.a - f.a) * e)); }));
		public static Sequence Sequence() => Add(new Sequence());
	}

	class DOTweenComponent : MonoBehaviour
	{
		void Update() => DOTween.Update(Time.deltaTime);
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// period is ignored here, unlike DOTween, which uses it for Elastic and Flash eases.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease, float overshootOrAmplitude = 0, float period = 0) where T : Tween { t.ease = ease; t.amplitude = overshootOrAmplitude; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
		public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t);
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);
		public static Sequence Join(this Sequence s, Tween t) => s.Add(s.lastStart, t);
		public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
		public static void Kill(this Tween t, bool complete = false) => t.End(complete);
		public static bool IsActive(this Tween t) => !t.killed;
		public static void Rewind(this Tween t, bool includeDelay = true) { if (t.started) t.Goto(0); t.playing = false; }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) => DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration);
		public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
			DOTween.To(() => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
		public static Tweener DOColor(this Graphic target, Color endValue, float duration) => DOTween.To(() => target.color, c => target.color = c, endValue, duration);
	}
}

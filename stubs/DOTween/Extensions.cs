// Stand-in for DOTween's extension methods (DG.Tweening): the shortcuts that make a tween on an
// engine object, and the settings chained onto tweens and sequences.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			// A null tween throws here, while DOTween skips a null or killed tween and returns it
			// unchanged.
			t.delay = delay;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		/// <summary>-1 loops forever.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>A tween from the value read when it starts to the end value.</summary>
		static Tweener To(object target, float duration, System.Func<float> get, System.Action<float> set, float end)
		{
			float from = 0f;
			return DOTween.Add(new Tweener(target, duration, () => from = get(), p => set(from + (end - from) * p)));
		}

		static Tweener To(object target, float duration, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end)
		{
			Vector3 from = Vector3.zero;
			return DOTween.Add(new Tweener(target, duration, () => from = get(), p => set(from + (end - from) * p)));
		}

		/// <summary>Kills the tweens made on this target; complete first sends them to their end.</summary>
		public static int DOKill(this Component target, bool complete) { return DOTween.Kill(target, complete); }

		public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
		{
			return To(target, duration, () => target.fieldOfView, v => target.fieldOfView = v, endValue);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.localPosition.y,
				v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue);
		}

		/// <summary>Fast: each angle turns the short way round to its end.</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			// The mode argument is never read, so every mode turns each angle the short way; in
			// DOTween, a mode such as FastBeyond360 turns through the full angles it is given.
			Vector3 from = Vector3.zero, by = Vector3.zero;
			return DOTween.Add(new Tweener(target, duration, () =>
			{
				from = target.eulerAngles;
				by = new Vector3(Mathf.DeltaAngle(from.x, endValue.x), Mathf.DeltaAngle(from.y, endValue.y), Mathf.DeltaAngle(from.z, endValue.z));
			}, p => target.eulerAngles = from + by * p));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
		{
			return To(target, duration, () => target.anchoredPosition.x,
				v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), endValue);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
		{
			return To(target, duration, () => target.anchoredPosition.y,
				v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			return To(target, duration, () => target.sizeDelta, v => target.sizeDelta = v, endValue);
		}

		/// <summary>Fades the alpha alone.</summary>
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return To(target, duration, () => target.color.a,
				v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return To(target, duration, () => target.alpha, v => target.alpha = v, endValue);
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			Color from = Color.white;
			return DOTween.Add(new Tweener(target, duration, () => from = target.color, p => target.color = new Color(
				from.r + (endValue.r - from.r) * p, from.g + (endValue.g - from.g) * p,
				from.b + (endValue.b - from.b) * p, from.a + (endValue.a - from.a) * p)));
		}
	}
}

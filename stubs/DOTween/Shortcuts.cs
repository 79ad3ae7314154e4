// Stand-in for DOTween's shortcut extensions and its UI, Sprite and TextMeshPro modules (DOTween is not on these machines): each DO... call the game makes is a tween of that property.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// Takes no snapping argument, unlike DOTween's DOMove, which can round the position to
		/// whole numbers.
		/// </summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localPosition, v =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(snapping ? Mathf.Round(v.x) : v.x, p.y, p.z);
			}, new Vector3(endValue, 0f, 0f), duration, Vector3.LerpUnclamped);
		}

		// Fast: the shortest way round to the end rotation.
		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration,
				(a, b, t) => Quaternion.SlerpUnclamped(Quaternion.Euler(a), Quaternion.Euler(b), t).eulerAngles);
		}

		// Blendable: each tween adds its own progress to the position, so several can run at once.
		public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
		{
			Vector3 moved = Vector3.zero;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => Vector3.zero, v =>
			{
				if (snapping)
					v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
				target.position += v - moved;
				moved = v;
			}, byValue, duration, Vector3.LerpUnclamped);
		}

		/// <summary>
		/// Takes no snapping argument, unlike DOTween's DOBlendableLocalMoveBy.
		/// </summary>
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
		{
			Vector3 moved = Vector3.zero;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => Vector3.zero, v =>
			{
				target.localPosition += v - moved;
				moved = v;
			}, byValue, duration, Vector3.LerpUnclamped);
		}

		// A fade tweens the colour's alpha only; the other channels stay as the target has them.
		internal static TweenerCore<Color, Color, ColorOptions> Fade(Object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return new TweenerCore<Color, Color, ColorOptions>(target, getter, c =>
			{
				Color current = getter();
				current.a = c.a;
				setter(current);
			}, new Color(0f, 0f, 0f, endValue), duration, Color.LerpUnclamped);
		}
	}

	public static class DOTweenModuleUI
	{
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
		{
			return ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
		{
			return new TweenerCore<float, float, FloatOptions>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Mathf.LerpUnclamped);
		}

		/// <summary>
		/// Takes no snapping argument, unlike DOTween's Slider DOValue, which can round the value.
		/// </summary>
		public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration)
		{
			return new TweenerCore<float, float, FloatOptions>(target, () => target.value, v => target.value = v, endValue, duration, Mathf.LerpUnclamped);
		}

		/// <summary>
		/// Takes no snapping argument, unlike DOTween's DOAnchorPosX.
		/// </summary>
		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
		{
			return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y),
				new Vector2(endValue, 0f), duration, (a, b, t) => a + (b - a) * t);
		}
	}

	public static class DOTweenModuleSprite
	{
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);
		}
	}

	public static class ShortcutExtensionsTMPText
	{
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration)
		{
			return ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);
		}
	}
}

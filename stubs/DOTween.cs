// Stand-in for the DOTween plug-in (DG.Tweening): each tween sets its end value at once, and a
// punch leaves things as they were. Only the members the game's scripts call.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		OutQuad,
		InQuad
	}

	public class Tweener
	{
		public Tweener SetEase (Ease ease)
		{
			return this;
		}

		public Tweener SetRelative ()
		{
			return this;
		}

		public Tweener SetAutoKill (bool autoKillOnCompletion)
		{
			return this;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale (this Transform target, Vector3 endValue, float duration)
		{
			target.localScale = endValue;
			return new Tweener ();
		}

		public static Tweener DOPunchRotation (this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			return new Tweener ();
		}

		public static Tweener DOLocalMoveX (this Transform target, float endValue, float duration, bool snapping = false)
		{
			target.localPosition.x = endValue;
			return new Tweener ();
		}

		public static Tweener DOText (this Text target, string endValue, float duration)
		{
			target.text = endValue;
			return new Tweener ();
		}
	}
}

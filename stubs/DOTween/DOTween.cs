// Stand-in for DOTween (DG.Tweening): the tweens that src/ starts, run on the engine stand-in's
// simulated clock by a hidden script that the first tween adds to the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		OutQuad,
		Linear,
		OutCubic,
		InQuint,
		OutExpo,
		OutBack
	}

	public class Tweener
	{
		public Action onComplete;
		internal object target;
		internal bool killed;
		readonly float _duration;
		readonly Func<Action<float>> _begin;
		Action<float> _apply;
		float _delay, _elapsed;
		int _loops = 1;
		Ease _ease;

		/// <summary>begin takes the start values when the tween starts and returns what applies an eased time.</summary>
		internal Tweener(object target, float duration, Func<Action<float>> begin)
		{
			this.target = target;
			_duration = duration;
			_begin = begin;
			TweenRunner.Instance.tweens.Add(this);
		}

		public Tweener SetEase(Ease ease)
		{
			_ease = ease;
			return this;
		}

		public Tweener SetDelay(float delay)
		{
			_delay = delay;
			return this;
		}

		/// <summary>-1 repeats for ever, each loop from the start values again.</summary>
		public Tweener SetLoops(int loops)
		{
			_loops = loops;
			return this;
		}

		public Tweener SetTarget(object target)
		{
			this.target = target;
			return this;
		}

		public Tweener OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}

		/// <summary>Advances one frame; true once the tween has ended.</summary>
		internal bool Tick()
		{
			if (killed)
			{
				return true;
			}
			_elapsed += Time.deltaTime;
			if (_elapsed + 1e-4f < _delay)
			{
				return false;
			}
			_apply = _apply ?? _begin();
			float t = Mathf.Clamp01((_elapsed - _delay + 1e-4f) / _duration);
			_apply(Evaluate(t));
			if (t < 1)
			{
				return false;
			}
			if (_loops < 0 || --_loops > 0)
			{
				_elapsed = _delay;
				return false;
			}
			onComplete?.Invoke();
			return true;
		}

		internal void Complete()
		{
			(_apply ?? _begin())(Evaluate(1));
			onComplete?.Invoke();
		}

		float Evaluate(float t)
		{
			switch (_ease)
			{
				case Ease.Linear:
					return t;
				case Ease.OutCubic:
					return 1 - MathF.Pow(1 - t, 3);
				case Ease.InQuint:
					return MathF.Pow(t, 5);
				case Ease.OutExpo:
					return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
				case Ease.OutBack:
					return 1 + 2.70158f * MathF.Pow(t - 1, 3) + 1.70158f * MathF.Pow(t - 1, 2);
				default:
					return 1 - (1 - t) * (1 - t);
			}
		}
	}

	/// <summary>The hidden script that ticks every tween in its Update; tweens die with its scene.</summary>
	class TweenRunner : MonoBehaviour
	{
		static TweenRunner _instance;
		internal readonly List<Tweener> tweens = new List<Tweener>();

		internal static TweenRunner Instance
		{
			get
			{
				if (_instance == null || _instance.destroyed)
				{
					_instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
				}
				return _instance;
			}
		}

		void Update()
		{
			foreach (Tweener tween in tweens.ToArray())
			{
				if (tween.Tick())
				{
					tweens.Remove(tween);
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.position;
				return t => target.position = start + (endValue - start) * t;
			});
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.localPosition.x;
				return t => target.localPosition.x = start + (endValue - start) * t;
			});
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return t => target.localScale = start + (endValue - start) * t;
			});
		}

		public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Quaternion start = target.rotation;
				return t => target.rotation = Quaternion.SlerpUnclamped(start, endValue, t);
			});
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Quaternion start = target.localRotation;
				Quaternion end = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
				return t => target.localRotation = Quaternion.SlerpUnclamped(start, end, t);
			});
		}

		/// <summary>Swings the rotation about its start vibrato times, fading when asked, and ends on the start.</summary>
		public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
		{
			return new Tweener(target, duration, () =>
			{
				Quaternion start = target.localRotation;
				return t =>
				{
					float angle = t >= 1 ? 0 : strength * (fadeOut ? 1 - t : 1) * MathF.Sin(t * vibrato * MathF.PI);
					target.localRotation = start * Quaternion.Euler(angle, angle * 0.5f, angle * 0.25f);
				};
			}).SetEase(Ease.Linear);
		}

		/// <summary>Pushes the scale by punch and swings it back vibrato times, ending on the start.</summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return t => target.localScale = start + punch * (MathF.Sin(t * (vibrato + 1) * MathF.PI) * (1 - t));
			}).SetEase(Ease.Linear);
		}

		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.volume;
				return t => target.volume = start + (endValue - start) * t;
			});
		}

		/// <summary>Ends the tweens whose target is this component, first jumping them to their end if complete.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			int killed = 0;
			foreach (Tweener tween in TweenRunner.Instance.tweens)
			{
				if (ReferenceEquals(tween.target, target) && !tween.killed)
				{
					if (complete)
					{
						tween.Complete();
					}
					tween.killed = true;
					killed++;
				}
			}
			return killed;
		}
	}
}

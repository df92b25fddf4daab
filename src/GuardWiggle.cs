using UnityEngine;
using DG.Tweening;

/// <summary>
/// Wiggles the guard icon on the progress bar until GameplayState.EndGame kills its tweens.
/// </summary>
public class GuardWiggle : MonoBehaviour
{
	[SerializeField] private float _duration = 0.6f;
	[SerializeField] private float _strength = 15.0f;

	public void Shake()
	{
		// The tween targets this script, not the transform, so DOKill on the script stops it.
		transform.DOShakeRotation(_duration, _strength, 6, 90.0f, false).SetLoops(-1).SetTarget(this);
	}
}

using UnityEngine;
using DG.Tweening;

/// <summary>
/// Scales a gameplay panel in from zero or out to zero after a delay.
/// </summary>
public class GameplayUIAnimation : MonoBehaviour
{
	[SerializeField] private float _duration = 0.3f;

	public void AnimateIn(float delay)
	{
		transform.localScale = Vector3.zero;
		transform.DOScale(Vector3.one, _duration).SetDelay(delay).SetEase(Ease.OutBack);
	}

	public void AnimateOut(float delay)
	{
		transform.DOScale(Vector3.zero, _duration).SetDelay(delay);
	}
}

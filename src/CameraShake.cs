/*
 * Shakes this object's rotation after a 0.1 s delay, then puts the position recorded in Awake
 * back.
 */
using UnityEngine;
using DG.Tweening;

public class CameraShake : MonoBehaviour

{

	private Vector3 _startPos;


	void Awake()
	{
		_startPos = transform.position;
	}

	public void Shake()
	{
		transform.DOShakeRotation(0.3f, 12.0f, 50, 90.0f, true).SetDelay(0.1f).OnComplete(() => {
			transform.position = _startPos;
		});
	}
}

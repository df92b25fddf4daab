/*
 * Swings a door around its local Y axis between 0 and openPos degrees with DOTween. IsOpen tracks
 * the state, and optional open and close sounds play when they are assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Door : MonoBehaviour

{

	[SerializeField] private float openPos = 110f;
	[SerializeField] private AudioSource _audioOpen;
	[SerializeField] private AudioSource _audioClose;
	public bool IsOpen=false;

	public void Open(){
		if (_audioOpen != null){
			_audioOpen.Play();
		}

		IsOpen=true;
		transform.DOLocalRotate(new Vector3(0, openPos, 0), 0.6f).SetEase(Ease.OutBack);

	}

	public void Close(){
		IsOpen= false;
		transform.DOLocalRotate(new Vector3(0, 0, 0), 0.6f).SetEase(Ease.InQuint);
		StartCoroutine(CloseDoorRoutine());
	}

	private IEnumerator CloseDoorRoutine()
	{
		// The close sound waits 0.2 s into the 0.6 s swing.
		yield return new WaitForSeconds(0.2f);

		if(_audioClose != null)
		{
			_audioClose.Play();
		}
	}


}

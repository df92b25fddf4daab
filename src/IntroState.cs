/*
 * Starts the intro phase. It disables coll, fades in the gameplay music and releases the security
 * guard. When the guard reports reaching its end, the car sequence starts. Two voice lines play at
 * 3.5 s and 7 s, and leaving the state enables coll again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroState : StateComponent

{
	private CarSequence introSequence;

	[SerializeField] private AudioSource _voiceA;
	[SerializeField] private AudioSource _voiceB;

	public Collider coll;


	protected void Awake()
	{
		introSequence = FindObjectOfType<CarSequence>();
	}

	public override void EnterState()
	{
		coll.enabled = false;

		FindObjectOfType<BGMManager>().FadeGameplayMusic();

		SecurityGuard security = FindObjectOfType<SecurityGuard>();
		security.CanMove = true;
		security.OnEndReached += () =>
		{
			introSequence.StartIntro();
			// Assigning null clears every handler, so the intro starts only once even if the guard
			// reports its end again.
			security.OnEndReached = null;
		};

		StartCoroutine(PlayAudioRoutine());
	}

	private IEnumerator PlayAudioRoutine()
	{
		yield return new WaitForSeconds(3.5f);
		_voiceA.Play();
		yield return new WaitForSeconds(3.5f);
		_voiceB.Play();
	}

	public override void ExitState()
	{
		coll.enabled = true;
	}
}

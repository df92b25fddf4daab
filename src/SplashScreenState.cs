/*
 * Shows the splash canvas and plays the logo sound, then moves to MainMenu about 5.1 s later. The
 * canvas is hidden on Awake and again on exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashScreenState : StateComponent
{
	[SerializeField] private Canvas _canvas;
	[SerializeField] private Animator _animator;

	private void Awake()
	{
		_canvas.gameObject.SetActive(false);
	}

	public override void EnterState()
	{
		_canvas.gameObject.SetActive(true);

		StartCoroutine(SplashRoutine());
	}

	private IEnumerator SplashRoutine()
	{
		BGMManager.Instance.SFX_LogoAnimation.Play();
		yield return new WaitForSeconds(0.1f);
		// The two waits add up to 5.1 s before the menu.
		yield return new WaitForSeconds(5);

		FlowManager.Instance.SetState(State.MainMenu);
	}

	public override void ExitState()
	{
		_canvas.gameObject.SetActive(false);
	}
}

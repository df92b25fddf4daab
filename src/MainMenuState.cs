/*
 * Plays the two-step onboarding menu. PartOneRoutine and PartTwoRoutine time voice lines alongside
 * the main routine. The main routine waits for an A1 or A2 button press to advance each step, then
 * hands over to the Intro state. The canvas is shown only while this state is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuState : StateComponent
{
	[SerializeField] private Canvas _canvas;
	[SerializeField] private Animator _animator;

	[SerializeField] private AudioSource _fadeIn;

	[SerializeField] private AudioSource _perfectPlan;
	[SerializeField] private AudioSource _joysticks;
	[SerializeField] private AudioSource _oh;
	[SerializeField] private AudioSource _click;
	[SerializeField] private AudioSource _badOh;
	[SerializeField] private AudioSource _yeah;
	[SerializeField] private AudioSource _guardWiggle;


	private void Awake()
	{
		_canvas.gameObject.SetActive(false);
	}

	public override void EnterState()
	{
		FindObjectOfType<BGMManager>().FadeMenuMusic();
		_canvas.gameObject.SetActive(true);

		StartCoroutine(OnboardRoutine());
	}

	private IEnumerator OnboardRoutine()
	{
		// Runs in parallel; its voice cues land at about 0.25, 0.56, 1.78 and 3.48 s.
		StartCoroutine(PartOneRoutine());

		// Input is ignored for 2.5 s, so a press can come before the last PartOne cue has played.
		yield return new WaitForSeconds(2.5f);

		// A button held from the previous step passes this check at once, since GetButton reads
		// the held state.
		while(!Input.GetButton("A1") && !Input.GetButton("A2"))
		{
			yield return null;
		}
		_click.Play();

		StartCoroutine(PartTwoRoutine());

		_animator.SetTrigger("TriggerStep2");

		yield return new WaitForSeconds(0.2f);
		_fadeIn.Play();

		// Same 2.5 s lockout before the second press is accepted.
		yield return new WaitForSeconds(2.5f);

		while(!Input.GetButton("A1") && !Input.GetButton("A2"))
		{
			yield return null;
		}
		_click.Play();
		_animator.SetTrigger("TriggerSlideOut");

		yield return new WaitForSeconds(0.2f);
		_fadeIn.Play();

		// Gives the slide-out animation 1.5 s before the state changes.
		yield return new WaitForSeconds(1.5f);


		FlowManager.Instance.SetState(State.Intro);
	}

	public override void ExitState()
	{
		_canvas.gameObject.SetActive(false);
	}

	private IEnumerator PartOneRoutine()
	{
		yield return new WaitForSeconds(0.25f);
		_fadeIn.Play();

		yield return new WaitForSeconds(0.312f);
		_perfectPlan.Play();

		yield return new WaitForSeconds(1.219f);
		_joysticks.Play();

		yield return new WaitForSeconds(1.7f);

		_oh.Play();

	}

	private IEnumerator PartTwoRoutine()
	{
		// Cues are relative to the first press: 1.0, 1.25, 1.5 and 2.0 s.
		yield return new WaitForSeconds(1.0f);
		_badOh.Play();

		yield return new WaitForSeconds(0.25f);
		_yeah.Play();

		yield return new WaitForSeconds(0.25f);
		_guardWiggle.Play();

		yield return new WaitForSeconds(0.5f);
		_click.Play();
	}
}

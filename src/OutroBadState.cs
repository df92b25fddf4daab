/*
 * Plays the losing outro. A gotcha sound plays at once and the result canvas appears after the
 * given delay. Then the loss and UI sounds play and the guard is hidden. After an A1 or A2 press,
 * the panel slides out and scene 0 reloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OutroBadState : StateComponent
{
	[SerializeField] protected GameObject canvas;
	[SerializeField] protected Animator badAnimator;
	[SerializeField] protected GameObject guardGO;

	public override void EnterState()
	{
		StartCoroutine(CanvasEnableDelay(2.0f));
	}

	private IEnumerator CanvasEnableDelay(float delay)
	{
		BGMManager.Instance.SFX_Gotcha.Play();
		yield return new WaitForSeconds(delay);



		canvas.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		BGMManager.Instance.SFX_Loss.Play();
		// Hiding the guard 0.1 s after the canvas appears keeps it off screen behind the result
		// panel.
		guardGO.SetActive(false);

		BGMManager.Instance.SFX_UI.Play();

		while(!Input.GetButton("A1") && !Input.GetButton("A2"))
		{
			yield return null;
		}

		BGMManager.Instance.SFX_UI.Play();
		badAnimator.SetTrigger("SlideOutTrigger");

		yield return new WaitForSeconds(0.5f);

		// The 0.5 s wait lets the slide-out play before build index 0 loads.
		SceneManager.LoadScene(0);
	}

	public override void ExitState()
	{

	}
}

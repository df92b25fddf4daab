/*
 * Plays the winning outro. After 1 s the truck appears and slides to local x 20 over 2 s, and the
 * win canvas and sounds follow when that move ends. An A1 or A2 press then slides the panel out
 * and reloads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class OutroGoodState : StateComponent
{
	[SerializeField] protected GameObject canvas;
	[SerializeField] protected Animator goodAnimator;
	[SerializeField] protected GameObject truckObj;

	public override void EnterState()
	{
		StartCoroutine(CanvasEnableDelay(2.0f));
	}

	private IEnumerator CanvasEnableDelay(float delay)
	{
		yield return new WaitForSeconds(1.0f);

		truckObj.SetActive(true);
		truckObj.transform.DOLocalMoveX(20, 2.0f);

		// Matches the 2 s truck move, so the canvas appears as the truck stops.
		yield return new WaitForSeconds(2f);

		BGMManager.Instance.SFX_Win.Play();

		canvas.SetActive(true);

		BGMManager.Instance.SFX_UI.Play();

		while(!Input.GetButton("A1") && !Input.GetButton("A2"))
		{
			yield return null;
		}

		goodAnimator.SetTrigger("SlideOutTrigger");

		BGMManager.Instance.SFX_UI.Play();


		// Half a second for the slide-out animation before the scene reload.
		yield return new WaitForSeconds(0.5f);

		SceneManager.LoadScene(0);
	}

	public override void ExitState()
	{

	}
}

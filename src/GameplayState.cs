/*
 * Runs the timed gameplay phase. Entering shows the UI and records a start time. Each frame while
 * this is the current state, Update advances a progress bar from elapsed real time and raises a
 * danger sound and a pulsing alert in the last 10 seconds. It reports a timeout once time runs out
 * and opens the cage once ScoreTracker's Props list is down to one. EndGame stops progress, fades
 * the danger sound and kills the alert and guard tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameplayState : StateComponent
{
	[Header("Gameplay")]
	[SerializeField] private float _gameplayTime;

	[Header("References")]
	[SerializeField] private CanvasGroup _canvasGroup;
	[SerializeField] private Image _progressBarFill;
	[SerializeField] private RectTransform _progressTransform;
	[SerializeField] private RectTransform _alertTransform;

	[SerializeField] protected GameObject stealObj;
	[SerializeField] protected GameObject repairObj;
	[SerializeField] protected GameObject timerObj;
	[SerializeField] protected TrackObject hamburgerObject;
	[SerializeField] protected BurgerTrigger burgerTrigger;


	[SerializeField] private Animator _cageController;
	[SerializeField] private AnimationClip _liftCage;
	[SerializeField] private AudioSource _liftAudio;

	private float _startTime;
	private bool shouldProgress = true;

	private bool _completedRepair;

	private void Awake()
	{
		_canvasGroup.alpha = 0;
	}

	public override void EnterState()
	{
		repairObj.SetActive(true);
		stealObj.SetActive(true);

		_canvasGroup.alpha = 1;
		// realtimeSinceStartup ignores Time.timeScale, so pausing time does not stop the timer.
		_startTime = Time.realtimeSinceStartup;

		repairObj.GetComponent<GameplayUIAnimation>().AnimateIn(0.1f);
		timerObj.GetComponent<GameplayUIAnimation>().AnimateIn(0.3f);

		FindObjectOfType<GuardWiggle>().Shake();
	}

	private void Update()
	{
		// Update runs on every frame regardless of state, so it returns early unless this state is
		// current.
		if(FlowManager.Instance.CurrentState != this)
		{
			return;
		}

		if(!shouldProgress){
			return;
		}

		// Example: with _gameplayTime 60 and 30 s elapsed, norm is 0.5; after 60 s it clamps to 1.
		float norm = Mathf.Clamp01((Time.realtimeSinceStartup - _startTime) / _gameplayTime);

		// Remaining time under 10 s; the isPlaying check keeps the sound from restarting every
		// frame.
		if(_gameplayTime - (Time.realtimeSinceStartup - _startTime) < 10){
			AudioSource danger = BGMManager.Instance.SFX_Danger;
			if(!danger.isPlaying){
				danger.Play();
				Alert(0);
			}

		}




		_progressBarFill.fillAmount = norm;
		Rect rect = _progressBarFill.rectTransform.rect;
		Vector2 anchoredPos = _progressTransform.anchoredPosition;
		// The progress marker follows the fill's right edge: a 400-wide bar at norm 0.5 puts it at
		// x 200.
		anchoredPos.x = rect.width * norm;
		_progressTransform.anchoredPosition = anchoredPos;

		// This stays true on every later frame until EndGame clears shouldProgress, so OnTimeOut
		// may be called more than once.
		if(norm >= 1.0f)
		{
			ScoreTracker.Instance.OnTimeOut();
		}

		if(!_completedRepair && ScoreTracker.Instance.Props.Count == 1)
		{
			OpenCage();
			// The flag makes the cage open only once, even if Props.Count stays at 1.
			_completedRepair = true;
		}
	}

	public void EndGame(){
		FindObjectOfType<GuardWiggle>().DOKill(false);

		var danger = BGMManager.Instance.SFX_Danger;
		if(danger.isPlaying){
			danger.DOFade(0, 0.3f);
		}

		shouldProgress = false;
		_alertTransform.DOKill(false);
	}

	private void Alert(float delay){
		// Each punch lasts 0.3 s and then re-queues itself with a 0.348 s delay, giving a pulse
		// about every 0.65 s until EndGame kills tweens on _alertTransform.
		_alertTransform.DOPunchScale(Vector3.one * 0.6f, 0.3f, 1, 1.0f).SetDelay(delay).OnComplete(() => {
			Alert(0.348f);
		});
	}

	void OpenCage()
	{
		repairObj.GetComponent<GameplayUIAnimation>().AnimateOut(0.1f);
		stealObj.GetComponent<GameplayUIAnimation>().AnimateIn(0.4f);

		_cageController.Play(_liftCage.name);
		_liftAudio.Play();
		hamburgerObject.canDrag = true;
		burgerTrigger.gameObject.SetActive(true);
	}

	public override void ExitState()
	{
		_canvasGroup.alpha = 0;
	}
}

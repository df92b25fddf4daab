/*
 * Runs the truck intro and escape sequence for the characters. Start parks every character
 * inactive and frozen at its fromPositions slot. StartIntro plays the intro animation after 1.5 s,
 * and OnIntroAnimFinish then brings the characters in one by one before switching the flow to
 * Gameplay. OnPlayerEscape pulls every character back to the truck; when the last tween finishes,
 * the truck leaves and the goodbye UI animates out, and OnCarLeaveFinished moves the flow to
 * OutroGood. characters, fromPositions, toPositions and swooshAudio are indexed together, so each
 * array needs at least as many entries as characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CarSequence : MonoBehaviour
{
	[SerializeField]
	protected ParticleSystem explosionParticles;
	[SerializeField]
	protected Animation introSequence;

	[SerializeField]
	protected Character[] characters;

	[SerializeField] protected Animator cageController;
	[SerializeField] protected AnimationClip dropCage;
	[SerializeField] protected AudioSource crashAudio;

	[SerializeField]
	protected Transform[] fromPositions;
	[SerializeField]
	protected Transform[] toPositions;

	[SerializeField]
	protected AudioSource[] swooshAudio;

	public GameplayUIAnimation byeOne;
	public GameplayUIAnimation byeTwo;
	protected void Awake()
	{
	}

	protected void Start()
	{
		for(int i = 0; i < characters.Length; ++i)
		{
			characters[i].CanGrab = false;
			characters[i].CanMove = false;
			characters[i].gameObject.SetActive(false);
			// Indexed by the character's slot, so fromPositions must be at least as long as
			// characters.
			characters[i].transform.position = fromPositions[i].position;
		}
	}

	public void StartIntro()
	{
		StartCoroutine(DoIntroSequenceDelayed());
	}

	private IEnumerator DoIntroSequenceDelayed()
	{
		yield return new WaitForSeconds(1.5f);

		introSequence.Play();
	}

	public void PlayCrashAudio()
	{
		crashAudio.Play();
	}

	public void MoveObjects()
	{
		List<TrackObject> objects = ScoreTracker.Instance.LevelObjects;
		float targetWaitTime = 1.5f;

		for(int i = 0; i < objects.Count; ++i)
		{
			// Every level object gets the same 1.5 s wait, so they all move on the same schedule.
			objects[i].MoveToTarget(targetWaitTime);
		}
	}

	public void OnPlayerEscape()
	{
		for(int i = 0; i < characters.Length; ++i)
		{
			Character character = characters[i];
			// Kinematic bodies let the tween move characters without physics fighting back.
			character.GetComponent<Rigidbody>().isKinematic = true;
			character.CanGrab = false;
			character.CanMove = false;
			character.HideHands();

			// SFX_Swoosh is indexed per character and needs one source per character.
			BGMManager.Instance.SFX_Swoosh[i].Play();

			var tweener = character.transform.DOMove(introSequence.transform.position, 0.5f);

			// All escape tweens last 0.5 s and start in the same frame, so the last character's
			// completion marks the moment the whole group has arrived.
			if(i == characters.Length - 1)
			{
				tweener.onComplete += () =>
				{
					OnPlayersEscaped();
				};
			}
		}
	}

	private void OnPlayersEscaped()
	{
		introSequence.Play("CarLeave");
		// The truck door is looked up under the intro animation's hierarchy.
		introSequence.GetComponentInChildren<TruckDoor>().Close();

		StartCoroutine(CloseDelayed());
		byeOne.AnimateOut(0);
		// The 0.1 s offset staggers the second goodbye panel behind the first.
		byeTwo.AnimateOut(0.1f);
	}

	private IEnumerator CloseDelayed()
	{
		yield return new WaitForSeconds(0.3f);
		// Delays the close sound by 0.3 s after Close is called.
		BGMManager.Instance.SFX_TruckClose.Play();
	}

	public void DriveOff()
	{
		BGMManager.Instance.SFX_TruckAway.Play();
	}

	public void DropCage()
	{
		cageController.Play(dropCage.name);
		StartCoroutine(PlaySource());
	}

	private IEnumerator PlaySource()
	{
		// Plays the cage sound 1.3 s after the drop clip starts.
		yield return new WaitForSeconds(1.3f);
		cageController.GetComponent<AudioSource>().Play();
	}

	public void OnCarLeaveFinished()
	{
		FlowManager.Instance.SetState(State.OutroGood);
	}

	public void OpenTruckDoor()
	{
		FindObjectOfType<TruckDoor>().Open();
	}

	protected void PlayExplosion()
	{
		explosionParticles.Play();

		// Every CameraShake in the scene shakes, so several cameras stay in sync.
		CameraShake[] cams = FindObjectsOfType<CameraShake>();
		foreach(var c in cams)
		{
			c.Shake();
		}
	}

	protected void OnIntroAnimFinish()
	{
		SpawnCharacter(0);
	}

	/// <summary>
	/// Recursive chain: each character's move-completion callback spawns the next index. Once index
	/// passes the end, the intro finishes. With three characters this gives spawn 0, 1, 2 and then
	/// OnIntroFinish, about 1.5 s of moves in total.
	/// </summary>
	private void SpawnCharacter(int index)
	{
		if(index >= characters.Length)
		{
			OnIntroFinish();
			return;
		}

		Character character = characters[index];
		Transform characterTransform = character.transform;
		characterTransform.GetComponent<Rigidbody>().isKinematic = true;
		characterTransform.gameObject.SetActive(true);
		characterTransform.DOMove(toPositions[index].position, 0.5f).onComplete += () =>
		{
			// Init runs only after the character reaches its slot, so it starts from its final
			// position.
			character.Init();

			SpawnCharacter(index + 1);
		};

		swooshAudio[index].Play();
	}

	private void OnIntroFinish()
	{
		FlowManager.Instance.SetState(State.Gameplay);
	}
}

/*
 * Singleton state machine. Awake hides the cursor and publishes the instance, and Start enters
 * _beginState. SetState exits the current StateComponent before entering the one linked to the
 * requested State.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowManager : MonoBehaviour

{

	private static FlowManager _instance;

	[Header("States")]
	[SerializeField] private List<StateLink> _stateLinks = new List<StateLink>();

	[SerializeField] private State _beginState;
	public StateComponent CurrentState;

	public static FlowManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Awake()
	{
		Cursor.visible = false;
		_instance = this;
	}

	private void Start()
	{
		SetState(_beginState);
	}



	public void SetState(State state)
	{
		if(CurrentState != null)
		{
			CurrentState.ExitState();
		}
		// If no link matches the State, the lookup or the EnterState call throws, so every State
		// used needs an entry in _stateLinks.
		StateComponent nextState = GetStateComponent(state);
		nextState.EnterState();
		CurrentState = nextState;
	}


	private StateComponent GetStateComponent(State state)
	{
		return _stateLinks.Find(n => n.State == state).Component;
	}
}

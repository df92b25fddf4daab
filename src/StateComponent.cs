/*
 * Base for flow states: FlowManager calls ExitState on the old state, then EnterState on the new
 * one.
 */
using UnityEngine;

public abstract class StateComponent : MonoBehaviour

{
	public abstract void EnterState();
	public abstract void ExitState();
}

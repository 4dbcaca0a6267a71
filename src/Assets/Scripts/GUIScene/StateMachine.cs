using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the states among its children: one is current; switching leaves it and enters the other.
/// </summary>
public class StateMachine : MonoBehaviour {

	public State startState;

	private State[] _states;

	public State CurrentState { get; private set; }

	void Awake()
	{
		_states = GetComponentsInChildren<State>(true);
		foreach (State state in _states)
		{
			state.Attach(this);
		}
	}

	void Start()
	{
		if (startState != null && CurrentState == null)
		{
			CurrentState = startState;
			startState.Enter(null);
		}
	}

	void Update()
	{
		if (CurrentState != null)
		{
			CurrentState.Tick();
		}
	}

	public void SwitchState<T>() where T : State
	{
		State next = _states.OfType<T>().First();
		State old = CurrentState;
		if (old != null)
		{
			old.Leave(next, true);
		}
		CurrentState = next;
		next.Enter(old);
	}
}

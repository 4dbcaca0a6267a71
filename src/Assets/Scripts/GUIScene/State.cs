using UnityEngine;

/// <summary>
/// One screen of the game: its logic, run by the StateMachine among whose children it is, shown by its View.
/// </summary>
public class State : MonoBehaviour {

	public GUIView view;

	protected StateMachine _fsm;

	public State()
	{
	}

	public GUIView View
	{
		get { return view; }
	}

	/// <summary>
	/// Runs once, when the machine takes the state on, after the View knows its state.
	/// </summary>
	public virtual void Init()
	{
	}

	public virtual void Enter(State oldState)
	{
		if (view != null)
		{
			view.Open();
		}
	}

	public virtual void Leave(State newState, bool closeView)
	{
		if (closeView && view != null)
		{
			view.Close();
		}
	}

	/// <summary>
	/// Runs every frame while the state is the machine's current one.
	/// </summary>
	protected virtual void OnUpdate()
	{
	}

	internal void Attach(StateMachine fsm)
	{
		_fsm = fsm;
		if (view != null)
		{
			view.State = this;
			view.Init();
		}
		Init();
	}

	internal void Tick()
	{
		OnUpdate();
	}
}

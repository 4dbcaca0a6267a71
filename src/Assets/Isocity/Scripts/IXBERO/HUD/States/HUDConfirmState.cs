/*
 * Runs a confirm dialog on the HUD. Callers subscribe OK, Cancel or Flip handlers, and each click
 * method runs its handler, then switches back to HUDState unless that handler returns false. Enter
 * hides the flip button and the hint. Leave clears all three events.
 */
using UnityEngine;

public class HUDConfirmState : State {
	public delegate bool ButtonClickHandler();
	// return true when the button action was succesfull, this will close the hud dialog
	public event ButtonClickHandler OKEvent;
	public event ButtonClickHandler CancelEvent;
	public event ButtonClickHandler FlipEvent;
	public HUDConfirmState() : base()
	{
		
	}
	
	public override void Init ()
	{
		base.Init ();

	}


	public override void Enter (State oldState)
	{
		base.Enter (oldState);
		((HUDConfirmView)View).SetFlipButtonVisible(false);
		((HUDConfirmView)View).HideHint();
	}

	public override void Leave (State newState, bool closeView)
	{
		
		
		base.Leave (newState, closeView);
		// Clearing here stops handlers subscribed for one confirmation from firing in the next
		// one.
		OKEvent = CancelEvent = FlipEvent = null;
	}
	
	protected override void OnUpdate ()
	{
		base.OnUpdate ();
	}

	/// <summary>
	/// Call this after Enter, because Enter hides the flip button again.
	/// </summary>
	public void ShowFlipButton()
	{
		((HUDConfirmView)View).SetFlipButtonVisible(true);
	}
	
	
	public void OKClicked()
	{

		// With no subscriber, close stays true, so the dialog closes by default.
		bool close = true;
		if (OKEvent != null)
		{
			close = OKEvent();
		}
			
		if (close)
			_fsm.SwitchState<HUDState>();
			
		
	}

	public void CancelClicked()
	{
		bool close = true;
		if (CancelEvent != null)
		{
			close = CancelEvent();
		}
		if (close)
			_fsm.SwitchState<HUDState>();
	}

	public void FlipClicked()
	{
		bool close = true;
		if (FlipEvent != null)
		{
			close = FlipEvent();
		}
		if (close)
			_fsm.SwitchState<HUDState>();
	}

	public void SetHintText(string text)
	{
		((HUDConfirmView)View).SetHintText(text);
	}
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A popup screen: opened over the HUD and other popups by the PopupManager. Closing plays the view's tweens
/// backwards and waits for them unless told not to, closes the view, hands back to the PopupManager and then runs the
/// callback; a popup that is closing ignores further closes.
/// </summary>
public class PopupBaseState : State {

	public bool Closed { get; private set; }

	public override void Enter(State oldState)
	{
		Closed = false;
		base.Enter(oldState);
		PopupBaseView view = View as PopupBaseView;
		if (view != null)
		{
			view.AnimateIn();
		}
	}

	public void ClosePopup(bool animate = true, bool synchronous = false)
	{
		ClosePopup((Action)null, animate, synchronous);
	}

	public virtual void ClosePopup(Action callback, bool animate = true, bool synchronous = false)
	{
		if (Closed)
		{
			return;
		}
		Closed = true;
		PopupBaseView view = View as PopupBaseView;
		if (animate && view != null)
		{
			view.AnimateOut();
		}
		if (synchronous || !animate || view == null || view.LongestTween <= 0f)
		{
			FinishClosing(callback);
		}
		else
		{
			StartCoroutine(CloseAfter(view.LongestTween, callback));
		}
	}

	private IEnumerator CloseAfter(float seconds, Action callback)
	{
		yield return new WaitForSeconds(seconds);
		FinishClosing(callback);
	}

	private void FinishClosing(Action callback)
	{
		Leave(null, true);
		PopupManager.Instance.OnPopupClosed(this);
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Dismissing (the back key) closes the popup.
	/// </summary>
	protected virtual void DismissPopup()
	{
		ClosePopup();
	}

	internal void Dismiss()
	{
		DismissPopup();
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using UnityEngine;

/// <summary>
/// Opens the popup states among the GUI's states: at once over the HUD and the popups already open (a stack), or
/// in turn from a queue of requests, the next one when no popup is open and the queue is not suppressed, readied by
/// its own request just before it opens. A popup counts as open while it enters. The back key dismisses the popup on
/// top.
/// </summary>
public class PopupManager : SingletonMonobehaviour<PopupManager> {

	private readonly List<PopupBaseState> open = new List<PopupBaseState>();
	private readonly List<KeyValuePair<PopupBaseState, Action>> queue = new List<KeyValuePair<PopupBaseState, Action>>();

	public bool SuppressQueue { get; set; }

	public bool IsOpen
	{
		get { return open.Count > 0; }
	}

	public PopupBaseState Top
	{
		get { return open.LastOrDefault(); }
	}

	private T Find<T>() where T : PopupBaseState
	{
		return FindObjectOfType<StateMachine>().GetComponentsInChildren<T>(true).First();
	}

	/// <summary>
	/// Opens the popup now, over whatever is open.
	/// </summary>
	public T OpenPopup<T>() where T : PopupBaseState
	{
		T popup = Find<T>();
		PopupBaseState top = Top;
		open.Add(popup);
		popup.Enter(top);
		PopupBaseView.PopupCount = open.Count;
		return popup;
	}

	/// <summary>
	/// Queues the popup after the ones already requested; prepare, when given, readies it just before it opens.
	/// </summary>
	public T RequestPopup<T>(Action<T> prepare = null) where T : PopupBaseState
	{
		T popup = Find<T>();
		queue.Add(new KeyValuePair<PopupBaseState, Action>(popup, prepare == null ? (Action)null : () => prepare(popup)));
		ShowNext();
		return popup;
	}

	/// <summary>
	/// Queues the popup before the ones already requested.
	/// </summary>
	public T RequestFirstPopup<T>() where T : PopupBaseState
	{
		T popup = Find<T>();
		queue.Insert(0, new KeyValuePair<PopupBaseState, Action>(popup, null));
		ShowNext();
		return popup;
	}

	/// <summary>
	/// Closes every open popup, the top one first.
	/// </summary>
	public void CloseRecursive(bool synchronous)
	{
		foreach (PopupBaseState popup in Enumerable.Reverse(open.ToArray()))
		{
			popup.ClosePopup(!synchronous, synchronous);
		}
	}

	internal void OnPopupClosed(PopupBaseState popup)
	{
		open.Remove(popup);
		PopupBaseView.PopupCount = open.Count;
		ShowNext();
	}

	private void ShowNext()
	{
		if (open.Count == 0 && !SuppressQueue && queue.Count > 0)
		{
			KeyValuePair<PopupBaseState, Action> next = queue[0];
			queue.RemoveAt(0);
			open.Add(next.Key);
			if (next.Value != null)
			{
				next.Value();
			}
			next.Key.Enter(null);
			PopupBaseView.PopupCount = open.Count;
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && Top != null)
		{
			Top.Dismiss();
		}
		ShowNext();
	}
}

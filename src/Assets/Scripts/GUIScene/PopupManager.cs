using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using UnityEngine;

/// <summary>
/// Opens the popup states among the GUI's states: at once over the HUD and the popups already open (a stack), or
/// in turn from a queue of requests, the next one when no popup is open and the queue is not suppressed. The back
/// key dismisses the popup on top.
/// </summary>
public class PopupManager : SingletonMonobehaviour<PopupManager> {

	private readonly List<PopupBaseState> open = new List<PopupBaseState>();
	private readonly List<PopupBaseState> queue = new List<PopupBaseState>();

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
		popup.Enter(Top);
		open.Add(popup);
		PopupBaseView.PopupCount = open.Count;
		return popup;
	}

	/// <summary>
	/// Queues the popup after the ones already requested.
	/// </summary>
	public T RequestPopup<T>() where T : PopupBaseState
	{
		T popup = Find<T>();
		queue.Add(popup);
		ShowNext();
		return popup;
	}

	/// <summary>
	/// Queues the popup before the ones already requested.
	/// </summary>
	public T RequestFirstPopup<T>() where T : PopupBaseState
	{
		T popup = Find<T>();
		queue.Insert(0, popup);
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
			PopupBaseState next = queue[0];
			queue.RemoveAt(0);
			next.Enter(null);
			open.Add(next);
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

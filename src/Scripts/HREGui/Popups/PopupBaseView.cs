/*
 * Base for popup views. Init caches the UIPanel, disables every tween and measures the longest
 * one. Open raises the panel depth by 100 for each counted popup, and Close restores the depth
 * saved at the first Open. Close, back and overlay clicks all end in the PopupBaseState's
 * ClosePopup.
 */
using System;
using UnityEngine;
using IXBERO.Core;

[RequireComponent(typeof(UIPanel))]
public class PopupBaseView : GUIView
{
	#region Serializable Fields

	public UITweener[] Tweens;

	#endregion

	#region Public Properties
	
	public float LongestTween{ get; private set; }
	
	protected PopupBaseState PopupState{ get { return this.State as PopupBaseState; } }
	
	#endregion
	
	#region Static Members

	/// <summary>
	/// Shared by all popups and used to stack depths: with 2 counted popups, a panel of depth 5
	/// opens at 205.
	/// </summary>
	public static int PopupCount = 0;

	#endregion
	
	#region Instance Members

	protected UIPanel popupPanel;
	private int originalDepth = -1;

	#endregion

	#region View Callback Methods
	
	public override void Init()
	{
		base.Init();
		this.popupPanel = this.GetComponent<UIPanel>();
		
		LongestTween = 0;
		for (int i = 0; i < this.Tweens.Length; ++i)
		{
			this.Tweens[i].enabled = false;
			// LongestTween is the latest end time, delay plus duration; tweens of 0.1+0.3 and
			// 0+0.25 give 0.4.
			this.LongestTween = Mathf.Max(this.Tweens[i].delay + this.Tweens[i].duration, this.LongestTween);
		}
	}
	
	public override void Open()
	{
		if(this.originalDepth < 0)
		{
			// The depth is saved only when unset, so a second Open before Close cannot overwrite
			// the original depth with a raised one.
			this.originalDepth = this.popupPanel.depth;
		}

		this.popupPanel.depth += PopupBaseView.PopupCount * 100;


		base.Open();
	}
	
	public override void Close()
	{
		if(this.originalDepth >= 0)
		{
			this.popupPanel.depth = this.originalDepth;
			this.originalDepth = -1;
		}

		base.Close();
	}
	
	#endregion

	#region Button Callbacks

	public virtual void OnBlackOverlayClicked()
	{
		this.OnCloseClicked();
	}

	public virtual void OnCloseClicked()
	{
		this.PopupState.ClosePopup();
	}
	
	
	public virtual void OnBackClicked()
	{
		this.PopupState.ClosePopup();
	}

	#endregion

	public void AnimateIn()
	{
		for (int i = 0; i < Tweens.Length; ++i)
		{
			// Play(true) runs the tweens forward; AnimateOut plays the same tweens in reverse.
			Tweens[i].Play(true);
		}
	}

	public void AnimateOut()
	{
		for (int i = 0; i < Tweens.Length; ++i)
		{
			Tweens[i].Play(false);
		}
	}
}

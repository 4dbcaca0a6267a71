using System;
using IXBERO.Core;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The game's rating prompt: asked when no popup is open, as a popup with "rate" and "later".
/// </summary>
public class CIGRatingRequestManager : RatingRequestManager
{
	public CIGRatingRequestManager(MonoBehaviour anyMonoBehaviour, INativeBindings nativeBindings, Messenger messenger, string appID, int buildVersion)
		: base(anyMonoBehaviour, nativeBindings, messenger, appID, buildVersion)
	{
	}

	protected override bool IsRatingRequestPopupConvenient
	{
		get { return !PopupManager.Instance.IsOpen; }
	}

	protected override void ShowRatingRequestPopup(Action<bool> answerCallback)
	{
		PopupManager.Instance.OpenPopup<GenericPopupState>().UpdateInfo(null, null, Localization.Get("rate_title"), Localization.Get("rate_body"),
			Localization.Get("rate"), Localization.Get("later"), () => answerCallback(true), () => answerCallback(false), null, false);
	}
}

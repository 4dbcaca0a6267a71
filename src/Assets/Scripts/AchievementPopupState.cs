/*
 * Drives a single achievement popup. Init finds the achievement manager on the /Island object.
 * Setting Achievement marks that achievement as shown and hands it to the view. The video and
 * invite actions each close the popup before they act.
 */
using UnityEngine;
using System;
using LanvoRix;

public class AchievementPopupState : PopupBaseState {

	private static string[] _shareStrings = null;
	static string[] ShareStrings {
		get {
			// The share lines load once, on first access, from the share_lines resource and are
			// split into one entry per line. If the resource is missing, a one-line fallback is
			// cached so the load is not retried.
			if (_shareStrings == null) {
				var asset = Resources.Load("share_lines") as TextAsset;
				if (asset != null) {
					_shareStrings = asset.text.Split('\n');
				} else {
					Debug.LogError("Unable to load asset at path share_lines.txt");
					_shareStrings = new[] {
						"City Island 2 - Building Story"
					};
				}
			}

			return _shareStrings;

		}
	}

	private CIGAchievementManager achievements;

	public override void Init() {
		base.Init();

		achievements = GameObject.Find("/Island").GetComponent<CIGAchievementManager>();

		LoadIconFile();
	}

	public CIGEnums.AchievementType Achievement {
		set {
			// The enum member's name is the lookup key, so Init must already have set
			// achievements.
			AchievementDefinition achievement = achievements.AchievementsByKey[value.ToString()];
			achievement.Shown = true;
			((AchievementPopupView)View).UpdateValues(achievement);
		}
	}

	public void PlayVideo() {
		ClosePopup();

		Singleton<LanvoRix.Ads.DefaultVideoManager>.Instance.ShowVideo();
	}

	public void InviteFriends() {
		ClosePopup();

		HUDState hud = FindObjectOfType<HUDState>();

		if (hud != null) {
			// The invite button is turned off. If no HUDState exists, a warning is logged and
			// nothing else changes.
			hud.SetInviteButtonState(false);
		} else {
			Debug.LogWarning("HUDState not found.");
		}
	}

	private byte[] LoadIconFile() {
		TextAsset asset = Resources.Load("share_image_png") as TextAsset;
		return asset.bytes;
	}

}

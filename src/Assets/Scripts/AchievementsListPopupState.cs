/*
 * Shows every achievement from the /Island manager. The view is rebuilt from SortedAchievements on
 * Init and on Enter, and again whenever the manager raises an order or active-state change while
 * this state is entered.
 */
using UnityEngine;
using System.Collections.Generic;
using LanvoRix;

public class AchievementsListPopupState : PopupBaseState {

	private CIGAchievementManager achievementManager;

	public override void Init() {
		base.Init();

		achievementManager = GameObject.Find("/Island").GetComponent<CIGAchievementManager>();

		((AchievementsListPopupView)View).Populate(achievementManager.SortedAchievements);
	}

	public override void Enter (State oldState) {
		base.Enter(oldState);

		((AchievementsListPopupView)View).UpdateValues(achievementManager.SortedAchievements);

		// These handlers stay attached only while the state is entered. Leave detaches the same
		// two handlers before base.Leave, so repeated entries never stack duplicate subscriptions.
		achievementManager.AchievementOrderChanged += AchievementOrderChanged;
		achievementManager.AchievementsActiveChanged += AchievementsActiveChanged;
	}

	public override void Leave(State newState, bool closeView) {
		achievementManager.AchievementOrderChanged -= AchievementOrderChanged;
		achievementManager.AchievementsActiveChanged -= AchievementsActiveChanged;

		base.Leave(newState, closeView);
	}

	private void AchievementOrderChanged() {
		((AchievementsListPopupView)View).UpdateValues(achievementManager.SortedAchievements);
	}

	/// <summary>
	/// The changed set is ignored, and the whole sorted list is sent to the view again.
	/// </summary>
	private void AchievementsActiveChanged(IEnumerable<AchievementDefinition> changedAchievements) {
		((AchievementsListPopupView)View).UpdateValues(achievementManager.SortedAchievements);
	}

}

/// <summary>
/// One achievement: its name and how far the player is towards its goal; its buttons play a video or invite friends.
/// </summary>
public class AchievementPopupView : PopupBaseView
{
	public UILabel titleLabel;
	public UILabel progressLabel;
	public UISlider progress;

	public void UpdateValues(AchievementDefinition achievement)
	{
		titleLabel.text = Localization.Get("achievement_" + achievement.Type);
		progressLabel.text = achievement.Value + "/" + achievement.Goal;
		progress.value = achievement.Progress;
	}

	public void OnPlayVideoClicked()
	{
		((AchievementPopupState)State).PlayVideo();
	}

	public void OnInviteFriendsClicked()
	{
		((AchievementPopupState)State).InviteFriends();
	}
}

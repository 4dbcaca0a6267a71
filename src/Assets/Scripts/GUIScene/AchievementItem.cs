using UnityEngine;

/// <summary>
/// A row of the achievements list.
/// </summary>
public class AchievementItem : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel progressLabel;

	public void UpdateValues(AchievementDefinition achievement)
	{
		titleLabel.text = Localization.Get("achievement_" + achievement.Type);
		progressLabel.text = achievement.Value + "/" + achievement.Goal;
	}
}

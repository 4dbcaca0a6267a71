/*
 * Builds one list row per achievement from a prefab under a grid, then refreshes those same rows
 * in place, hiding rows whose achievement is inactive.
 */
using UnityEngine;
using System.Collections.Generic;
using LanvoRix;

public class AchievementsListPopupView : PopupBaseView 
{
	public UIScrollView Scrollview;
	public UIGrid Grid;
	public GameObject AchievementItemPrefab;
	/// <summary>
	/// Rows in the order Populate created them. UpdateValues matches them to achievements by index,
	/// so it expects a list no longer than the one given to Populate.
	/// </summary>
	List<AchievementItem> items = new List<AchievementItem> ();

	public AchievementsListPopupView ()
	{
	}

	public void Populate(List<AchievementDefinition> achievements)
	{
		Scrollview.ResetPosition ();
		for(int i = 0 ; i < achievements.Count ; i ++)
		{
			GameObject item = (GameObject)GameObject.Instantiate(AchievementItemPrefab);
			AchievementItem achievementItem = item.GetComponent<AchievementItem>();
			achievementItem.UpdateValues (achievements[i]);
			item.transform.parent = Grid.transform;
			item.transform.localScale = Vector3.one;
			if(achievements[i].IsActive != item.activeSelf)
			{
				item.SetActive(achievements[i].IsActive);
			}
			items.Add(achievementItem);
		}
		// The grid is enabled before Reposition so it lays out the new rows, and the scroll view
		// is reset again afterwards for the new content.
		Grid.enabled = true;
		Grid.Reposition ();
		Scrollview.ResetPosition ();
	}

	public void UpdateValues(List<AchievementDefinition> achievements)
	{
		Scrollview.ResetPosition ();
		for (int i = 0; i < achievements.Count; i++) 
		{
			AchievementItem achievementItem = items[i];
			achievementItem.UpdateValues(achievements[i]);
			if(achievements[i].IsActive != achievementItem.gameObject.activeSelf)
			{
				achievementItem.gameObject.SetActive(achievements[i].IsActive);
			}
		}
		Grid.enabled = true;
		Grid.Reposition ();
		Scrollview.ResetPosition ();
	}
}

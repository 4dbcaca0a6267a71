using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Storage;
using UnityEngine;

/// <summary>
/// The island's achievements, one per AchievementType, sorted with the active ones first, the nearest to
/// their goal leading. One that reaches its goal asks for its popup, unless that was shown already.
/// </summary>
public class CIGAchievementManager : MonoBehaviour
{
	private const string StorageKey = "achievements";

	private static readonly Dictionary<CIGEnums.AchievementType, int> Goals = new Dictionary<CIGEnums.AchievementType, int>
	{
		{ CIGEnums.AchievementType.CitizenSmiles, 100 }, { CIGEnums.AchievementType.CitizenGifts, 10 },
		{ CIGEnums.AchievementType.Buildings, 25 }, { CIGEnums.AchievementType.Population, 1000 },
		{ CIGEnums.AchievementType.Employees, 500 }, { CIGEnums.AchievementType.Upgrades, 10 },
		{ CIGEnums.AchievementType.MinutesPlayed, 600 }, { CIGEnums.AchievementType.WatchVideoAds, 10 },
		{ CIGEnums.AchievementType.Expansions, 5 }, { CIGEnums.AchievementType.Speedups, 10 },
		{ CIGEnums.AchievementType.Remove_Rocks, 10 }, { CIGEnums.AchievementType.Upgrades_Level10, 1 },
		{ CIGEnums.AchievementType.InviteFriends, 5 }, { CIGEnums.AchievementType.ChristmasGifts, 10 }
	};

	public event Action AchievementOrderChanged;
	public event Action<IEnumerable<AchievementDefinition>> AchievementsActiveChanged;

	public Dictionary<string, AchievementDefinition> AchievementsByKey { get; private set; }

	public List<AchievementDefinition> SortedAchievements { get; private set; }

	public AchievementDefinition Expansions
	{
		get { return AchievementsByKey[CIGEnums.AchievementType.Expansions.ToString()]; }
	}

	void Awake()
	{
		Dictionary<string, object> saved = Storage.Get(StorageLifecycle.Game).GetDictionary(StorageKey);
		AchievementsByKey = new Dictionary<string, AchievementDefinition>();
		foreach (KeyValuePair<CIGEnums.AchievementType, int> goal in Goals)
		{
			string key = goal.Key.ToString();
			if (!saved.ContainsKey(key))
			{
				saved[key] = new Dictionary<string, object>();
			}
			AchievementsByKey[key] = new AchievementDefinition(this, goal.Key, goal.Value, (Dictionary<string, object>)saved[key]);
		}
		SortedAchievements = Sorted();
	}

	public void RegisterVideoWatchedEvent()
	{
		AchievementsByKey[CIGEnums.AchievementType.WatchVideoAds.ToString()].Add(1);
	}

	private List<AchievementDefinition> Sorted()
	{
		return AchievementsByKey.Values.OrderByDescending(a => a.IsActive).ThenByDescending(a => a.Progress).ThenBy(a => a.Type).ToList();
	}

	internal void OnChanged(AchievementDefinition achievement, bool wasActive)
	{
		List<AchievementDefinition> sorted = Sorted();
		bool reordered = !sorted.SequenceEqual(SortedAchievements);
		SortedAchievements = sorted;
		if (reordered && AchievementOrderChanged != null)
		{
			AchievementOrderChanged();
		}
		if (wasActive != achievement.IsActive && AchievementsActiveChanged != null)
		{
			AchievementsActiveChanged(new[] { achievement });
		}
		if (wasActive && !achievement.IsActive && !achievement.Shown && PopupManager.IsAvailable)
		{
			PopupManager.Instance.RequestPopup<AchievementPopupState>(popup => popup.Achievement = achievement.Type);
		}
	}
}

using System.Collections.Generic;

/// <summary>
/// One achievement: a counter towards its goal, kept with the saved game. It is active until the goal is reached.
/// </summary>
public class AchievementDefinition
{
	private readonly CIGAchievementManager manager;
	private readonly Dictionary<string, object> saved;

	internal AchievementDefinition(CIGAchievementManager manager, CIGEnums.AchievementType type, int goal, Dictionary<string, object> saved)
	{
		this.manager = manager;
		this.saved = saved;
		Type = type;
		Goal = goal;
	}

	public CIGEnums.AchievementType Type { get; private set; }

	public int Goal { get; private set; }

	public int Value
	{
		get { return saved.ContainsKey("value") ? (int)saved["value"] : 0; }
	}

	public bool Shown
	{
		get { return saved.ContainsKey("shown") && (bool)saved["shown"]; }
		set { saved["shown"] = value; }
	}

	public bool IsActive
	{
		get { return Value < Goal; }
	}

	public float Progress
	{
		get { return (float)Value / Goal; }
	}

	public void Add(int amount)
	{
		bool wasActive = IsActive;
		saved["value"] = Value + amount;
		manager.OnChanged(this, wasActive);
	}
}

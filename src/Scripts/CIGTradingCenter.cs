/// <summary>
/// The trading center, a building that is upgraded level by level up to its maximum.
/// </summary>
public class CIGTradingCenter : CIGBuilding
{
}

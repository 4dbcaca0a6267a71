using LanvoRix;

/// <summary>
/// The game's island, on the GameObject named "Island".
/// </summary>
public class CityIsland : IsometricIsland {
}

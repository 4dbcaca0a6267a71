/// <summary>
/// The State of the Tutorial
/// </summary>
public enum CIGTutorialState
{
    /// <summary>
    /// Waits until ready.
    /// </summary>
    Initial,
    /// <summary>
    /// Show welcome popup
    /// </summary>
    Welcome,
    /// <summary>
    /// Tell the player to build a house
    /// </summary>
    BuildHouse,
    /// <summary>
    /// Tell the player how to speed up the house
    /// </summary>
    SpeedupHouse,
    /// <summary>
    /// Tell the player how to place the road
    /// </summary>
    Road,
    /// <summary>
    /// Tell the player to build a power plant
    /// </summary>
    BuildPower,
    /// <summary>
    /// Tell the player how to speed up the power plant
    /// </summary>
    SpeedupPower,
    /// <summary>
    /// Tell the player to build a park
    /// </summary>
    BuildPark,
    /// <summary>
    /// Tell the player to build a farm
    /// </summary>
    BuildFarm,
    /// <summary>
    /// Tell the player to build a advisor
    /// </summary>
    CityAdvisor,
    /// <summary>
    /// Show social welcome popup
    /// </summary>
    SocialPopup,
    /// <summary>
    /// Waits until player gets 100 cash
    /// </summary>
    Success,
    /// <summary>
    /// Waits until player gets 500 cash
    /// </summary>
    TimewarpWait,
    /// <summary>
    /// Tell the player how to use the timewarp
    /// </summary>
    Timewarp,
    /// <summary>
    /// Tutorial finished!
    /// </summary>
    Finished,
    /// <summary>
    /// Number of states, not really a state
    /// </summary>
    StateCount
}

/// <summary>
/// The island's tutorial and how far the player has come in it.
/// </summary>
public class CIGTutorialManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// States run in declaration order from Initial (0) to Finished (14); StateCount must stay last
    /// so it equals the 15 real states.
    /// </summary>
    public CIGTutorialState state;

    public bool IsFinished
    {
        // Only Finished counts, so StateCount or any earlier step reports false.
        get { return state == CIGTutorialState.Finished; }
    }
}

/// <summary>
/// Interface for Android Social Bindings
/// Will get replaced by a fake object in Standalone
/// </summary>
public interface ISocialBindings
{
    /// <summary>
    /// A SomethingCompletelyDifferent event has been fired
    /// </summary>
    /// <param name="code">The error code that gets returned in here</param>
    void SomethingCompletelyDifferent(string code);
}

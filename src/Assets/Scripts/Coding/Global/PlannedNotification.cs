/// <summary>
/// A notification something wants shown in so many seconds from now, with its text and whether it sounds
/// </summary>
public class PlannedNotification
{
    public PlannedNotification(double seconds, string description, bool sound)
    {
        Seconds = seconds;
        Description = description;
        Sound = sound;
    }

    public double Seconds { get; private set; }

    public string Description { get; private set; }

    public bool Sound { get; private set; }

    /// <summary>
    /// A notification is worth scheduling when it lies ahead and says something
    /// </summary>
    public bool IsValid
    {
        get { return Seconds > 0 && !string.IsNullOrEmpty(Description); }
    }
}

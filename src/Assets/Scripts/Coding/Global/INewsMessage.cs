/// <summary>
/// Contains a News Message
/// </summary>
public interface INewsMessage
{
    /// <summary>
    /// Gets the header of the message
    /// </summary>
    string Header { get; }

    /// <summary>
    /// Gets the message of the message
    /// </summary>
    string Message { get; }

    /// <summary>
    /// Gets and sets if this message has been seen
    /// </summary>
    bool Unread { get;set;}
}

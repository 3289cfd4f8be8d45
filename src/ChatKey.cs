/// <summary>
/// Keys for the three fields of a chat entry: received time, message text and an outgoing flag.
/// </summary>
public enum ChatKey
{
    ReceivedTime,
    Message,
    IsOutGoing
}

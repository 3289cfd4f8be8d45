//This enum defines possible Sound Channels that can be used.
public enum SoundChannel
{
    /// <summary>
    /// -1 marks no channel, so All takes 0.
    /// </summary>
    None = -1,
    All,
    Background,
    Charater,
    Hud
}

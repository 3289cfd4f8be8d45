//This enum defines possible Music Channels that can be used.
public enum MusicChannel
{
    /// <summary>
    /// -1 marks no channel, so All takes 0.
    /// </summary>
    None = -1,
    All	,
    Background,
    Ambient,
    Hud
}

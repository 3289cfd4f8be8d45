//This enum defines possible Music related to Music Manager.
public enum MusicEnum
{
    /// <summary>
    /// 0 means no music. Tracks number from 1.
    /// </summary>
    none = 0,
    MagicForestMusic,
    MagicForestStartMusic,
}

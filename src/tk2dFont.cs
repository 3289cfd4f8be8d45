using UnityEngine;

/// <summary>
/// Represents a character in a font and stores associated data
/// associated with that representative character.
/// </summary>
[System.Serializable]
public class tk2dFontChar
{
    /// <summary>
    /// Top-left vertex in local space
    /// </summary>
    public Vector3 p0;

    /// <summary>
    /// Bottom-right vertex in local space
    /// </summary>
    public Vector3 p1;

    /// <summary>
    /// Top-left UV value
    /// </summary>
    public Vector3 uv0;

    /// <summary>
    /// Bottom-right UV value
    /// </summary>
    public Vector3 uv1;

    /// <summary>
    /// Holds whether the character that represents the tk2dFontChar is rotated
    /// by 90 degrees.
    /// </summary>
    public bool flipped;

    /// <summary>
    /// Holds an array of 4 UV values, representing four gradient texture UVs, going 
    /// clockwise starting from the top-left. (e.g [0] is top left, [1] is top right, [2]
    /// is bottom-right, [3] is bottom-left.
    /// </summary>
    // Leave as "null" to not use gradient UVs.
    public Vector2[] gradientUv;

    /// <summary>
    /// Holds the advance value, which is the value of additional length that is added
    /// to a string when this character is appended to it.
    /// </summary>
    public float advance;

    /// <summary>
    /// Holds the numerical value of the channel that the character is stored in.
    /// </summary>
    public int channel;
}

/// <summary>
/// Represents the distance between each character in a font.
/// </summary>
[System.Serializable]
public class tk2dFontKerning
{
    /// <summary>
    /// The numerical value for the first character.
    /// </summary>
    public int c0;

    /// <summary>
    /// The numerical value for the second character.
    /// </summary>
    public int c1;

    /// <summary>
    /// The distance that separates characters "c0" and "c1".
    /// </summary>
    public float amount;
}

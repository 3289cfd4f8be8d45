/// <summary>
/// Callback mapping an asset path string to a GUID string.
/// </summary>
public delegate string GUIDFromPathDelegate(string path);

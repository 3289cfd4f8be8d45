using UnityEngine;

/// <summary>
/// Settings for opening a TouchScreenKeyboard, bundled so they can be passed as one value.
/// </summary>
public struct KEYBOARD_INFO
{
  public TouchScreenKeyboardType type;
  public bool autoCorrect;
  public bool multiline;
  public bool secure;
  public bool alert;
  public bool hideInput;
  /// <summary>
  /// Index into the edited string where inserted placeholder text goes.
  /// </summary>
  public int insert; //tracks where to insert text in the current string of the keyboards (this is for adding in {0} {1} things for items and others)
}

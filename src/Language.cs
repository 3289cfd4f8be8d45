/// <summary>
/// Sixteen languages, numbered implicitly from English at 0 to Portugese at 15.
/// </summary>
public enum Language
{
  English = 0,
  ChineseTrad,
  ChineseSimp,
  Japanese,
  Korean,
  Danish,
  Dutch,
  French,
  German,
  Italian,
  Norwegian,
  Russian,
  Spanish,
  Swedish,
  Turkish,
  Portugese,
}

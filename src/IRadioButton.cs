/// <summary>
/// Contract for radio buttons: a boolean Value plus a settable name.
/// </summary>
public interface IRadioButton
{
	bool Value { get; set; }

	string name { get; set; }
}

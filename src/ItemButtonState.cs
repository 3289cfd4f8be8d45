/// <summary>
/// Item button states: normal or locked.
/// </summary>
public enum ItemButtonState
{
	normal,
	locked
}

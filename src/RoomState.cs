/// <summary>
/// Room states with implicit values, where CreatingRoom at 0 is the default.
/// </summary>
public enum RoomState
{
	CreatingRoom,
	RoomReady,
	Idle,
	Racing
}

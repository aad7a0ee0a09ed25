/// <summary>
/// Four sides, Left, Right, Up and Down, numbered 0 through 3.
/// </summary>
public enum SideType{
	Left = 0,
	Right = 1,
	Up = 2,
	Down = 3,
}

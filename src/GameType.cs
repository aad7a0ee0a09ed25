/// <summary>
/// A single game type, Normal, with the explicit value 0.
/// </summary>
public enum GameType{
	Normal = 0,
}

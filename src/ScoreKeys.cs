/// <summary>
/// Two keys, Name and Score, with implicit values 0 and 1.
/// </summary>
public enum ScoreKeys {
	Name,
	Score,
}

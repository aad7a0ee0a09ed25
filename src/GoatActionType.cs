/// <summary>
/// Three goat actions, Default, Rocket and Dash, numbered 0 to 2.
/// </summary>
public enum GoatActionType{
	Default = 0,
	Rocket = 1,
	Dash = 2,
}

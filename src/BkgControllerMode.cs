/// <summary>
/// Names three background controller modes, numbered explicitly 0 to 2.
/// </summary>
public enum BkgControllerMode {
	Ground = 0,
	Ground_Transition_01 = 1,
	Ground_02 = 2,
}

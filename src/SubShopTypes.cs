/// <summary>
/// Sub-shop kinds None, Coins, Cannon and ExtraLife, numbered 0 through 3.
/// </summary>
public enum SubShopTypes{
	None = 0,
	Coins = 1,
	Cannon = 2,
	ExtraLife = 3,
}

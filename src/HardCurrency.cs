/// <summary>
/// Coin types as CoinsController.StartAnim takes them: 0 is the soft coin, 1 the hard one (gems).
/// </summary>
public static class HardCurrency
{
	public const int COIN = 1;
}

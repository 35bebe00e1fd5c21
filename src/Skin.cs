/// <summary>
/// A skin, by its index in GeneralStats.skinsUnlocked; made from the int the prefs hold.
/// </summary>
public struct Skin
{
	public int index;

	public Skin(int _index)
	{
		index = _index;
	}

	public static implicit operator Skin(int _index)
	{
		return new Skin(_index);
	}
}

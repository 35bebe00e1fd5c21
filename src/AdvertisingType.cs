/// <summary>
/// Requests the game makes of the Android side through Will_ToAndroid; each is the name of the
/// activity method that serves it.
/// </summary>
public enum AdvertisingType
{
	ShowNewAD,
	ShowVudioAD,
	Privacy,
	MoreGame
}

/// <summary>
/// What SocialManager.GetCloudState finds, in the order it checks.
/// </summary>
public enum CloudState
{
	NoInternet,
	Error,
	NoGameCenter,
	AllOk
}

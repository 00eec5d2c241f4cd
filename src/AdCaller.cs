/// <summary>
/// The scene whose manager asked for a rewarded ad.
/// </summary>
public enum AdCaller
{
    Game,
    Level
}

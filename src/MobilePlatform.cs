/// <summary>
/// Stored by value in platform-dependent data, so members keep their order.
/// </summary>
public enum MobilePlatform
{
    IOS,
    Android
}

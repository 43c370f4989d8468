/// <summary>
/// Two device classes, phone and tablet; no other value is defined.
/// </summary>
public enum ScreenType
{
    Phone,
    Tablet
}

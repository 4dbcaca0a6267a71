/// <summary>
/// Three device classes with implicit values zero (Desktop) through two (Phone).
/// </summary>
public enum DeviceFormFactor
{
    Desktop,
    Tablet,
    Phone
}

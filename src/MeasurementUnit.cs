/// <summary>
/// Units for a measurement: pixels or percent.
/// </summary>
public enum MeasurementUnit
{
    Pixels,
    Percent,
}

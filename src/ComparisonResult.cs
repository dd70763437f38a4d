/// <summary>
/// The outcome of comparing two values: higher, lower or equal.
/// </summary>
public enum ComparisonResult
{
    HIGHER,
    LOWER,
    EQUAL
}

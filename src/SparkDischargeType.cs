/// <summary>
/// Spark discharge directions: forward, shooting down, or shooting up.
/// </summary>
public enum SparkDischargeType
{
    FORWARD,
    SHOOT_DOWN,
    SHOOT_UP,
}

/// <summary>
/// Three avoidance choices, named NONE, TRANSPARENT and UP.
/// </summary>
public enum EAvoidType
{
    NONE,
    TRANSPARENT,
    UP,
}

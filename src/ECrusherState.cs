/// <summary>
/// Four crusher states: up, descending, down and ascending.
/// </summary>
public enum ECrusherState
{
    UP,
    DECENDING,
    DOWN,
    ACENDING
}

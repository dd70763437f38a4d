/// <summary>
/// Slag pit states: open, closing, closed and opening.
/// </summary>
public enum SlagPitState
{
    OPEN,
    CLOSING,
    CLOSED,
    OPENING
}

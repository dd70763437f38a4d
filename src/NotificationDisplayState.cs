/// <summary>
/// Trailing comments give alternative names for OUT and IN; OUT is 0 and is the default.
/// </summary>
public enum NotificationDisplayState
{
    OUT, // OR HIDDEN
    MOVING_IN,
    IN, // OR SHOWING
    MOVING_OUT
}

/// <summary>
/// Four visibility states for a boss HUD: showing, shown, hiding and hidden.
/// </summary>
public enum BossHUDState
{
    SHOWING,
    SHOWN,
    HIDING,
    HIDDEN
}

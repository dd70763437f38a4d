/// <summary>
/// Fourteen kinds of special effect, from fire and stun to boosts, healing and invincibility.
/// </summary>
public enum ESpecialType
{
    FIRE,
    ACID,
    VIRUS,
    SHORT_CIRCUIT,
    STUN,
    FREEZE,
    KNOCK_BACK,
    KNOCK_DOWN,
    SPEED_BOOST,
    POWER_BOOST,
    HEALING,
    AUTO_TARGETING,
    DANCE_FRENZY,
    INVINCIBILITY
}

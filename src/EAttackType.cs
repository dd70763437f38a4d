/// <summary>
/// Whether an attacker is ranged only, melee only, or picks between them by distance.
/// </summary>
public enum EAttackType
{
    RANGED_ONLY,
    MELEE_ONLY,
    DISTANCE_DETERMINES,
}

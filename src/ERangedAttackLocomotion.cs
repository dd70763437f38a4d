/// <summary>
/// The flight path of a ranged attack: line, arc, random, homing or LAZER.
/// </summary>
public enum ERangedAttackLocomotion
{
    LINE,
    ARC,
    RANDOM,
    HOMING,
    LAZER
}

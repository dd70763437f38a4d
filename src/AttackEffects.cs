using UnityEngine;

/// <summary>
/// An actor's boosts to the attacks it is given. Damage and speed are fractions added to 1
/// (0.8 deals 1.8 times the damage); range is in units added to the attack's range.
/// </summary>
[System.Serializable]
public class AttackEffects
{
	public float rangedAttackDamage = 0;
	public float rangedAttackRange = 0;
	public float rangedAttackProjectileSpeed = 0;
	public float meleeAttackDamage = 0;
}

using UnityEngine;

/// <summary>
/// A weapon's shot: the attack fired by WeaponAutoFire and by an actor's ranged death attack.
/// </summary>
[System.Serializable]
public class RangedAttack : Attack
{
	public ERangedAttackLocomotion locomotion = ERangedAttackLocomotion.LINE;
	public float projectileSpeed = 20;
	// Shots a second while the trigger is held.
	public float fireRate = 2;
	// How far from the shot's line an actor's aim point may be and still be hit.
	public float radius = 0.6f;

	public RangedAttack GetClone()
	{
		RangedAttack clone = (RangedAttack)MemberwiseClone();
		copyTo(clone);
		return clone;
	}
}

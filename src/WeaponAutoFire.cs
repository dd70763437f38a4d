using UnityEngine;

/// <summary>
/// Fires its weapon's next ranged attack at a target, at the attack's fire rate, while it may fire.
/// </summary>
public class WeaponAutoFire : MonoBehaviour {

	[System.NonSerialized]
	public Weapon weaponScript;
	[System.NonSerialized]
	public RangedAttack nextRangedAttack;
	// Set by the owner each frame: whether the trigger is held.
	public bool canFire = false;

	private float timeUntilNextShot = 0;

	void Update()
	{
		if( timeUntilNextShot > 0 )
		{
			timeUntilNextShot -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Fires at the target when allowed and loaded. Returns true when a shot was fired.
	/// </summary>
	public bool updateFiring(GameObject target)
	{
		if( !canFire || target == null || nextRangedAttack == null || timeUntilNextShot > 0 )
			return false;

		Transform spawnPoint = (weaponScript != null && weaponScript.projectileSpawnpoint != null)? weaponScript.projectileSpawnpoint : transform;

		Weapon.FireRangedAttack(spawnPoint, nextRangedAttack, target, target.transform.position);

		// Example: a fire rate of 4 leaves 0.25 s between shots.
		timeUntilNextShot = (nextRangedAttack.fireRate > 0)? 1f / nextRangedAttack.fireRate : 0;
		return true;
	}

	/// <summary>
	/// Lets go of the trigger.
	/// </summary>
	public void ceaseFire()
	{
		canFire = false;
	}
}

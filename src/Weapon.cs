using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A weapon held by an actor: where its shots leave from and which weapon of the data it is. Its
/// statics pick targets and deal the attacks' damage.
/// </summary>
public class Weapon : MonoBehaviour {

	public Transform projectileSpawnpoint;
	// The weapon in WeaponFacade's data this one starts as.
	public string weaponName = string.Empty;

	/// <summary>
	/// A new copy of this weapon's attack from the data, or null when the data has no such weapon.
	/// </summary>
	public RangedAttack getDefaultAttack()
	{
		if( Facades<WeaponFacade>.Instance == null || string.IsNullOrEmpty(weaponName) )
			return null;

		WeaponDefinition definition = Facades<WeaponFacade>.Instance.GetWeapon(weaponName);
		return (definition == null)? null : definition.getInstance();
	}

	public static int GetLayerMaskForDefaultOnly()
	{
		return 1 << LayerMask.NameToLayer("Default");
	}

	/// <summary>
	/// The closest live target within range of the aimer and within maxDegreesVariance of its
	/// forward (0 or less: any direction). The current target is kept when none is closer.
	/// </summary>
	public static Transform SelectTarget(GameObject[] targets, float maxRange, Transform aimer, float maxDegreesVariance, GameObject currentTarget)
	{
		Transform best = null;
		float bestDistance = float.MaxValue;

		foreach( GameObject target in targets )
		{
			if( !isLiveTarget(target) )
				continue;

			Vector3 toTarget = aimPointOf(target, aimer) - aimer.position;
			float distance = toTarget.magnitude;

			if( distance > maxRange )
				continue;

			if( maxDegreesVariance > 0 && distance > 0.001f && Vector3.Angle(aimer.forward, toTarget) > maxDegreesVariance )
				continue;

			if( distance < bestDistance || (distance == bestDistance && target == currentTarget) )
			{
				best = target.transform;
				bestDistance = distance;
			}
		}

		return best;
	}

	/// <summary>
	/// Fires a shot from the spawn point at the target (its aim point), or at targetPosition when
	/// there is none. The shot hits at once the first target actor along its line within the
	/// attack's range. Returns the actor hit, or null.
	/// </summary>
	public static Actor FireRangedAttack(Transform spawnPoint, RangedAttack attack, GameObject target, Vector3 targetPosition)
	{
		if( spawnPoint == null || attack == null )
			return null;

		Vector3 origin = spawnPoint.position;
		Vector3 aimPoint = (target != null)? aimPointOf(target, spawnPoint) : targetPosition;
		Vector3 direction = aimPoint - origin;

		if( direction.magnitude < 0.001f )
		{
			direction = spawnPoint.forward;
		}
		direction.Normalize();

		Actor hitActor = null;
		float hitDistance = float.MaxValue;

		foreach( GameObject candidate in PrefabSpawner.FindGameObjectsWithTag(attack.targetTags) )
		{
			if( !isLiveTarget(candidate) )
				continue;

			Actor actor = candidate.GetComponent<Actor>();
			if( actor == null )
				continue;

			// How far along the line the candidate is, and how far off it.
			Vector3 toCandidate = aimPointOf(candidate, spawnPoint) - origin;
			float along = Vector3.Dot(toCandidate, direction);

			if( along < 0 || along > attack.range || along >= hitDistance )
				continue;

			if( (toCandidate - direction * along).magnitude > attack.radius )
				continue;

			hitActor = actor;
			hitDistance = along;
		}

		if( hitActor != null )
		{
			dealDamage(hitActor, attack, direction);
		}

		return hitActor;
	}

	/// <summary>
	/// Deals the attack to every live actor tagged with one of the tags within the attack's range
	/// of the attacker (measured on the ground plane), pushing each away from it.
	/// </summary>
	public static void FireMeleeAttack(GameObject attacker, MeleeAttack attack, string[] tags)
	{
		if( attacker == null || attack == null )
			return;

		Vector3 origin = attacker.transform.position;

		foreach( GameObject candidate in PrefabSpawner.FindGameObjectsWithTag(tags) )
		{
			if( !isLiveTarget(candidate) || candidate.transform.IsChildOf(attacker.transform.root) )
				continue;

			Actor actor = candidate.GetComponent<Actor>();
			if( actor == null )
				continue;

			Vector3 away = candidate.transform.position - origin;
			away.y = 0;

			if( away.magnitude > attack.range )
				continue;

			dealDamage(actor, attack, away);
		}
	}

	private static void dealDamage(Actor actor, Attack attack, Vector3 direction)
	{
		int damage = Mathf.RoundToInt(attack.primaryDamage);

		if( damage > 0 )
		{
			actor.takeDamage(damage);
		}

		if( attack.force > 0 )
		{
			actor.applyForce(direction, attack.force, attack.doKnockDown);
		}
	}

	private static bool isLiveTarget(GameObject target)
	{
		if( target == null || !target.activeInHierarchy )
			return false;

		Actor actor = target.GetComponent<Actor>();
		return actor == null || !actor.IsDead;
	}

	private static Vector3 aimPointOf(GameObject target, Transform aimer)
	{
		Actor actor = target.GetComponent<Actor>();

		if( actor != null )
		{
			Transform aimAt = actor.getAimTarget(aimer, 1, 0);
			if( aimAt != null )
				return aimAt.position;
		}

		return target.transform.position;
	}
}

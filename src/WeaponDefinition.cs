/*
 * Keeps a weapon's neuron and builds a fresh RangedAttack from it on each call, so callers never
 * share an attack.
 */
using UnityEngine;

using DeepThought;

/// <summary>
/// One weapon of WeaponFacade's data: its attack's numbers, read from the weapon's neuron.
/// </summary>
public class WeaponDefinition
{
	private Neuron _data;

	public WeaponDefinition(Neuron data)
	{
		_data = data;
	}

	public string GetName()
	{
		return _data.getName();
	}

	/// <summary>
	/// A new attack with this weapon's numbers, for an actor to fire (Actor.SetPrimaryProjectile).
	/// </summary>
	public RangedAttack getInstance()
	{
		RangedAttack attack = new RangedAttack();
		attack.name = GetName();
		// Each number keeps what a new RangedAttack already holds when the property is missing or
		// not a number.
		attack.primaryDamage = readFloat("damage", attack.primaryDamage);
		attack.range = readFloat("range", attack.range);
		attack.fireRate = readFloat("fireRate", attack.fireRate);
		attack.projectileSpeed = readFloat("projectileSpeed", attack.projectileSpeed);
		attack.radius = readFloat("radius", attack.radius);
		attack.force = readFloat("force", attack.force);

		Neuron knockDown = _data.tryGetChild("knockDown");
		// A missing knockDown property means no knockdown.
		attack.doKnockDown = (knockDown != null) && knockDown.Boolean;

		Neuron locomotion = _data.tryGetChild("locomotion");
		if( locomotion != null && !string.IsNullOrEmpty(locomotion.Text) )
		{
			// Matched ignoring case after trimming; an unknown name makes Enum.Parse throw, so no
			// attack is returned.
			attack.locomotion = (ERangedAttackLocomotion)System.Enum.Parse(typeof(ERangedAttackLocomotion), locomotion.Text.Trim(), true);
		}

		return attack;
	}

	private float readFloat(string property, float defaultValue)
	{
		Neuron value = _data.tryGetChild(property);
		float result;

		// The invariant culture makes the dot the decimal separator whatever the device's
		// language.
		if( value != null && float.TryParse(value.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) )
		{
			return result;
		}

		return defaultValue;
	}
}

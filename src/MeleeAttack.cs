using UnityEngine;

/// <summary>
/// A blow that reaches every target actor within its range of the attacker (an actor's melee death attack).
/// </summary>
[System.Serializable]
public class MeleeAttack : Attack
{
	public MeleeAttack GetClone()
	{
		MeleeAttack clone = (MeleeAttack)MemberwiseClone();
		copyTo(clone);
		return clone;
	}
}

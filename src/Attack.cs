using UnityEngine;

/// <summary>
/// What every attack carries: its damage, reach, push and the tags of the actors it may hit.
/// </summary>
[System.Serializable]
public class Attack
{
	public string name = string.Empty;
	public float primaryDamage = 0;
	public float range = 0;
	// A push of force × 4 units, given to each actor hit (see Actor.applyForce).
	public float force = 0;
	public bool doKnockDown = false;
	// Filled from the attacking actor's firingTargetTags when the attack is handed to it.
	public string[] targetTags = new string[0];

	protected void copyTo(Attack clone)
	{
		clone.targetTags = (targetTags == null)? new string[0] : (string[])targetTags.Clone();
	}
}

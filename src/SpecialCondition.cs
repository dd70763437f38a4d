using UnityEngine;

/// <summary>
/// A timed effect on an actor (an item's heal or speed boost, a stun). startEffect applies it,
/// updateEffect counts its time down, endEffect takes it off again.
/// </summary>
public class SpecialCondition
{
	public ESpecialType type;
	// HEALING: health given; SPEED_BOOST: speed fraction added (0.5 = 1.5 times as fast).
	public float amount;
	// Seconds the effect lasts; an instant effect (a heal) lasts 0.
	public float duration;

	private float timeLeft;

	public SpecialCondition(ESpecialType type, float amount, float duration)
	{
		this.type = type;
		this.amount = amount;
		this.duration = duration;
		timeLeft = duration;
	}

	public void startEffect(GameObject target)
	{
		Actor actor = target.GetComponent<Actor>();
		if(actor == null)
			return;

		switch(type)
		{
			case ESpecialType.HEALING:
				// Negative damage heals, up to the actor's starting health.
				actor.takeDamage(-Mathf.RoundToInt(amount));
			break;
			case ESpecialType.SPEED_BOOST:
				actor.addSpeedBoost(amount);
			break;
			case ESpecialType.STUN:
			case ESpecialType.FREEZE:
				actor.setCanMove(false);
				actor.setCanFire(false);
				actor.setCanMelee(false);
			break;
			default:
				Debug.LogWarning("SpecialCondition: [" + type + "] has no effect in this build.");
			break;
		}
	}

	/// <summary>
	/// Returns true once the effect's time is up.
	/// </summary>
	public bool updateEffect(GameObject target, float deltaTime)
	{
		timeLeft -= deltaTime;
		return timeLeft <= 0;
	}

	public void endEffect(GameObject target)
	{
		Actor actor = target.GetComponent<Actor>();
		if(actor == null)
			return;

		switch(type)
		{
			case ESpecialType.SPEED_BOOST:
				actor.addSpeedBoost(-amount);
			break;
			case ESpecialType.STUN:
			case ESpecialType.FREEZE:
				if(!actor.IsDead)
				{
					actor.setCanMove(true);
					actor.setCanFire(true);
					actor.setCanMelee(true);
				}
			break;
		}
	}
}

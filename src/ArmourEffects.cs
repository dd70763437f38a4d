using UnityEngine;

/// <summary>
/// An actor's armour: health added to its base health, and a speed fraction added to 1
/// (0.25 moves 1.25 times as fast).
/// </summary>
[System.Serializable]
public class ArmourEffects
{
	public int health = 0;
	public float speedDecimal = 0;
}

using UnityEngine;

/// <summary>
/// A place beside the hero where an ally stands; the hero makes five, parented so they follow him.
/// </summary>
public class AllyPosition
{
	public Transform allyPositionTransform;
}

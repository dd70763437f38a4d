using UnityEngine;

/// <summary>
/// An object and its squared distance from another, for sorting by distance.
/// </summary>
public class GameObjectAndDistance
{
	public GameObject gameObject;
	public float squareDistanceToObject;

	public GameObjectAndDistance(GameObject gameObject, GameObject from)
	{
		this.gameObject = gameObject;
		Vector3 between = gameObject.transform.position - from.transform.position;
		squareDistanceToObject = Vector3.Dot(between, between);
	}
}

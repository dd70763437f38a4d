/*
 * Sorts objects by their distance from another, nearest or farthest first, and returns them as new
 * GameObjectAndDistance entries.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sorting of objects by their distance from another.
/// </summary>
public static class SortList
{
	public static List<GameObjectAndDistance> SortListByDistance(List<GameObject> objects, GameObject from, bool closestFirst)
	{
		List<GameObjectAndDistance> sorted = new List<GameObjectAndDistance>();

		foreach( GameObject obj in objects )
		{
			// Null or destroyed objects are dropped, so the result may be shorter.
			if( obj != null )
			{
				sorted.Add(new GameObjectAndDistance(obj, from));
			}
		}

		sorted.Sort(delegate(GameObjectAndDistance a, GameObjectAndDistance b)
		{
			int order = a.squareDistanceToObject.CompareTo(b.squareDistanceToObject);
			// Negating reverses the order for farthest first.
			return closestFirst? order : -order;
		});

		return sorted;
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finding and removing the objects spawned in the level.
/// </summary>
public static class PrefabSpawner
{
	/// <summary>
	/// The active objects tagged with any of the tags.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string[] tags)
	{
		List<GameObject> found = new List<GameObject>();
		FindGameObjectsWithTags(tags, ref found);
		return found.ToArray();
	}

	/// <summary>
	/// Adds the active objects tagged with any of the tags to the list.
	/// </summary>
	public static void FindGameObjectsWithTags(string[] tags, ref List<GameObject> result)
	{
		if( tags == null )
			return;

		foreach( string tag in tags )
		{
			if( string.IsNullOrEmpty(tag) )
				continue;

			foreach( GameObject found in GameObject.FindGameObjectsWithTag(tag) )
			{
				if( !result.Contains(found) )
				{
					result.Add(found);
				}
			}
		}
	}

	public static void Destroy(GameObject spawned)
	{
		if( spawned != null )
		{
			Object.Destroy(spawned);
		}
	}
}

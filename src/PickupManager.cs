using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Which expendable item the level's pickups give. A component of the DeepThought prefab; a game
/// starts on the default item.
/// </summary>
public class PickupManager : MonoBehaviour {

	private static PickupManager _instance;
	public static PickupManager Instance { get { return _instance; } }

	// The item a game starts on; empty: the first item the player owns.
	public string defaultItem = string.Empty;
	[System.NonSerialized]
	public string currentItem = string.Empty;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if( _instance == this )
		{
			_instance = null;
		}
	}

	public void setItemToDefault()
	{
		currentItem = defaultItem;

		if( string.IsNullOrEmpty(currentItem) && Facades<ExpendableItemFacade>.Instance != null )
		{
			List<ExpenadableItem> owned = Facades<ExpendableItemFacade>.Instance.getItems();
			currentItem = (owned.Count > 0)? owned[0].GetName() : string.Empty;
		}
	}
}

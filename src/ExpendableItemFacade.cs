using UnityEngine;
using System.Collections.Generic;

using DeepThought;

/// <summary>
/// The expendable items of the data (each child neuron one item) and their use in a game.
/// </summary>
public class ExpendableItemFacade : DeepThought.Neuron
{
	private bool _hasRunInit;
	private List<ExpenadableItem> _allItems = new List<ExpenadableItem>();

	//required facade constructor
	public ExpendableItemFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<ExpendableItemFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		switch(messageItem.getName())
		{
			case INITIALISE_STRING: initialise(); break;
		}
	}

	private void initialise()
	{
		if (_hasRunInit)
			return;

		_hasRunInit = true;

		for (int i = 0; i < numChildren; i++)
		{
			_allItems.Add(new ExpenadableItem(getChild(i)));
		}
	}

	/// <summary>
	/// The items the player owns (one or more), in the data's order.
	/// </summary>
	public List<ExpenadableItem> getItems()
	{
		initialise();

		List<ExpenadableItem> owned = new List<ExpenadableItem>();

		foreach (ExpenadableItem item in _allItems)
		{
			if (item.numberOwned > 0)
				owned.Add(item);
		}

		return owned;
	}

	/// <summary>
	/// Gives the user the item's effect and uses one up. Nothing happens when the player owns none,
	/// or the user is missing or dead.
	/// </summary>
	public void UseItem(string name, Actor user, Transform target)
	{
		initialise();

		ExpenadableItem item = _allItems.Find(delegate(ExpenadableItem i) { return i.GetName() == name; });

		if (item == null || item.numberOwned <= 0)
		{
			Debug.LogWarning("ExpendableItemFacade: no [" + name + "] to use.");
			return;
		}

		if (user == null || user.IsDead)
			return;

		user.addSpecialCondition(item.createEffect());
		item.numberOwned--;
	}
}

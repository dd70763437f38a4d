using UnityEngine;
using System.Collections.Generic;

using DeepThought;

/// <summary>
/// The weapons of the data: each child neuron is one weapon (its name, damage, range, fire rate...).
/// </summary>
public class WeaponFacade : DeepThought.Neuron
{
	private bool _hasRunInit;
	private List<WeaponDefinition> _weapons = new List<WeaponDefinition>();

	//required facade constructor
	public WeaponFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<WeaponFacade>.Register(this);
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
			_weapons.Add(new WeaponDefinition(getChild(i)));
		}
	}

	/// <summary>
	/// The weapon of that name, or null when the data has none.
	/// </summary>
	public WeaponDefinition GetWeapon(string name)
	{
		initialise();

		foreach (WeaponDefinition weapon in _weapons)
		{
			if (weapon.GetName() == name)
				return weapon;
		}

		return null;
	}
}

/*
 * Fills the player's hero stats, weapons and currency from the facade's data the first time an
 * initialise message arrives, reading numbers with the invariant culture and falling back to a
 * default when a value will not parse. Clicked incentives are kept apart, in PlayerPrefs, under a
 * shared key prefix plus the incentive's name.
 */
using System.Globalization;

using UnityEngine;

using DeepThought;

/// <summary>
/// The player's hero and belongings, from the facade's data, and the incentives the player has
/// clicked (kept in PlayerPrefs).
/// </summary>
public class PlayerDataFacade : Neuron
{
	private const string NO_WEAPON_OVERRIDE = "NoOverride";

	private const string CLICKED_INCENTIVE_KEY = "PlayerData/clickedIncentive/";

	//members
	public string currentAllyName;
	public int coreArmour;
	public float coreSpeed;
	public int corePower;
	public string currentWeaponOne;
	public string currentWeaponTwo;
	public int currency;

	private float _damageMultiplier = 1f;
	private string _weaponOverride;
	private bool _hasRunInit;

	//required facade constructor
	public PlayerDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<PlayerDataFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		switch (messageItem.getName())
		{
			case INITIALISE_STRING: initialise(); break;
		}
	}

	private void initialise()
	{
		// A repeated initialise message returns here, so fields changed since the first read are
		// not overwritten from the data.
		if (_hasRunInit)
			return;

		_hasRunInit = true;

		currentAllyName = VerifyProperty("currentAllyName", string.Empty).Text;
		coreArmour = readInt("coreArmour");
		coreSpeed = readFloat("coreSpeed", 0f);
		corePower = readInt("corePower");
		currentWeaponOne = VerifyProperty("currentWeaponOne", string.Empty).Text;
		currentWeaponTwo = VerifyProperty("currentWeaponTwo", string.Empty).Text;
		currency = readInt("currency");
		_damageMultiplier = readFloat("damageMultiplier", 1f);
		_weaponOverride = VerifyProperty("weaponOverride", string.Empty).Text;
	}

	public float getDamageMultiplier()
	{
		return _damageMultiplier;
	}

	//the weapon that replaces the first one, "NoOverride" when none
	public string getWeaponOverride()
	{
		// Callers compare against "NoOverride" rather than testing for empty text.
		return string.IsNullOrEmpty(_weaponOverride) ? NO_WEAPON_OVERRIDE : _weaponOverride;
	}

	public bool hasClickedIncentive(string incentive)
	{
		// An incentive never clicked has no key, reads the 0 default and so counts as not clicked.
		return PlayerPrefs.GetInt(CLICKED_INCENTIVE_KEY + incentive, 0) == 1;
	}

	public void clickedIncentive(string incentive)
	{
		PlayerPrefs.SetInt(CLICKED_INCENTIVE_KEY + incentive, 1);
	}

	private int readInt(string property)
	{
		int value;
		// Text that is not a whole number, such as "12a" or "1.5", gives 0.
		return int.TryParse(VerifyProperty(property, "0").Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	private float readFloat(string property, float defaultValue)
	{
		float value;
		// The default is formatted invariantly, so it parses back the same way; "1,5" fails to
		// parse and yields the default.
		return float.TryParse(VerifyProperty(property, defaultValue.ToString(CultureInfo.InvariantCulture)).Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}
}

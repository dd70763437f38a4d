using UnityEngine;

using DeepThought;

/// <summary>
/// One expendable item of ExpendableItemFacade's data: how many the player owns and the effect
/// (an ESpecialType, its amount and duration) it gives its user.
/// </summary>
public class ExpenadableItem
{
	private Neuron _data;

	public ExpenadableItem(Neuron data)
	{
		_data = data;
	}

	public string GetName()
	{
		return _data.getName();
	}

	public int numberOwned
	{
		get
		{
			int owned;
			return int.TryParse(_data.VerifyProperty("numberOwned", "0").Text, out owned)? owned : 0;
		}
		set
		{
			_data.VerifyProperty("numberOwned", "0").Text = Mathf.Max(0, value).ToString();
		}
	}

	/// <summary>
	/// A new condition carrying this item's effect.
	/// </summary>
	public SpecialCondition createEffect()
	{
		ESpecialType type = (ESpecialType)System.Enum.Parse(typeof(ESpecialType), _data.VerifyProperty("effect", "HEALING").Text.Trim(), true);
		return new SpecialCondition(type, readFloat("amount"), readFloat("duration"));
	}

	private float readFloat(string property)
	{
		float result;
		float.TryParse(_data.VerifyProperty(property, "0").Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
		return result;
	}
}

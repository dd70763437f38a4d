using System.Collections.Generic;

using DeepThought;

/// <summary>
/// One product of the purchase facade's productInfo list. The neuron's name is the internal id;
/// its children give the product number and one id a store platform, each named after the
/// PurchasePlatformId it is for (e.g. Android, iOS). Title, description, price and currency code
/// come from the store.
/// </summary>
public class ProductInformation
{
	//members
	public string internalProductId;
	public int productNumber;

	public string title = string.Empty;
	public string description = string.Empty;
	public string price = string.Empty;
	public string currencyCode = string.Empty;

	public bool hasExternalData;
	public bool isOwned;

	private Dictionary<PurchasePlatformId, string> _platformIds = new Dictionary<PurchasePlatformId, string>();

	public ProductInformation(Neuron productNode)
	{
		internalProductId = productNode.getName();

		Neuron numberNode = productNode.tryGetChild("productNumber");
		if (numberNode == null || !int.TryParse(numberNode.Text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out productNumber))
		{
			UnityEngine.Debug.LogWarning("ProductInformation: product [" + internalProductId + "] has no valid productNumber");
			productNumber = 0;
		}

		foreach (PurchasePlatformId platform in System.Enum.GetValues(typeof(PurchasePlatformId)))
		{
			//the internal id is the neuron's name
			if (platform == PurchasePlatformId.Internal)
				continue;

			Neuron idNode = productNode.tryGetChild(platform.ToString());
			if (idNode == null || string.IsNullOrEmpty(idNode.Text))
				continue;

			_platformIds[platform] = idNode.Text.Trim();
		}
	}

	public bool hasID(PurchasePlatformId platform)
	{
		return !string.IsNullOrEmpty(getID(platform));
	}

	//the product's id on the given platform, null when it has none there
	public string getID(PurchasePlatformId platform)
	{
		if (platform == PurchasePlatformId.Internal)
			return internalProductId;

		string id;
		return _platformIds.TryGetValue(platform, out id) ? id : null;
	}

	//true when the id is any of this product's ids, the internal one included
	public bool doesMatchId(string productId)
	{
		if (string.IsNullOrEmpty(productId))
			return false;

		if (productId == internalProductId)
			return true;

		foreach (string id in _platformIds.Values)
		{
			if (id == productId)
				return true;
		}

		return false;
	}
}

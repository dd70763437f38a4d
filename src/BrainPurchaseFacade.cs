using UnityEngine;

using DeepThought;

/// <summary>
/// The game's purchase facade. A bought product is recorded in PlayerPrefs under its internal id
/// with the value "True", which is what PurchaseFacade.parseExistingPurcheses reads at the next start.
/// </summary>
public class BrainPurchaseFacade : PurchaseFacade
{
	private const string OWNED_VALUE = "True";

	//required facade constructor; the base registers it as Facades<PurchaseFacade>
	public BrainPurchaseFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<BrainPurchaseFacade>.Register(this);
	}

	protected override void unlockContent(string productInternalId)
	{
		if (string.IsNullOrEmpty(productInternalId))
			return;

		if (PlayerPrefs.HasKey(productInternalId) && PlayerPrefs.GetString(productInternalId) == OWNED_VALUE)
			return;

		PlayerPrefs.SetString(productInternalId, OWNED_VALUE);
		Debug.Log("BrainPurchaseFacade: unlocked [" + productInternalId + "]");
	}
}

/*
 * Manages in-app products through Google Play billing and registers itself as the purchase facade
 * instance. An "initialise" message loads product definitions from the productInfo child and sorts
 * them by productNumber; when upgrades are enabled it hooks the billing events, restores ownership
 * from PlayerPrefs and asks for an internet connection. With internet, billing starts with the
 * stored API key, the billing-supported callback queries the inventory, and the result fills
 * titles and prices, marks owned purchases and sets the data flag. The flags gate each stage:
 * purchase and restore fail unless callbacks are set, data has arrived and billing is supported,
 * and static events report each outcome.
 */
using UnityEngine;
using System.Collections.Generic;

using DeepThought;

using Prime31;

public class PurchaseFacade : DeepThought.Neuron
{
	//constants
	private const bool DO_DEBUG = false;

	//static event
	public static event System.Action productListReceivedEvent;
	public static event System.Action productListRequestFailedEvent;
	public static event System.Action purchaseSuccessfulEvent;
	public static event System.Action purchaseFailedEvent;
	public static event System.Action restoreTransactionsFailedEvent;
	public static event System.Action restoreTransactionsSuccessfulEvent;

	//static values
	private static bool _hasInternet = false;

	//members
	protected PurchaseSupportState _isPurchasingSupported;
	protected List<ProductInformation> _allProductInformation = new List<ProductInformation>();

	protected bool _hasRunInit;
	protected bool _hasSetEventCallbacks;
	/// <summary>
	/// Blocks duplicate requests; cleared when billing is unsupported or the inventory query fails
	/// or completes, so a later makeProductInfoRequest can try again.
	/// </summary>
	protected bool _hasStartedProductRequest;
	/// <summary>
	/// Once set it stays true, so no further product request is made.
	/// </summary>
	protected bool _hasGotExternalProductData;

	private float _requestStartTime;

	//accessors
	public PurchaseSupportState IsPurchasingSupported { get { return _isPurchasingSupported; } }
	public bool HasGotProductData { get { return _hasGotExternalProductData; } }
	public bool HasMadeProductRequest { get { return _hasStartedProductRequest; } }
	public bool HasSetCallbacks { get { return _hasSetEventCallbacks; } }

	//required facade constructor
	public PurchaseFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		// Registered on construction so Facades<PurchaseFacade>.Instance resolves to this object.
		Facades<PurchaseFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		string msgName = messageItem.getName();

		switch(msgName)
		{
			// Only the initialise message is handled; any other message is ignored.
			case INITIALISE_STRING: intialise(); break;
		}
	}

	//initialization
	private void intialise()
	{
		// Guarded so a repeated initialise message does not load the product list twice.
		if (_hasRunInit)
			return;

		_hasRunInit = true;

		Neuron node = this.VerifyProperty("productInfo", string.Empty);

		// Children are read in reverse; the sort below sets the final order anyway.
		for (int i = node.numChildren - 1; i >= 0; i--)
		{
			_allProductInformation.Add(new ProductInformation(node.getChild(i)));
		}

		_allProductInformation.Sort(sortProducts);

		// With upgrades disabled the list is still loaded for display, but callbacks are never
		// set, so every purchase and restore call fails its guard.
		if (GameFacade.DO_ENABLE_UPGRADES == false)
		{
			return;
		}

		// Callbacks come first because makeProductInfoRequest and requestExternalProductInfo
		// return early until _hasSetEventCallbacks is true.
		setEventCallbacks();

		parseExistingPurcheses();

		makeProductInfoRequest();
	}

	protected virtual void setEventCallbacks()
	{
		if (_hasSetEventCallbacks)
			return;

		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += purchaseAndProductQueryComplete;
		GoogleIABManager.queryInventoryFailedEvent += onProductListRequestFail;
		GoogleIABManager.purchaseSucceededEvent += onPurchaseSuccessful;
		GoogleIABManager.purchaseFailedEvent += onPurchaseUnsuccessful;

		_hasSetEventCallbacks = true;
		updateDebugDisplay();
	}

	protected virtual void parseExistingPurcheses()
	{
		//loop through all availible product types, and see if we have anything from that type
		foreach (ProductInformation product in _allProductInformation)
		{
			// A product counts as owned only when its saved string under the internal id is
			// exactly "True".
			if (PlayerPrefs.HasKey(product.internalProductId) && PlayerPrefs.GetString(product.internalProductId) == "True")
			{
				product.isOwned = true;
				unlockContent(product.internalProductId);
			}
		}
		
		updateDebugDisplay();
	}

	public void onInternetAvalible(bool isInternetAvalible)
	{
		_hasInternet = isInternetAvalible;

		if (_hasInternet)
		{
			// Only an available connection moves on to starting billing; without one the state is
			// just shown in the debug display.
			requestExternalProductInfo();
		}
		else
		{
			updateDebugDisplay();
		}
	}

	protected virtual void requestExternalProductInfo()
	{
		// Same guard as makeProductInfoRequest: nothing happens once data has arrived, while a
		// request is under way, or before callbacks are set.
		if (_hasGotExternalProductData || _hasStartedProductRequest || !_hasSetEventCallbacks)
			return;
		
		_requestStartTime = Time.realtimeSinceStartup;
		_hasStartedProductRequest = true;

		// Credentials are read from storeCredentials/googlePlay/api_key; without a non-empty key
		// billing is not started and no billing callback follows.
		Neuron store = this.VerifyProperty("storeCredentials", string.Empty);
		
		Neuron platformNode = store.getNeuron("googlePlay");
		
		if (platformNode == null)
			return;
		
		Neuron apiKeyNode = platformNode.getNeuron("api_key");
		
		if (apiKeyNode == null || apiKeyNode.Text == null || apiKeyNode.Text.Length == 0)
			return;
		
		GoogleIAB.enableLogging(true);
		// The outcome arrives through billingSupportedEvent or billingNotSupportedEvent, hooked in
		// setEventCallbacks.
		GoogleIAB.init(apiKeyNode.Text);
		updateDebugDisplay();
	}

	//makes the server request
	public void makeProductInfoRequest()
	{
		//should our request return, don't make a new request
		if (_hasGotExternalProductData || _hasStartedProductRequest || !_hasSetEventCallbacks)
			return;
		
		// Without the handler instance no connection is requested and the flow stops here.
		if(ExternalMessageHandler.Instance != null)
			ExternalMessageHandler.Instance.RequestInternetConnection(onInternetAvalible);

		updateDebugDisplay();
	}

	private void onProductListRequestComplete()
	{
		ExternalMessageHandler.HideSpinner();
	}

	//add product data
	public void addExternalProductData(string productId, string currencyCode, string description, string price, string title)
	{
		// Only the first matching product, searching from the end of the list, is updated.
		for (int i = _allProductInformation.Count-1; i >= 0; i--)
		{
			if (!_allProductInformation[i].doesMatchId(productId))
				continue;
			
			_allProductInformation[i].currencyCode = currencyCode;
			_allProductInformation[i].description = description;
			_allProductInformation[i].price = price;
			_allProductInformation[i].title = title;
			_allProductInformation[i].hasExternalData = true;
			break;
		}
	}

	//test if we have gotten external data for the specified product
	public bool hasProduct(string productId)
	{
		for (int i = _allProductInformation.Count-1; i >= 0; i--)
		{
			if (_allProductInformation[i].doesMatchId(productId))
			{
				// A known product that has no store data yet still gives false.
				return _allProductInformation[i].hasExternalData;
			}
		}
		
		return false;
	}

	//get product info with the provided id
	public ProductInformation getProduct(string productId)
	{
		for (int i = _allProductInformation.Count-1; i >= 0; i--)
		{
			if (_allProductInformation[i].doesMatchId(productId))
			{
				return _allProductInformation[i];
			}
		}

		return null;
	}

	public ProductInformation getProduct(int productNumber)
	{
		for (int i = _allProductInformation.Count-1; i >= 0; i--)
		{
			if (_allProductInformation[i].productNumber == productNumber)
			{
				return _allProductInformation[i];
			}
		}
		
		return null;
	}

	//get a list of ownable products
	public List<ProductInformation> getProducts(bool doReturnOnlyThoseWithExternalData = true)
	{
		// Defaults to the Internal platform id.
		return getProducts(PurchasePlatformId.Internal, doReturnOnlyThoseWithExternalData);
	}

	//get a list of ownable products
	public List<ProductInformation> getProducts(PurchasePlatformId platform, bool doReturnOnlyThoseWithExternalData = true)
	{
		List<ProductInformation> favorableProducts = new List<ProductInformation>();

		for (int i = _allProductInformation.Count-1; i >= 0; i--)
		{
			// Kept when it has an id for the platform and, with the filter on, store data as well.
			bool isValidProduct = _allProductInformation[i].hasID(platform) && (!doReturnOnlyThoseWithExternalData || _allProductInformation[i].hasExternalData);
			
			if (isValidProduct)
			{
				favorableProducts.Add(_allProductInformation[i]);
			}
		}

		// Ascending productNumber, nulls last, via sortProducts.
		favorableProducts.Sort(sortProducts);
		return favorableProducts;
	}

	//make a product purchase, with the provided product Id
	public void purchase(string productId, int quantity = 1)
	{
		// Not ready: the failure event fires and no store call is made.
		if (!_hasGotExternalProductData || _isPurchasingSupported !=  PurchaseSupportState.PURCHASING_SUPPORTED || !_hasSetEventCallbacks)
		{
			if (purchaseFailedEvent != null)
				purchaseFailedEvent();
			
			return;
		}

		for (int i = _allProductInformation.Count-1; i >= 0; i--)
		{
			//continue if we don't find the corect id
			if (!_allProductInformation[i].doesMatchId(productId))
			{
				continue;
			}

			// An owned product gives the failure event instead of a second purchase; if no product
			// matches, the loop ends and no event fires.
			if (_allProductInformation[i].isOwned)
			{
				if (purchaseFailedEvent != null)
					purchaseFailedEvent();

				return;
			}

			purchase(_allProductInformation[i], quantity);
			return;
		}
	}

	//make a request, given a product info
	public void purchase(ProductInformation productInfo, int quantity = 1)
	{
		// This overload does not check ownership; only the string overload does.
		if (!_hasGotExternalProductData || _isPurchasingSupported != PurchaseSupportState.PURCHASING_SUPPORTED || !_hasSetEventCallbacks)
		{
			if (purchaseFailedEvent != null)
				purchaseFailedEvent();
			
			return;
		}

		// The spinner is hidden again in onPurchaseSuccessful or onPurchaseUnsuccessful.
		ExternalMessageHandler.ShowSpinner();

		// The Android id is always the one sent to the store.
		GoogleIAB.purchaseProduct(productInfo.getID(PurchasePlatformId.Android));
	}

	public void restoreTransactions()
	{
		if (!_hasGotExternalProductData || _isPurchasingSupported != PurchaseSupportState.PURCHASING_SUPPORTED || !_hasSetEventCallbacks)
		{
			if (restoreTransactionsFailedEvent != null)
				restoreTransactionsFailedEvent();

			return;
		}

		ExternalMessageHandler.ShowSpinner();
		
		// Restoring only re-reads the saved PlayerPrefs flags, with no store call, so the spinner
		// is shown and hidden within this call and the success event fires whenever the guard
		// passes.
		parseExistingPurcheses();

		ExternalMessageHandler.HideSpinner();

		if (restoreTransactionsSuccessfulEvent != null)
			restoreTransactionsSuccessfulEvent();
	}

	//mark a purchase from the given product as complete
	protected virtual void completePurchase(ProductInformation productInfo)
	{
		// Owned products are skipped, so this path runs unlockContent at most once per product.
		if (productInfo.isOwned)
			return;
		
		productInfo.isOwned = true;
		unlockContent(productInfo.internalProductId);
		updateDebugDisplay();
	}

	/// <summary>
	/// Empty hook for subclasses to grant content for a product's internal id; called on restored
	/// ownership, inventory results and completed purchases.
	/// </summary>
	protected virtual void unlockContent(string productInternalId)
	{
	}

	//response to resolving the billing state
	protected void billingSupportedEvent()
	{
		List<string> productIdArray = new List<string>();
		
		//setup the purchase array by looking at our internal list, and adding any valid ids
		for (int i = _allProductInformation.Count-1; i >= 0 ; i--)
		{
			// Products without an Android id are left out of the inventory query.
			if (_allProductInformation[i].hasID(PurchasePlatformId.Android) == false)
				continue;

			productIdArray.Add(_allProductInformation[i].getID(PurchasePlatformId.Android));
		}
		
		GoogleIAB.queryInventory(productIdArray.ToArray());
		// Billing counts as supported once the query is sent; its result comes through
		// purchaseAndProductQueryComplete or onProductListRequestFail.
		_isPurchasingSupported = PurchaseSupportState.PURCHASING_SUPPORTED;
		updateDebugDisplay();
	}

	//response to resolving the billing state
	protected void billingNotSupportedEvent(string error)
	{
		_isPurchasingSupported = PurchaseSupportState.PURCHASING_NOT_SUPPORTED;
		// Cleared so a later request can start again.
		_hasStartedProductRequest = false;
		updateDebugDisplay();
	}

	protected virtual void onPurchaseSuccessful(Prime31.GooglePurchase purchase)
	{
		// Reduces the store purchase to its product id and uses the shared string handler.
		onPurchaseSuccessful(purchase.productId);
	}

	protected void purchaseAndProductQueryComplete(List<Prime31.GooglePurchase> purchaseList, List<Prime31.GoogleSkuInfo> allProducts)
	{
		onProductListRequestComplete();

		//loop through all availible external products
		for (int i = allProducts.Count - 1; i >= 0; i--)
		{
			//loop through all internal products, and add external details
			for (int j = _allProductInformation.Count - 1; j >= 0; j--)
			{
				//check if we've got our match
				if (_allProductInformation[j].getID(PurchasePlatformId.Android) == allProducts[i].productId)
				{
					//add meta-data external product info
					_allProductInformation[j].title = allProducts[i].title;
					_allProductInformation[j].description = string.Empty;
					_allProductInformation[j].price = allProducts[i].price;
					_allProductInformation[j].currencyCode = string.Empty;
					_allProductInformation[j].hasExternalData = true;
					break;
				}
			}
		}

		//if we have any purchases
		if (purchaseList != null)
		{
			//loop through all our purchases
			for (int i = purchaseList.Count - 1; i >= 0; i--)
			{
				//find the corresponding product
				for (int j = _allProductInformation.Count - 1; j >= 0; j--)
				{
					//check if we have any external product that matches this internal product
					if (_allProductInformation[j].doesMatchId(purchaseList[i].productId))
					{
						//complete and unlock any purchases we've already made
						_allProductInformation[j].isOwned = true;
						unlockContent(_allProductInformation[j].internalProductId);
						break;
					}
				}
			}
		}

		_hasStartedProductRequest = false;
		_hasGotExternalProductData = true;
		updateDebugDisplay();

		// Flags are updated before the event, so listeners already see the data as present.
		if (productListReceivedEvent != null)
			productListReceivedEvent();
	}

	//call to announce we've got a successfull purchase
	protected virtual void onPurchaseSuccessful(string productId)
	{
		ExternalMessageHandler.HideSpinner();
		
		//update our internal information, and launch the necessary content
		for (int i = _allProductInformation.Count-1; i >= 0; i--)
		{
			//continue if we don't find the corect id
			if (!_allProductInformation[i].doesMatchId(productId))
				continue;
			
			// The first match completes and reports success; a store id that matches no defined
			// product gives the failure event below.
			completePurchase(_allProductInformation[i]);
			
			if (purchaseSuccessfulEvent != null)
				purchaseSuccessfulEvent();
			
			return;
		}
		
		if (purchaseFailedEvent != null)
			purchaseFailedEvent();
	}

	//call to announce we've got a unsuccessfull purchase
	protected virtual void onPurchaseUnsuccessful(string failMessage, int response)
	{
		ExternalMessageHandler.HideSpinner();

		if (purchaseFailedEvent != null)
			purchaseFailedEvent();
	}

	//call to announce the product list request failed
	protected virtual void onProductListRequestFail(string failMessage)
	{
		onProductListRequestComplete();
		
		// Cleared so a later makeProductInfoRequest may try again; the data flag stays false, so
		// purchases keep failing.
		_hasStartedProductRequest = false;
		
		if (productListRequestFailedEvent != null)
			productListRequestFailedEvent();
	}

	//call to announce restoring transactions failed
	protected virtual void onRestoreTransactionFailed(string failMessage)
	{
		ExternalMessageHandler.HideSpinner();

		if (restoreTransactionsFailedEvent != null)
			restoreTransactionsFailedEvent();
	}

	//helper to update debug values
	protected virtual void updateDebugDisplay()
	{
		// Without a debug manager nothing is shown.
		if (GUIDebugManager.Instance == null)
			return;
		
		string debugString = "PurchaseFacade" +
							"\nHas set callbacks: " + _hasSetEventCallbacks + 
							"\nHas internet: " + _hasInternet + 
							"\nHas made product info request: " + _hasStartedProductRequest + 
							"\nIs purchasing supported: " + _isPurchasingSupported +
							"\nHas external data: " + _hasGotExternalProductData + 
							"\nNumber of internally defined products: " + _allProductInformation.Count +
							"\n";
		
		// Slot 0 holds the summary and slot i + 1 holds product i; the float.MaxValue duration
		// keeps entries up.
		GUIDebugManager.Instance.AddElement(0, debugString, float.MaxValue);

		for (int i = 0; i < _allProductInformation.Count; i++)
		{
			string platformString = "SupportedPlatforms: ";
			// Lists every platform except Internal for which the product has an id.
			foreach (PurchasePlatformId platform in System.Enum.GetValues(typeof(PurchasePlatformId)))
			{
				//skip internal testing
				if (platform == PurchasePlatformId.Internal)
					continue;

				//if we have support for this platform
				if (_allProductInformation[i].hasID(platform))
				{
					platformString += platform + ", ";
				}
			}

			if (platformString == "SupportedPlatforms: ")
			{
				platformString += "None";
			}
			else
			{
				//trim the last ,
				platformString = platformString.Substring(0, platformString.Length-2);
			}

			string externalDataString = string.Empty;
			if (_allProductInformation[i].hasExternalData)
			{
				externalDataString = "Title: " + _allProductInformation[i].title + 
						"\nDescription: " + _allProductInformation[i].description + 
						"\nCurrency Code: " + _allProductInformation[i].currencyCode + 
						"\nPrice: " + _allProductInformation[i].price + 
						"\nIs Owned: " + _allProductInformation[i].isOwned;
			}
			else
			{
				externalDataString = "Has external data: False";
			}

			string productString =  "***Product: " + _allProductInformation[i].internalProductId + "***\n" + 
									platformString + "\n" + 
									externalDataString + "\n";

			GUIDebugManager.Instance.AddElement(i + 1, productString, float.MaxValue);
		}
	}

	//helper to sort two items
	protected static int sortProducts(ProductInformation x, ProductInformation y)
	{
		// The same reference, or both null, compare equal; a null sorts after a non-null;
		// otherwise ascending productNumber, e.g. 3 and 1 put 1 first.
		if (x == y)
			return 0;
		else if ((x == null && y != null) || (x != null && y == null))
			return x == null ? 1 : -1;
		else if (x.productNumber == y.productNumber)
			return 0;
		else if (x.productNumber < y.productNumber)
			return -1;
		else
			return 1;
	}
}

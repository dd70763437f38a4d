// Stand-in for the billing plug-in (Prime31): not the plug-in itself. The events the store's
// answers arrive by; GoogleIAB raises them.
using System;
using System.Collections.Generic;

namespace Prime31
{
	/// <summary>
	/// Unlike the plug-in, whose manager is a MonoBehaviour receiving the native billing service's
	/// messages, these events fire only when the internal raise methods below are called.
	/// </summary>
	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;

		//drops every listener (GoogleIAB.testReset: listeners of an earlier start in the same process)
		internal static void clearListeners()
		{
			billingSupportedEvent = null;
			billingNotSupportedEvent = null;
			queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
		}

		internal static void raiseBillingSupported()
		{
			if (billingSupportedEvent != null)
				billingSupportedEvent();
		}

		internal static void raiseBillingNotSupported(string error)
		{
			if (billingNotSupportedEvent != null)
				billingNotSupportedEvent(error);
		}

		internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null)
				queryInventorySucceededEvent(purchases, skus);
		}

		internal static void raiseQueryInventoryFailed(string error)
		{
			if (queryInventoryFailedEvent != null)
				queryInventoryFailedEvent(error);
		}

		internal static void raisePurchaseSucceeded(GooglePurchase purchase)
		{
			if (purchaseSucceededEvent != null)
				purchaseSucceededEvent(purchase);
		}

		internal static void raisePurchaseFailed(string error, int response)
		{
			if (purchaseFailedEvent != null)
				purchaseFailedEvent(error, response);
		}
	}
}

// Stand-in for the billing plug-in (Prime31): not the plug-in itself. A purchase the stand-in store
// reports as owned.
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; private set; }

		public GooglePurchase(string productId)
		{
			this.productId = productId;
		}

		public override string ToString()
		{
			return "<GooglePurchase> productId: " + productId;
		}
	}
}

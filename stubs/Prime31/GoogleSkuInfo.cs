// Stand-in for the billing plug-in (Prime31): not the plug-in itself. A product of the stand-in
// store's catalogue.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId { get; private set; }
		public string title { get; private set; }
		public string price { get; private set; }

		public GoogleSkuInfo(string productId, string title, string price)
		{
			this.productId = productId;
			this.title = title;
			this.price = price;
		}

		public override string ToString()
		{
			return "<GoogleSkuInfo> productId: " + productId + ", title: " + title + ", price: " + price;
		}
	}
}

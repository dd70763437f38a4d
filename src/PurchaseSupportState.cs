/// <summary>
/// Whether purchasing is supported, not supported, or still pending.
/// </summary>
public enum PurchaseSupportState {
	PENDING,
	PURCHASING_SUPPORTED,
	PURCHASING_NOT_SUPPORTED
}

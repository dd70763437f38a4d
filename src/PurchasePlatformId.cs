    /// <summary>
    /// Identifiers for the purchase platform: one internal value plus six platform and store
    /// values.
    /// </summary>
    public enum PurchasePlatformId
    {
        Internal,
        Android,
        iOS,
        Windows,
        SamsungStore,
        AmazonStore,
        NookStore
    }

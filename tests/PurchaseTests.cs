/*
 * Checks the purchase facade against the store plugin's test hooks: product data filled from the
 * store, id matching across platforms, which purchases unlock a product and persist, and how
 * failure is reported without a store key. Start resets the game, waits 40 frames for the store to
 * answer, then hooks counters to the facade's static events. TestGame clears those events on every
 * start, so they are hooked again after each restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
    /// <summary>
    /// The counters live on the test instance, so they add up across both starts within one test.
    /// </summary>
    int bought, failed, restored, restoreFailed;

    PurchaseFacade Start(string key, bool keepDevice = false)
    {
        TestGame.Start(key, keepDevice);
        TestGame.Frames(40);
        PurchaseFacade.purchaseSuccessfulEvent += () => bought++;
        PurchaseFacade.purchaseFailedEvent += () => failed++;
        PurchaseFacade.restoreTransactionsSuccessfulEvent += () => restored++;
        PurchaseFacade.restoreTransactionsFailedEvent += () => restoreFailed++;
        return Facades<BrainPurchaseFacade>.Instance;
    }

    [Fact]
    public void StoreFillsTheDataAndOnlyAnAcceptedPurchaseUnlocksForGood()
    {
        PurchaseFacade shop = Start("test-key");
        Assert.Equal(PurchaseSupportState.PURCHASING_SUPPORTED, shop.IsPurchasingSupported);
        // Looking up the Android id "sports_pack" finds the product whose internal id is
        // SportsPack.
        ProductInformation sports = shop.getProduct("sports_pack");
        Assert.Equal("SportsPack 5 Sports Pack $1.99", sports.internalProductId + " " + sports.productNumber + " " + sports.title + " " + sports.price);
        // Renumbering ArmourPackOne to 9 moves it to the end, because getProducts is ordered by
        // productNumber.
        shop.getProduct("ArmourPackOne").productNumber = 9;
        Assert.Equal("WeaponPackOne ArmourPackOne", shop.getProducts()[0].internalProductId + " " + shop.getProducts().Last().internalProductId);
        // The store refuses purchases until told to accept, so this attempt only raises the failed
        // event and leaves no ownership and no PlayerPrefs key.
        shop.purchase("SportsPack");
        Assert.Equal(1, failed);
        Assert.False(sports.isOwned || PlayerPrefs.HasKey("SportsPack"));
        Prime31.GoogleIAB.testSetAcceptPurchases(true);
        // Buying by the iOS id reaches the same product, so purchase accepts any platform's id.
        shop.purchase("P_SPORTS_PACK");
        Assert.Equal(1, bought);
        Assert.True(sports.isOwned);

        // keepDevice keeps PlayerPrefs, so ownership must come back from storage after the
        // restart.
        shop = Start("test-key", keepDevice: true);
        Assert.True(shop.getProduct("SportsPack").isOwned);
        Prime31.GoogleIAB.testSetAcceptPurchases(true);
        shop.purchase("SportsPack"); // owned: not bought twice, though the store would accept
        shop.restoreTransactions();
        // Bought stays 1 because the owned pack is not bought again, that refused repeat raises
        // failed to 2, and restore succeeds once.
        Assert.Equal("1 2 1", bought + " " + failed + " " + restored);
        Assert.True(shop.getProduct("SportsPack").isOwned);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithoutAStoreKeyNoProductDataAndNothingSells()
    {
        PurchaseFacade shop = Start(null);
        TestGame.Frames(60);
        // With no key the api_key node stays empty, so no product data arrives even after 100
        // frames.
        Assert.True(string.IsNullOrEmpty(TestGame.Node("BrainPurchaseFacade/storeCredentials/googlePlay/api_key").Text));
        Assert.False(shop.HasGotProductData);
        Assert.NotEqual(PurchaseSupportState.PURCHASING_SUPPORTED, shop.IsPurchasingSupported);
        // With no product data, getProducts() lists nothing, while getProducts(false) still lists
        // all seven defined products.
        Assert.Empty(shop.getProducts());
        Assert.Equal(7, shop.getProducts(false).Count);
        Assert.True(TestGame.Shows("Upgrade (unavailable)") && !TestGame.Shows("Upgrade"));
        Prime31.GoogleIAB.testSetAcceptPurchases(true);
        shop.purchase("SportsPack");
        shop.restoreTransactions();
        // Even with the store accepting, the purchase fails and the restore fails: 0 bought, 1
        // failed, 1 restore failure.
        Assert.Equal("0 1 1", bought + " " + failed + " " + restoreFailed);
        Assert.False(shop.getProduct("SportsPack").isOwned || PlayerPrefs.HasKey("SportsPack"));
    }

    [Fact]
    public void ProductIdsMatchAcrossTheirPlatforms()
    {
        // Spaces around the iOS id are trimmed, the empty Windows id counts as absent, and the
        // non-numeric productNumber becomes 0.
        ProductInformation p = new ProductInformation(DeepThought.Neuron.generate("<Pack productNumber=\"x\" Android=\"pack_a\" iOS=\" P_PACK \" Windows=\"\"/>", null));
        Assert.True(p.doesMatchId("Pack") && p.doesMatchId("pack_a") && p.doesMatchId("P_PACK"));
        // Matching is case-sensitive and never matches an empty or null id.
        Assert.False(p.doesMatchId("pack") || p.doesMatchId("") || p.doesMatchId(null));
        Assert.Equal("Pack P_PACK", p.getID(PurchasePlatformId.Internal) + " " + p.getID(PurchasePlatformId.iOS));
        Assert.True(p.hasID(PurchasePlatformId.Android));
        Assert.False(p.hasID(PurchasePlatformId.Windows) || p.hasID(PurchasePlatformId.AmazonStore));
        Assert.Equal(0, p.productNumber);
    }
}

/*
 * Builds a paged in-app purchase screen. On show it walks the dock's "P_" child pages and hides
 * any whose content flags are off or that match no available product. For each remaining page it
 * fills the price and bonus-point labels and registers a PanelSwapper for its images. Pages are
 * sorted by product number, and only the page at currentPageIdx is active. Arrow presses, purchase
 * and restore events, and a product number requested through SetCurrentPage all go through
 * updatePages, which picks the page, refreshes the swappers and then sets the buttons. setButtons
 * works out bundle ownership from the products dictionary that onShow fills, so onShow must run
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenManagerUpgradeScreen : ScreenManagerBase {
    private const float CONNECTION_TIMEOUT = 7f;
    private static ScreenManagerUpgradeScreen _instance;
    /// <summary>
    /// Maps an internal product id to the resource name of its pack image; ids not listed here get
    /// string.Empty in setScreen.
    /// </summary>
    private static Dictionary<string, string> panelResourceLoactions;
    private static string[] levelPackImages;
    private static string[] everythingPackImages;
    /// <summary>
    /// -1 means no page has been requested. It is static so SetCurrentPage can set it without an
    /// instance, and the next updatePages uses it once and resets it to -1.
    /// </summary>
    private static int requestedProductNumber;
    /// <summary>
    /// Static, so the viewed page survives hide and show. The starting value 10 is clamped by
    /// updatePages, so with 4 pages it becomes 3, the last page.
    /// </summary>
    private static int currentPageIdx;
    /// <summary>
    /// Blocks repeated purchase presses until the page changes or the buttons are reset.
    /// </summary>
    private bool hasPressedPurchaseButton;
    private GUIEd_Object purchaseButton;
    private GUIEd_Object disabledPurchaseButton;
    private GUIEd_Object disabledPurchaseButtonLabel;
    private GUIEd_Object restoreButton;
    private GUIEd_Object leftButton;
    private GUIEd_Object rightButton;
    private List<PanelSwapper> panelsToSwap = new List<PanelSwapper>();
    /// <summary>
    /// Keyed by internalProductId and rebuilt on every show; setButtons reads it to work out bundle
    /// ownership.
    /// </summary>
    private Dictionary<string, ProductInformation> products = new Dictionary<string, ProductInformation>();
    private List<GUIEd_Object> pageObjs = new List<GUIEd_Object>();
    private List<string> _productIDs = new List<string>();
    static ScreenManagerUpgradeScreen() {
        Dictionary<string, string> resourceLocations = new Dictionary<string, string>();
        resourceLocations.Add("ArmourPackOne", "armourPackImg");
        resourceLocations.Add("WeaponPackOne", "weaponsPackImg");
        resourceLocations.Add("ComboPackOne", "allInOnePackImg");
        resourceLocations.Add("SportsPack", "sportsPackImg");
        resourceLocations.Add("ComboPackTwo", "comboPackTwoImg");
        resourceLocations.Add("EverythingPack", "ultimatePackImg");
        panelResourceLoactions = resourceLocations;
        levelPackImages = new string[]{"levelPack_02", "levelPack_03"};
        everythingPackImages = new string[]{"Ultimate_scrapYard", "Ultimate_sewers", "Ultimate_spacePort", "Ultimate_stadium"};
        requestedProductNumber = -1;
        currentPageIdx = 10;
    }
    public static ScreenManagerUpgradeScreen Instance {
        get {
            return _instance;
        }
    }
    public bool HasGotProductData {
        get {
            return Facades<BrainPurchaseFacade>.Instance.HasGotProductData;
        }
    }
    /// <summary>
    /// The purchase success, purchase failure and both restore outcomes are routed to the two
    /// handlers below, which refresh the pages.
    /// </summary>
    protected override void initialise() {
        _instance = this;
        purchaseButton = _screen.GetGUIObject("PurchaseButton");
        disabledPurchaseButton = _screen.GetGUIObject("PurchaseButtonDisabled");
        disabledPurchaseButtonLabel = _screen.GetGUIObject("PurchaseButtonDisabled/btnLbl");
        restoreButton = _screen.GetGUIObject("RestoreButton");
        leftButton = _screen.GetGUIObject("LeftButton");
        rightButton = _screen.GetGUIObject("RightButton");
        PurchaseFacade.purchaseSuccessfulEvent += onPurchaseCompleteSucess;
        PurchaseFacade.purchaseFailedEvent += onEventDismissed;
        PurchaseFacade.restoreTransactionsSuccessfulEvent += onEventDismissed;
        PurchaseFacade.restoreTransactionsFailedEvent += onEventDismissed;
    }
    /// <summary>
    /// Looks up the page by the product's iOS id, builds a PanelSwapper for it, writes the price
    /// and bonus-point labels, and appends the page to pageObjs in discovery order; onShow sorts
    /// that list afterwards.
    /// </summary>
    private void setScreen(ProductInformation product) {
        Debug.Log("UpgradeScreen: ID [" + product.internalProductId + "], Title [" + product.title + "], Description [" + product.description + "], Currency Code [" + product.currencyCode + "], Price [" + product.price + "]");
        // A null or empty currency code makes the price show alone; otherwise the code is
        // prefixed, so "USD" and "0.99" give "USD 0.99".
        bool hasCurrencyCode = product.currencyCode != null && product.currencyCode.Length != 0;
        if (_screen == null) {
            Debug.LogError("UpgradeScreen -> setScreen: _screen is null!");
            return;
        }
        GUIEd_Object pageObj = _screen.GetGUIObject(product.getID(PurchasePlatformId.iOS));
        if (pageObj == null) {
            Debug.LogError("UpgradeScreen -> setScreen: pageObj is null!");
            return;
        }
        GUIEd_Object titleLabel = null;
        GUIEd_Object pointsLabel = pageObj.GetGUIObject("backdrop/mainPanel/bonusPointsCircle/pointLbl");
        GUIEd_Object priceLabel = pageObj.GetGUIObject("backdrop/panelTitle/priceLbl");
        PanelSwapper swapper = new PanelSwapper();
        swapper.panelSwapperId = product.productNumber;
        swapper.blankResourceLocation = BLACK_TEXTURE_RESOURCES_LOCATION;
        // There are three image layouts. A normal pack has a single pack image. EverythingPack has
        // a pack image plus a two-panel slideshow of level images. LevelPackOne has only the
        // slideshow, placed inside packImg.
        if (product.internalProductId != "LevelPackOne" && product.internalProductId != "EverythingPack") {
            swapper.panel = pageObj.GetGUIObject("backdrop/mainPanel/packImg");
            swapper.resourceLocation = panelResourceLoactions.ContainsKey(product.internalProductId) ? panelResourceLoactions[product.internalProductId] : string.Empty;
        } else if (product.internalProductId == "EverythingPack") {
            swapper.panel = pageObj.GetGUIObject("backdrop/mainPanel/packImg");
            swapper.resourceLocation = panelResourceLoactions.ContainsKey(product.internalProductId) ? panelResourceLoactions[product.internalProductId] : string.Empty;
            swapper.firstPanel = pageObj.GetGUIObject("backdrop/mainPanel/levelImg/imageLooperOne");
            swapper.secondaryPanel = pageObj.GetGUIObject("backdrop/mainPanel/levelImg/imageLooperTwo");
            swapper.slideshowResourceLocations = everythingPackImages;
        } else {
            swapper.firstPanel = pageObj.GetGUIObject("backdrop/mainPanel/packImg/imageLooperOne");
            swapper.secondaryPanel = pageObj.GetGUIObject("backdrop/mainPanel/packImg/imageLooperTwo");
            swapper.slideshowResourceLocations = levelPackImages;
        }
        // Every shown page adds one swapper, and updateScreen updates all of them each frame.
        panelsToSwap.Add(swapper);
        switch (product.internalProductId) {
        case "EverythingPack":
            // The localised price string holds an "[X]" placeholder that receives the formatted
            // price.
            priceLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page10Price").Replace("[X]", hasCurrencyCode ? product.currencyCode + " " + product.price : product.price);
            pointsLabel.textid = "+" + 2000.ToString();
            break;
        case "ComboPackTwo":
            priceLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page09Price").Replace("[X]", hasCurrencyCode ? product.currencyCode + " " + product.price : product.price);
            pointsLabel.textid = "+" + 1000.ToString();
            break;
        case "ComboPackOne":
            // Only ComboPackOne and SportsPack overwrite the title label, which is why titleLabel
            // can stay null below.
            titleLabel = pageObj.GetGUIObject("backdrop/panelTitle/titleLbl");
            titleLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/ComboPack");
            priceLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page04Title").Replace("[X]", hasCurrencyCode ? product.currencyCode + " " + product.price : product.price);
            pointsLabel.textid = "+" + 1000.ToString();
            break;
        case "SportsPack":
            titleLabel = pageObj.GetGUIObject("backdrop/panelTitle/titleLbl");
            titleLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/SportsPack");
            priceLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page04Title").Replace("[X]", hasCurrencyCode ? product.currencyCode + " " + product.price : product.price);
            pointsLabel.textid = "+" + 1000.ToString();
            break;
        default:
            // Every product not named in a case above shows the bare formatted price and +300
            // points.
            priceLabel.textid = hasCurrencyCode ? product.currencyCode + " " + product.price : product.price;
            pointsLabel.textid = "+" + 300.ToString();
            break;
        }
        if (titleLabel != null) {
            titleLabel.PollTextProperties();
        }
        // The labels are polled after their textid changes so the new text is shown.
        pointsLabel.PollTextProperties();
        priceLabel.PollTextProperties();
        pageObjs.Add(pageObj);
    }
    /// <summary>
    /// The success popup type is only queued here; it is used the next time the question popup is
    /// opened.
    /// </summary>
    private void onPurchaseCompleteSucess() {
        updatePages();
        ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.PURCHASE_SUCCESSFUL);
    }
    /// <summary>
    /// Shared by purchase failure and both restore outcomes. It closes the waiting popup and
    /// refreshes the pages only while this screen is visible.
    /// </summary>
    private void onEventDismissed() {
        ScreenManagerQuestionPopUp.Instance.OnOkPressed();
        if (isVisible) {
            updatePages();
        }
    }
    protected override void updateScreen() {
        if (panelsToSwap == null || panelsToSwap.Count == 0) {
            return;
        }
        foreach (PanelSwapper swapper in panelsToSwap) {
            swapper.update();
        }
    }
    /// <summary>
    /// Clearing here keeps pages and swappers from a previous show from being reused against a
    /// different product list.
    /// </summary>
    protected override void onHide() {
        pageObjs.Clear();
        panelsToSwap.Clear();
        products.Clear();
        base.onHide();
    }
    protected override void onShow() {
        // Clearing again on show matters because OnRefresh calls onShow directly; otherwise
        // products.Add would meet keys that are already present.
        pageObjs.Clear();
        panelsToSwap.Clear();
        products.Clear();
        List<ProductInformation> availableProducts = Facades<BrainPurchaseFacade>.Instance.getProducts(true);
        for (int i = 0; i < _screenDock.numChildren; i++) {
            GUIObject child = _screenDock.getChild(i) as GUIObject;
            string childName = child == null ? string.Empty : child.getName();
            // Only dock children named with the "P_" prefix are treated as product pages. A null
            // child gives an empty name and is skipped.
            if (!childName.StartsWith("P_")) {
                continue;
            }
            // Each pack is hidden unless its content flags are on. ComboPackOne is also hidden
            // once season two levels are enabled, and EverythingPack needs all seven flags.
            if (!GameFacade.DO_ENABLE_PACK_ONE_ARMOURS && childName == "P_ARMOUR_PACK_ONE" || (!GameFacade.DO_ENABLE_PACK_ONE_WEAPONS && childName == "P_WEAPON_PACK_ONE" || ((!GameFacade.DO_ENABLE_PACK_ONE_ARMOURS || !GameFacade.DO_ENABLE_PACK_ONE_WEAPONS || GameFacade.DO_ENABLE_SEASON_TWO_LEVELS) && childName == "P_COMBO_PACK_ONE" || ((!GameFacade.DO_ENABLE_SPORTS_PACK_LEVEL || !GameFacade.DO_ENABLE_SPORTS_PACK_WEAPONS) && childName == "P_SPORTS_PACK" || ((!GameFacade.DO_ENABLE_SEASON_TWO_LEVELS || !GameFacade.DO_ENABLE_PACK_TWO_WEAPONS || !GameFacade.DO_ENABLE_PACK_TWO_ARMOURS) && childName == "P_COMBO_PACK_TWO" || (!GameFacade.DO_ENABLE_PACK_ONE_ARMOURS || !GameFacade.DO_ENABLE_PACK_ONE_WEAPONS || !GameFacade.DO_ENABLE_SPORTS_PACK_LEVEL || !GameFacade.DO_ENABLE_SPORTS_PACK_WEAPONS || !GameFacade.DO_ENABLE_SEASON_TWO_LEVELS || !GameFacade.DO_ENABLE_PACK_TWO_WEAPONS || !GameFacade.DO_ENABLE_PACK_TWO_ARMOURS) && childName == "P_EVERYTHING_PACK"))))) {
                child.active = false;
            } else {
                bool found = false;
                foreach (ProductInformation product in availableProducts) {
                    if (product.doesMatchId(childName)) {
                        found = true;
                        setScreen(product);
                        // Add requires that no two child pages match the same internal product id.
                        products.Add(product.internalProductId, product);
                        break;
                    }
                }
                // A page with no matching product from the purchase facade is hidden rather than
                // left blank.
                if (!found) {
                    child.active = false;
                }
            }
        }
        // Orders pages by product number, so the arrows step through products in that order.
        pageObjs.Sort(sortPages);
        hasPressedPurchaseButton = false;
        updatePages();
    }
    /// <summary>
    /// Comparison for pageObjs. Pages whose name resolves to no product sort after those that do.
    /// Otherwise lower productNumber comes first, and equal numbers compare as 0.
    /// </summary>
    private static int sortPages(GUIEd_Object x, GUIEd_Object y) {
        ProductInformation productX = Facades<PurchaseFacade>.Instance.getProduct(x.name);
        ProductInformation productY = Facades<PurchaseFacade>.Instance.getProduct(y.name);
        if (productX == null && productY != null || productX != null && productY == null) {
            return productX == null ? 1 : -1;
        }
        if (productX == null && productY == null) {
            return 0;
        }
        if (productX.productNumber < productY.productNumber) {
            return -1;
        }
        if (productX.productNumber > productY.productNumber) {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// The restore button is always hidden here. The purchase button is swapped for a disabled
    /// "completed" button when the viewed product, or a bundle that covers it, is owned.
    /// </summary>
    private void setButtons(ProductInformation viewedProduct) {
        restoreButton.isActive = false;
        if (viewedProduct == null) {
            // With no product matched, the buttons are left in their previous state apart from the
            // restore button.
            Debug.LogWarning("UpgradeScreen: Cannot find product for page [" + pageObjs[currentPageIdx].gameObject.name + "]");
            return;
        }
        bool isOwned = viewedProduct.isOwned;
        switch (viewedProduct.internalProductId) {
        case "ArmourPackOne":
        case "WeaponPackOne":
        case "LevelPackOne":
            // The pack-one items count as owned when ComboPackOne or EverythingPack is owned.
            if (products.ContainsKey("ComboPackOne") && products["ComboPackOne"].isOwned || products.ContainsKey("EverythingPack") && products["EverythingPack"].isOwned) {
                isOwned = true;
            }
            break;
        case "ComboPackOne":
            // ComboPackOne counts as owned when all three of its parts are owned, or when
            // EverythingPack is owned.
            if (products.ContainsKey("ArmourPackOne") && products["ArmourPackOne"].isOwned && products.ContainsKey("WeaponPackOne") && products["WeaponPackOne"].isOwned && products.ContainsKey("LevelPackOne") && products["LevelPackOne"].isOwned || products.ContainsKey("EverythingPack") && products["EverythingPack"].isOwned) {
                isOwned = true;
            }
            break;
        case "ComboPackTwo":
            if (products.ContainsKey("EverythingPack") && products["EverythingPack"].isOwned) {
                isOwned = true;
            }
            break;
        case "SportsPack":
            if (products.ContainsKey("EverythingPack") && products["EverythingPack"].isOwned) {
                isOwned = true;
            }
            break;
        case "EverythingPack":
            // EverythingPack counts as owned when it is owned itself, or when pack one (as a combo
            // or as all three parts) is owned together with both ComboPackTwo and SportsPack.
            if (products.ContainsKey("EverythingPack") && products["EverythingPack"].isOwned || (products.ContainsKey("ComboPackOne") && products["ComboPackOne"].isOwned || products.ContainsKey("ArmourPackOne") && products["ArmourPackOne"].isOwned && products.ContainsKey("WeaponPackOne") && products["WeaponPackOne"].isOwned && products.ContainsKey("LevelPackOne") && products["LevelPackOne"].isOwned) && (products.ContainsKey("ComboPackTwo") && products["ComboPackTwo"].isOwned && products.ContainsKey("SportsPack") && products["SportsPack"].isOwned)) {
                isOwned = true;
            }
            break;
        }
        hasPressedPurchaseButton = false;
        purchaseButton.isActive = !isOwned;
        disabledPurchaseButton.isActive = isOwned;
        disabledPurchaseButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Achievement/Completed");
        disabledPurchaseButtonLabel.PollTextProperties();
        // The arrows are shown only when more than one product page was found.
        bool hasMultiplePages = products.Count > 1;
        leftButton.isActive = hasMultiplePages;
        rightButton.isActive = hasMultiplePages;
    }
    private void OnRefresh() {
        onShow();
    }
    /// <summary>
    /// Only records the product number. The page switch happens on the next updatePages, for
    /// example the next onShow.
    /// </summary>
    public static void SetCurrentPage(string upgradePage) {
        ProductInformation product = Facades<PurchaseFacade>.Instance.getProduct(upgradePage);
        if (product == null) {
            Debug.LogWarning("UpgradeScreen: Unable to find product [" + upgradePage + "]");
            return;
        }
        requestedProductNumber = product.productNumber;
    }
    public void OnRightPressed() {
        // Wraps forward: with 4 pages, index 3 goes to 0.
        currentPageIdx = (currentPageIdx + 1) % pageObjs.Count;
        updatePages();
        hasPressedPurchaseButton = false;
    }
    public void OnLeftPressed() {
        // Wraps backward: with 4 pages, index 0 goes to 3.
        currentPageIdx = currentPageIdx == 0 ? pageObjs.Count - 1 : currentPageIdx - 1;
        updatePages();
        hasPressedPurchaseButton = false;
    }
    private void updatePages() {
        if (pageObjs == null || pageObjs.Count == 0) {
            return;
        }
        ProductInformation product = null;
        // A pending request moves currentPageIdx to the first page whose name matches the
        // requested product. If none matches, the index is left unchanged, and the request is
        // cleared either way.
        if (requestedProductNumber != -1) {
            product = Facades<PurchaseFacade>.Instance.getProduct(requestedProductNumber);
            for (int i = 0; i < pageObjs.Count; i++) {
                if (product.doesMatchId(pageObjs[i].name)) {
                    currentPageIdx = i;
                    break;
                }
            }
            requestedProductNumber = -1;
            product = null;
        }
        // Clamping keeps a stale static index valid when fewer pages are shown than before.
        currentPageIdx = Mathf.Clamp(currentPageIdx, 0, pageObjs.Count - 1);
        for (int i = 0; i < pageObjs.Count; i++) {
            pageObjs[i].isActive = i == currentPageIdx;
        }
        // The visible product is found by page name, and each swapper gets its productNumber, or
        // -1 when the name matches no product.
        product = Facades<PurchaseFacade>.Instance.getProduct(pageObjs[currentPageIdx].name);
        foreach (PanelSwapper swapper in panelsToSwap) {
            swapper.refresh(product != null ? product.productNumber : -1);
        }
        if (pageObjs.Count > currentPageIdx) {
            // A view metric is logged each time a page becomes visible.
            Facades<TrackingFacade>.Instance.LogMetric("Screen_" + pageObjs[currentPageIdx].gameObject.name);
        }
        setButtons(product);
    }
    public void OnBackPressed() {
        // Returning to BuildingScreen uses the explicit "Back" link; any other origin uses the
        // flow's history.
        if (Facades<FlowFacade>.Instance.PreviousLocation == "BuildingScreen") {
            Facades<FlowFacade>.Instance.FollowLink("Back");
        } else {
            Facades<FlowFacade>.Instance.GoBack(string.Empty);
        }
    }
    public void OnPerchasePressed() {
        // Ignores the press when the product is owned (button inactive) or a purchase is already
        // in progress.
        if (!purchaseButton.isActive || hasPressedPurchaseButton) {
            return;
        }
        hasPressedPurchaseButton = true;
        ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.WAITING);
        Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
        // The page's GameObject name is passed as the product id with quantity 1. The waiting
        // popup is opened first so the purchase result handlers have a popup to close.
        Facades<BrainPurchaseFacade>.Instance.purchase(pageObjs[currentPageIdx].gameObject.name, 1);
    }
    public void OnRestorePressed() {
        ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.WAITING);
        Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
        Facades<BrainPurchaseFacade>.Instance.restoreTransactions();
    }
}

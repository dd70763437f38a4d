/// <summary>
/// Shows a promo screen with a localised title and label. It loads the large promo texture on every
/// show and swaps it back to the black texture on hide.
/// </summary>
public class ScreenManagerWebUpgradePromo : ScreenManagerBase {
    private const string BIG_ASS_IMAGE_RESOURCE_LOCATION = "webPromoScreen";
    private TopBarManager topBarManager;
    private GUIEd_Object bigAssImageObject;
    private GUIEd_Object playMoreLbl;
    protected override void initialise() {
        base.initialise();
        playMoreLbl = _screen.GetGUIObject("backgroundPanel/playMoreLbl");
        bigAssImageObject = _screen.GetGUIObject("backgroundPanel/innerImagePanel");
        topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
    }
    protected override void onShow() {
        topBarManager.updateCurrency();
        playMoreLbl.textid = Facades<LocalisationFacade>.Instance.GetString("WebUpgrade/PlayMore");
        playMoreLbl.PollTextProperties();
        topBarManager.titleText = Facades<LocalisationFacade>.Instance.GetString("WebUpgrade/Title");
        ScreenManagerBase.changeGUIObjectTexture(bigAssImageObject, BIG_ASS_IMAGE_RESOURCE_LOCATION);
    }
    /// <summary>
    /// Replacing the texture on hide keeps the large promo image assigned only while the screen is
    /// shown.
    /// </summary>
    protected override void onHide() {
        ScreenManagerBase.changeGUIObjectTexture(bigAssImageObject, BLACK_TEXTURE_RESOURCES_LOCATION);
        base.onHide();
    }
    private void OnRefresh() {
        onShow();
    }
}

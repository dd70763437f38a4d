/*
 * Drives the intro menu's upgrade, code-entry, account and play buttons. It decides which enabled
 * or disabled variant of each button shows, and which incentive flags ScreenManagerIncentivePopUp
 * displays. setButtons holds these rules. It is called on show, on sign-in, when product data
 * arrives, on refresh, and when per-frame polling sees the signed-in state change. setButtons is
 * deferred while the flow is at another location. One click delay, counted down in updateScreen,
 * debounces the guarded buttons. Actions that need the network go through an
 * ExternalMessageHandler connection check that reports to an _online callback.
 */
using System;
using UnityEngine;

/// <summary>
/// Class implementing the intro menu.
/// </summary>
public class ScreenManagerIntroMenu : ScreenManagerBase
{
    /// <summary>
    /// Keys passed to PlayerDataFacade.clickedIncentive and hasClickedIncentive; once a key is
    /// recorded, setButtons stops raising the matching incentive flag.
    /// </summary>
    public static string CLICK_INCENTIVE_UPGRADE = "IntroMenuUpgradeButton";
    public static string CLICK_INCENTIVE_MY_ACCOUNT = "IntroMenuMyAccountButton";
    public static string CLICK_INCENTIVE_ENTER_CODE = "IntroMenuEnterCodeButton";
    public static string CLICK_INCENTIVE_SIGN_IN = "IntroMenuSignInButton";

    /// <summary>
    /// Seconds that must pass after the screen shows, or after an accepted press, before another
    /// guarded press is accepted.
    /// </summary>
    private const float CLICK_DELAY = 0.5f;
    private const string BRAIN_IMAGE_RESOURCE_LOCATION = "brainAttackLogo";
    private const string LEGO_BANNER_RESOURCE_LOCATION = "newHFLogo";

    /// <summary>
    /// The button which is selectable, because of the codes.
    /// </summary>
    private ButtonManager enterCodeButton;
    /// <summary>
    /// The button which is not selectable, because of the codes.
    /// </summary>
    private ButtonManager enterCodeDisabledButton;
    /// <summary>
    /// The button which is selectable and lets the user log in (using their Lego account).
    /// </summary>
    private ButtonManager legoLoginButton;
    /// <summary>
    /// The button which is not selectable and lets the user log in (using their Lego account).
    /// </summary>
    private ButtonManager legoLoginDisabledButton;
    /// <summary>
    /// The button which takes the player to the account screen in the options.
    /// </summary>
    private ButtonManager myAccountButton;
    /// <summary>
    /// The button which sets the player to have bought the upgrade.
    /// </summary>
    private ButtonManager upgradeButton;
    /// <summary>
    /// The button which is not selectable, but has not bought the upgrade.
    /// </summary>
    private ButtonManager upgradeDisabledButton;
    /// <summary>
    /// The upgrade button label.
    /// </summary>
    private GUIEd_Object upgradeButtonLabel;
    /// <summary>
    /// The brain screen picture.
    /// </summary>
    private GUIEd_Object brainImageObject;
    /// <summary>
    /// The Lego picture.
    /// </summary>
    private GUIEd_Object legoBanerObject;
    /// <summary>
    /// The title bar, showing the player's currency.
    /// </summary>
    private TopBarManager topBarManager;

    /// <summary>
    /// Flag wether the user has been checked for being logged in or not.
    /// </summary>
    private static bool _hasAutoCheckedLogin;
    /// <summary>
    /// Flag wether the user has been logged in or not.
    /// </summary>
    private bool wasSignedIn;

    /// <summary>
    /// Stays false until the incentive pop-up dock is found and RefreshDisplay succeeds, so
    /// updateScreen retries every frame until then.
    /// </summary>
    private bool hasSetIncentiveScreenToActive = false;
    private bool hasDoneButtonOverride = false;
    private float _clickDelay = CLICK_DELAY;

    /// <summary>
    /// When setButtons runs while the flow is elsewhere, its sign-in argument is stored here and
    /// applied at the end of onShow; only the latest value is kept.
    /// </summary>
    private bool _pendingSetButtonRequest = false;
    private bool _pendingSetButtonValue = false;

    /// <summary>
    /// Guards the subscription to the static PurchaseFacade.productListReceivedEvent, so each
    /// instance adds OnGotProductData only once across repeated shows.
    /// </summary>
    private bool addedProductDataCallback = false;

    protected override void initialise()
    {
        enterCodeButton = new ButtonManager(_screen.GetGUIObject("EnterCodeButton"));
        enterCodeDisabledButton = new ButtonManager(_screen.GetGUIObject("EnterCodeDisabledButton"));
        legoLoginButton = new ButtonManager(_screen.GetGUIObject("LegoLoginButton"));
        legoLoginDisabledButton = new ButtonManager(_screen.GetGUIObject("LegoLoginDisabledButton"));
        myAccountButton = new ButtonManager(_screen.GetGUIObject("MyAccountButton"));
        upgradeButton = new ButtonManager(_screen.GetGUIObject("UpgradeButton"));
        upgradeDisabledButton = new ButtonManager(_screen.GetGUIObject("UpgradeDisabledButton"));
        upgradeButtonLabel = _screen.GetGUIObject("UpgradeButton/Label");
        topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
        brainImageObject = _screen.GetGUIObject("BrainAttack");
        legoBanerObject = _screen.GetGUIObject("HeroFactory");

        base.initialise();
    }

    private void OnRefresh()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Intro Screen Refreshed After Resolution Changed!");
        }
        // Re-applies the button layout for the current sign-in state.
        setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
    }

    protected override void onShow()
    {
        // Keeps the device screen from sleeping while this menu is in use.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (Debug.isDebugBuild)
        {
            Debug.Log("Intro Screen Shown!");
        }

        topBarManager.updateCurrency();
        setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
        // With upgrades disabled, the upgrade button stays but its label is replaced by the
        // MainMenu/Mobile string.
        if (!GameFacade.DO_ENABLE_UPGRADES)
        {
            upgradeButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetString("MainMenu/Mobile");
            upgradeButtonLabel.PollTextProperties();
        }
        changeGUIObjectTexture(brainImageObject, BRAIN_IMAGE_RESOURCE_LOCATION);
        changeGUIObjectTexture(legoBanerObject, LEGO_BANNER_RESOURCE_LOCATION);

        if (Debug.isDebugBuild)
        {
            Debug.LogWarning(string.Format("---> Took {0:0.00} secs to get here", Time.realtimeSinceStartup));
        }

        if (!addedProductDataCallback)
        {
            addedProductDataCallback = true;
            PurchaseFacade.productListReceivedEvent += OnGotProductData;
        }

        // Product data is requested only when upgrades are on, are not all unlocked by default,
        // and no data has arrived yet. Its arrival raises the event that calls setButtons again.
        if (!Facades<PurchaseFacade>.Instance.HasGotProductData && GameFacade.DO_ENABLE_UPGRADES && !GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT)
        {
            Facades<BrainPurchaseFacade>.Instance.makeProductInfoRequest();
        }
        // Restarts the debounce, so presses in the first CLICK_DELAY seconds after showing are
        // ignored.
        _clickDelay = CLICK_DELAY;

        isVisible = true;

        // Applies any setButtons call that was deferred because the flow was not yet at IntroMenu.
        if (_pendingSetButtonRequest)
        {
            setButtons(_pendingSetButtonValue);
        }
    }

    protected override void onHide()
    {
        Texture2D blackTexture = Resources.Load(BLACK_TEXTURE_RESOURCES_LOCATION) as Texture2D;
        changeGUIObjectTexture(brainImageObject, blackTexture);
        changeGUIObjectTexture(legoBanerObject, blackTexture);

        base.onHide();
    }

    public void UpdateCurrency()
    {
        topBarManager.updateCurrency();
    }

    protected override void onSignInSuccess()
    {
        setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
    }

    /// <summary>
    /// Show or hides the corresponding buttons depending on the signed in and other states of the user game.
    /// </summary>
    /// <param name="isSignedIn">Flag wether the user is logged in or not.</param>
    private void setButtons(bool isSignedIn)
    {
        // Buttons change only while the flow's current location is IntroMenu; otherwise the
        // request is remembered for onShow.
        if (Facades<FlowFacade>.Instance.CurrentLocation != "IntroMenu")
        {
            _pendingSetButtonRequest = true;
            _pendingSetButtonValue = isSignedIn;
            return;
        }
        _pendingSetButtonRequest = false;

        // Each button has a disabled twin, and the code-entry pair gets opposite flags so exactly
        // one of them shows. Both login buttons are hidden whatever the sign-in state.
        enterCodeButton.enableDisable(GameFacade.DO_ENABLE_SIGN_IN);
        enterCodeDisabledButton.enableDisable(!GameFacade.DO_ENABLE_SIGN_IN);
        myAccountButton.enableDisable(true);

        legoLoginButton.enableDisable(false);
        legoLoginDisabledButton.enableDisable(false);

        // Simplified, the upgrade button is enabled when (upgrades are not all unlocked by
        // default, or the game runs in the web player or editor) and (upgrades are off, or product
        // data has arrived). For example, with upgrades on and no data yet, it stays disabled.
        upgradeButton.enableDisable(
            (!GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT
            || (GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT && (Application.isWebPlayer || Application.isEditor)))
            && (!GameFacade.DO_ENABLE_UPGRADES
                || (GameFacade.DO_ENABLE_UPGRADES && Facades<PurchaseFacade>.Instance.HasGotProductData)));

        // The disabled upgrade twin shows only while waiting for product data, with upgrades on,
        // not unlocked by default, and outside demo mode.
        upgradeDisabledButton.enableDisable(!GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT
            && !GameFacade.IS_DEMO_MODE
            && GameFacade.DO_ENABLE_UPGRADES
            && !Facades<PurchaseFacade>.Instance.HasGotProductData);

        // Incentive slots 0 to 2 belong to the upgrade, account and code-entry buttons. Each slot
        // is off in demo mode and once its key has been clicked. Slot 0 also needs product data
        // and a non-web-player build; slot 2 needs upgrades on and a signed-in user.
        ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[0] = !GameFacade.IS_DEMO_MODE && !Application.isWebPlayer && GameFacade.DO_ENABLE_UPGRADES && 
            Facades<PurchaseFacade>.Instance.HasGotProductData && 
            !Facades<PlayerDataFacade>.Instance.hasClickedIncentive(CLICK_INCENTIVE_UPGRADE);

        ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[1] = !GameFacade.IS_DEMO_MODE && !Facades<PlayerDataFacade>.Instance.hasClickedIncentive(CLICK_INCENTIVE_MY_ACCOUNT);

        ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[2] = !GameFacade.IS_DEMO_MODE && GameFacade.DO_ENABLE_UPGRADES && isSignedIn && 
            !Facades<PlayerDataFacade>.Instance.hasClickedIncentive(CLICK_INCENTIVE_ENTER_CODE);

        // Pushes the flags to the pop-up's visibility groups. This returns false, with no effect,
        // if the dock or the groups are not ready yet; updateScreen keeps calling it until it
        // first succeeds.
        ScreenManagerIncentivePopUp.RefreshDisplay();
    }

    public void OnUpgradePressed()
    {
        if (_clickDelay > 0) return; // not ready to click again, yet!
        // The delay restarts when a press is accepted and again when the connection check answers,
        // so repeated taps while waiting are dropped.
        _clickDelay = CLICK_DELAY;

        OnNavigateButtonRelease();
        // The upgrade flow needs a connection; the result of the check arrives in
        // OnUpgradePressed_online.
        ExternalMessageHandler.Instance.RequestInternetConnection(OnUpgradePressed_online);
    }

    private void OnGotProductData()
    {
        setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
    }

    private void OnUpgradePressed_online(bool isOnline)
    {
        _clickDelay = CLICK_DELAY;

        // Offline, an alert is shown with its accept button wired to
        // ExternalMessageHandler.OnConnectRequestMessage and its refuse name cleared, and the
        // player stays on this screen.
        if (!isOnline)
        {
            LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
            string title = localisationFacade.GetStringOrEmpty("QuestionPopUp/UnableToConnectTitle_GooglePlay");
            String msg = localisationFacade.GetStringOrEmpty("SaveFlow.FeatureNeedsInternet");

            ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = ExternalMessageHandler.OnConnectRequestMessage;
            ExternalMessageHandler.Instance.userNotificationCallback_accept.name = (localisationFacade.GetStringOrEmpty("Lure.OK"));
            ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;

            ExternalMessageHandler.Instance.ShowAlert(title, msg);
        }
        else OnPostUpgradePressed();
    }

    private void OnPostUpgradePressed()
    {
        // Being online is not enough: without product data, the question pop-up reports the shop
        // as unreachable and the incentive is not recorded.
        if (!Facades<PurchaseFacade>.Instance.HasGotProductData)
        {
            ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.UNABLE_TO_CONNECT_TO_SHOP);
            Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
            return;
        }

        // The incentive is recorded before leaving, so the next setButtons clears slot 0.
        Facades<PlayerDataFacade>.Instance.clickedIncentive(CLICK_INCENTIVE_UPGRADE);
        Facades<FlowFacade>.Instance.FollowLink("Upgrade");
    }

    public void OnEnterCodePressed()
    {
        if (_clickDelay > 0) return; // not ready to click again, yet!
        _clickDelay = CLICK_DELAY;

        // Players who are not signed in go to OnLoginPressed instead, and the code-entry incentive
        // stays unrecorded.
        if (!Facades<BrainUserAccountFacade>.Instance.isSignedIn)
        {
            OnLoginPressed();
            return;
        }

        // Unlike the upgrade path, the incentive is marked as clicked before the connection check,
        // so it counts even if the player turns out to be offline.
        Facades<PlayerDataFacade>.Instance.clickedIncentive(CLICK_INCENTIVE_ENTER_CODE);
        Debug.Log("IntroMenu: Enter code button pressed");
        ExternalMessageHandler.Instance.RequestInternetConnection(OnEnterCodePressed_online);
	}

    private void OnEnterCodePressed_online(bool isOnline)
    {
        _clickDelay = CLICK_DELAY;

        if (!isOnline)
        {
            LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
            ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = ExternalMessageHandler.OnConnectRequestMessage;
            ExternalMessageHandler.Instance.userNotificationCallback_accept.name = (localisationFacade.GetStringOrEmpty("Lure.OK"));
            ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;

            ExternalMessageHandler.Instance.ShowAlert(localisationFacade.GetStringOrEmpty("Shop.CodeEntry"), localisationFacade.GetStringOrEmpty("SaveFlow.FeatureNeedsInternet"));
        }
        else OnPostEnterCodePressed();
    }

    private void OnPostEnterCodePressed()
    {
        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("Enter Code");
    }

    public void OnMyAccountPressed()
    {
        if (_clickDelay > 0) return; // not ready to click again, yet!
        _clickDelay = CLICK_DELAY;

        OnNavigateButtonRelease();
        Facades<PlayerDataFacade>.Instance.clickedIncentive(CLICK_INCENTIVE_MY_ACCOUNT);
        Facades<FlowFacade>.Instance.FollowLink("My Account");
    }

    public void OnPlayPressed()
    {
        if (_clickDelay > 0) return; // not ready to click again, yet!
        _clickDelay = CLICK_DELAY;

        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("Play");
    }

    protected override void updateScreen()
    {
        // Counts the debounce down by frame time. It may go below zero, which the > 0 checks treat
        // as ready.
        if (_clickDelay > 0) _clickDelay -= Time.deltaTime;

        if (!hasSetIncentiveScreenToActive)
        {
            // The incentive pop-up is a dock under the same parent as this screen. Once it is
            // found and activated, RefreshDisplay returning true stops further lookups.
            DeepThought.Neuron incentivePopUpDock = _screenDock.getParent().tryGetNeuron("IncentivePopUp");
            if (incentivePopUpDock != null)
            {
                (incentivePopUpDock as GUIScreenDock).active = true;
                hasSetIncentiveScreenToActive = ScreenManagerIncentivePopUp.RefreshDisplay();
            }
        }


        // this code allows the button to be re-enabled, even if it was initially disabled 
        // because the store products data has not been initialised, in the event that 
        // the store has become available
        if(!GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT
            && !GameFacade.IS_DEMO_MODE
            && GameFacade.DO_ENABLE_UPGRADES
            && !upgradeButton.buttonGUIObject.active
            && Facades<PurchaseFacade>.Instance.HasGotProductData)
        {
            upgradeButton.enableDisable(true);
            upgradeDisabledButton.enableDisable(false);
        }


        // Editor-only shortcut: holding 2 and releasing 4 forces the signed-in button layout.
        if (Application.isEditor
            && Input.GetKey(KeyCode.Alpha2)
            && Input.GetKeyUp(KeyCode.Alpha4))
        {
            setButtons(true);
        }

        // Polls the account every frame and calls setButtons only when the signed-in state
        // changes. wasSignedIn starts false, so a user who is already signed in triggers one call
        // on the first update.
        if (wasSignedIn != Facades<BrainUserAccountFacade>.Instance.isSignedIn)
        {
            wasSignedIn = Facades<BrainUserAccountFacade>.Instance.isSignedIn;
            setButtons(wasSignedIn);
        }
    }
}

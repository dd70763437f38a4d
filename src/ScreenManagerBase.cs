using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the screen behaviours, each on the GameObject of its GUIEd_Screen. The dock shows and
/// hides that GameObject, so OnEnable/OnDisable are the screen being shown and hidden. The screen is
/// initialised once, as soon as its dock exists (the dock hides it right after building it).
/// </summary>
public class ScreenManagerBase : MonoBehaviour
{
    public const string BLACK_TEXTURE_RESOURCES_LOCATION = "blackTexture";

    private const string NAVIGATE_SOUND = "gui_navigate";

    // Every live screen, for NotifySignInSuccess.
    private static List<ScreenManagerBase> _screenManagers = new List<ScreenManagerBase>();

    protected GUIEd_Screen _screen;
    protected GUIScreenDock _screenDock;

    private bool _isInitialised;
    private bool _isVisible;

    /// <summary>
    /// True from just before onShow until just after onHide.
    /// </summary>
    public bool isVisible
    {
        get { return _isVisible; }
        protected set { _isVisible = value; }
    }

    protected virtual void Awake()
    {
        _screen = GetComponent<GUIEd_Screen>();
        _screenManagers.Add(this);
    }

    protected virtual void OnDestroy()
    {
        _screenManagers.Remove(this);
    }

    private void OnEnable()
    {
        // Enabled with the scene before the dock is built: nothing to show yet.
        if (!checkInitialised())
            return;

        isVisible = true;
        onShow();
    }

    private void OnDisable()
    {
        // The first disable is the dock hiding the screen it has just built.
        bool wasInitialised = _isInitialised;
        if (!checkInitialised() || !wasInitialised || !isVisible)
            return;

        onHide();
        isVisible = false;
    }

    private void Update()
    {
        if (isVisible)
            updateScreen();
    }

    /// <summary>
    /// Initialises the screen the first time its dock is found; false while there is no dock.
    /// </summary>
    private bool checkInitialised()
    {
        if (_isInitialised)
            return true;
        if (_screen == null || _screen._object == null)
            return false;

        _screenDock = _screen._object;
        _isInitialised = true;
        initialise();
        return true;
    }

    // The screens' hooks; the base has nothing of its own to set up, show, hide or update.
    protected virtual void initialise()
    {
    }

    protected virtual void onShow()
    {
    }

    protected virtual void onHide()
    {
    }

    protected virtual void updateScreen()
    {
    }

    protected virtual void onSignInSuccess()
    {
    }

    /// <summary>
    /// Called by the account facade when a sign-in succeeds: tells every screen set up so far.
    /// </summary>
    public static void NotifySignInSuccess()
    {
        List<ScreenManagerBase> screenManagers = new List<ScreenManagerBase>(_screenManagers);
        foreach (ScreenManagerBase screenManager in screenManagers)
        {
            if (screenManager != null && screenManager._isInitialised)
                screenManager.onSignInSuccess();
        }
    }

    public void OnNavigateButtonRelease()
    {
        if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound(NAVIGATE_SOUND);
    }

    public void OnLoginPressed()
    {
        OnNavigateButtonRelease();
        Facades<BrainUserAccountFacade>.Instance.signIn();
    }

    public static void changeGUIObjectTexture(GUIEd_Object guiObject, string resourcePath)
    {
        Texture2D texture = Resources.Load(resourcePath, typeof(Texture2D)) as Texture2D;
        if (texture == null)
            Debug.LogWarning("ScreenManagerBase: no texture at [" + resourcePath + "]");
        changeGUIObjectTexture(guiObject, texture);
    }

    public static void changeGUIObjectTexture(GUIEd_Object guiObject, Texture2D texture)
    {
        if (guiObject == null || guiObject._object == null)
            return;
        guiObject._object.texture = texture;
    }
}

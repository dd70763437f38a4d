/// <summary>
/// A button that is shown when enabled and hidden when not (a screen pairs it with a disabled
/// look-alike where it needs one).
/// </summary>
public class ButtonManager
{
    public GUIObject buttonGUIObject;

    public ButtonManager(GUIEd_Object button)
    {
        buttonGUIObject = button._object;
    }

    public void enableDisable(bool enable)
    {
        buttonGUIObject.active = enable;
    }
}

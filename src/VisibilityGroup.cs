/// <summary>
/// An object and everything below it, shown or hidden together. They stay active, so the group
/// keeps its place and state while hidden.
/// </summary>
public class VisibilityGroup
{
    private GUIObject root;

    public VisibilityGroup(GUIEd_Object groupObject)
    {
        root = groupObject._object;
    }

    public bool isVisible
    {
        get { return root.visible; }
        set { setVisible(root, value); }
    }

    private static void setVisible(GUIObject guiObject, bool visible)
    {
        guiObject.visible = visible;
        for (int i = 0; i < guiObject.numChildren; i++)
        {
            GUIObject child = guiObject.getChild(i) as GUIObject;
            if (child != null)
                setVisible(child, visible);
        }
    }
}

using UnityEngine;

/// <summary>
/// The root of the GUI: every GUIEd_Screen is a child of its GameObject and, outside play mode,
/// takes its camera from here.
/// </summary>
[ExecuteInEditMode]
public class GUIEd_Layout : MonoBehaviour
{
    public Camera guiCamera;

    /// <summary>
    /// The camera set on the layout, else the render facade's GUI camera once there is one.
    /// </summary>
    public Camera GuiCamera
    {
        get
        {
            if (guiCamera == null && Facades<GUIRenderFacade>.Instance != null)
                guiCamera = Facades<GUIRenderFacade>.Instance.GetCamera("gui00");
            return guiCamera;
        }
    }
}

using UnityEngine;

/// <summary>
/// The root object of a screen, made by its GUIEd_Screen (the owner, whose GameObject the dock
/// shows and hides) and kept under the GUILayoutFacade once added there.
/// </summary>
public class GUIScreenDock : GUIObject
{
    public GUIScreenDock(DeepThought.Neuron parent, DeepThought.CreationParameters parameters)
        : base(parent, parameters)
    {
    }

    /// <summary>
    /// A dock covers the whole screen, whichever corner is the origin.
    /// </summary>
    public Rect GetNormalizedScreenRect(ScreenSpace screenSpace)
    {
        return new Rect(0f, 0f, 1f, 1f);
    }
}

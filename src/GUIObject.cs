using UnityEngine;

/// <summary>
/// The data-tree side of a GUI element: made by its GUIEd_Object (or, as a dock, by its
/// GUIEd_Screen), which is the owner handed in through the creation parameters. It draws its
/// texture and text after the GUI camera renders, while it is active and visible, then its children.
/// </summary>
public class GUIObject : DeepThought.Neuron
{
    public string label;
    public Texture texture;
    public bool visible = true;

    private bool _active = true;
    private GameObject _gameObject;

    public GUIObject(DeepThought.Neuron parent, DeepThought.CreationParameters parameters)
        : base(parent, parameters)
    {
        Component owner = parameters != null ? parameters.owner as Component : null;
        if (owner != null)
            _gameObject = owner.gameObject;
    }

    /// <summary>
    /// The GameObject of the component that made this object.
    /// </summary>
    public GameObject gameObject
    {
        get { return _gameObject; }
    }

    /// <summary>
    /// An inactive object draws nothing below it. Setting it (de)activates the GameObject too, so a
    /// screen's behaviours are enabled and disabled with its dock.
    /// </summary>
    public bool active
    {
        get { return _active; }
        set
        {
            _active = value;
            if (_gameObject != null)
                _gameObject.active = value;
        }
    }

    public override void PostRender()
    {
        // A screen inside another screen's GameObject (the intro menu's incentive pop-up) hides with it.
        if (!_active || (_gameObject != null && !_gameObject.activeInHierarchy))
            return;

        if (visible)
        {
            // Elements have no layout of their own in this build: each covers its screen.
            Rect rect = new Rect(0f, 0f, Screen.width, Screen.height);
            if (texture != null)
                Graphics.DrawTexture(rect, texture);
            if (!string.IsNullOrEmpty(label))
                GUI.Label(rect, label);
        }

        base.PostRender();
    }
}

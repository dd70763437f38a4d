using UnityEngine;

/// <summary>
/// An element of a GUI screen: a GameObject below a GUIEd_Screen, whose GUIObject (made by Refresh)
/// lives in the data tree under its parent's and draws it. textid is a localisation path; a text
/// with no string at that path (a number, a price, a text the code has localised already) is shown
/// as it is.
/// </summary>
[ExecuteInEditMode]
public class GUIEd_Object : MonoBehaviour
{
    public string textid = string.Empty;

    /// <summary>
    /// The handler a button sends to its screen when it is released (empty for anything that is no
    /// button). A handler that takes an argument gets the button's GameObject.
    /// </summary>
    public string messageName = string.Empty;

    public GUIObject _object;

    // Kept until the object exists; Refresh hands it on.
    private bool _isVisible = true;

    /// <summary>
    /// An inactive object draws nothing, nor do its children; it also (de)activates the GameObject.
    /// </summary>
    public bool isActive
    {
        get { return _object != null ? _object.active : gameObject.active; }
        set
        {
            if (_object != null)
                _object.active = value;
            else
                gameObject.active = value;
        }
    }

    /// <summary>
    /// An invisible object does not draw its own text and texture; its children still draw.
    /// </summary>
    public bool isVisible
    {
        get { return _object != null ? _object.visible : _isVisible; }
        set
        {
            _isVisible = value;
            if (_object != null)
                _object.visible = value;
        }
    }

    public GUIEd_Object GetGUIObject(string path)
    {
        Transform child = transform.Find(path);
        if (child == null)
            return null;
        return child.gameObject.GetComponent<GUIEd_Object>();
    }

    /// <summary>
    /// Shows textid: the localised string at that path, else textid itself.
    /// </summary>
    public void PollTextProperties()
    {
        if (_object == null)
            return;

        string text = textid;
        if (!string.IsNullOrEmpty(textid) && Facades<LocalisationFacade>.Instance != null)
        {
            string localised = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(textid);
            if (!string.IsNullOrEmpty(localised))
                text = localised;
        }
        _object.label = text;
    }

    /// <summary>
    /// Makes this element's object under parent (at play time an existing one is kept and moved
    /// there), then takes on the GameObject's active flag, the visibility and the text.
    /// </summary>
    public void Refresh(Camera camera, DeepThought.Neuron parent)
    {
        if (_object == null || !Application.isPlaying)
        {
            string xml = string.Format("<GUIObject name=\"{0}\"/>", System.Security.SecurityElement.Escape(name));
            _object = DeepThought.Neuron.generate(xml, this) as GUIObject;
        }
        if (parent != null && _object.getParent() != parent)
            parent.addChild(_object);

        _object.active = gameObject.active;
        _object.visible = _isVisible;
        PollTextProperties();
    }
}

/*
 * Exposes the anchoring settings of a wrapped GUIEd_Object as properties. Every get and set goes
 * straight to that object's fields, so this wrapper holds no state of its own, and changes show on
 * the object at once.
 */
using UnityEngine;

public class GUIAnchor : IGUIAnchor
{
    public enum LockAspect : int
    {
        None,
        Horizontal,
        Vertical
    }

    private GUIEd_Object _o;

    public GUIAnchor(GUIEd_Object o)
    {
        _o = o;
    }

    public bool left
    {
        get { return _o.left; }
        set { _o.left = value; }
    }

    public bool top
    {
        get { return _o.top; }
        set { _o.top = value; }
    }

    public bool right
    {
        get { return _o.right; }
        set { _o.right = value; }
    }

    public bool bottom
    {
        get { return _o.bottom; }
        set { _o.bottom = value; }
    }

    /// <summary>
    /// Reads true only when both left and right are set. Assigning writes the same value to both
    /// sides, so assigning false clears both.
    /// </summary>
    public bool horizontal
    {
        get { return _o.left && _o.right; }
        set { _o.left = _o.right = value; }
    }

    public bool vertical
    {
        // Reads true only when both top and bottom are set. Assigning writes both sides together.
        get { return _o.top && _o.bottom; }
        set { _o.top = _o.bottom = value; }
    }

    public float lockratio
    {
        get { return _o.lockratio; }
        set { _o.lockratio = value; }
    }

    public LockAspect lockaspect
    {
        get { return _o.lockaspect; }
        set { _o.lockaspect = value; }
    }

    public AnchorMode anchorModeH
    {
        get { return _o.anchorModeH; }
        set { _o.anchorModeH = value; }
    }

    public AnchorMode anchorModeV
    {
        get { return _o.anchorModeV; }
        set { _o.anchorModeV = value; }
    }
}

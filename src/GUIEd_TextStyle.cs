/*
 * Holds outline and glow settings set in the inspector. On first call Refresh creates a
 * GUITextStyle from this component, and every call has that style configure its shaders.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIEd_TextStyle : MonoBehaviour
{
    public Color outlineColor = Color.black;
    public Color glowColor = Color.black;
    public float aascale;
    public float edge;
    public float outline;
    public float outlinesize;
    public float glowx;
    public float glowy;
    public float glowstart;
    public float glowend;

    public GUITextStyle _style;

    public GUIEd_TextStyle()
    {

    }

    public void Refresh(bool force = true)
    {
        if (_style == null)
            _style = new GUITextStyle(this);
        _style.ConfigureShaders();
    }
}

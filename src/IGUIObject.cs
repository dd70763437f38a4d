/*
 * Common GUI element contract: parent group, anchor, bounds, depth, a normalized screen rect for a
 * given ScreenSpace, active and interactive flags, and its GameObject.
 */
using UnityEngine;

public interface IGUIObject
{
    IGUIObject uiGroup { get; }
    IGUIAnchor anchor { get; }

    GUIRect bounds { get; }
    Rect screenBounds { get; }
    float depth { get; }

    Rect GetNormalizedScreenRect(ScreenSpace screenSpace);

    bool active { get; set; }
    bool interactive { get; set; }

    GameObject gameObject { get; }
}

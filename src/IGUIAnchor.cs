/*
 * Anchoring settings for a GUI element: which edges and axes it pins to, its aspect-ratio lock and
 * ratio, and its horizontal and vertical anchor modes.
 */
using UnityEngine;

public interface IGUIAnchor
{
    bool left { get; set; }
    bool top { get; set; }
    bool bottom { get; set; }
    bool right { get; set; }
    bool horizontal { get; set; }
    bool vertical { get; set; }
    float lockratio { get; set; }
    GUIAnchor.LockAspect lockaspect { get; set; }
    AnchorMode anchorModeH { get; set; }
    AnchorMode anchorModeV { get; set; }
}

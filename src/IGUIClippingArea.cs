/*
 * A clipping region that exposes an input position offset and whether the cursor is inside it.
 */
using UnityEngine;

public interface IGUIClippingArea
{
    Vector2 inputPositionOffset { get; }
    bool cursorIsInsideArea {get;}
}

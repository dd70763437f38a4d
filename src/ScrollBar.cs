using UnityEngine;

/// <summary>
/// A scroll bar: a button dragged along its background. The value runs from 0 (top) to 1 (bottom).
/// </summary>
public class ScrollBar
{
    private GUIEd_Object scrollButton;
    private GUIEd_Object background;
    private float value;

    public ScrollBar(GUIEd_Object scrollButton, GUIEd_Object background)
    {
        this.scrollButton = scrollButton;
        this.background = background;
    }

    /// <summary>
    /// Follows the mouse button or a touch held down while the bar is shown, and puts the button at the value
    /// along the bar. GUI elements have no layout here, so the bar spans the screen's height and
    /// the button's offset is the value itself.
    /// </summary>
    public float update()
    {
        if (background.isActive && (Input.GetMouseButton(0) || Input.touchCount > 0) && Screen.height > 0)
        {
            // Screen positions start at the bottom, the list at the top.
            value = Mathf.Clamp01(1f - Input.mousePosition.y / Screen.height);
        }

        Vector3 position = scrollButton.transform.localPosition;
        position.y = -value;
        scrollButton.transform.localPosition = position;

        return value;
    }
}

using UnityEngine;

/// <summary>
/// An on-screen stick: a press that starts inside its area (screen pixels, y down) and is held
/// gives the offset of the pointer from the area's centre, as -1..1 on each axis (y down).
/// </summary>
public class ControlStickManager
{
	private Rect controlArea = new Rect(0, 0, 0, 0);
	private bool isEnabled = false;
	private bool isHeld = false;

	public void setAlternativeControlArea(Rect area)
	{
		controlArea = area;
	}

	public void enableDisable(bool enable)
	{
		isEnabled = enable;
		if( !enable )
		{
			isHeld = false;
		}
	}

	/// <summary>
	/// Reads the pointer this frame and returns the stick's position.
	/// </summary>
	public Vector2 update()
	{
		if( !isEnabled || controlArea.width <= 0 || controlArea.height <= 0 || !Input.GetKey(KeyCode.Mouse0) )
		{
			isHeld = false;
			return Vector2.zero;
		}

		// Input's y runs up from the bottom; the area's runs down from the top.
		Vector2 pointer = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

		if( !isHeld )
		{
			if( !controlArea.Contains(pointer) )
				return Vector2.zero;

			isHeld = true;
		}

		Vector2 stick = new Vector2(
			(pointer.x - controlArea.center.x) / (controlArea.width * .5f),
			(pointer.y - controlArea.center.y) / (controlArea.height * .5f));

		if( stick.magnitude > 1 )
		{
			stick = stick.normalized;
		}

		return stick;
	}
}

using System.Linq;
using UnityEngine;

/// <summary>
/// This enum is used to represent coordinate spaces when setting and getting the screenspace position of 
/// IGUIObjects.
/// </summary>
public enum ScreenSpace
{
    /// <summary>
    /// This means that the top left of the screen coordinate (0,0) is the top left of the screen.
    /// Use this mode if you are setting raw screenspace values (eg; from the result of normal unity mouse input functions)
    /// </summary>
    TLOrigin,
    /// <summary>
    /// This means that the bottom left of the screen coordinate (0,0) is the bottom left of the screen.
    /// Use this mode if you want to configure GUIObjects as if they were a standard 3D object.
    /// </summary>
    BLOrigin,
}

using UnityEngine;

/// <summary>
/// The RoadAndRailBridgeState.
/// </summary>
public enum RoadAndRailBridgeState
{
    /// <summary>
    /// The disabling the bridge.
    /// </summary>
    DISABLING_BRIDGE,
    /// <summary>
    /// The disabling tunnel.
    /// </summary>
    DISABLING_TUNNEL,
    /// <summary>
    /// The disabled.
    /// </summary>
    DISABLED,
    /// <summary>
    /// The enabling tunnel.
    /// </summary>
    ENABLING_TUNNEL,
    /// <summary>
    /// The enabling bridge.
    /// </summary>
    ENABLING_BRIDGE,
    /// <summary>
    /// The enabled.
    /// </summary>
    ENABLED
}

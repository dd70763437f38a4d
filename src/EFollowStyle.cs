/// <summary>
/// Eight camera follow styles, from static and smooth-behind to map pivots, zone control and
/// tag-based targets.
/// </summary>
public enum EFollowStyle
{
	STATIC,
	SMOOTH_BEHIND,
    SMOOTH_BEHIND_MOTION_THROTTLED,
	CENTER_MAP_PIVOT,
	INVERTED_CENTER_MAP_PIVOT,
	ZONE_CONTROLLED,
	TAG_CONTEXTUAL_CLOSEST,
	TAG_CONTEXTUAL_AVERAGE
}

/// <summary>
/// Two distribution modes: one for each item individually, and one for the group.
/// </summary>
public enum EDistributionMode
{

	INDIVIDUAL,
	GROUP
}

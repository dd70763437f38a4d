/// <summary>
/// How a target is chosen: closest, farthest, or a random valid one.
/// </summary>
public enum ETargetPriority
{
	CLOSEST,
	FARTHEST,
	RANDOM_VALID
}

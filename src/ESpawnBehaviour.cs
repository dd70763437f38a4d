/// <summary>
/// Spawning either stays STATIC or randomises its distribution.
/// </summary>
public enum ESpawnBehaviour
{
	STATIC,
	RANDOMISE_DISTRIBUTION
}

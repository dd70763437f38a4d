/// <summary>
/// These set the order in which sub-projectile entries are used; the trailing comments give worked
/// index sequences.
/// </summary>
public enum ESubProjectileOrder
{

	CYCLE, // Cycle 1,2,3,4
	RANDOM, // Random 1,4,3,2
	PING_PONG // PingPong 1,2,3,4,3,2
}

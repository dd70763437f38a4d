/// <summary>
/// Four sub-projectile arrangements: parallel, cluster, spread or chain.
/// </summary>
public enum ESubProjectileType
{
    PARALLEL,
    CLUSTER,
    SPREAD,
    CHAIN,
}

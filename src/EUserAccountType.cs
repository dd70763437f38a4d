/// <summary>
/// User account kinds, with LEGOID as the only value.
/// </summary>
public enum EUserAccountType
{
    LEGOID
}

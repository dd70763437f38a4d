/// <summary>
/// Seven rules for updating a statistic: override, increment, keep highest or lowest, multiply,
/// keep if dirty, or none.
/// </summary>
public enum EStatisticsRule
{
    OVERRIDE_ALWAYS,
    INCREMENT,
    KEEP_HIGHEST,
    KEEP_LOWEST,
    MULTIPLY,
    KEEP_IF_DIRTY,
    NO_RULE
}

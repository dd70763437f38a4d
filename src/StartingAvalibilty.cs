/// <summary>
/// Whether something starts out owned by default or not owned by default.
/// </summary>
public enum StartingAvalibilty
{
	OWNED_BY_DEFAULT,
	NOT_OWNED_BY_DEFAULT
}

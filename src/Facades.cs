/// <summary>
/// One instance of each facade, registered by the facade's own constructor; null until then.
/// </summary>
public static class Facades<T> where T : class
{
	private static T _instance;

	public static T Instance { get { return _instance; } }

	public static void Register(T facade)
	{
		_instance = facade;
	}
}

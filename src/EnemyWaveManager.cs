using UnityEngine;

/// <summary>
/// The level's wave settings the hero reads: anything below killHeight has fallen out of the level.
/// </summary>
public class EnemyWaveManager : MonoBehaviour {

	private static EnemyWaveManager _instance;
	public static EnemyWaveManager Instance { get { return _instance; } }

	public float killHeight = -10;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if( _instance == this )
		{
			_instance = null;
		}
	}
}

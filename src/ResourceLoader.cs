using UnityEngine;

/// <summary>
/// Loads the shared assets the game's objects need that no object's data holds: the hero's death
/// and explosion sounds. A component of the DeepThought prefab.
/// </summary>
public class ResourceLoader : MonoBehaviour {

	private static ResourceLoader _instance;
	public static ResourceLoader Instance { get { return _instance; } }

	// Resources paths of the sounds.
	public string[] heroDeathSoundPaths = new string[] { "Sounds/hero_death_01", "Sounds/hero_death_02" };
	public string[] heroExplodeSoundPaths = new string[] { "Sounds/hero_explode_01" };

	[System.NonSerialized]
	public AudioClip[] heroDeathSounds;
	[System.NonSerialized]
	public AudioClip[] heroExplodeSounds;

	void Awake()
	{
		_instance = this;

		heroDeathSounds = loadClips(heroDeathSoundPaths);
		heroExplodeSounds = loadClips(heroExplodeSoundPaths);
	}

	void OnDestroy()
	{
		if( _instance == this )
		{
			_instance = null;
		}
	}

	private static AudioClip[] loadClips(string[] paths)
	{
		AudioClip[] clips = new AudioClip[paths.Length];

		for(int i = 0; i < paths.Length; i++)
		{
			clips[i] = Resources.Load(paths[i], typeof(AudioClip)) as AudioClip;

			// This build ships no sound files: a clip named after its path stands for the sound.
			if( clips[i] == null )
			{
				clips[i] = new AudioClip();
				clips[i].name = paths[i].Substring(paths[i].LastIndexOf('/') + 1);
			}
		}

		return clips;
	}
}

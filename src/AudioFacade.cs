using System.Globalization;

using UnityEngine;

using DeepThought;

/// <summary>
/// The game's sound: a music source that can fade out and a source for sound effects, on one
/// GameObject kept between levels. Fades advance each frame the GUI camera renders.
/// </summary>
public class AudioFacade : Neuron
{
	//the frame's time, whatever Time.timeScale is (menus pause the game, not the sound)
	public static float REAL_DELTA_TIME { get { return Time.unscaledDeltaTime; } }

	//members
	private AudioSource _musicSource;
	private AudioSource _sfxSource;
	private float _musicVolume = 1f;

	private bool _isFading;
	private float _fadeDuration;
	private float _fadeTimeLeft;
	private float _fadeStartVolume;
	private System.Action _fadeCallback;

	private bool _hasRunInit;

	//required facade constructor
	public AudioFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<AudioFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		switch (messageItem.getName())
		{
			case INITIALISE_STRING: initialise(); break;
		}
	}

	private void initialise()
	{
		if (_hasRunInit)
			return;

		_hasRunInit = true;

		_musicVolume = readVolume("musicVolume");

		GameObject audioObject = new GameObject("Audio");
		Object.DontDestroyOnLoad(audioObject);

		_musicSource = audioObject.AddComponent<AudioSource>();
		_musicSource.loop = true;
		_musicSource.volume = _musicVolume;

		_sfxSource = audioObject.AddComponent<AudioSource>();
		_sfxSource.volume = readVolume("sfxVolume");
	}

	/// <summary>
	/// Fades the music down to silence over the given seconds, stops it, then calls back.
	/// </summary>
	public void fadeOutMusic(float time, System.Action callback)
	{
		_fadeCallback = callback;
		_fadeDuration = time;
		_fadeTimeLeft = time;
		_fadeStartVolume = (_musicSource != null) ? _musicSource.volume : 0f;
		_isFading = true;

		if (time <= 0f)
			finishFade();
	}

	//plays one of the clips, picked at random
	public void playSFX(AudioClip[] clips)
	{
		if (clips == null || clips.Length == 0 || _sfxSource == null)
			return;

		AudioClip clip = clips[Random.Range(0, clips.Length)];
		if (clip != null)
			_sfxSource.PlayOneShot(clip);
	}

	public override void PostRender()
	{
		if (_isFading)
		{
			_fadeTimeLeft -= REAL_DELTA_TIME;

			if (_fadeTimeLeft <= 0f)
				finishFade();
			else if (_musicSource != null)
				_musicSource.volume = _fadeStartVolume * (_fadeTimeLeft / _fadeDuration);
		}

		base.PostRender();
	}

	private void finishFade()
	{
		_isFading = false;

		if (_musicSource != null)
		{
			_musicSource.volume = 0f;
			_musicSource.Stop();
		}

		System.Action callback = _fadeCallback;
		_fadeCallback = null;

		if (callback != null)
			callback();
	}

	private float readVolume(string property)
	{
		float value;
		if (!float.TryParse(VerifyProperty(property, "1").Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			value = 1f;

		return Mathf.Clamp01(value);
	}
}

using System.Collections.Generic;

using UnityEngine;

using DeepThought;

/// <summary>
/// The levels of the game and their waves, from the facade's levels data.
/// </summary>
public class LevelSettingsFacade : Neuron
{
	//members
	private readonly List<LevelSetting> _levels = new List<LevelSetting>();
	private bool _hasRunInit;

	//accessors
	public int numLevels { get { return _levels.Count; } }

	//required facade constructor
	public LevelSettingsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<LevelSettingsFacade>.Register(this);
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

		Neuron levels = VerifyProperty("levels", string.Empty);
		for (int i = 0; i < levels.numChildren; i++)
			_levels.Add(new LevelSetting(levels.getChild(i)));
	}

	//1-based, in the order of the data
	public string getLevelName(int index)
	{
		if (index < 1 || index > _levels.Count)
		{
			Debug.LogWarning("LevelSettingsFacade: no level " + index);
			return string.Empty;
		}

		return _levels[index - 1].name;
	}

	public LevelSetting getLevelSettings(string levelName)
	{
		for (int i = 0; i < _levels.Count; i++)
		{
			if (_levels[i].name == levelName)
				return _levels[i];
		}

		Debug.LogWarning("LevelSettingsFacade: no level '" + levelName + "'");
		return null;
	}

	/// <summary>
	/// The number of waves a progress (the percentage of the level's waves completed) stands for,
	/// between 0 and the level's number of waves: 35% of 20 waves is 7.
	/// </summary>
	public float getWaveByProgress(string levelName, float progress)
	{
		LevelSetting level = getLevelSettings(levelName);
		if (level == null || level.numWaves == 0)
			return 0f;

		float waves = Mathf.Clamp(progress, 0f, 100f) * level.numWaves / 100f;

		//percentages of whole waves come back whole, not a rounding under
		return Mathf.Round(waves * 1000f) / 1000f;
	}
}

using UnityEngine;

using DeepThought;

/// <summary>
/// The game's state between screens and levels: the build's flags, the level and wave being played.
/// </summary>
public class GameFacade : Neuron
{
	//build flags (static fields, not const, so that a test can set them)
	public static bool DO_ENABLE_UPGRADES = true;
	public static bool DO_ENABLE_ALL_UPGRADES_BY_DEFAULT = false;
	public static bool DO_ENABLE_SIGN_IN = true;
	public static bool IS_DEMO_MODE = false;
	public static bool DO_ENABLE_SEASON_TWO_LEVELS = true;
	public static bool DO_ENABLE_SPORTS_PACK_LEVEL = true;
	public static bool DO_ENABLE_SPORTS_PACK_WEAPONS = true;
	public static bool DO_ENABLE_PACK_ONE_ARMOURS = true;
	public static bool DO_ENABLE_PACK_ONE_WEAPONS = true;
	public static bool DO_ENABLE_PACK_TWO_ARMOURS = true;
	public static bool DO_ENABLE_PACK_TWO_WEAPONS = true;

	private const string GLOBAL_TAG = "Global";

	//members
	private string _frontEndLevel;
	private string _currentLevelName;
	private int _waveNumber = 1;
	private bool _isLevelPreview;
	private float _levelStartTime;
	private bool _hasRunInit;

	//accessors
	public bool isLevelPreview
	{
		get { return _isLevelPreview; }
		set { _isLevelPreview = value; }
	}

	//required facade constructor
	public GameFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<GameFacade>.Register(this);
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

		_frontEndLevel = VerifyProperty("frontEndLevel", "FrontEnd").Text;
		_currentLevelName = VerifyProperty("currentLevel", string.Empty).Text;
	}

	public string getCurrentLevelName()
	{
		//without a level of its own the first level of the settings is played
		if (string.IsNullOrEmpty(_currentLevelName) && Facades<LevelSettingsFacade>.Instance != null && Facades<LevelSettingsFacade>.Instance.numLevels > 0)
			_currentLevelName = Facades<LevelSettingsFacade>.Instance.getLevelName(1);

		return _currentLevelName;
	}

	//1-based, as LevelSettingsFacade.getLevelName counts
	public int getCurrentLevelNumber()
	{
		LevelSettingsFacade levels = Facades<LevelSettingsFacade>.Instance;
		if (levels == null)
			return 0;

		string levelName = getCurrentLevelName();
		for (int i = 1; i <= levels.numLevels; i++)
		{
			if (levels.getLevelName(i) == levelName)
				return i;
		}

		return 0;
	}

	//the wave chosen to be played next; its play time counts from here
	public void setWaveNumber(int waveNumber)
	{
		_waveNumber = waveNumber;
		_levelStartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Ends the level being played: records its statistics, loads the front end again and sends the
	/// flow back to its start. A wave not lost (isGameOver false) counts as completed.
	/// </summary>
	public void endLevel(bool isGameOver)
	{
		recordStatistics(isGameOver);

		Time.timeScale = 1.0f;
		_isLevelPreview = false;

		Application.LoadLevel(_frontEndLevel);

		FlowFacade flow = Facades<FlowFacade>.Instance;
		if (flow != null)
			flow.EnterStartLocation();
	}

	private void recordStatistics(bool isGameOver)
	{
		StatisticsFacade statistics = Facades<StatisticsFacade>.Instance;
		if (statistics == null)
			return;

		string levelName = getCurrentLevelName();

		modify(statistics.getStatisticForCurrentPlayer(GLOBAL_TAG, "totalPlayTime"), Time.realtimeSinceStartup - _levelStartTime);
		modify(statistics.getStatisticForCurrentPlayer(GLOBAL_TAG, "gamesPlayed"), 1f);

		if (isGameOver)
			return;

		modify(statistics.getStatisticForCurrentPlayer(GLOBAL_TAG, "wavesCompleted"), 1f);
		modify(statistics.getStatisticForCurrentPlayer(levelName, "wavesCompleted"), 1f);
		modify(statistics.getStatisticForCurrentPlayer(levelName, "bestWave"), _waveNumber);
		modify(statistics.getStatisticForCurrentPlayer(levelName, "wave" + _waveNumber.ToString("D2")), 1f);

		//progress: the share of the level's waves completed, in percent
		LevelSettingsFacade levels = Facades<LevelSettingsFacade>.Instance;
		LevelSetting level = (levels != null) ? levels.getLevelSettings(levelName) : null;
		if (level != null && level.numWaves > 0)
			modify(statistics.getStatisticForCurrentPlayer(levelName, "progress"), 100f * Mathf.Min(_waveNumber, level.numWaves) / level.numWaves);
	}

	private static void modify(Statistic statistic, float value)
	{
		if (statistic != null)
			statistic.modifyStat(value);
	}
}

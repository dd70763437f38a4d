using System.Globalization;

using UnityEngine;

using DeepThought;

/// <summary>
/// The gameplay bonus comes round once every interval of play; this counts down to the next one.
/// </summary>
public class PlayerIncentiveFacade : Neuron
{
	//members
	private float _upgradeInterval;
	private float _startTime;
	private bool _hasRunInit;

	//required facade constructor
	public PlayerIncentiveFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<PlayerIncentiveFacade>.Register(this);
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

		if (!float.TryParse(VerifyProperty("upgradeInterval", "3600").Text, NumberStyles.Float, CultureInfo.InvariantCulture, out _upgradeInterval))
			_upgradeInterval = 0f;

		_startTime = Time.realtimeSinceStartup;
	}

	//the seconds left of the current interval; 0 when the data sets no interval
	public float getSecondsUntilNextUpgrade()
	{
		if (_upgradeInterval <= 0f)
			return 0f;

		float elapsed = Time.realtimeSinceStartup - _startTime;

		return _upgradeInterval - (elapsed % _upgradeInterval);
	}
}

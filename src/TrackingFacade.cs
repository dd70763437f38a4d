using System.Collections.Generic;

using UnityEngine;

using DeepThought;

/// <summary>
/// Counts the metrics the game logs (screens seen and the like), and writes them to the log when
/// the data asks for it.
/// </summary>
public class TrackingFacade : Neuron
{
	//members
	private readonly Dictionary<string, int> _metricCounts = new Dictionary<string, int>();
	private bool _doLog;
	private bool _hasRunInit;

	//required facade constructor
	public TrackingFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<TrackingFacade>.Register(this);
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

		_doLog = VerifyProperty("doLog", "False").Boolean;
	}

	public void LogMetric(string metric)
	{
		int count;
		_metricCounts.TryGetValue(metric, out count);
		_metricCounts[metric] = count + 1;

		if (_doLog)
			Debug.Log(string.Format("Metric: {0} ({1})", metric, count + 1));
	}
}

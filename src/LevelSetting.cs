using System.Collections.Generic;

using DeepThought;

/// <summary>
/// The settings of one level: its name and its waves, in order.
/// </summary>
public class LevelSetting
{
	public string name;

	private readonly List<WaveSettings> _waves = new List<WaveSettings>();

	public int numWaves { get { return _waves.Count; } }

	public LevelSetting(Neuron node)
	{
		name = node.getName();

		Neuron waves = node.tryGetChild("waves");
		if (waves == null)
			return;

		for (int i = 0; i < waves.numChildren; i++)
			_waves.Add(new WaveSettings(waves.getChild(i), i + 1));
	}

	//0-based: wave i + 1 of the level, null past the last wave
	public WaveSettings getWaveSettings(int index)
	{
		if (index < 0 || index >= _waves.Count)
			return null;

		return _waves[index];
	}
}

/*
 * Reads one wave's name, enemy count and spawn interval from its neuron, with the wave number
 * given by the caller.
 */
using DeepThought;

/// <summary>
/// The settings of one wave of a level, read from its neuron in the level's data.
/// </summary>
public class WaveSettings
{
	public string name;
	public int waveNumber;
	public int numEnemies;
	public float spawnInterval;

	public WaveSettings(Neuron node, int waveNumber)
	{
		name = node.getName();
		this.waveNumber = waveNumber;
		numEnemies = readInt(node, "enemies", 1);
		spawnInterval = readFloat(node, "spawnInterval", 1f);
	}

	private static int readInt(Neuron node, string property, int defaultValue)
	{
		Neuron child = node.tryGetChild(property);
		int value;
		// A missing or non-integer property gives the default, so a wave without enemies has 1.
		return (child != null && int.TryParse(child.Text, out value)) ? value : defaultValue;
	}

	private static float readFloat(Neuron node, string property, float defaultValue)
	{
		Neuron child = node.tryGetChild(property);
		float value;
		// The invariant culture makes "0.5" read as 0.5 whatever the device's culture; otherwise
		// the default applies.
		return (child != null && float.TryParse(child.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)) ? value : defaultValue;
	}
}

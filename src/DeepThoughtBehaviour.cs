/*
 * Loads the DeepThought text asset from Resources when the component wakes, builds the data tree
 * from its text, then sends the root neuron an initialise message with an empty result neuron. The
 * component survives scene loads.
 */
using UnityEngine;

using DeepThought;

/// <summary>
/// Holds the data tree: loads Resources/DeepThought.xml when it wakes and initialises every facade.
/// </summary>
public class DeepThoughtBehaviour : MonoBehaviour
{
	private const string DATA_RESOURCE_LOCATION = "DeepThought";

	private static DeepThoughtBehaviour _instance;

	private Neuron _rootNeuron;

	public static DeepThoughtBehaviour Instance { get { return _instance; } }

	public Neuron RootNeuron { get { return _rootNeuron; } }

	private void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);

		TextAsset data = Resources.Load(DATA_RESOURCE_LOCATION, typeof(TextAsset)) as TextAsset;
		if (data == null)
		{
			Debug.LogError("DeepThoughtBehaviour: no " + DATA_RESOURCE_LOCATION + ".xml in Resources");
			// With no data, RootNeuron stays null and no initialise message is sent.
			return;
		}

		_rootNeuron = Neuron.generate(data.text, this);

		Neuron message = Neuron.generate("<" + Neuron.INITIALISE_STRING + "/>", this);
		Neuron result = Neuron.generate("<result/>", this);
		_rootNeuron.onMessage(message, result);
	}

	private void OnDestroy()
	{
		// Only clears the instance if it is still this one, so destroying an older copy keeps the
		// newer instance registered.
		if (_instance == this)
			_instance = null;
	}
}

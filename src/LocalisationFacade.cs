using UnityEngine;

using DeepThought;

/// <summary>
/// The game's texts, found by path ('/'-separated) under the facade's strings.
/// </summary>
public class LocalisationFacade : Neuron, ILocalisationProvider
{
	private const string DESCRIPTION_PROPERTY = "description";

	//members
	private Neuron _strings;
	private bool _hasRunInit;

	//required facade constructor
	public LocalisationFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<LocalisationFacade>.Register(this);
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

		_strings = VerifyProperty("strings", string.Empty);
	}

	//the text at the path; a missing text falls back to the path itself, so that it shows what is missing
	public string GetString(string path)
	{
		string text = findString(path);

		if (text == null)
		{
			Debug.LogWarning("LocalisationFacade: no string '" + path + "'");
			return path;
		}

		return text;
	}

	//the text at the path, empty when missing
	public string GetStringOrEmpty(string path)
	{
		string text = findString(path);

		return (text == null) ? string.Empty : text;
	}

	//the description kept beside a text, empty when it has none
	public string GetStringDescription(string path)
	{
		Neuron description = GetMetadata(path, DESCRIPTION_PROPERTY);

		return (description == null || description.Text == null) ? string.Empty : description.Text;
	}

	//the named data kept beside a text, null when missing
	public Neuron GetMetadata(string path, string data)
	{
		Neuron node = findNode(path);

		return (node == null) ? null : node.tryGetChild(data);
	}

	private string findString(string path)
	{
		Neuron node = findNode(path);

		return (node == null) ? null : node.Text;
	}

	private Neuron findNode(string path)
	{
		Neuron strings = (_strings != null) ? _strings : tryGetChild("strings");

		return (strings == null || string.IsNullOrEmpty(path)) ? null : strings.tryGetNeuron(path);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On-screen debug text. Each element, keyed by its index, is shown for its duration (counted down
/// in real time) and then dropped; adding an element at a used index replaces it.
/// </summary>
public class GUIDebugManager : MonoBehaviour
{
	//constants
	private const float LEFT = 10f;
	private const float TOP = 10f;
	private const float WIDTH = 400f;
	private const float LINE_HEIGHT = 20f;

	private class DebugElement
	{
		public string text;
		public float timeLeft;
	}

	//static values
	private static GUIDebugManager _instance;

	//members
	private SortedDictionary<int, DebugElement> _elements = new SortedDictionary<int, DebugElement>();

	//accessors
	public static GUIDebugManager Instance { get { return _instance; } }

	void Awake()
	{
		_instance = this;
		_elements = new SortedDictionary<int, DebugElement>();
	}

	public void AddElement(int index, string text, float duration)
	{
		DebugElement element = new DebugElement();
		element.text = text == null ? string.Empty : text;
		element.timeLeft = duration;
		_elements[index] = element;
	}

	void Update()
	{
		if (_elements.Count == 0)
			return;

		List<int> expired = null;

		foreach (KeyValuePair<int, DebugElement> pair in _elements)
		{
			pair.Value.timeLeft -= Time.unscaledDeltaTime;

			if (pair.Value.timeLeft > 0f)
				continue;

			if (expired == null)
				expired = new List<int>();

			expired.Add(pair.Key);
		}

		if (expired == null)
			return;

		foreach (int index in expired)
		{
			_elements.Remove(index);
		}
	}

	//drawn every frame once the updates have run; the engine keeps what GUI.Label drew during the frame
	void LateUpdate()
	{
		float y = TOP;

		foreach (DebugElement element in _elements.Values)
		{
			int lines = element.text.Split('\n').Length;
			float height = lines * LINE_HEIGHT;

			GUI.Label(new Rect(LEFT, y, WIDTH, height), element.text);
			y += height;
		}
	}
}

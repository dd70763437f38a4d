using System.Collections.Generic;

using UnityEngine;

using DeepThought;

/// <summary>
/// The screen flow: locations (one a screen, named as its dock) joined by named links, with the way
/// back kept in a history. A link with no target goes back to where the flow came from.
/// </summary>
public class FlowFacade : Neuron
{
	//members
	private Neuron _locations;
	private string _startLocation;
	private string _currentLocation;
	private string _previousLocation;
	private readonly List<string> _history = new List<string>();
	//the locations whose docks the flow shows: a screen and the overlays over it
	private readonly List<string> _shownLocations = new List<string>();
	private bool _hasRunInit;

	//accessors
	public string CurrentLocation { get { return _currentLocation; } }
	public string PreviousLocation { get { return _previousLocation; } }

	//required facade constructor
	public FlowFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<FlowFacade>.Register(this);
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

		_locations = VerifyProperty("locations", string.Empty);
		_startLocation = VerifyProperty("start", string.Empty).Text;

		EnterStartLocation();
	}

	/// <summary>
	/// Follows the named link of the current location; a link it lacks logs a warning and the flow stays.
	/// </summary>
	public void FollowLink(string linkName)
	{
		Neuron location = (_currentLocation != null) ? _locations.tryGetChild(_currentLocation) : null;
		Neuron link = (location != null) ? location.tryGetChild(linkName) : null;

		if (link == null)
		{
			Debug.LogWarning(string.Format("FlowFacade: location '{0}' has no link '{1}'", _currentLocation, linkName));
			return;
		}

		if (string.IsNullOrEmpty(link.Text))
			GoBack(string.Empty);
		else
			EnterLocation(link.Text);
	}

	/// <summary>
	/// Goes back to the named location of the history, or one step back when no name is given.
	/// </summary>
	public void GoBack(string location)
	{
		int index = _history.Count - 1;

		if (!string.IsNullOrEmpty(location))
			index = _history.LastIndexOf(location);

		if (index < 0)
		{
			Debug.LogWarning(string.Format("FlowFacade: no way back from '{0}' to '{1}'", _currentLocation, location));
			return;
		}

		string target = _history[index];
		_history.RemoveRange(index, _history.Count - index);

		changeLocation(target);
	}

	/// <summary>
	/// Enters a location, keeping the one left in the history.
	/// </summary>
	public void EnterLocation(string location)
	{
		if (_locations.tryGetChild(location) == null)
		{
			Debug.LogWarning(string.Format("FlowFacade: no location '{0}'", location));
			return;
		}

		if (_currentLocation != null)
			_history.Add(_currentLocation);

		changeLocation(location);
	}

	/// <summary>
	/// Starts the flow again at its start location, with no history.
	/// </summary>
	public void EnterStartLocation()
	{
		_history.Clear();

		if (_locations.tryGetChild(_startLocation) == null)
		{
			Debug.LogWarning(string.Format("FlowFacade: no start location '{0}'", _startLocation));
			return;
		}

		changeLocation(_startLocation);
	}

	private void changeLocation(string location)
	{
		_previousLocation = _currentLocation;
		_currentLocation = location;

		//an overlay keeps what it covers shown; any other screen replaces them
		if (!isOverlay(location))
		{
			for (int i = _shownLocations.Count - 1; i >= 0; i--)
			{
				if (_shownLocations[i] != location)
					showDock(_shownLocations[i], false);
			}

			_shownLocations.Clear();
		}
		else
		{
			_shownLocations.Remove(location);
		}

		_shownLocations.Add(location);
		showDock(location, true);
	}

	private static bool isOverlay(string location)
	{
		GUIScreenDock dock = getDock(location);
		if (dock == null || dock.gameObject == null)
			return false;

		GUIEd_Screen screen = dock.gameObject.GetComponent<GUIEd_Screen>();
		return screen != null && screen.overlay;
	}

	private static void showDock(string location, bool show)
	{
		//a dock not yet added is shown by GUILayoutFacade when it comes, if it is current then
		GUIScreenDock dock = getDock(location);
		if (dock != null && dock.active != show)
			dock.active = show;
	}

	private static GUIScreenDock getDock(string location)
	{
		GUILayoutFacade layout = Facades<GUILayoutFacade>.Instance;
		return (layout != null) ? layout.GetDock(location) : null;
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's side of the device's native messages: connection checks, native alerts and the
/// spinner. The device answers later: a connection check about a second on, an alert when the
/// player presses one of its buttons, which the device sends back to this component as the
/// message OnAlertAnswer("accept" or "refuse").
/// </summary>
public class ExternalMessageHandler : MonoBehaviour
{
	//constants
	private const float CONNECTION_CHECK_TIME = 1f;
	private const string ACCEPT_BUTTON = "accept";
	private const string REFUSE_BUTTON = "refuse";

	//one button of a native alert: its label and what it does
	public class AlertButton
	{
		public UserNotificationCallback callback;
		public string name;
	}

	//a connection check the device is making
	private class ConnectionRequest
	{
		public OnInternetRequest callback;
		public float elapsed;
	}

	//static values
	private static ExternalMessageHandler _instance;
	private static bool _isSpinnerShowing;

	//members
	public AlertButton userNotificationCallback_accept = new AlertButton();
	public AlertButton userNotificationCallback_refuse = new AlertButton();

	private List<ConnectionRequest> _connectionRequests = new List<ConnectionRequest>();

	//the buttons of the alert on screen, as they were when it was shown; null when none is shown
	private AlertButton _shownAccept;
	private AlertButton _shownRefuse;
	private bool _isAlertShowing;

	//accessors
	public static ExternalMessageHandler Instance { get { return _instance; } }

	void Awake()
	{
		_instance = this;

		//this device's own state, not shared with the prefab it was copied from
		userNotificationCallback_accept = new AlertButton();
		userNotificationCallback_refuse = new AlertButton();
		_connectionRequests = new List<ConnectionRequest>();
		_isAlertShowing = false;
		_shownAccept = null;
		_shownRefuse = null;
		_isSpinnerShowing = false;
	}

	void Update()
	{
		if (_connectionRequests.Count == 0)
			return;

		List<ConnectionRequest> answered = null;

		foreach (ConnectionRequest request in _connectionRequests)
		{
			request.elapsed += Time.unscaledDeltaTime;

			if (request.elapsed < CONNECTION_CHECK_TIME)
				continue;

			if (answered == null)
				answered = new List<ConnectionRequest>();

			answered.Add(request);
		}

		if (answered == null)
			return;

		bool isOnline = Application.internetReachability != NetworkReachability.NotReachable;

		foreach (ConnectionRequest request in answered)
		{
			_connectionRequests.Remove(request);
		}

		//the callbacks may ask again, so they run once the list is settled
		foreach (ConnectionRequest request in answered)
		{
			Debug.Log("ExternalMessageHandler: connection check answered, online: " + isOnline);

			if (request.callback != null)
				request.callback(isOnline);
		}
	}

	//asks the device whether it is online; the answer comes on a later frame
	public void RequestInternetConnection(OnInternetRequest callback)
	{
		ConnectionRequest request = new ConnectionRequest();
		request.callback = callback;
		_connectionRequests.Add(request);
	}

	//shows a native alert; a button is on it unless its name is null
	public void ShowAlert(string title, string message)
	{
		_shownAccept = copyButton(userNotificationCallback_accept);
		_shownRefuse = copyButton(userNotificationCallback_refuse);
		_isAlertShowing = true;

		string buttons = string.Empty;
		if (_shownAccept != null)
			buttons += ACCEPT_BUTTON + " [" + _shownAccept.name + "]";
		if (_shownRefuse != null)
			buttons += (buttons.Length > 0 ? ", " : string.Empty) + REFUSE_BUTTON + " [" + _shownRefuse.name + "]";
		if (buttons.Length == 0)
			buttons = "none";

		Debug.Log("ExternalMessageHandler: alert [" + title + "] [" + message + "], buttons: " + buttons);
	}

	//the device's answer to the alert on screen: the button pressed, "accept" or "refuse"
	void OnAlertAnswer(string button)
	{
		if (!_isAlertShowing)
		{
			Debug.LogWarning("ExternalMessageHandler: alert answer [" + button + "] with no alert shown");
			return;
		}

		AlertButton pressed = null;
		string buttonName = button == null ? string.Empty : button.Trim().ToLowerInvariant();

		if (buttonName == ACCEPT_BUTTON)
			pressed = _shownAccept;
		else if (buttonName == REFUSE_BUTTON)
			pressed = _shownRefuse;

		if (pressed == null)
		{
			Debug.LogWarning("ExternalMessageHandler: the alert has no button [" + button + "]");
			return;
		}

		_isAlertShowing = false;
		_shownAccept = null;
		_shownRefuse = null;

		Debug.Log("ExternalMessageHandler: alert answered [" + pressed.name + "]");

		if (pressed.callback != null)
			pressed.callback();
	}

	private static AlertButton copyButton(AlertButton button)
	{
		if (button == null || button.name == null)
			return null;

		AlertButton copy = new AlertButton();
		copy.callback = button.callback;
		copy.name = button.name;
		return copy;
	}

	public static void ShowSpinner()
	{
		if (_isSpinnerShowing)
			return;

		_isSpinnerShowing = true;
		Debug.Log("ExternalMessageHandler: spinner shown");
	}

	public static void HideSpinner()
	{
		if (!_isSpinnerShowing)
			return;

		_isSpinnerShowing = false;
		Debug.Log("ExternalMessageHandler: spinner hidden");
	}

	//the OK of the "needs a connection" alert: the player has read it, the alert closes and its
	//buttons are cleared, and the game carries on where it was
	public static void OnConnectRequestMessage()
	{
		HideSpinner();

		if (_instance != null)
		{
			_instance.userNotificationCallback_accept.callback = null;
			_instance.userNotificationCallback_accept.name = null;
			_instance.userNotificationCallback_refuse.callback = null;
			_instance.userNotificationCallback_refuse.name = null;
		}

		Debug.Log("ExternalMessageHandler: connection request acknowledged");
	}
}

	/// <summary>
	/// Callback signature for friends events, which receives a FriendsEventData payload.
	/// </summary>
	public delegate void FriendsEvent(FriendsEventData eData);

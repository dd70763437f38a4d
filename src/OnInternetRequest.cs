/// <summary>
/// Callback signature that receives whether the connection is online.
/// </summary>
public delegate void OnInternetRequest(bool isOnline);

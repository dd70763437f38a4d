/// <summary>
/// Parameterless callback signature used for user notifications.
/// </summary>
public delegate void UserNotificationCallback();

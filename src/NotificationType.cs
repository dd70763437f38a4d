/// <summary>
/// The kind of a notification: achievement, item, or not specified.
/// </summary>
public enum NotificationType
{
    ACHIEVEMENT,
    ITEM,
    NOT_SPECIFIED
}

/// <summary>
/// Pop-up text choices for local progress or points versus LEGOID progress or points.
/// </summary>
public enum QuestionPopUpText
{
	LOCAL_PROGRESS,
	LEGOID_PROGRESS,
	LOCAL_POINTS,
	LEGOID_POINTS
}

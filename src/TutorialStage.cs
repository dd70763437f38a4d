/// <summary>
/// Tutorial stages: move, attack, item, and tutorial finished.
/// </summary>
enum TutorialStage
{
	MOVE,
	ATTACK,
	ITEM,
    TUTORIAL_FINISHED
}

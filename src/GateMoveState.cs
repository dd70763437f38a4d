/// <summary>
/// Gate movement states: moving in, in, moving out and out.
/// </summary>
public enum GateMoveState
{
	MOVING_IN,
	IN,
	MOVING_OUT,
	OUT
}

/// <summary>
/// The direction of a fade: in or out.
/// </summary>
public enum FadeType
{
    FADE_IN,
    FADE_OUT
}

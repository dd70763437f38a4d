/// <summary>
/// Opening sequence stages: three logos each fade in, show and fade out, with delays between them,
/// then waiting for load, the intro movie, and finished.
/// </summary>
public enum CopyrightDisplayStage
{
    LEGO_FADE_IN,
    LEGO_SHOWING,
    LEGO_FADE_OUT,
    PRE_LEGOID_DELAY,
    LEGOID_FADE_IN,
    LEGOID_SHOWING,
    LEGOID_FADE_OUT,
    PRE_MIREVEX_DELAY,
    MIREVEX_FADE_IN,
    MIREVEX_SHOWING,
    MIREVEX_FADE_OUT,

	WAITING_FOR_LOAD,
	INTRO_MOVIE,
	FINISHED
}

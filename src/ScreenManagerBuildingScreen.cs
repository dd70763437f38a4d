using UnityEngine;

/// <summary>
/// The loading screen between the front end and a level: shown, it loads the level set with
/// setForLevelLoad (on its first update, so that it is drawn while the level loads).
/// </summary>
public class ScreenManagerBuildingScreen : ScreenManagerBase
{
    private static string levelToLoad = string.Empty;

    private bool isLoadPending;

    public static void setForLevelLoad(string levelName)
    {
        levelToLoad = levelName;
    }

    protected override void onShow()
    {
        isLoadPending = true;
    }

    protected override void onHide()
    {
        isLoadPending = false;
        base.onHide();
    }

    protected override void updateScreen()
    {
        if (!isLoadPending)
            return;
        isLoadPending = false;

        if (string.IsNullOrEmpty(levelToLoad))
        {
            Debug.LogWarning("BuildingScreen: no level to load");
            return;
        }
        Debug.Log("BuildingScreen: loading level [" + levelToLoad + "]");
        Application.LoadLevel(levelToLoad);
    }
}

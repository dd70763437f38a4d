using UnityEngine;

/// <summary>
/// Class implementing the incentive pop up screen.
/// </summary>
public class ScreenManagerIncentivePopUp : ScreenManagerBase
{
    /// <summary>
    /// Flag to set to enable the corresponding incentive button.
    /// </summary>
    public static bool[] DO_SHOW_INCENTIVES = new bool[5];

    /// <summary>
    /// The screen dock with the incentives.
    /// </summary>
    private static GUIScreenDock _incentiveScreenDock;
    /// <summary>
    /// Visibility groups of every single incentive button.
    /// </summary>
    private static VisibilityGroup[] incentiveVisibilityGroups;

    /// <summary>
    /// Groups are built before RefreshDisplay runs so it has something to apply. Slot i maps to the
    /// object "incentive_{i+1}".
    /// </summary>
    protected override void initialise()
    {
        incentiveVisibilityGroups = new VisibilityGroup[DO_SHOW_INCENTIVES.Length];
        for (int i = 0; i < DO_SHOW_INCENTIVES.Length; i++)
        {
            incentiveVisibilityGroups[i] = new VisibilityGroup(_screen.GetGUIObject(string.Format("incentive_{0}", (i + 1))));
        }

        RefreshDisplay();

        base.initialise();
    }

    /// <summary>
    /// Updates the screen when it is shown.
    /// </summary>
    /// <returns>Successfully refreshed the screen or not.</returns>
    public static bool RefreshDisplay()
    {
        // The dock is looked up once and cached. While it cannot be found, the method returns
        // false so callers can retry.
        if (_incentiveScreenDock == null)
        {
            _incentiveScreenDock = Facades<GUILayoutFacade>.Instance.GetDock("IncentivePopUp");
            if (_incentiveScreenDock != null)
            {
                _incentiveScreenDock.active = true;
            }
            else
            {
                return false;
            }
        }

        // The groups are still null until this screen has been initialised, so flags set before
        // then are applied only on a later refresh.
        if (incentiveVisibilityGroups == null)
        {
            return false;
        }

        // Each flag index shows or hides the group of the same index.
        for (int i = 0; i < DO_SHOW_INCENTIVES.Length; i++)
        {
            incentiveVisibilityGroups[i].isVisible = DO_SHOW_INCENTIVES[i];
        }

        return true;
    }
}

using UnityEngine;

/// <summary>
/// The question pop-up, an overlay: shows the text of the type set last (QuestionPopUp/TYPE_NAME in
/// the strings), also when the type changes while it is up, and closes on OK. A waiting pop-up has
/// no OK button: the code closes it when the wait is over.
/// </summary>
public class ScreenManagerQuestionPopUp : ScreenManagerBase
{
    private static ScreenManagerQuestionPopUp _instance;
    private static QuestionPopUpType nextPopUpType = QuestionPopUpType.WAITING;

    private GUIEd_Object messageLabel;
    private GUIEd_Object okButton;
    private QuestionPopUpType shownPopUpType;

    public static ScreenManagerQuestionPopUp Instance
    {
        get { return _instance; }
    }

    public static void setNextPopUpType(QuestionPopUpType popUpType)
    {
        nextPopUpType = popUpType;
    }

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    protected override void initialise()
    {
        messageLabel = _screen.GetGUIObject("messageLbl");
        okButton = _screen.GetGUIObject("OkButton");
        base.initialise();
    }

    protected override void onShow()
    {
        showPopUpType(nextPopUpType);
    }

    protected override void updateScreen()
    {
        if (shownPopUpType != nextPopUpType)
            showPopUpType(nextPopUpType);
    }

    private void showPopUpType(QuestionPopUpType popUpType)
    {
        shownPopUpType = popUpType;
        messageLabel.textid = Facades<LocalisationFacade>.Instance.GetString("QuestionPopUp/" + popUpType.ToString());
        messageLabel.PollTextProperties();
        okButton.isActive = popUpType != QuestionPopUpType.WAITING;
    }

    /// <summary>
    /// Closes the pop-up, back to the screen under it; nothing when it is not up.
    /// </summary>
    public void OnOkPressed()
    {
        if (!isVisible)
            return;

        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("Back");
    }
}

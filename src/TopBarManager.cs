/// <summary>
/// The title bar at the top of a screen: the screen's title and the player's currency.
/// </summary>
public class TopBarManager
{
    private GUIEd_Object titleLabel;
    private GUIEd_Object currencyLabel;

    public TopBarManager(GUIEd_Object titleBar)
    {
        titleLabel = titleBar.GetGUIObject("titleLbl");
        currencyLabel = titleBar.GetGUIObject("currencyLbl");
    }

    public string titleText
    {
        get { return titleLabel.textid; }
        set
        {
            titleLabel.textid = value;
            titleLabel.PollTextProperties();
        }
    }

    public void updateCurrency()
    {
        currencyLabel.textid = Facades<PlayerDataFacade>.Instance.currency.ToString();
        currencyLabel.PollTextProperties();
    }
}

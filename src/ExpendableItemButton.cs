/// <summary>
/// A button of the item menu for one kind of expendable item: its name and how many are owned.
/// </summary>
public class ExpendableItemButton
{
    public string itemName = string.Empty;

    private GUIEd_Object button;
    private GUIEd_Object nameLabel;
    private GUIEd_Object countLabel;

    public ExpendableItemButton(GUIEd_Object button)
    {
        this.button = button;
        nameLabel = button.GetGUIObject("nameLbl");
        countLabel = button.GetGUIObject("countLbl");
    }

    public void enableDisable(bool enable)
    {
        button.isActive = enable;
    }

    /// <summary>
    /// Shows the item's localised name (Items/name; the name itself when there is none) and count.
    /// </summary>
    public void setProperties(string name, string countText)
    {
        itemName = name;

        string localisedName = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("Items/" + name);
        nameLabel.textid = string.IsNullOrEmpty(localisedName) ? name : localisedName;
        nameLabel.PollTextProperties();

        countLabel.textid = countText;
        countLabel.PollTextProperties();
    }
}

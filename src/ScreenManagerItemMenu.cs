/*
 * Fills an in-game menu of expendable items. onShow loads up to four items from
 * ExpendableItemFacade into fixed buttons. Pressing a button uses that item through
 * PlayerController, sets the time scale back to 1 and follows the ResumeGame link. Back resumes
 * the same way without using an item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class implementing the in game item menu showing expendable items the player can use.
/// </summary>
public class ScreenManagerItemMenu : ScreenManagerBase 
{
    private ExpendableItemButton[] itemButtons;

    protected override void initialise() 
    {
        base.initialise();

        // Four buttons, bound to ItemButton1 through ItemButton4 under Background.
        itemButtons = new ExpendableItemButton[4];
        for (int i = 0; i < 4; i++)
        {
            itemButtons[i] = new ExpendableItemButton(_screen.GetGUIObject(string.Format("Background/ItemButton{0}", (i + 1))));
        }
    }
	
	protected override void onShow()
    {
        List<ExpenadableItem> items = Facades<ExpendableItemFacade>.Instance.getItems();

        for (int i = 0; i < 4; i++)
        {
            // Items past the fourth are not shown. Slots without an item are disabled; filled
            // slots get the item's name and owned count as text.
            if (i >= items.Count)
            {
                itemButtons[i].enableDisable(false);
                continue;
            }
            itemButtons[i].enableDisable(true);
            itemButtons[i].setProperties(items[i].GetName(), string.Concat(items[i].numberOwned, ""));
        }
    }

    /// <summary>
    /// Rebuilds the buttons from the current item list.
    /// </summary>
    private void OnRefresh()
    {
        onShow();
    }

    /// <summary>
    /// Use the corresponding item button item.
    /// </summary>
    private void useItem(string itemName)
    {
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.useItem(itemName);
        }
        // The time scale is set back to normal before following ResumeGame. When no
        // PlayerController instance exists, the item is not used but the menu still resumes.
        Time.timeScale = 1.0f;
        Facades<FlowFacade>.Instance.FollowLink("ResumeGame");
    }

    public void onBackButtonPressed()
    {
        Time.timeScale = 1.0f;
        Facades<FlowFacade>.Instance.FollowLink("ResumeGame");
    }

    public void onButton01Pressed()
    {
        useItem(itemButtons[0].itemName);
    }

    public void onButton02Pressed()
    {
        useItem(itemButtons[1].itemName);
    }

    public void onButton03Pressed()
    {
        useItem(itemButtons[2].itemName);
    }

    public void onButton04Pressed()
    {
        useItem(itemButtons[3].itemName);
    }

    public void onButton05Pressed()
    {
        useItem(itemButtons[4].itemName);
    }

    public void onButton06Pressed()
    {
        useItem(itemButtons[5].itemName);
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The row of page pips under a paged screen: its children pip01, pip02, ... One pip shows for
/// each page, the current one marked.
/// </summary>
public class PagePipManager
{
    private const string CURRENT_PIP = "*";
    private const string OTHER_PIP = "o";

    private List<GUIEd_Object> pips = new List<GUIEd_Object>();
    private int numPages;
    private int currentIndex;

    public PagePipManager(GUIEd_Object pipBar)
    {
        for (GUIEd_Object pip = pipBar.GetGUIObject("pip01"); pip != null; pip = pipBar.GetGUIObject("pip" + (pips.Count + 1).ToString("D2")))
        {
            pips.Add(pip);
        }
    }

    public void setNumPages(int pages)
    {
        if (pages > pips.Count)
            Debug.LogWarning("PagePipManager: " + pages + " pages, but only " + pips.Count + " pips");
        numPages = Mathf.Min(pages, pips.Count);
        refresh();
    }

    public void setCurrentIndex(int index)
    {
        currentIndex = index;
        refresh();
    }

    private void refresh()
    {
        for (int i = 0; i < pips.Count; i++)
        {
            pips[i].isActive = i < numPages;
            pips[i].textid = i == currentIndex ? CURRENT_PIP : OTHER_PIP;
            pips[i].PollTextProperties();
        }
    }
}

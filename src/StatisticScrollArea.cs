using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list of statistics shown on a fixed set of bars (the area's children statBar01,
/// statBar02, ..., each with a statLbl and a valueLbl). The scroll value picks the first row shown.
/// </summary>
public class StatisticScrollArea
{
    private List<GUIEd_Object> bars = new List<GUIEd_Object>();
    private List<string> statNames = new List<string>();
    private List<string> statValues = new List<string>();
    private float barSpacing;
    private float scrollValue;
    private int firstRow = -1;

    public StatisticScrollArea(GUIEd_Object area)
    {
        for (GUIEd_Object bar = area.GetGUIObject("statBar01"); bar != null; bar = area.GetGUIObject("statBar" + (bars.Count + 1).ToString("D2")))
        {
            bars.Add(bar);
        }
    }

    /// <summary>
    /// Sets the rows (names and values in step) and the distance between two bars, and shows them
    /// at the current scroll value.
    /// </summary>
    public void setStatBars(List<string> names, List<string> values, float spacing)
    {
        statNames = new List<string>(names);
        statValues = new List<string>(values);
        barSpacing = spacing;
        showRows(getFirstRow());
    }

    /// <summary>
    /// Scrolls to scroll (0 top, 1 bottom).
    /// </summary>
    public void update(float scroll)
    {
        scrollValue = Mathf.Clamp01(scroll);
        int first = getFirstRow();
        if (first != firstRow)
            showRows(first);
    }

    private int getFirstRow()
    {
        int hiddenRows = Mathf.Max(0, statNames.Count - bars.Count);
        return Mathf.RoundToInt(scrollValue * hiddenRows);
    }

    private void showRows(int first)
    {
        firstRow = first;
        for (int i = 0; i < bars.Count; i++)
        {
            int row = first + i;
            bool hasRow = row < statNames.Count;
            bars[i].isActive = hasRow;
            if (!hasRow)
                continue;

            bars[i].transform.localPosition = new Vector3(0f, -i * barSpacing, 0f);
            setText(bars[i].GetGUIObject("statLbl"), statNames[row]);
            setText(bars[i].GetGUIObject("valueLbl"), row < statValues.Count ? statValues[row] : string.Empty);
        }
    }

    private static void setText(GUIEd_Object label, string text)
    {
        if (label == null)
            return;
        label.textid = text;
        label.PollTextProperties();
    }
}

/*
 * Scrolling list of name/value rows on ScrollableContainer. Slot i of containedObjects shows data
 * row i + contentIdx, and any change of that index redraws the slots.
 */
using UnityEngine;

/// <summary>
/// Scrolled list of stat names and values.
/// </summary>
public class StatList : ScrollableContainer
{

    private string[] statNames = null;
    private string[] statValues = null;

    public StatList()
    {
    }

    public void Init()
    {
        // Must run before RedrawItems, which reads statNames. With both arrays empty, the content
        // length is 0 and every StatListItem slot gets empty strings. statValues is indexed in
        // step with statNames, so the two need equal length.
        statNames = new string[0];
        statValues = new string[0];

        SetContentLength(statNames.Length);
        //set data
        int count = 0;
        foreach (ContainedObject co in containedObjects)
        {
            if (co == null)
                continue;
            StatListItem li = co as StatListItem;
            if (li != null)
            {
                if (count >= statNames.Length)
                {
                    li.SetContent(string.Empty, string.Empty);
                }
                else
                {
                    li.SetContent(statNames[count], statValues[count]);
                }
                ++count;
            }
        }
    }

    /// <summary>
    /// Visible slot i shows data row i + contentIdx. Slots that fall outside the data rows are
    /// hidden instead of being filled.
    /// </summary>
    public void RedrawItems()
    {
        for (int i = 0; i < containedObjects.Length; ++i)
        {
            int index = i + contentIdx;
            StatListItem co = containedObjects[i] as StatListItem;
            if (index < 0 || index >= statNames.Length)
            {
                co.gameObject.SetActiveRecursively(false);
                continue;
            }
            else
            {
                co.gameObject.SetActiveRecursively(true);
                co.SetContent(statNames[index], statValues[index]);
            }
        }
    }

    protected override void UpdateContentIdx(int delta)
    {
        base.UpdateContentIdx(delta);

        // A zero delta leaves the slots untouched.
        if (delta != 0)
        {
            RedrawItems();
        }

    }

    protected override void Update()
    {
        base.Update();
    }      
}

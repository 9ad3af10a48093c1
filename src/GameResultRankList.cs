/*
 * Builds the post-race ranking list from LastRaceInformation. Results are sorted by the time for
 * the race's distance, one row per car is added to a UIGrid (cars with a time first, then cars
 * with a zero time), and the grid is laid out. The list is hidden and shown by moving it between
 * its captured position and one with y set to 10000, not by disabling it.
 */
using UnityEngine;

public class GameResultRankList : MonoBehaviour {

    public UIGrid m_pGrid;
    public GameResultsRankItem m_pRankItem;

    Vector3 m_vInView;
    Vector3 m_vOutView;

	// Use this for initialization
	void Awake () {
        // Stores the current position as the visible one; the hidden position is the same but with
        // y at 10000.
        m_vInView = this.gameObject.transform.localPosition;
        m_vOutView = m_vInView;
        m_vOutView.y = 10000f;
	}

    public void RemoveThis()
    {
        this.gameObject.transform.localPosition = m_vOutView;
    }

    public void BringInThis()
    {
        this.gameObject.transform.localPosition = m_vInView;
    }

    public void Initialize()
    {

        // Re-captures both positions so that RemoveThis and BringInThis use where the list sits
        // when it is filled.
        m_vInView = this.gameObject.transform.localPosition;
        m_vOutView = m_vInView;
        m_vOutView.y = 10000f;


        RankedResult[] theList = LastRaceInformation.Instance.m_pResults;

        // A distance index of 0 ranks by quarterRaceTime; any other value ranks by halfRaceTime.
        if (LastRaceInformation.Instance.m_iRaceDistIndex == 0)
        {
            this.SortRankedCars(ref theList, true);
        }
        else
        {
            this.SortRankedCars(ref theList, false);
        }

        for (int i = 0; i < theList.Length; i++)
        {
            if (LastRaceInformation.Instance.m_iRaceDistIndex == 0)
            {
                Debug.Log(theList[i].quarterRaceTime.ToString() + "\n");
            }
            else
            {
                Debug.Log(theList[i].halfRaceTime.ToString() + "\n");
            }
        }


        // Ascending sort puts zero times at the front, so this pass skips them. For example,
        // [12.1, 0, 11.5] sorts to [0, 11.5, 12.1], which gives 11.5 standing 1 and 12.1 standing
        // 2.
        int standing = 1;
        int raceDistIdx = LastRaceInformation.Instance.m_iRaceDistIndex;
        foreach (RankedResult thisEnt in theList)
        {
            if (raceDistIdx == 0)
            {// quarter size
                if (thisEnt.quarterRaceTime == 0)
                {// dnf
                    continue;
                }
                else
                {
                    AddItem(thisEnt, raceDistIdx, standing);
                    standing++;
                }
            }
            else
            {
                //half
                if (thisEnt.halfRaceTime == 0)
                {//dnf
                    continue;
                }
                else
                {

                    AddItem(thisEnt, raceDistIdx, standing);
                    standing++;

                }
            }
        }

        // Add all the dnfs last.
        foreach (RankedResult thisEnt in theList)
        {
            if (raceDistIdx == 0)
            {// quarter size
                if (thisEnt.quarterRaceTime == 0)
                {// dnf
                    AddItem(thisEnt, raceDistIdx, standing);
                    standing++;
                }
            }
            else
            {
                //half
                if (thisEnt.halfRaceTime == 0)
                {//dnf

                    AddItem(thisEnt, raceDistIdx, standing);
                    standing++;

                }
            }
        }

        this.m_pGrid.Reposition();
    }

    void AddItem(RankedResult result, int raceDistIdx, int standing)
    {

        // Clones the row template as a child of the grid; Reposition later lays out these rows in
        // order.
        GameObject go = NGUITools.AddChild(this.m_pGrid.gameObject, this.m_pRankItem.gameObject);
        GameResultsRankItem item = go.GetComponent<GameResultsRankItem>();

        item.Initialize(result, raceDistIdx, standing);

    }

    /// <summary>
    /// Bubble sort, ascending. Despite its name, sorted becomes false when a pass swaps; passes
    /// repeat until one makes no swaps. Equal times are never swapped, so they keep their input
    /// order.
    /// </summary>
    void SortRankedCars(ref RankedResult[] list, bool isQuarter)
    {
        RankedResult A = null;
        RankedResult B = null;
        bool sorted = true;

        while (sorted)
        {
            for (int i = 0; i < list.Length - 1; i++)
            {
                A = list[i];
                B = list[i + 1];

                if (isQuarter)
                {
                    if (B.quarterRaceTime * 10000f < A.quarterRaceTime * 10000f)
                    {
                        Swap(ref list[i], ref list[i + 1]);
                        sorted = false;
                    }
                }
                else
                {
                    if (B.halfRaceTime * 10000f < A.halfRaceTime * 10000f)
                    {
                        Swap(ref list[i], ref list[i + 1]);
                        sorted = false;
                    }
                }
            }

            // if any swaps were made sorted is false
            if (!sorted)
            {
                sorted = true;
            }
            else
            {
                // The array is sorted, exit
                return;
            }
        }
    }

    void Swap(ref RankedResult a, ref RankedResult b)
    {
        // Holds a RankedResult built from a before a is overwritten.
        RankedResult temp = new RankedResult(a);

        a = b;
        b = temp;
    }
}

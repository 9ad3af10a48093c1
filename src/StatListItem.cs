/*
 * Row view for StatList: SetContent writes a name and a value into two text meshes and commits
 * them, but only logs and returns if either mesh is unassigned.
 */
using UnityEngine;

/// <summary>
/// Container Item for StatList
/// </summary>
public class StatListItem : ContainedObject
{
    public tk2dTextMesh statName;
    public tk2dTextMesh statValue;

    public StatListItem()
    {
    }

    public void SetContent(string statTitle, string val)
    {
        if (statName == null || statValue == null)
        {
            Debug.Log("StatListItem: missing prefab");
            return;
        }
        statName.text = statTitle;
        statValue.text = val;
        statName.Commit();
        statValue.Commit();        
    }
}

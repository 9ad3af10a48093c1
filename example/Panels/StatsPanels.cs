// The stats screen: the career block (StatsGeneralButton, its labels by the generic rule) and the
// per-car list, a draggable panel whose StatsCarScrollList copies one row template per owned car
// into its grid; rows are stacked by the height of the row's collider.
using UnityEngine;
using Names = PanelManager.PanelNames;

class StatsPanels : PanelPlaceholder
{
    public override Names[] Panels => new[] { Names.Stats };

    public override void Build(IBasePanel panel)
    {
        Placeholders.Child<StatsGeneralButton>(panel.gameObject, "General");
        GameObject contents = Placeholders.Child(panel.gameObject, "Cars");
        contents.AddComponent<UIDragPanelContents>();
        GameObject list = Placeholders.Child(contents, "CarList");
        list.AddComponent<UIPanel>();
        list.AddComponent<UIDraggablePanel>();
        Placeholders.Child<UIGrid>(list, "Grid");
        StatsCarButton row = Placeholders.Template<StatsCarButton>(panel, "CarRow");
        Placeholders.Add<UIScrollViewButton>(row.gameObject);
        row.gameObject.AddComponent<BoxCollider>().size = new Vector3(600f, 100f, 1f);
        Placeholders.Add<StatsCarScrollList>(list).carButtonPrefab = row.transform;
    }
}

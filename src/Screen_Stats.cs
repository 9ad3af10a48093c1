/*
 * Stats screen: on the first Initialize it attaches the assigned scroll list under offset and
 * initializes it; later calls only log.
 */
using UnityEngine;

public class Screen_Stats : IBaseScreen
{
    public BaseButton button;
    public StatList scrollList;

    #region public interface
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Screen_Stats: already inited");
            return;
        }
        this.gameObject.name = "Screen Stats";
        base.Initialize(parent);
        // Unity's object truth test: the block is skipped when no list is assigned, which leaves
        // the screen without a list.
        if (scrollList)
        {
            // The list is parented before Init, so it is set up already inside the screen
            // hierarchy.
            scrollList.transform.parent = offset.transform;
            scrollList.Init();
        }
        isInited = true;
    }

    public void OnEnable()
    {
        if (offset != null)
        {
            offset.SetActiveRecursively(true);
        }
    }

    public override void Unload()
    {

    }

    public override void SceneUpdate()
    {
    }

    public void OnClick(tk2dButton button)
    {
        BaseButton _button = button as BaseButton;
        switch (_button.ID)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
        }
    }
    #endregion
}

using UnityEngine;

/// <summary>
/// Visual settings page of Screen_Settings (linkScreens[0]). It has no settings of its own: it shows
/// the title and back button, and back returns to the settings hub.
/// </summary>
public class Screen_Visual : IBaseScreen
{
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Screen_Visual: already inited");
            return;
        }
        this.gameObject.name = "Screen Visual";
        base.Initialize(parent);
        isInited = true;
    }

    public void OnEnable()
    {
        if (offset != null)
        {
            offset.SetActiveRecursively(true);
        }
    }
}
